// Stand-in for the HSUCF TextBox control (outside code): WPF's own TextBox.
using System.Windows.Controls;

namespace HSUCF.WPF.Controls
{
    public class HsTextBox : TextBox
    {
    }
}
