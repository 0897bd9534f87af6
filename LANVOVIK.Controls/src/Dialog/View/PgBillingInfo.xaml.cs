/*
 * Code-behind for an HsWindow whose constructor loads the XAML layout and whose close button
 * closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using HSUCF.WPF.Controls;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// PgBillingInfo.xaml 的交互逻辑
    /// </summary>
    public partial class PgBillingInfo : HsWindow
    {
        public PgBillingInfo()
        {
            InitializeComponent();
        }

        private void PgBillingInfo_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Closes the window when the close button is clicked.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
