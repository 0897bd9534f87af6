/*
 * Shows a translucent cover with a message line, a password box and unlock and minimise buttons,
 * and reports back through the two callbacks the constructor takes. The unlock button, or Enter,
 * runs Unlock. Unlock checks the entered password against GlobalData.SecretPwd and calls the
 * unlock callback only on a match. Otherwise it shows a message and puts focus back in the box, so
 * the cover stays until the right password is given.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using COM.Model;
using COM.T2;
using COM.Utils;

namespace LANVOVIK.Controls.View
{
    /// <summary>
    /// The cover the trade panel (EntrustAll's TradeMain) lays over itself while the trade is locked: the reason,
    /// the login password box, unlock and minimise. As the main window's lock screen (LocalWndCtrl), the
    /// login password unlocks.
    /// </summary>
    public class CtrlTradeLock : UserControl
    {
        /// <summary>
        /// Set once by the constructor and may be null, since it is called with ?.Invoke; min is
        /// kept only by the button's handler.
        /// </summary>
        private readonly Action unlock;
        private readonly TextBlock txtMsg = new TextBlock { Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Center };
        private readonly PasswordBox txtPasswd = new PasswordBox { Width = 160, Margin = new Thickness(4) };

        public CtrlTradeLock(Action unlock, Action min)
        {
            this.unlock = unlock;
            // IsDefault lets Enter typed in the password box press this button.
            Button btnUnlock = new Button { Content = "解锁", Margin = new Thickness(4), IsDefault = true };
            btnUnlock.Click += (s, e) => Unlock();
            Button btnMin = new Button { Content = "最小化", Margin = new Thickness(4) };
            btnMin.Click += (s, e) => min?.Invoke();

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            buttons.Children.Add(btnUnlock);
            buttons.Children.Add(btnMin);
            StackPanel panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            panel.Children.Add(txtMsg);
            panel.Children.Add(txtPasswd);
            panel.Children.Add(buttons);
            // The 0xCC alpha dark fill covers what lies beneath while leaving it faintly visible.
            Content = new Grid { Background = new SolidColorBrush(Color.FromArgb(0xCC, 0, 0, 0)), Children = { panel } };
        }

        public void SetMsg(string msg)
        {
            txtMsg.Text = msg;
        }

        public void SetFocus()
        {
            txtPasswd.Focus();
        }

        public void ClearAndFoucus()
        {
            txtPasswd.Clear();
            SetFocus();
        }

        private void Unlock()
        {
            // Trimming makes a password of only spaces count as empty, so it gets the prompt and
            // not a compare.
            if (txtPasswd.Password.Trim().Length == 0)
            {
                SetMsg("请输入登录密码！");
                SetFocus();
                return;
            }
            // The trimmed text is UTF-8 encoded, Base64 encoded, then passed through
            // GetSM4Password, and the result is compared as a string with the stored value.
            if (T2Operate.GetSM4Password(StringUtils.Base64Encode(Encoding.UTF8, txtPasswd.Password.Trim())) != GlobalData.SecretPwd)
            {
                SetMsg("密码不正确");
                ClearAndFoucus();
                return;
            }
            unlock?.Invoke();
        }
    }
}
