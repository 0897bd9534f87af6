using COM.XmlOperate;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// 系统选项: the user settings of UserSettings.xml's System list (XmlGlobal.OperateSystem, written
    /// by XMLOperate.SaveTemParam): the announcement interval (SysAnnounceInterval), the marquee time
    /// (MarqueeTime, handed to the main window at once), whether the announcement shows
    /// (DisplayAnnounce), the notice interval and count, the screen lock's auto-lock minutes (AutoLockdTime).
    /// </summary>
    public partial class SysSettings : HSUCF.WPF.Controls.HsWindow
    {
        public SysSettings()
        {
            this.InitializeComponent();
        }

        private void OnOptions_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtAnnounceInterval.Value = new decimal?(ReadSetting("SysAnnounceInterval", 60));
            this.txtTopN.Value = new decimal?(ReadSetting("QueryTopN"));
            this.txtNotifyInterval.Value = new decimal?(ReadSetting("QueryNotifyInterval", 60));
            this.txtAutoLockTime.Value = new decimal?(LockWindowService.AutoLockMinutes);
            this.marqueSpeed.Value = new decimal?(ReadSetting("MarqueeTime"));
            this.chkDisplay.IsChecked = new bool?(ReadSetting("DisplayAnnounce") == 1);
            // Wraps the label's own text and what it shows. For example, 显示 gives (显示"公告")。
            this.lblWelcomeInfoRemark.Content = "(" + this.lblWelcomeInfoRemark.Content + "\"" + "公告" + "\")。";
        }

        private void OnBtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Each value goes through decimal, so an empty control throws. Fractions truncate
            // toward zero, so 2.9 becomes 2, and negatives below -1 throw OverflowException on the
            // uint casts.
            XmlGlobal.OperateSystem["SysAnnounceInterval"] = ((uint)(decimal)this.txtAnnounceInterval.Value).ToString();
            XmlGlobal.OperateSystem["QueryTopN"] = ((uint)(decimal)this.txtTopN.Value).ToString();
            XmlGlobal.OperateSystem["QueryNotifyInterval"] = ((uint)(decimal)this.txtNotifyInterval.Value).ToString();
            LockWindowService.AutoLockMinutes = (uint)(decimal)this.txtAutoLockTime.Value;
            XmlGlobal.OperateSystem["AutoLockdTime"] = LockWindowService.AutoLockMinutes.ToString();
            XmlGlobal.OperateSystem["MarqueeTime"] = ((int)(decimal)this.marqueSpeed.Value).ToString();
            XmlGlobal.OperateSystem["DisplayAnnounce"] = (bool)this.chkDisplay.IsChecked ? "1" : "0";
            // The main window's marquee takes the new time at once (seconds).
            UcfContext.EventAggregator.Publish((int)(decimal)this.marqueSpeed.Value, false, "MarqueeData");
            // Every value is stored before UserSettings.xml is written, so the file holds the new values.
            XMLOperate.Instance.SaveTemParam();
            // The dialog closes with true only after every value has been stored.
            base.DialogResult = new bool?(true);
        }

        /// <summary>
        /// A whole-number setting of the System list, or <paramref name="unset"/> when it is not set (60 for the
        /// two intervals, as the main window polls every 60 seconds then).
        /// </summary>
        private static uint ReadSetting(string name, uint unset = 0)
        {
            uint value;
            return XmlGlobal.OperateSystem.ContainsKey(name) && uint.TryParse(XmlGlobal.OperateSystem[name], out value) ? value : unset;
        }
    }
}
