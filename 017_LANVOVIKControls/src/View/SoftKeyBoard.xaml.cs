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
            // Builds the control's elements from its XAML; this must run before any named element
            // of the keyboard is accessed.
            InitializeComponent();
        }

        private char[] charStr;

        private List<char> specialCharKey;

        private List<char> specialCharValue;

        /// <summary>
        /// Shift and caps lock both start off.
        /// </summary>
        private bool isShiftChar = false;

        private bool isUpperChar = false;

        private Random randInt;

        private int startIndex;

        /// <summary>
        /// Backing delegate for EveInputCharClick; it takes a string and a SoftKeyboardKeys value.
        /// </summary>
        private Action<string, SoftKeyboardKeys> _eveInputCharClick;

        /// <summary>
        /// 设置按键字符
        /// </summary>
        private void SetKeyBordBtnContent(int index, char[] strChar)
        {
        }

        /// <summary>
        /// 软键盘事件
        /// </summary>
        private void SoftKeyBoard_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 控制是否大写字幕
        /// </summary>
        private void SoftKeyBoardCapsLock_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 软键盘Shift
        /// </summary>
        private void SoftKeyBoardShift_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 退格（软键盘）
        /// </summary>
        private void SoftKeyBoardBackspace_Click(object sender, RoutedEventArgs e)
        {
        }

        private void LoadKeyBoard(object sender, RoutedEventArgs e)
        {
        }

        private void SoftKeyBoardClose_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Explicit add and remove accessors, so subscribing and unsubscribing run only the code
        /// written in them.
        /// </summary>
        public event Action<string, SoftKeyboardKeys> EveInputCharClick
        {
            add
            {
            }
            remove
            {
            }
        }
    }
}
