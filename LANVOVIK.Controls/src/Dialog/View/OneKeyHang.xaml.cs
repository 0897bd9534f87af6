/*
 * Code-behind for a window built on HsWindow: the constructor loads the XAML-defined layout, and
 * the close button's handler closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using HSUCF.WPF.Controls;
using COM;
using COM.Interface;
using COM.TradeCore;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// OneKeyHang.xaml 的交互逻辑
    /// </summary>
    public partial class OneKeyHang : HsWindow
    {
        public OneKeyHang()
        {
            InitializeComponent();
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Closing from this handler is the window's only exit path defined in this code.
            this.Close();
        }
    }
}
