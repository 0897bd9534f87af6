/*
 * Verifies an SMS check code for an account in one of two modes chosen by flag. In mode 0 the
 * account is looked up to show its phone and to capture its stored password and user id. A code is
 * then requested for a password reset, and a correct code opens changePasswordWindow with those
 * values. In mode 1 a correct code just sets isCheckSuc and closes. The send button stays disabled
 * while a request or the 60-second countdown runs, driven by a one-shot Timer that reschedules
 * itself. The window is its own DataContext, so the BtnEnable, BtnNextEnable and RestTime
 * notifications refresh the bound controls.
 */
using COM.Model;
using COM.T2;
using COM.Utils;
using COM.XmlOperate;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.XPath;

namespace LANVOVIK.Login.Window
{
    /// <summary>
    /// ForgetpwdWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ForgetpwdWnd : HsWindow, INotifyPropertyChanged
    {
        string Account = "";
        /// <summary>
        /// Mode switch read by initForm and both button handlers: 0 runs the reset flow and 1 the
        /// login check. The constructor overwrites this default.
        /// </summary>
        public string flag = "1";

        /// <param name="flag">0表示是T+0，1表示T+1</param>
        public ForgetpwdWnd(string flag, string account)
        {
           
            // Account must be stored before InitContent runs, because a non-empty account is
            // copied into the box there and starts the phone lookup at once.
            if (account != "")
            {
                Account = account;
            }
            this.flag = flag;

            InitializeComponent();
            InitContent();
            initForm();
            // Created without a due time, the timer stays idle until a code is sent successfully.
            this.timerCheckCode = new Timer(new TimerCallback(this.UpdateUi));
            this.DataContext = this;
        }



        private void InitContent()
        {
            this.Title = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", ContentConst.Forgetpwd);
            if (Account == "")
            {
                this.txtAccount.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", ContentConst.InputAccount);
            }
            else
            {
                this.txtAccount.Text = Account;
                // Runs the same validation and phone lookup that leaving the box would start, with
                // null arguments the handler doesn't read.
                txtAccount_LostFocus(null, null);
            }
            this.txtPhone.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display",ContentConst.Phone);
            this.txtCheckCode.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", ContentConst.CheckCode);
            this.btnNext.Content = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", ContentConst.NextStep);
            sendCheckCode = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", ContentConst.SendCheckCode);
            sendCheckCodeSucess = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display",ContentConst.SendCheckCodeSucess);
            sendPwdSuccess = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", ContentConst.Send2PhoneSuccess);         
 
        }

        private void initForm()
        {
            if (flag == "0")//T+0--走原来的业务流程
            {
                this.txtAccount.Visibility = System.Windows.Visibility.Visible;

                this.txtPhone.Visibility = System.Windows.Visibility.Collapsed;
                this.Title = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", ContentConst.Forgetpwd);
                this.btnNext.Content = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", ContentConst.NextStep);
                this.Height = 160;
                // txtBoxes lists, in order, the boxes Btn_NextStep_Click validates. Mode 1 checks
                // only the code box.
                txtBoxes = new HsTextBox[] { txtAccount, txtCheckCode };
              
            }
            else
            {
                this.Title = "短信验证码校验";
                this.btnNext.Content = "确定";
                txtBoxes = new HsTextBox[] {  txtCheckCode };
            }
        }

        private void Btn_NextStep_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            // Each box validates in turn, and the first one with an error gets focus, so nothing
            // is sent until all of them pass.
            foreach (HsTextBox txtBox in txtBoxes)
            {
                txtBox.StartValidation();
                if (txtBox.HasValidationError)
                {
                    txtBox.Focus();
                    return;
                }
            }
            // The Next button stays disabled during the synchronous service call and is re-enabled
            // at the end of the method.
            this.BtnNextEnable = false;

            if (flag == "0")//T+0--走原来的业务流程
            {
                //调用服务
                if (T2Operate.checkLoginCode(this.txtAccount.Text, this.txtCheckCode.Text, "forgetLoginPwd"))
                {
                    // oldPwd and userId come from CallbackGetPhone. If the lookup hasn't supplied
                    // both, a correct code leaves the window open with no further action.
                    if (oldPwd != "" && userId != "")
                    {
                        changePasswordWindow bcpw = new changePasswordWindow(oldPwd, userId);
                        bcpw.Owner = this;
                        // ShowDialog blocks until the password window closes, and this window then
                        // closes whatever happened there.
                        bcpw.ShowDialog();
                        this.Dispatcher.Invoke(new Action(() => { this.Close(); }));
                    }
                }
                else
                {
                    string msg = "验证码错误！";
                   
                    ShowMsg(msg);
                }
            }
            else if (flag == "1")
            {
                //调用服务
                if (T2Operate.checkLoginCode(this.txtAccount.Text, this.txtCheckCode.Text, "userLogin"))
                {
                    // The only place isCheckSuc becomes true, for the caller to read after the
                    // window closes.
                    this.isCheckSuc = true;
                    this.Dispatcher.Invoke(new Action(() => { this.Close(); }));
                }
                else
                {
                    string msg = "验证码错误！";
                    ShowMsg(msg);
                }

            }
            this.BtnNextEnable = true;
        }

