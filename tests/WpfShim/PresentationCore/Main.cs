// Test-only stand-in for WPF under Mono, never shipped: the effect type of the main window's fields (015 MainWnd).
namespace System.Windows.Media.Effects
{
    public abstract class Effect : DependencyObject
    {
    }
}
