// Test-only stand-in for WPF under Mono, never shipped: the window and its bases (Application.MainWindow,
// MessageBox owner), the cell style and the value converter that 013's FormatterHelper holds in its fields.
using System.Globalization;
using System.Windows.Threading;

namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
    }

    public class Window : Controls.ContentControl
    {
    }

    public class Style : DispatcherObject
    {
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
