// Stand-in for the HSUCF CheckBox control (outside code): WPF's own CheckBox.
using System.Windows.Controls;

namespace HSUCF.WPF.Controls
{
    public class HsCheckBox : CheckBox
    {
    }
}
