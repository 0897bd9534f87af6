// Stand-in for the HSUCF number box (outside code): a TextBox holding a decimal Value that it
// keeps in step with its text, raising ValueChanged when the value changes.
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace HSUCF.WPF.Controls
{
    public class HsNumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal?), typeof(HsNumericUpDown),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
        public static readonly DependencyProperty LabelContentProperty =
            DependencyProperty.Register("LabelContent", typeof(object), typeof(HsNumericUpDown));
        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<decimal?>), typeof(HsNumericUpDown));

        private bool syncing;

        public decimal? Value
        {
            get { return (decimal?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public object LabelContent
        {
            get { return GetValue(LabelContentProperty); }
            set { SetValue(LabelContentProperty, value); }
        }

        public Collection<ValidationRule> ValidationRules { get; set; }

        /// <summary>True while the box has the keyboard focus.</summary>
        public bool IsGotFocused => IsKeyboardFocusWithin;

        public event RoutedPropertyChangedEventHandler<decimal?> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (HsNumericUpDown)d;
            if (!box.syncing)
            {
                box.syncing = true;
                box.Text = box.Value?.ToString(CultureInfo.CurrentCulture) ?? "";
                box.syncing = false;
            }
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<decimal?>((decimal?)e.OldValue, (decimal?)e.NewValue, ValueChangedEvent));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (syncing)
                return;
            decimal parsed;
            syncing = true;
            Value = decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out parsed) ? parsed : (decimal?)null;
            syncing = false;
        }
    }
}
