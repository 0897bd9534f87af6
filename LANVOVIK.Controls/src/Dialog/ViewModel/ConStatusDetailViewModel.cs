/*
 * Holds three text values for a connection-status detail view: two server connection states and a
 * version string. Each setter writes through the base class's SetProperty, so a view can bind to
 * the values. The constructor assigns nothing, so all three values start as null until a caller
 * sets them.
 */
namespace LANVOVIK.Controls.Dialog.ViewModel
{
    /// <summary>
    /// 连接状态详情界面数据交互模型
    /// </summary>
    public class ConStatusDetailViewModel : HSUCF.WPF.Core.ViewModelBase
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ConStatusDetailViewModel()
        {

        }
        #endregion

        #region 属性
        private string h5Status;
        /// <summary>行情服务器连接状态</summary>
        public string H5Status
        {
            get { return h5Status; }
            set { SetProperty(ref h5Status, value); }
        }

        private string t2Status;
        /// <summary>交易服务器连接状态</summary>
        public string T2Status
        {
            get { return t2Status; }
            set { SetProperty(ref t2Status, value); }
        }

        private string versionStatus;
        /// <summary>版本</summary>
        public string VersionStatus
        {
            get { return versionStatus; }
            set { SetProperty(ref versionStatus, value); }
        }
        #endregion
    }
}
