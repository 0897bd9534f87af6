/*
 * Shows an HTML page in a browser window and, on closing, can turn off later announcements. The
 * page address comes from WelcomeFileStr, which is navigated to when the window loads, so callers
 * set it beforehand; initWelcomeFileName instead points it at Config\Welcome\welcome.htm under the
 * startup folder. Closing by any route runs OnClosing, which saves the never-show choice.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using HSUCF.WPF.Controls;
using COM.Model;
using COM.XmlOperate;
using LANVOVIK.Controls.Converter;
using LANVOVIK.Controls.Dialog.ViewModel;


namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// WelcomeInfo.xaml 的交互逻辑
    /// </summary>
    public partial class WelcomeInfo : HSUCF.WPF.Controls.HsWindow
    {
        /// <summary>
        /// Folder the program started from; the welcome page path is built on it.
        /// </summary>
        private static string _appPath = System.Windows.Forms.Application.StartupPath;

        private string _welcomeFileStr = "";
        private static List<string> _welcomeFileNameList = new List<string>();
        private string _welcomeFileSavePath;

        public string WelcomeFileStr
        {
            get { return _welcomeFileStr; }
            set { _welcomeFileStr = value; }
        }

        public WelcomeInfoViewModel ViewModel { get; set; }
        
        public WelcomeInfo()
        {
            this.InitializeComponent();
        }

        private void Welcome_Loaded(object sender, RoutedEventArgs e)
        {
            ContextBrowser.NavigateTo(WelcomeFileStr);
        }
        /// <summary>
        /// 初始化欢迎界面文件名结合
        /// </summary>
        private void initWelcomeFileName()
        {
            _welcomeFileStr = _appPath + "\\Config\\Welcome\\welcome.htm";

            ContextBrowser.NavigateTo(WelcomeFileStr);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {        
            // Only a checked box writes DisplayAnnounce as "0" and saves it; leaving it unchecked
            // keeps the saved setting unchanged.
            if (chkIsNeverShow.IsChecked == true)
            {
                XmlGlobal.OperateSystem["DisplayAnnounce"] = "0";
                XMLOperate.Instance.SaveTemParam();
            }
            base.OnClosing(e);
        }
    }
}
