/*
 * When the window loads, it shows the executing assembly's version in txtVersion and the
 * ClientName app setting in clientName.
 */
using HSUCF.WPF.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System;
using System.Reflection;
using System.Configuration;

namespace LANVOVIK
{
    /// <summary>
    /// About.xaml 的交互逻辑
    /// </summary>
    public partial class About : HsWindow
    {
        public About()
        {
            InitializeComponent();
        }

        private void HsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var curVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            txtVersion.Text = string.Format("版本：{0}", curVersion);

            // If appSettings has no ClientName key, the indexer returns null and the text block
            // shows nothing.
            clientName.Text = ConfigurationManager.AppSettings["ClientName"];
        }
    }
}
