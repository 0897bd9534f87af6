// Test-only stand-in for WPF under Mono, never shipped: the base types of the elements a tested path loads.
// Mono's own WindowsBase gives DependencyObject.
namespace System.Windows.Media
{
    public abstract class Visual : DependencyObject
    {
    }
}

namespace System.Windows
{
    public partial class UIElement : Media.Visual
    {
        public Visibility Visibility { get; set; }

        protected virtual void OnKeyDown(Input.KeyEventArgs e)
        {
        }
    }

    public class RoutedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed
    }
}

namespace System.Windows.Input
{
    public class KeyEventArgs : RoutedEventArgs
    {
    }
}