        private void Btn_SendCheckCode_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (flag == "0")//T+0--走原来的业务流程
            {
                this.txtAccount.StartValidation();
                if (this.txtAccount.HasValidationError)
                {
                    this.txtAccount.Focus();
                    return;
                }
            }

            // The send button stays disabled until CallbackGetCheckCode either re-enables it on
            // failure or hands it over to the countdown.
            this.BtnEnable = false;
            if (flag == "0")//T+0--走原来的业务流程
            {
                // The purpose string differs by mode: forgetLoginPwd in mode 0 and userLogin in
                // mode 1. Each matches the string that checkLoginCode later receives.
                T2Operate.GetForgetPWDCheckcode(this.txtAccount.Text, "forgetLoginPwd", new OnReceivedDataTableDelegate(this.CallbackGetCheckCode));
            }
            if (flag == "1")
            {
                {
                    T2Operate.GetForgetPWDCheckcode(this.txtAccount.Text, "userLogin", new OnReceivedDataTableDelegate(this.CallbackGetCheckCode)); 
                }
            }
        }
        private void CallbackGetCheckCode(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            bool flag = false;
            // A null or empty reply re-enables the send button without showing any message.
            if ((dataTable == null) || (dataTable.Rows.Count <= 0))
            {
                flag = true;
            }
            if (flag)
            {
                this.BtnEnable = true;
            }
            else
            {
                if (dataTable.Columns.Contains("is_success") && dataTable.Rows[0]["is_success"].ToString() == "1")
                {
                    ShowMsg(sendCheckCodeSucess);
                    // A due time of 0 and a period of -1 make the timer fire once right away.
                    // UpdateUi then schedules each later tick itself.
                    this.timerCheckCode.Change(0, -1);
                }
                else
                {
                    ShowMsg(dataTable.Rows[0]["error_msg"].ToString());
                    this.BtnEnable = true;
                }

            }
        }
        private void ShowMsg(string msg)
        {
            // Messages are dropped once the window is no longer shown, so replies that arrive
            // after closing raise no dialog.
            if (!IsVisible)
            {
                return;
            }
            // Invoke runs the dialog on the window's dispatcher and waits for it. ShowMsg is
            // called from the service callbacks as well as from UI handlers.
            Dispatcher.Invoke(  new System.Action(() =>
           {
               HsMessageBox.Show(this,msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);            
           }) );

        }

        /// <summary>
        /// Each call lowers the count by one and reschedules the timer 1000 ms later. Starting from
        /// 60, the immediate first call gives 59. The sixtieth call, about 59 seconds later,
        /// reaches 0, resets the field to 60 and re-enables the send button without scheduling
        /// again.
        /// </summary>
        private void UpdateUi(object obj)
        {
            this.TimeDelay--;
            if ( timeDelay  == 0)
            {
                // Writing the field directly raises no RestTime change. That is fine because 0 and
                // 60 both show the plain send text.
                this.timeDelay = 60;
                this.BtnEnable = true;
                return;
            }
            this.timerCheckCode.Change( 1000, -1);

        }

        private int timeDelay = 60;
        private int TimeDelay
        {
            get
            {
                return this.timeDelay;
            }
            set
            {
                if (timeDelay == value)
                {
                    return;
                }
                this.timeDelay = value;
                // RestTime is raised rather than TimeDelay because RestTime is the text derived
                // from this count.
                this.RaiseChange("RestTime");
            }
        }

        public string RestTime
        {
            get
            {
                // 60 and 0 mean no countdown is running, so the plain text is shown. Otherwise the
                // seconds are appended, so 45 gives the send text followed by 45s.
                if ((this.timeDelay == 60) || (this.timeDelay == 0))
                {
                    return this.sendCheckCode;
                }
                return string.Format("{0}{1}s", this.sendCheckCode, this.timeDelay);
            }
        }
        private bool btnEnable = true;

        public bool BtnEnable
        {
            get
            {
                return this.btnEnable;
            }
            set
            {
                // Equal values return early, so no change notification fires. BtnNextEnable
                // follows the same rule.
                if (this.btnEnable == value)
                {
                    return;
                }
                this.btnEnable = value;
                this.RaiseChange("BtnEnable");
            }
        }
        private bool btnNextEnable = true;

        public bool BtnNextEnable
        {
            get
            {
                return this.btnNextEnable;
            }
            set
            {
                if (this.btnNextEnable == value)
                {
                    return;
                }
                this.btnNextEnable = value;
                this.RaiseChange("BtnNextEnable");
            }
        }


        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaiseChange(string propName)
        {
            PropertyChangedEventHandler propChanged = this.PropertyChanged;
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

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UIElement uie = e.OriginalSource as UIElement;
                if (uie == null)
                    return;
                // Return moves focus to the next control unless the code box has focus, in which
                // case the key is left to base handling.
                if (!this.txtCheckCode.IsFocused)
                {
                    e.Handled = true;
                    uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            if (e.Key == Key.Escape)
            {
                // Escape closes with isCheckSuc false, so the caller sees no successful check.
                isCheckSuc = false;
                e.Handled = true;
                this.Close();
            }
            base.OnKeyDown(e);
        }
        public bool isCheckSuc = false;
        private HsTextBox[] txtBoxes;
        private Timer timerCheckCode;     
        private string sendCheckCodeSucess;
        private string sendCheckCode;
        private string sendPwdSuccess;//改密码短信已经发送
        /// <summary>
        /// Filled by CallbackGetPhone. Each stays empty until a lookup returns a non-empty value
        /// for it.
        /// </summary>
        string oldPwd = "";//登录原密码
        string userId = "";

        /// <summary>
        /// Only an account that passes validation is looked up, and the reply arrives in
        /// CallbackGetPhone.
        /// </summary>
        private void txtAccount_LostFocus(object sender, RoutedEventArgs e)
        {
            txtAccount.StartValidation();
            if (txtAccount.HasValidationError)
                return;
            //调用服务
            T2Operate.GetPhoneByAccount(this.txtAccount.Text, new OnReceivedDataTableDelegate(this.CallbackGetPhone));
        }

        private void CallbackGetPhone(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            bool flag = false;
            if ((dataTable == null) || (dataTable.Rows.Count <= 0))
            {
                flag = true;
            }
            // The Next button is re-enabled on every reply, including an empty one.
            BtnNextEnable = true;
            if (flag)
            {
                string msg = "账号不存在！";
                ShowMsg(msg);
                return;
            }
            else
            {//具体通过字段来绑定
                // A non-empty mobile column is taken as proof that the account exists. The phone
                // box is set on the UI thread, and the stored password and user id are kept only
                // when present.
                if (dataTable.Columns.Contains("mobile") && dataTable.Rows[0]["mobile"].ToString() != "")
                {
                    this.Dispatcher.BeginInvoke((System.Action)delegate()
                    {
                        txtPhone.Text = dataTable.Rows[0]["mobile"].ToString();
                    });
                    if (dataTable.Columns.Contains("login_pwd") && dataTable.Rows[0]["login_pwd"].ToString() != "")
                    {
                        oldPwd = dataTable.Rows[0]["login_pwd"].ToString();
                    }
                    if (dataTable.Columns.Contains("user_id") && dataTable.Rows[0]["user_id"].ToString() != "")
                    {
                        userId = dataTable.Rows[0]["user_id"].ToString();
                    }
                }
                else
                {
                    string msg = "账号不存在！";
                    ShowMsg(msg);
                }

            }
        }
    }
}
