// Stand-in for the HSUCF WPF controls library (outside code): the message box shows WPF's own.
using System.Windows;

namespace HSUCF.WPF.Controls
{
    public static partial class HsMessageBox
    {
        public static MessageBoxResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(text, caption, button);
        }

        public static MessageBoxResult Show(Window owner, string text)
        {
            return owner == null ? MessageBox.Show(text) : MessageBox.Show(owner, text);
        }

        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button)
        {
            return owner == null ? MessageBox.Show(text, caption, button) : MessageBox.Show(owner, text, caption, button);
        }

        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return owner == null ? MessageBox.Show(text, caption, button, image, defaultResult) : MessageBox.Show(owner, text, caption, button, image, defaultResult);
        }

        /// <summary>An error message with its detail below it.</summary>
        public static MessageBoxResult ShowException(string text, string detail)
        {
            return MessageBox.Show(text + "\n\n" + detail, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static MessageBoxResult ShowException(Window owner, string text, string detail, string caption, MessageBoxButton button)
        {
            return Show(owner, text + "\n\n" + detail, caption, button, MessageBoxImage.Error, MessageBoxResult.OK);
        }
    }
}
