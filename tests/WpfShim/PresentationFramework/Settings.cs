// Test-only stand-in for WPF under Mono, never shipped: the controls of the settings dialog (LANVOVIK.Controls SysSettings), the
// number box's property metadata and events, and the dialog's result.

namespace System.Windows
{
    /// <summary>
    /// Flags lets the options be combined bitwise; only None and BindsTwoWayByDefault are defined
    /// here.
    /// </summary>
    [Flags]
    public enum FrameworkPropertyMetadataOptions
    {
        None = 0,
        BindsTwoWayByDefault = 256
    }

    public class FrameworkPropertyMetadata : PropertyMetadata
    {
        /// <summary>
        /// The flags argument is accepted but not used; only the default value and change callback
        /// reach PropertyMetadata.
        /// </summary>
        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback)
            : base(defaultValue, propertyChangedCallback)
        {
        }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        /// <summary>
        /// The constructor discards the old value, new value and routed event, so handlers get args
        /// that carry none of them.
        /// </summary>
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue, RoutedEvent routedEvent)
        {
        }
    }

    public partial class Window
    {
        /// <summary>
        /// Setting DialogResult only stores the value; nothing here closes the window.
        /// </summary>
        public bool? DialogResult { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class CheckBox : Primitives.ToggleButton
    {
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public abstract class ValidationRule
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ToggleButton : ButtonBase
    {
        /// <summary>
        /// Nullable, so the state can be checked, unchecked or null; it starts as null.
        /// </summary>
        public bool? IsChecked { get; set; }
    }

    public partial class TextBoxBase
    {
        /// <summary>
        /// Empty virtual hook: overrides inherit no base behaviour.
        /// </summary>
        protected virtual void OnTextChanged(TextChangedEventArgs e)
        {
        }
    }
}
