// Test-only stand-in for WPF under Mono, never shipped: the routed event of the number box (HSUCF HsNumericUpDown)
// in the settings dialog (LANVOVIK.Controls SysSettings), and the input its auto-lock minutes watch. No handler is called under the tests.
namespace System.Windows
{
    public enum RoutingStrategy
    {
        Tunnel,
        Bubble,
        Direct
    }

    public sealed class RoutedEvent
    {
    }

    public static class EventManager
    {
        public static RoutedEvent RegisterRoutedEvent(string name, RoutingStrategy routingStrategy, Type handlerType, Type ownerType)
        {
            return new RoutedEvent();
        }
    }

    public partial class UIElement
    {
        public void AddHandler(RoutedEvent routedEvent, Delegate handler)
        {
        }

        public void RemoveHandler(RoutedEvent routedEvent, Delegate handler)
        {
        }

        public void RaiseEvent(RoutedEventArgs e)
        {
        }
    }
}

namespace System.Windows.Input
{
    /// <summary>The input the screen lock watches for its auto-lock (HSUCF LockWindowService); none comes under the tests.</summary>
    public sealed class InputManager
    {
        public static InputManager Current { get; } = new InputManager();

        public event PreProcessInputEventHandler PreProcessInput;
    }

    public delegate void PreProcessInputEventHandler(object sender, PreProcessInputEventArgs e);

    public sealed class PreProcessInputEventArgs : EventArgs
    {
    }
}
