// Stand-in for the HSUCF message box of HSUCF.WPF.Controls.Common (outside code): WPF's own.
using System.Windows;

namespace HSUCF.WPF.Controls.Common
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return System.Windows.MessageBox.Show(text, caption, button, image);
        }
    }
}
