// Test-only stand-in for WPF under Mono, never shipped: the window and its bases (Application.MainWindow,
// MessageBox owner), the fields of the password window, the cell style and the value converter that COM.XmlOperate's FormatterHelper holds in its fields.
using System.Globalization;
using System.Windows.Threading;

namespace System.Windows
{
    public partial class FrameworkElement : UIElement
    {
    }

    public partial class Window : Controls.ContentControl
    {
        protected virtual void OnClosing(ComponentModel.CancelEventArgs e)
        {
        }

        public Window Owner { get; set; }

        /// <summary>Nothing is shown under the tests: the dialog closes at once, with no answer.</summary>
        public bool? ShowDialog()
        {
            return null;
        }

        public void Close()
        {
            OnClosing(new ComponentModel.CancelEventArgs());
        }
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
        public object Content { get; set; }
    }

    public class Panel : FrameworkElement
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Button : Primitives.ButtonBase
    {
    }

    public class TextBox : Primitives.TextBoxBase
    {
        public string Text { get; set; }

        public void Clear()
        {
            Text = string.Empty;
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
    }

    public partial class TextBoxBase : Control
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
