// Test-only stand-in for WPF under Mono, never shipped: the types of the main window's fields (LANVOVIK MainWnd),
// which its class needs to load, and the members its clock, notices, report view and login window's reopening use.
namespace System.Windows
{
    /// <summary>The sizes the main window's notices are placed by.</summary>
    public partial class FrameworkElement
    {
        public double ActualWidth { get; set; }
        public double ActualHeight { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public object Tag { get; set; }

        /// <summary>No resources under the tests.</summary>
        public object TryFindResource(object resourceKey)
        {
            return null;
        }
    }

    /// <summary>The main window's non-modal notices: placed, then shown (nothing is shown under the tests; the last one is kept).</summary>
    public partial class Window
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public bool IsActive => false;
        public bool ShowInTaskbar { get; set; }

        /// <summary>The last window shown (tests read it by reflection).</summary>
        public static Window LastShown { get; private set; }

        public void Show()
        {
            LastShown = this;
        }
    }

    public struct GridLength
    {
        public GridLength(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }
}

namespace System.Windows.Controls
{
    public class ProgressBar : Control
    {
    }

    public class ColumnDefinition : FrameworkContentElement
    {
    }

    public class RowDefinition : FrameworkContentElement
    {
    }

    public class FrameworkContentElement : DependencyObject
    {
    }

    public class GridSplitter : Control
    {
    }

    public class ListBox : Primitives.Selector
    {
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
    }
}
