/*
 * Collects a new password twice, checks it and submits it to the T2 service in one of two modes
 * chosen by the constructor. The parameterless constructor shows the old-password field, and
 * submitting calls ChangePayPwd with the typed old password. The two-argument constructor hides
 * that field, keeps the given old password and account, and calls ChangeLoginPwd. Both modes share
 * btnSubmit_Click, which runs its checks in a fixed order and stops at the first failure. The
 * Return handlers walk focus from field to field before submitting, and isChangeSuc records the
 * outcome once the window closes.
 */
using COM.Model;
using COM.T2;
using COM.Utils;
using COM.XmlOperate;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace LANVOVIK.Login.Window
{
    /// <summary>
    /// changePasswordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class changePasswordWindow : System.Windows.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// True only after a successful submit. Escape and Cancel set it back to false before
        /// closing.
        /// </summary>
        public bool isChangeSuc = false;

        string OldPsd;//登录原密码
        string UserId;//账号

        public changePasswordWindow()
        {
            InitializeComponent();
            stOldPassword.Focus();
            spOldPassword.Visibility = System.Windows.Visibility.Visible;//初始化界面-登录前

        }

        public changePasswordWindow(string oldPwd, string userId)
        {
            InitializeComponent();
            spOldPassword.Visibility = System.Windows.Visibility.Collapsed;//初始化界面-登录后
            this.Height = 160;
            // OldPsd is compared with the encrypted new password in btnSubmit_Click and is passed
            // to ChangeLoginPwd unchanged. For the same-password check to match, it has to be in
            // the form GetSM4Password produces.
            OldPsd = oldPwd;
            UserId = userId;
        }

        void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            string retMsg = string.Empty;

            //验证原密码
            if (spOldPassword.Visibility == System.Windows.Visibility.Visible)
            {
                if (this.stOldPassword.Value == "")
                {
                    HSUCF.WPF.Controls.HsMessageBox.Show(IniOperate.GetDisplaySetting("Fund", "OldPswNotNull", enumBizType.Fund));
                    return;
                }
            }


            //验证新密码
            if (this.stNewPassword.Value == "")
            {
                HSUCF.WPF.Controls.HsMessageBox.Show(IniOperate.GetDisplaySetting("Fund", "NewPswNotNull", enumBizType.Fund));
                return;
            }
            // In the visible mode the two boxes are compared directly. In the hidden mode the new
            // value is Base64-encoded as UTF-8, passed through GetSM4Password and compared with
            // the stored OldPsd.
            if (spOldPassword.Visibility == System.Windows.Visibility.Visible)
            {
                if (this.stNewPassword.Value == this.stOldPassword.Value)
                {
                    HSUCF.WPF.Controls.HsMessageBox.Show(IniOperate.GetDisplaySetting("Fund", "NewPswSame", enumBizType.Fund));
                    this.stNewPassword.Clear();
                    this.stSurePassword.Clear();
                    this.stNewPassword.Focus();
                    return;
                }

            }
            else
            {
                if (T2Operate.GetSM4Password(StringUtils.Base64Encode(Encoding.UTF8, this.stNewPassword.Value)) == OldPsd)
                {
                    HSUCF.WPF.Controls.HsMessageBox.Show(IniOperate.GetDisplaySetting("Fund", "NewPswSame", enumBizType.Fund));
                    this.stNewPassword.Clear();
                    this.stSurePassword.Clear();
                    this.stNewPassword.Focus();
                    return;
                }
            }

            // The decoded new password must be 10 to 20 characters long and pass
            // isMatchPassword_strong. For example, Abcdef1234 has ten characters in three classes
            // and passes. abcdefgh12 has only lowercase letters and digits and is rejected, and
            // the confirm box is cleared along with it.
            if (HSUCF.WPF.Controls.HsSecureTextBox.Decode(this.stNewPassword.Value).Length < 10 || HSUCF.WPF.Controls.HsSecureTextBox.Decode(this.stNewPassword.Value).Length > 20 || !isMatchPassword_strong(HSUCF.WPF.Controls.HsSecureTextBox.Decode(this.stNewPassword.Value)))
            {
                HSUCF.WPF.Controls.HsMessageBox.Show("新密码长度应不少于10 位，且包含英文字母大小写、符号、数字的至少三种组合！");
                this.stNewPassword.Clear();
                this.stSurePassword.Clear();
                this.stNewPassword.Focus();
                return;
            }

            //验证确认密码
            if (this.stSurePassword.Value == "")
            {
                HSUCF.WPF.Controls.HsMessageBox.Show(IniOperate.GetDisplaySetting("Fund", "SurePswNotNull", enumBizType.Fund));
                this.stSurePassword.Focus();
                return;
            }

            //确认密码与新密码不一致  
            if (this.stNewPassword.Value != this.stSurePassword.Value)
            {
                HSUCF.WPF.Controls.HsMessageBox.Show(IniOperate.GetDisplaySetting("Fund", "NewPswDistinct", enumBizType.Fund));
                this.stNewPassword.Clear();
                this.stSurePassword.Clear();
                this.stSurePassword.Focus();
                return;
            }
            // Nothing is sent unless the user answers OK. Cancel returns with every box still
            // filled.
            MessageBoxResult result = HSUCF.WPF.Controls.HsMessageBox.Show(IniOperate.GetDisplaySetting("Fund", "ChangePswSure", enumBizType.Fund), "", MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK) { }
            else
            {
                return;
            }

            bool isSuccess = false;

            if (spOldPassword.Visibility == System.Windows.Visibility.Visible)
            {
                isSuccess = T2Operate.ChangePayPwd(HSUCF.WPF.Controls.HsSecureTextBox.Decode(stOldPassword.Value), HSUCF.WPF.Controls.HsSecureTextBox.Decode(stNewPassword.Value), "password", ref retMsg);
            }
            else
            {
                isSuccess = T2Operate.ChangeLoginPwd(UserId, OldPsd, HSUCF.WPF.Controls.HsSecureTextBox.Decode(stNewPassword.Value), "password", ref retMsg); 
            }


            // All three boxes are wiped whatever the outcome, so a failed attempt has to be typed
            // again from scratch.
            stOldPassword.Clear(); stNewPassword.Clear(); stSurePassword.Clear();

            if (isSuccess)
            {
                this.isChangeSuc = true;
                this.Close();
            }
            else
            {
                // Builds the failure text and the reason label, and the service's retMsg is
                // appended after them.
                string msg = (isSuccess ? IniOperate.GetDisplaySetting("Fund", "ChangePswSuccess", enumBizType.Fund) + "\r\n" : IniOperate.GetDisplaySetting("Fund", "ChangePswFailed", enumBizType.Common) + "\r\n" + IniOperate.GetDisplaySetting("Fund", "FailedReasonIs", enumBizType.Fund));

                HSUCF.WPF.Controls.HsMessageBox.Show(msg + retMsg);
            }
        }

        bool isMatchPassword(string password)
        {
            int num = 0;
            if (Regex.IsMatch(password, "[a-zA-Z]"))
                num++;
            if (Regex.IsMatch(password, "[0-9]"))
                num++;
            if (Regex.IsMatch(password, "[^a-zA-Z0-9]"))
                num++;

            if (num >= 2)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Counts how many of four classes appear: lowercase, uppercase, digit and the listed
        /// symbols. Three or more pass. Characters outside the symbol set, such as a space, a tilde
        /// or square brackets, count toward no class, so abcdefgh~1 scores two and fails.
        /// </summary>
        bool isMatchPassword_strong(string password)
        {
            int num = 0;
            if (Regex.IsMatch(password, "[a-z]"))
                num++;
            if (Regex.IsMatch(password, "[A-Z]"))
                num++;
            if (Regex.IsMatch(password, "[0-9]"))
                num++;
            if (Regex.IsMatch(password, "[!@#$%^&*()_+\\-=$${};':\"\\\\|,.<>\\/?]"))
                num++;

            if (num >= 3)
                return true;
            else
                return false;
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaiseChange(string propName)
        {
            PropertyChangedEventHandler propChanged = PropertyChanged;
            if (propChanged != null)
            {
                propChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        /// <summary>
        /// Return whose original source isn't a UIElement returns before base handling, while other
        /// Return presses go on to base. Escape is marked handled and closes with isChangeSuc
        /// false.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UIElement uie = e.OriginalSource as UIElement;
                if (uie == null)
                    return;
            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                this.isChangeSuc = false;
                this.Close();
            }
            base.OnKeyDown(e);
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.stOldPassword.Clear(); this.stNewPassword.Clear(); this.stSurePassword.Clear();
            this.isChangeSuc = false;
            this.Close();
        }
        /// <summary>
        /// Return in the old-password box moves to the new box, and Return there moves to the
        /// confirm box.
        /// </summary>
        private void oldPas_keyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.stNewPassword.Focus();
            }
        }
        private void newPas_keyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.stSurePassword.Focus();
            }
        }
        /// <summary>
        /// Return in the confirm box submits as if the button were clicked. btnSubmit_Click doesn't
        /// read its arguments, so passing nulls works.
        /// </summary>
        private void newSurePas_keyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSubmit_Click(null, null);
            }
        }
    }
}
