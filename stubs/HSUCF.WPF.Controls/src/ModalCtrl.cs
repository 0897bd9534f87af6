// Stand-in for the HSUCF modal helper (outside code): the wait state is the wait cursor over
// the whole program, an error is a message box.
using System.Windows;
using System.Windows.Input;

namespace HSUCF.WPF.Controls
{
    public static class ModalCtrl
    {
        public static void ShowWait()
        {
            Application.Current?.Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Wait);
        }

        public static void CloseWait()
        {
            Application.Current?.Dispatcher.Invoke(() => Mouse.OverrideCursor = null);
        }

        public static void ShowError(string message)
        {
            Application.Current?.Dispatcher.Invoke(() => MessageBox.Show(message, "", MessageBoxButton.OK, MessageBoxImage.Error));
        }
    }
}
