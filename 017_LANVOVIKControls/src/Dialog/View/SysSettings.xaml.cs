using COM.XmlOperate;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// 系统选项
    /// </summary>
    public partial class SysSettings : HSUCF.WPF.Controls.HsWindow
    {
        public SysSettings()
        {
            this.InitializeComponent();
        }

        private void OnOptions_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtAnnounceInterval.Value = new decimal?(Communication.Parameter.GlobalVariable.Instance.QueryAnnounceInterval);
            this.txtTopN.Value = new decimal?(Communication.Parameter.GlobalVariable.Instance.QueryTopN);
            this.txtNotifyInterval.Value = new decimal?(Communication.Parameter.GlobalVariable.Instance.QueryNotifyInterval);
            this.txtAutoLockTime.Value = new decimal?(Communication.Parameter.GlobalVariable.Instance.AutoLockdTime);
            this.marqueSpeed.Value = new decimal?(Communication.Manager.LocalStorageManager.Instance.MarqueSpeed);
            this.chkDisplay.IsChecked = new bool?(Communication.Manager.LocalStorageManager.Instance.IsHadLoadedProdlistGrp2);
            // Wraps the label's own text and the group name. For example, 显示 with group X gives
            // (显示"X")。
            this.lblWelcomeInfoRemark.Content = "(" + this.lblWelcomeInfoRemark.Content + "\"" + Communication.Parameter.GlobalVariable.Instance.ProdListGrp2Name + "\")。";
        }

        private void OnBtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Each value goes through decimal, so an empty control throws. Fractions truncate
            // toward zero, so 2.9 becomes 2, and negatives below -1 throw OverflowException on the
            // uint casts.
            Communication.Parameter.GlobalVariable.Instance.QueryAnnounceInterval = (uint)(decimal)this.txtAnnounceInterval.Value;
            Communication.Parameter.GlobalVariable.Instance.QueryTopN = (uint)(decimal)this.txtTopN.Value;
            Communication.Parameter.GlobalVariable.Instance.QueryNotifyInterval = (uint)(decimal)this.txtNotifyInterval.Value;
            Communication.Parameter.GlobalVariable.Instance.AutoLockdTime = (uint)(decimal)this.txtAutoLockTime.Value;
            Communication.Manager.LocalStorageManager.Instance.MarqueSpeed = (int)(decimal)this.marqueSpeed.Value;
            Communication.Manager.LocalStorageManager.Instance.IsHadLoadedProdlistGrp2 = (bool)this.chkDisplay.IsChecked;
            Communication.Manager.LocalStorageManager.Instance.WriteNoticeSpeed();
            // The flag is stored as True or False before DisplayInfo.xml is written, so the file
            // holds the new value.
            XmlConfigAgent.Instance.Config("DisplayInfo", "IsProdList2", Communication.Manager.LocalStorageManager.Instance.IsHadLoadedProdlistGrp2.ToString());
            Communication.Manager.LocalStorageManager.Instance.WriteConfigFile("DisplayInfo.xml");
            // The dialog closes with true only after every value has been stored.
            base.DialogResult = new bool?(true);
        }
    }
}
