// Test-only stand-in for WPF under Mono, never shipped: the control types of the message center's fields
// (017 MsgCenter), which Mono resolves when the window's class is loaded.
namespace System.Windows.Controls
{
    public class DatePicker : Control
    {
    }

    public class Label : ContentControl
    {
    }

    public class TabControl : Primitives.Selector
    {
    }

    public class DataGrid : Primitives.MultiSelector
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
    }

    public class MultiSelector : Selector
    {
    }
}
