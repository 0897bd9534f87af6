// Stand-in for the HSUCF message box (outside code): the text-only form, with WPF's default caption and OK button.
using System.Windows;

namespace HSUCF.WPF.Controls
{
    public static partial class HsMessageBox
    {
        public static MessageBoxResult Show(string text)
        {
            return MessageBox.Show(text);
        }
    }
}
