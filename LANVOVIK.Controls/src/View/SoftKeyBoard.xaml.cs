/*
 * A WPF soft keyboard that writes characters onto a panel of buttons and reports key presses to
 * subscribers. When loaded, it builds a character sequence (a randomly rotated digit row, then
 * letters and punctuation) and puts it on the buttons in panel order. Caps Lock and Shift flags
 * change how each character is shown. A key click sends the button's shown text, and Shift turns
 * off after one key. Backspace and Close send an empty string tagged with their key kind.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using LANVOVIK.Controls.Rules;

namespace LANVOVIK.Controls.View
{
    /// <summary>
    /// SoftKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class SoftKeyBoard : UserControl
    {
        public SoftKeyBoard()
        {
            InitializeComponent();
        }

        private char[] charStr;

        private List<char> specialCharKey;

        private List<char> specialCharValue;

        private bool isShiftChar = false;

        private bool isUpperChar = false;

        private Random randInt;

        private int startIndex;

        private Action<string, SoftKeyboardKeys> _eveInputCharClick;

        /// <summary>
        /// 设置按键字符
        /// </summary>
        private void SetKeyBordBtnContent(int index, char[] strChar)
        {
            // The loop stops when either the characters or the panel children run out, so any
            // extra buttons keep their old content.
            for (int i = 0; i < strChar.Length && index + i < keyPanel.Children.Count; i++)
            {
                char key = strChar[i];
                int special = specialCharKey.IndexOf(key);
                // Shift takes priority and maps digits and punctuation by position to the symbol
                // list, e.g. ';' at index 10 becomes ':'. Letters are uppercase only when exactly
                // one of Caps and Shift is set, so Shift with Caps on gives lowercase.
                if (isShiftChar && special >= 0)
                    key = specialCharValue[special];
                else if (char.IsLetter(key) && isUpperChar != isShiftChar)
                    key = char.ToUpper(key);
                ((Button)keyPanel.Children[index + i]).Content = key.ToString();
            }
        }

        /// <summary>
        /// 软键盘事件
        /// </summary>
        private void SoftKeyBoard_Click(object sender, RoutedEventArgs e)
        {
            Button key = e.OriginalSource as Button;
            if (key == null)
                return;
            // Sends the button's current label, so Shift and Caps are already applied to the text.
            _eveInputCharClick?.Invoke(key.Content.ToString(), SoftKeyboardKeys.Key);
            // Shift applies to one key only, and the labels are redrawn without it afterwards.
            if (isShiftChar)
            {
                isShiftChar = false;
                SetKeyBordBtnContent(0, charStr);
            }
        }

        /// <summary>
        /// 控制是否大写字幕
        /// </summary>
        private void SoftKeyBoardCapsLock_Click(object sender, RoutedEventArgs e)
        {
            isUpperChar = !isUpperChar;
            SetKeyBordBtnContent(0, charStr);
        }

        /// <summary>
        /// 软键盘Shift
        /// </summary>
        private void SoftKeyBoardShift_Click(object sender, RoutedEventArgs e)
        {
            isShiftChar = !isShiftChar;
            SetKeyBordBtnContent(0, charStr);
        }

        /// <summary>
        /// 退格（软键盘）
        /// </summary>
        private void SoftKeyBoardBackspace_Click(object sender, RoutedEventArgs e)
        {
            _eveInputCharClick?.Invoke(string.Empty, SoftKeyboardKeys.Back);
        }

        private void LoadKeyBoard(object sender, RoutedEventArgs e)
        {
            // The digit row starts at a random digit each time the keyboard is shown.
            string digits = "1234567890";
            randInt = new Random();
            // Example: startIndex 3 gives the digit row "4567890123".
            startIndex = randInt.Next(digits.Length);
            charStr = (digits.Substring(startIndex) + digits.Substring(0, startIndex) + "qwertyuiopasdfghjkl;zxcvbnm,./").ToCharArray();
            specialCharKey = new List<char>("1234567890;,./");
            // Must keep the same length and order as specialCharKey, because characters are
            // matched by index.
            specialCharValue = new List<char>("!@#$%^&*():<>?");
            SetKeyBordBtnContent(0, charStr);
        }

        private void SoftKeyBoardClose_Click(object sender, RoutedEventArgs e)
        {
            _eveInputCharClick?.Invoke(string.Empty, SoftKeyboardKeys.Close);
        }

        /// <summary>
        /// Explicit accessors forward to the private delegate that every click handler invokes.
        /// </summary>
        public event Action<string, SoftKeyboardKeys> EveInputCharClick
        {
            add
            {
                _eveInputCharClick += value;
            }
            remove
            {
                _eveInputCharClick -= value;
            }
        }
    }
}
