// Test-only stand-in for WPF under Mono, never shipped: the colours and brushes the chart view models
// and the chart's indicators hold in their fields, and the named colours of the quote (StockExtension).
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static Color FromRgb(byte r, byte g, byte b)
        {
            return FromArgb(255, r, g, b);
        }
    }

    public sealed class Colors
    {
        public static Color Black => Color.FromRgb(0, 0, 0);
        public static Color Green => Color.FromRgb(0, 128, 0);
        public static Color Red => Color.FromRgb(255, 0, 0);
    }

    // Not a Freezable here: the program's Freeze call on a brush runs the rebuilt WindowsBase's Freeze, which touches nothing.
    public abstract class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}

namespace System.Windows
{
    public partial class UIElement
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(UIElement), new PropertyMetadata(true));
    }
}
