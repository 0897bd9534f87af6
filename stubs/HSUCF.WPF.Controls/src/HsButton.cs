// Stand-in for the HSUCF Button control (outside code): WPF's own Button.
using System.Windows.Controls;

namespace HSUCF.WPF.Controls
{
    public class HsButton : Button
    {
    }
}
