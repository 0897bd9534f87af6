using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.Controls
{
    /// <summary>
    /// Control that shows its Text one character per line, by writing a newline-separated copy into
    /// the TextBlock it holds.
    /// </summary>
    public class VerticalTextBlock : Control
    {
        private string text;
        private TextBlock textBlock;

        /// <summary>
        /// Because OnTextChanged is the registered callback, every change to Text, whether from a
        /// binding, a style or the setter, reaches CreateVerticalText through _text.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(VerticalTextBlock), new PropertyMetadata(new PropertyChangedCallback(OnTextChanged)));
        /// <summary>
        /// 重写此方法，防止继承时无效
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        private String _text
        {
            get { return text; }
            // The field is stored before the rebuild, so CreateVerticalText works from the new
            // value.
            set { text = value; CreateVerticalText(text); }
        }

        private TextBlock _textBlock
        {
            get { return textBlock; }
            set { textBlock = value; }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }


        private static void OnTextChanged(object o, DependencyPropertyChangedEventArgs e)
        {
            // The sender is cast with as, so a sender of any other type is ignored.
            VerticalTextBlock verticalTextBlock = o as VerticalTextBlock;
            if (verticalTextBlock != null)
            {
                verticalTextBlock.OnTextChanged((string)e.NewValue);
            }
        }

        private void OnTextChanged(string newValue)
        {
            _text = newValue;
        }

        private void CreateVerticalText(string text)
        {
            // While no TextBlock is held, the method returns without building anything.
            if (_textBlock == null)
            {
                return;
            }
            StringBuilder stringBuilder = new StringBuilder();
            // Null text skips the loop, so the TextBlock gets an empty string.
            for (int i = 0; text != null && i < text.Length; i++)
            {
                stringBuilder.Append(text[i]);
                // Each character is followed by a newline, so "ab" becomes "a\nb\n", which ends
                // with a line break.
                stringBuilder.Append("\n");
            }
            _textBlock.Text = stringBuilder.ToString();
        }
    }
}
