// Test-only stand-in for WPF under Mono, never shipped: the mouse handler the login window overrides (its drag),
// and the shown state its dialogs check before a message, the focus they move, the enabled state of its buttons.
namespace System.Windows
{
    public partial class UIElement
    {
        protected virtual void OnMouseLeftButtonDown(Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>Nothing is shown under the tests.</summary>
        public bool IsVisible => false;

        public bool Focus()
        {
            return false;
        }

        /// <summary>The enabled state the login window sets on its buttons.</summary>
        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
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
