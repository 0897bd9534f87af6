// Test-only stand-in for WPF under Mono, never shipped: the page that the listing trade's main view model
// (LANVOVIK.Trade.MainViewModel HangMainViewModel) keeps per menu id in its field.
namespace System.Windows.Controls
{
    public class Page : FrameworkElement
    {
    }
}
