// Test-only stand-in for WPF under Mono, never shipped: the control types of the login window's fields (LANVOVIK
// LoginWndNew), which Mono resolves when the window's class is loaded, and the combo box's text its account
// list reads and writes.
namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}

namespace System.Windows.Controls
{
    public class ComboBox : Primitives.Selector
    {
        public string Text { get; set; }
    }

    public class Border : FrameworkElement
    {
    }

    public class Grid : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class UserControl : ContentControl
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
    }
}
