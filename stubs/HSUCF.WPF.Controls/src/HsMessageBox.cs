// Stand-in for the HSUCF WPF controls library (outside code): the message box shows WPF's own.
using System.Windows;

namespace HSUCF.WPF.Controls
{
    public static partial class HsMessageBox
    {
        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return owner == null ? MessageBox.Show(text, caption, button, image, defaultResult) : MessageBox.Show(owner, text, caption, button, image, defaultResult);
        }
    }
}
