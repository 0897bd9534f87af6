// Stand-in for the HSUCF password box (outside code): a TextBox whose text is the password.
// Value hands the password on in an encoded form; Decode turns that back into the password.
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace HSUCF.WPF.Controls
{
    public class HsSecureTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(HsSecureTextBox));

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); ToolTip = value; }
        }

        public string Password
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>The password, encoded; empty when nothing was typed.</summary>
        public string Value => string.IsNullOrEmpty(Text) ? "" : Encode(Text);

        public void SetPasswordValue(string password)
        {
            Text = password;
        }

        public static string Decode(string value)
        {
            return string.IsNullOrEmpty(value) ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }

        private static string Encode(string password)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(password));
        }
    }
}
