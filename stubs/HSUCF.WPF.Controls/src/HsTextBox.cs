// Stand-in for the HSUCF text box (outside code): WPF's TextBox with a caption, a watermark
// and on-demand validation of its Text binding.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace HSUCF.WPF.Controls
{
    public class HsTextBox : TextBox
    {
        public static readonly DependencyProperty LabelContentProperty =
            DependencyProperty.Register("LabelContent", typeof(object), typeof(HsTextBox));
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(HsTextBox));

        private bool isStartValidation;

        /// <summary>Caption shown beside the box.</summary>
        public object LabelContent
        {
            get { return GetValue(LabelContentProperty); }
            set { SetValue(LabelContentProperty, value); }
        }

        public Brush LabelFontBrush { get; set; }

        /// <summary>Hint shown while the box is empty (as its tool tip here).</summary>
        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); ToolTip = value; }
        }

        /// <summary>Once set, the Text binding's validation rules are run.</summary>
        public bool IsStartValidation
        {
            get { return isStartValidation; }
            set
            {
                isStartValidation = value;
                if (value)
                    GetBindingExpression(TextProperty)?.UpdateSource();
            }
        }

        public bool HasValidationError => Validation.GetHasError(this);

        public void StartValidation()
        {
            IsStartValidation = true;
        }
    }
}
