/*
 * Shows a web page in an embedded browser window. The constructor stores the address and hooks
 * Loaded, so navigation happens only once the window has loaded. CloseCurWindow tears the browser
 * down before the window itself closes.
 */
using HSUCF.WPF.WebBrowser;
using System;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// RegisterWnd.xaml 交互逻辑
    /// </summary>
    public partial class RegisterWnd : HSUCF.WPF.Controls.HsWindow
    {
        /// <summary>
        /// Held from construction until the Loaded handler passes it to the browser.
        /// </summary>
        private string tar_uri;
        public RegisterWnd(string url)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(HsWindow_Loaded);
            tar_uri = url;
        }

        private void HsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The registration page given by the login window (appSetting RegisterUrl).
            registerCef.Navigate(tar_uri);
        }

        public string Test()
        {
            return null;
        }

        /// <summary>
        /// Disposes the browser and unhooks Loaded before Close; registerCef is null afterwards, so
        /// any later use of it throws.
        /// </summary>
        public void CloseCurWindow()
        {
            this.registerCef.Dispose();
            this.Loaded -= HsWindow_Loaded;
            this.registerCef = null;

            this.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }
    }
}
