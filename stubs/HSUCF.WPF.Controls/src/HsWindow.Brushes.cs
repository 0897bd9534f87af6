// Stands in for the title-bar brushes of HSUCF's HsWindow (its own chrome): the window keeps them; this
// stand-in draws no chrome of its own.
using System.Windows.Media;

namespace HSUCF.WPF.Controls
{
    public partial class HsWindow
    {
        public Brush WindowButtonBrush { get; set; }
        public Brush WindowTitleBrush { get; set; }
        public Brush NonActiveWindowTitleBrush { get; set; }
    }
}
