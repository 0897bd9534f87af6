// Test-only stand-in for WPF under Mono, never shipped: the mouse handler the login window overrides (its drag),
// and the shown state its dialogs check before a message, the focus they move.
namespace System.Windows
{
    public partial class UIElement
    {
        protected virtual void OnMouseLeftButtonDown(Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>Nothing is shown under the tests.</summary>
        public bool IsVisible => false;

        public bool IsEnabled { get; set; } = true;

        public bool Focus()
        {
            return false;
        }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }
}
