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
    }
}
