// Test-only stand-in for WPF under Mono, never shipped: the effect type of the main window's fields (LANVOVIK MainWnd).
namespace System.Windows.Media.Effects
{
    public abstract class Effect : DependencyObject
    {
    }
}
