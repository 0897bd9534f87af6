/*
 * Lock-screen control that shows the account and name from GlobalData and unlocks only when the
 * typed password, Base64-encoded and passed through T2Operate.GetSM4Password, equals
 * GlobalData.SecretPwd; it then calls the constructor's action. The password can come from the
 * keyboard or a soft-keyboard popup, and Enter triggers the same check. A separate path requests a
 * verification code; on success a one-second timer drives TimeDelay up to 60, and the bound
 * RestTime and BtnEnable turn the code button into a countdown and back.
 */
using LANVOVIK.Controls.Rules;
using COM.Model;
using COM.T2;
using COM.Utils;
using COM.XmlOperate;
using HSUCF.Communication;
using HSUCF.Tools;
using HSUCF.WPF.Controls;
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace LANVOVIK.Controls.View
{
    public partial class LocalWndCtrl : UserControl, INotifyPropertyChanged
    {
        private System.Action action;
        /// <summary>
        /// Chooses the unlock branch: only the value 2 makes the click check action for null before
        /// calling it.
        /// </summary>
        private int flag;
        static string userToken;
        /// <summary>
        /// Prompt text for tb_prompt, set by the constructor, by SetInfo and by a failed code
        /// request, and reapplied when the control loads.
        /// </summary>
        private string error_info;

        /// <summary>
        /// 获取验证码倒计时定时器
        /// </summary>
        private System.Threading.Timer timerCheckCode;

        /// <summary>
        /// Success message and idle button caption, both read from the display XML when a code
        /// request succeeds; until then they are null.
        /// </summary>
        private string sendCheckCodeSucess;
        private string sendCheckCode;

        /// <summary>
        /// 最大倒计时对话
        /// </summary>
        private int nMaxSendInterval;

        /// <summary>
        /// 倒计时
        /// </summary>
        private int timeDelay;

        /// <summary>
        /// 验证码按钮可用标识（用于控制定时器按钮显示）
        /// </summary>
        private bool btnEnable;

        /// <summary>
        /// 倒计时属性
        /// </summary>
        private int TimeDelay
        {
            get { return timeDelay; }
            set
            {
                // Equal values return early, so no notification or message fires twice for the
                // same count.
                if (value.Equals(timeDelay)) { return; }

                this.timeDelay = value;
                // Only RestTime is announced because the countdown text is derived from timeDelay;
                // this setter runs on the timer's thread-pool thread.
                RaiseChange("RestTime");

                // With nMaxSendInterval at 60 the success box appears when the count reaches 59,
                // the tick before the countdown ends.
                if (value == (nMaxSendInterval - 1))
                {
                    HSUCF.WPF.Controls.Common.MessageBox.Show(this.sendCheckCodeSucess,
                        "提示",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// 显示倒计时结果
        /// </summary>
        public string RestTime
        {
            get
            {
                // Example: timeDelay 55 of 60 gives rest 5 and the text "05"; timeDelay 10 gives
                // "50"; at 60 the idle caption is returned.
                int rest = nMaxSendInterval - timeDelay;

                // Before any request both values are 0, so rest is 0 and the idle caption (null at
                // first) is shown with the button enabled.
                if ((timeDelay == nMaxSendInterval) || (rest == 0))
                {
                    // The guards stop a loop: BtnEnable raises RestTime again, and that second
                    // read finds btnEnable already matching and changes nothing.
                    if (this.btnEnable == false) { this.BtnEnable = true; }
                    return this.sendCheckCode;
                }

                if (this.btnEnable == true) { this.BtnEnable = false; }

                if (rest > 0 && rest < 10) { return "0" + rest; }

                return rest.ToString();
            }
        }

        /// <summary>
        /// 验证码按钮可用标识（用于控制定时器按钮显示）
        /// </summary>
        public bool BtnEnable
        {
            get { return this.btnEnable; }
            set
            {
                // No value comparison here, so both notifications always fire; RestTime is
                // included because the caption depends on the enabled state.
                this.btnEnable = value;
                RaiseChange("RestTime");
                RaiseChange("BtnEnable");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private PropertyChangedEventHandler he = null;

        /// <summary>
        /// action runs after a successful unlock.
        /// </summary>
        public LocalWndCtrl(System.Action _action)
        {
            InitializeComponent();
            action = _action;
        }
        /// <summary>
        /// str_lockInfo becomes the prompt shown once the control has loaded.
        /// </summary>
        public LocalWndCtrl(System.Action _action, string str_lockInfo)
        {
            InitializeComponent();
            action = _action;
            error_info = str_lockInfo;
        }
        #region Command
        private void bt_UnLocal_Click(object sender, RoutedEventArgs e)
        {
            // The password is trimmed, so surrounding spaces are not part of the compared secret.
            string str = this.txtPasswd.Password.Trim();
            if (str == null || str.Length == 0)
            {
                this.SetInfo("请输入登录密码！");
                return;
            }
            // UTF-8 bytes are Base64-encoded and passed to GetSM4Password; the result must equal
            // GlobalData.SecretPwd as a string. On failure SetInfo also clears the password box
            // and refocuses it.
            if (T2Operate.GetSM4Password(StringUtils.Base64Encode(Encoding.UTF8, str)) != GlobalData.SecretPwd)
            {
                this.SetInfo("密码不正确");
                return;
            }

            HSUCF.WPF.Controls.Common.MessageBox.Show("解锁成功", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
            // When flag is 2 a null action just ends the handler; any other flag value calls
            // action directly.
            if (flag == 2)
            {
                if (action != null)
                {
                    action();
                    return;
                }
            }
            else
            {
                action();
            }
        }
        #endregion

        #region Function
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetInfo(error_info);
            // Removing before adding keeps a single subscription even when Loaded fires again or
            // ShowMsg replays this handler.
            board.EveInputCharClick -= Click_SoftKeyboard;
            board.EveInputCharClick += Click_SoftKeyboard;
        }
        /// <summary>
        /// Resets the view: prompt, account and name from GlobalData, hidden code box and
        /// soft-keyboard button, button caption, and an empty password with focus returned to it.
        /// </summary>
        internal void SetInfo(string msg)
        {
            error_info = msg;
            tb_prompt.Text = error_info;
            tb_Account.Text = GlobalData.Account;
            tb_Name.Text = GlobalData.UserFullName;

            this.txtCheckCode.Visibility = btnSoftKeyboard.Visibility = Visibility.Hidden;


            bt_UnLocal.Content = "解 锁";

            this.txtPasswd.Password = "";
            ClearAndFoucus();
        }
        internal void ClearAndFoucus()
        {

            this.txtCheckCode.Text = "";
            SetFocus();
        }

        internal void SetFocus()
        {

            this.txtPasswd.Focus();


        }

        private void Click_SoftKeyboard(string arg1, SoftKeyboardKeys arg2)
        {
            // Key appends the character, Back drops the last one only when the password is
            // non-empty, and Close shuts the popup; other key kinds are ignored.
            if (arg2 == SoftKeyboardKeys.Key)
                txtPasswd.SetPasswordValue(txtPasswd.Password + arg1);
            else if (arg2 == SoftKeyboardKeys.Back && txtPasswd.Password.Length > 0)
                txtPasswd.SetPasswordValue(txtPasswd.Password.Substring(0, txtPasswd.Password.Length - 1));
            else if (arg2 == SoftKeyboardKeys.Close)
                CloseSoftKeyboard();

        }

        private void btnSoftKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the popup, so a second click closes it.
            keyBoard.IsOpen = !keyBoard.IsOpen;
        }

        private void CloseSoftKeyboard()
        {
            this.keyBoard.IsOpen = false;
        }

        /// <summary>
        /// Appends to the code box only while the popup is open and stops at six characters;
        /// further input is dropped.
        /// </summary>
        private void InputKeyBoard(string str)
        {
            if (this.keyBoard.IsOpen == false)
            {
                return;
            }

            if (this.txtCheckCode.Text.Length >= 6)
            {
                ;
            }
            else
            {
                this.txtCheckCode.Text = this.txtCheckCode.Text + str;

            }
        }

        private void BackInput()
        {
            if (this.keyBoard.IsOpen == false)
            {
                return;
            }

            // Removes one character from the end; an empty box or a closed popup is left as it is.
            if (this.txtCheckCode.Text != null && this.txtCheckCode.Text.Length > 0)
            {
                this.txtCheckCode.Text = this.txtCheckCode.Text.Substring(0, this.txtCheckCode.Text.Length - 1);
            }
        }

        #region 下载验证码
        private void bt_GetCheckCode_Click(object sender, RoutedEventArgs e)
        {
            string str = this.tb_Account.Text.Trim();

            // Requests a code for the displayed account; the reply is handled in
            // CallbackGetCheckCode.
            T2Operate.GetForgetPWDCheckcode(str, "sendCodeS", CallbackGetCheckCode);



        }
        private void CallbackGetCheckCode(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Only the first row is read; a null or empty table produces no message and no
            // countdown.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                if (dataTable.Rows[0]["is_success"].ToString() == "1")
                {
                    this.sendCheckCodeSucess = XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "SendCheckCodeSucess");

                    this.sendCheckCode = XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "SendCheckCode");

                    this.nMaxSendInterval = 60;

                    try
                    {
                        // A running countdown is disposed and the count reset, so a repeated
                        // request restarts at 60; timeDelay is set without notifying, so the text
                        // updates on the first tick.
                        if (this.timerCheckCode != null) { this.timerCheckCode.Dispose(); }
                        this.timeDelay = 0;
                        // Due time 0 makes the first tick immediate, then one every 1000 ms;
                        // UpdateUi does not read the DateTime state argument.
                        this.timerCheckCode = new Timer(new TimerCallback(UpdateUi), DateTime.Now, 0, 1000);
                    }
                    catch { ; }
                }
                else
                {
                    // The message is stored untrimmed in error_info, so it also becomes the prompt
                    // when ShowMsg replays the load handler.
                    error_info = dataTable.Rows[0]["error_msg"].ToString();
                    ShowMsg(error_info.Trim());
                }
            }
        }
        #endregion
        private void ShowMsg(string msg)
        {
            // A non-null empty message shows nothing; a null message still goes on to the box.
            if ((msg != null) && (msg.Length == 0))
            {
                ;
            }
            else
            {
                try
                {
                    System.Action act = delegate
                    {
                        var answer = HSUCF.WPF.Controls.Common.MessageBox.Show(msg, "提示", MessageBoxButton.OK, MessageBoxImage.Error);

                        if (answer == MessageBoxResult.OK)
                        {
                            this.UserControl_Loaded(this, new RoutedEventArgs());
                        }
                    };
                    // Queued at Background priority on the control's Dispatcher so the box opens
                    // on the UI thread; after OK the load handler reruns SetInfo with error_info.
                    // If queuing throws, the box is shown directly.
                    this.Dispatcher.BeginInvoke(act, System.Windows.Threading.DispatcherPriority.Background);

                }
                catch
                {
                    HSUCF.WPF.Controls.Common.MessageBox.Show(msg, "提示", MessageBoxButton.OK, MessageBoxImage.Error);

                }

            }
        }
        private void UpdateUi(object obj)
        {
            // With 60 steps the count climbs 1 to 60 over about a minute, and the tick after
            // reaching 60 disposes the timer.
            if (this.TimeDelay >= this.nMaxSendInterval)
            {
                if (this.timerCheckCode != null) { this.timerCheckCode.Dispose(); }
                return;
            }
            this.TimeDelay++;
        }
        #endregion
        #region OnXXXX
        private void RaiseChange(string propName)
        {
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot leave a null delegate.
            PropertyChangedEventHandler he = this.PropertyChanged;
            if (he != null)
            {
                he(this, new PropertyChangedEventArgs(propName));
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Enter anywhere in the control raises the unlock button's Click and runs the same
            // password check; base handling runs first.
            if (e.Key.Equals(Key.Enter))
            {
                bt_UnLocal.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, null));
            }
        }
        #endregion
    }
}
