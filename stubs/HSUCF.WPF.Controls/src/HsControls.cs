// Stand-ins for the HSUCF WPF controls (outside code): each is the WPF control it extends,
// with the few members the project sets or calls; the look comes from WPF's own templates.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace HSUCF.WPF.Controls
{
    public partial class HsWindow : Window
    {
        /// <summary>True while the window is shown by ShowDialog.</summary>
        public bool IsModal { get; private set; }

        public new bool? ShowDialog()
        {
            IsModal = true;
            try
            {
                return base.ShowDialog();
            }
            finally
            {
                IsModal = false;
            }
        }
    }

    public class HsButton : Button
    {
        public static readonly DependencyProperty IconResourceKeyProperty =
            DependencyProperty.Register("IconResourceKey", typeof(string), typeof(HsButton));
        public static readonly DependencyProperty BackgroundMouseOverBrushProperty =
            DependencyProperty.Register("BackgroundMouseOverBrush", typeof(Brush), typeof(HsButton));
        public static readonly DependencyProperty ForegroundMouseOverBrushProperty =
            DependencyProperty.Register("ForegroundMouseOverBrush", typeof(Brush), typeof(HsButton));
        public static readonly DependencyProperty BackgroundPressedBrushProperty =
            DependencyProperty.Register("BackgroundPressedBrush", typeof(Brush), typeof(HsButton));

        /// <summary>Key (or path) of the icon shown on the button.</summary>
        public string IconResourceKey
        {
            get { return (string)GetValue(IconResourceKeyProperty); }
            set { SetValue(IconResourceKeyProperty, value); }
        }

        public Brush BackgroundMouseOverBrush
        {
            get { return (Brush)GetValue(BackgroundMouseOverBrushProperty); }
            set { SetValue(BackgroundMouseOverBrushProperty, value); }
        }

        public Brush ForegroundMouseOverBrush
        {
            get { return (Brush)GetValue(ForegroundMouseOverBrushProperty); }
            set { SetValue(ForegroundMouseOverBrushProperty, value); }
        }

        public Brush BackgroundPressedBrush
        {
            get { return (Brush)GetValue(BackgroundPressedBrushProperty); }
            set { SetValue(BackgroundPressedBrushProperty, value); }
        }
    }

    public class HsIconButton : Button
    {
    }

    public class HsCheckBox : CheckBox
    {
    }

    public class HsComboBox : ComboBox
    {
        public static readonly DependencyProperty LabelContentProperty =
            DependencyProperty.Register("LabelContent", typeof(object), typeof(HsComboBox));

        /// <summary>Caption shown beside the box.</summary>
        public object LabelContent
        {
            get { return GetValue(LabelContentProperty); }
            set { SetValue(LabelContentProperty, value); }
        }

        /// <summary>Name of the list the box shows (e.g. "userAccount").</summary>
        public string Key { get; set; }
    }

    public class HsListBox : ListBox
    {
    }

    public class HsTabControl : TabControl
    {
    }

    public class HsDatePicker : DatePicker
    {
        /// <summary>The chosen date (the picker's SelectedDate).</summary>
        public DateTime? Value
        {
            get { return SelectedDate; }
            set { SelectedDate = value; }
        }
    }

    public class HsContextMenu : ContextMenu
    {
    }

    public class HsProgressBar : ProgressBar
    {
        public CornerRadius BorderCornerRadius { get; set; }
    }

    /// <summary>Busy indicator: an indeterminate progress bar.</summary>
    public class HsProgressRing : ProgressBar
    {
        public HsProgressRing()
        {
            IsIndeterminate = true;
        }
    }

    /// <summary>Scrolling text: the stand-in shows its content still.</summary>
    public class HsMarquee : ContentControl
    {
        public TimeSpan Duration { get; set; }
    }

    /// <summary>Slide-in panel: shown while IsOpen.</summary>
    public class HsFlyout : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(HsFlyout),
                new FrameworkPropertyMetadata(false, (d, e) => ((HsFlyout)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public HsFlyout()
        {
            Visibility = Visibility.Collapsed;
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public bool AreAnimationsEnabled { get; set; }
    }

    /// <summary>Check-code picture: the stand-in shows the code as text.</summary>
    public class HsCaptcha : ContentControl
    {
        public Brush CaptchaFontColor
        {
            get { return Foreground; }
            set { Foreground = value; }
        }

        public void SetValue(string code)
        {
            Content = code;
        }
    }

    /// <summary>Button with a drop-down list of choices.</summary>
    public class HsSplitButton : ComboBox
    {
    }

    public class HsAccordion : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new HsAccordionItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is HsAccordionItem;
        }
    }

    public class HsAccordionItem : ListBoxItem
    {
    }
}
