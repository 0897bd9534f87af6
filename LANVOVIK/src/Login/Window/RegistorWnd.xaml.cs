/*
 * Drives a registration window with two tab pages, one for a personal account and one for a
 * company account, plus an 18-character validation rule used by its inputs. The window is its own
 * DataContext, and the bindable flags and countdown text are raised through PropertyChanged. A
 * phone number from the active tab requests a check code through T2Operate, and a success reply
 * starts a one-shot timer that ticks once per second. Each tick lowers the countdown until the
 * send button is enabled again. Each submit handler validates the fields in a fixed order,
 * disables its button, and sends the request asynchronously. The reply callbacks re-enable the
 * button and use the Dispatcher to show messages and close the window.
 */
using HSUCF.WPF.Controls;
using COM.Model;
using COM.T2;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using HSUCF.Communication;
using COM.XmlOperate;
using Microsoft.Win32;
using System.Windows.Controls;
using System.IO;

namespace LANVOVIK.Login.Window
{
    /// <summary>
    /// RegistorWnd.xaml 的交互逻辑
    /// </summary>
    public partial class RegistorWnd : HsWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so it is shared by every instance and filled only once; it maps the certificate
        /// combo box index to the code sent to the server.
        /// </summary>
        static SortedList<int, string> lst;
        /// <summary>
        /// Personal-tab fields checked in array order on submit; the first one with a validation
        /// error gets focus and stops the submit. Password and certificate number fields are not in
        /// this list.
        /// </summary>
        HsTextBox[] txtBoxes;
        /// <summary>
        /// One-shot System.Threading.Timer that drives the check-code countdown; it fires on a
        /// thread-pool thread and re-arms itself from UpdateUi.
        /// </summary>
        Timer timerCheckCode;

        /// <summary>
        /// The three strings below are filled by InitContent and later used from callbacks and
        /// RestTime.
        /// </summary>
        private string sendCheckCodeSucess = null;
        private string sendCheckCode = null;
        private string registorSuccess = null;

        /// <summary>
        /// Company-tab fields validated in array order by Btn_SubmitCompany_Click.
        /// </summary>
        HsTextBox[] txtCompanyBoxes;

        /// <summary>
        /// Path of the picture chosen in SubmitPic1; OnClosed resets it to null.
        /// </summary>
        private string selectedImage;
        public string SelectedImage
        {
            get { return selectedImage; }
            set
            {
                if (selectedImage != value)
                {
                    selectedImage = value;
                    RaiseChange("SelectedImage");
                }
            }
        }

        public RegistorWnd()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because it writes into the named controls that the
            // XAML creates.
            InitContent();

            // Keys 0 to 2 must stay in the same order as the three certificate types that
            // InitContent adds to cmdCertType, since SelectedIndex is used directly as the key.
            if (lst == null)
            {
                lst = new SortedList<int, string>();
                lst.Add(0, "P01");
                lst.Add(1, "P10");
                lst.Add(2, "P11");
            }

            txtBoxes = new HsTextBox[] { txtAccount, txtName, txtEmail, txtZipCode, txtPhoneNo, txtCheckCode };
            txtCompanyBoxes = new HsTextBox[] { txtCompanyAccount, txtCompanyPhone, txtCompanyCheckCode, txtCompanyEmail, txtCompanyName, txtCompanyAddress, txtCompanyZipcode, txtCompanyLegalRepr, txtCompanyContactor, txtCompanyContactorPhone, txtCompanyContactorMobie, txtCompanyContactorEmail, txtCompanyContactorNo };

            timerCheckCode = new Timer(UpdateUi);

            // Bindings resolve against this window, so RestTime, BtnEnable, BtnNextEnable,
            // EnableCompany and SelectedImage update through RaiseChange.
            DataContext = this;
        }

        /// <summary>
        /// Loads every label, watermark and message text from the same XML display section, so
        /// changing the UI language means editing that section, not this code.
        /// </summary>
        private void InitContent()
        {
            Title = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "Registor");
            txtAccount.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "InputAccount");
            txtName.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "InputName");
            txtPwd.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "InputPwd");
            txtConfirmPwd.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "InputConfirmPwd");
            cmdCertType.Items.Add(XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "IDCard"));
            cmdCertType.Items.Add(XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "HuZhao"));
            cmdCertType.Items.Add(XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "JunGuanZheng"));
            txtCertNo.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "CertNo");
            txtEmail.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "Email");
            txtZipCode.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "ZipCode");
            txtPhoneNo.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "Phone");
            txtCheckCode.Watermark = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "CheckCode");
            chkAgree.Content = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "Argee");
            txtAgree.Text = string.Format("《{0}》", XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "Agreement"));
            btnSubmit.Content = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "Sumbit");

            // These are cached here instead of shown directly, because RestTime and the reply
            // callbacks need them later.
            sendCheckCode = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "SendCheckCode");
            sendCheckCodeSucess = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "SendCheckCodeSucess");
            registorSuccess = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "RegistorOk");
        }

        /// <summary>
        /// Starts true and is set to false while a company registration request is in flight.
        /// </summary>
        private bool enableCompany = true;
        public bool EnableCompany
        {
            get { return enableCompany; }
            set
            {
                if (enableCompany != value)
                {
                    enableCompany = value;
                    RaiseChange("EnableCompany");
                }
            }
        }

        #region 发送验证码
        private void Btn_SendCheckCode_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            string phoneNo;
            // Tab index 0 is the personal page; any other index reads the phone number from the
            // company page.
            if (tbroot.SelectedIndex == 0)
            {
                this.txtPhoneNo.IsStartValidation = true;
                if (this.txtPhoneNo.HasValidationError)
                {
                    this.txtPhoneNo.Focus();
                    return;
                }

                phoneNo = this.txtPhoneNo.Text;
            }
            else
            {
                this.txtCompanyPhone.IsStartValidation = true;
                if (this.txtCompanyPhone.HasValidationError)
                {
                    this.txtCompanyPhone.Focus();
                    return;
                }

                phoneNo = this.txtCompanyPhone.Text;
            }

            // Keeps the send button disabled until the reply arrives; on success it stays disabled
            // until the countdown ends.
            BtnEnable = false;
            T2Operate.GetRegistorCheckCode(phoneNo, CallbackGetCheckCode);
        }

        /// <summary>
        /// A missing or empty table only re-enables the button and shows nothing. Only is_success
        /// equal to "1" in the first row counts as sent, and any other value shows that row's
        /// error_msg.
        /// </summary>
        private void CallbackGetCheckCode(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                BtnEnable = true;
                return;
            }

            if (dataTable.Columns.Contains("is_success") && dataTable.Rows[0]["is_success"].ToString() == "1")
            {
                ShowMsg(sendCheckCodeSucess);
                // Due time 0 with period -1 fires UpdateUi once right away; UpdateUi then
                // schedules each following tick itself.
                timerCheckCode.Change(0, -1);
            }
            else 
            {
                ShowMsg(dataTable.Rows[0]["error_msg"].ToString());
                BtnEnable = true;
            }
        }
        #endregion

        #region 注册
        private void Btn_Submit_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            // Each box is forced to validate before HasValidationError is read, so fields the user
            // never touched are still checked.
            for (int i = 0; i < txtBoxes.Length; i++)
            {
                this.txtBoxes[i].StartValidation();
                if (txtBoxes[i].HasValidationError)
                {
                    txtBoxes[i].Focus();
                    return;
                }
            }

            if (chkAgree.IsChecked == false)
            {
                HsMessageBox.Show(this, XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "PleaseAgree"), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            // Value holds the encoded form, so the equality check compares encoded texts and the
            // plain password is decoded only afterwards.
            string pwd = txtPwd.Value;
            string confirmPwd = txtConfirmPwd.Value;
            if (string.IsNullOrEmpty(pwd))
            {
                HsMessageBox.Show(this, XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "PleaseInputPwd"), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            if (pwd != confirmPwd)
            {
                HsMessageBox.Show(this, XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "ConfirmPwdError"), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            string password = HsSecureTextBox.Decode(pwd);
            // For example, "abc123" passes (six characters, not all digits and not all letters),
            // while "123456" or "abcdef" is rejected.
            if (!CheckPwd(password))
            {
                HsMessageBox.Show(this, "登录密码请输入6-20位密码，且包含数字、字符、符号的两种", LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            // A negative index means no certificate type is selected, and lst has no key for it.
            if (cmdCertType.SelectedIndex < 0)
            {
                cmdCertType.Focus();
                return;
            }

            // The submit button stays disabled until CallbackRegistor runs.
            BtnNextEnable = false;
            T2Operate.RegistorSys(txtAccount.Text, txtName.Text, password, lst[cmdCertType.SelectedIndex], txtCertNo.Text, txtZipCode.Text, txtPhoneNo.Text, txtEmail.Text, txtCheckCode.Text, CallbackRegistor);
        }

        /// <summary>
        /// A missing or empty table is reported from the ESB message instead. Only error_no equal
        /// to "0" counts as success, and then the window closes after the success message.
        /// </summary>
        private void CallbackRegistor(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            bool isFailed = dataTable == null || dataTable.Rows.Count <= 0;
            BtnNextEnable = true;
            if (isFailed)
            {
                string msg = T2Operate.GetErrorInfo(esbmsg);
                ShowMsg(msg);
                return;
            }

            if (dataTable.Columns.Contains("error_no") && dataTable.Rows[0]["error_no"].ToString() == "0")
            {
                ShowMsg(registorSuccess);
                // Close must run on the window's thread, so it goes through Dispatcher.Invoke like
                // ShowMsg.
                Dispatcher.Invoke(new Action(() => { Close(); }));
            }
            else
            {
                string error = dataTable.Rows[0]["error_msg"].ToString();
                ShowMsg(error);
            }
        }
        #endregion

        /// <summary>
        /// Does nothing once the window is hidden or closed; otherwise it shows the box
        /// synchronously on the UI thread through Dispatcher.Invoke, so callers on other threads
        /// wait until it is dismissed.
        /// </summary>
        private void ShowMsg(string msg)
        {
            if (!IsVisible)
            {
                return;
            }

            Dispatcher.Invoke(new Action(() => { HsMessageBox.Show(this, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK); }));
        }

        private void Btn_Agreement_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Window login = new AgreementWnd();
            login.Owner = this;
            login.ShowDialog();
        }

        /// <summary>
        /// Countdown seconds; 60 is the idle value and is restored when the count reaches 0.
        /// </summary>
        private int timeDelay = 60;
        private int TimeDelay
        {
            get { return timeDelay; }
            set
            {
                if (timeDelay == value) return;
                timeDelay = value;
                // Raises RestTime instead of TimeDelay, because RestTime is the text derived from
                // this count.
                RaiseChange("RestTime");
            }
        }

        /// <summary>
        /// Shows only the send label when idle (60) or finished (0); otherwise the label is
        /// followed by the seconds left, for example the label plus "59" after the first tick.
        /// </summary>
        public string RestTime
        {
            get
            {
                if (timeDelay == 60 || timeDelay == 0)
                {
                    return sendCheckCode;
                }
                return sendCheckCode + timeDelay;
            }
        }

        #region 倒计时
        private bool btnEnable = true;
        public bool BtnEnable
        {
            get
            {
                return btnEnable;
            }
            set
            {
                if (btnEnable == value) return;
                btnEnable = value;
                RaiseChange("BtnEnable");
            }
        }

        private bool btnNextEnable = true;
        public bool BtnNextEnable
        {
            get
            {
                return btnNextEnable;
            }
            set
            {
                if (btnNextEnable == value) return;
                btnNextEnable = value;
                RaiseChange("BtnNextEnable");
            }
        }

        /// <summary>
        /// Runs on a timer thread. From 60, the first tick gives 59 and re-arms the timer for one
        /// second. The tick that reaches 0 resets the field to 60 without raising RestTime, which
        /// is fine because 0 and 60 show the same text, and then enables the button.
        /// </summary>
        private void UpdateUi(object obj)
        {
            TimeDelay--;
            if (timeDelay == 0)
            {
                timeDelay = 60;
                BtnEnable = true;
            }
            else
            {
                timerCheckCode.Change(1000, -1);
            }
        }
        #endregion

        private bool CheckPwd(string pwd)
        {
            // The lookaheads reject a string made only of digits, only of characters in the A-z
            // range, or only of characters outside those sets, and the anchored part requires 6 to
            // 20 characters.
            return System.Text.RegularExpressions.Regex.IsMatch(pwd, @"(?!^[0-9]+$)(?!^[A-z]+$)(?!^[^A-z0-9]+$)^.{6,20}$");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaiseChange(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter moves focus to the next control, except on the agreement checkbox, where the
            // key is left unhandled for the checkbox.
            if (e.Key == Key.Return)
            {
                UIElement element = e.OriginalSource as UIElement;
                if (element == null)
                    return;

                if (!this.chkAgree.IsFocused)
                {
                    e.Handled = true;
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            else if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Clearing the property raises SelectedImage, so anything bound to the picture path
            // sees null after close.
            SelectedImage = null;
            base.OnClosed(e);
        }

        private void Btn_SubmitCompany_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            // Same validate-then-focus pass as the personal tab, over the company boxes.
            for (int i = 0; i < txtCompanyBoxes.Length; i++)
            {
                this.txtCompanyBoxes[i].StartValidation();
                if (txtCompanyBoxes[i].HasValidationError)
                {
                    txtCompanyBoxes[i].Focus();
                    return;
                }
            }

            if (chkCompany.IsChecked == false)
            {
                HsMessageBox.Show(this, XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "PleaseAgree"), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            // The value from the confirmation box is the one checked for emptiness and later
            // decoded and sent; the other box is only used for the equality check.
            string pwd = txtCompanyConfirmPwd.Value;
            string confirmPwd = txtCompanyPwd.Value;
            if (string.IsNullOrEmpty(pwd))
            {
                HsMessageBox.Show(this, XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "PleaseInputPwd"), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            if (pwd != confirmPwd)
            {
                HsMessageBox.Show(this, XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "ConfirmPwdError"), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            // Keeps the company submit disabled until CallbackComp re-enables it.
            EnableCompany = false;
            // T2Operate.GetJsonObject pairs columns and items by position, so both lists must keep
            // the same length (21) and order. By position, for example, txtCompanyContactorNo's
            // text is sent under creditCodeCard.
            List<string> columns = new List<string>() {"formCode", "status", "bizType", "exchangeId", "account", "password", "cellPhone", "regChkCode", "perEmail", "partFullName", "personAddr", "perZipcode", "legalRepr", "contactor", "officePhone", "contactorMobile", "contactorEmail", "partCategories", "certType", "creditCodeCard", "partCategories1" };
            string account = this.txtCompanyAccount.Text;
            string password = HsSecureTextBox.Decode(txtCompanyConfirmPwd.Value);
            string cellPhone = this.txtCompanyPhone.Text;
            string regChkCode = this.txtCompanyCheckCode.Text;
            string perEmail = this.txtCompanyEmail.Text;
            string partFullName = this.txtCompanyName.Text;
            string personAddr = this.txtCompanyAddress.Text;
            string perZipcode = this.txtCompanyZipcode.Text;
            string legalRepr = this.txtCompanyLegalRepr.Text;
            string contactor = this.txtCompanyContactor.Text;
            string officePhone = this.txtCompanyContactorPhone.Text;
            string contactorMobile = this.txtCompanyContactorMobie.Text;
            string contactorEmail = this.txtCompanyContactorEmail.Text;
            int certType = 1;
            string partCategories = this.txtCompanyContactorNo.Text;

            List<object> items = new List<object>() { "BASIC_MCHT_USER_FORM", "3", "userReg", "0", 
                account, password, cellPhone, regChkCode, perEmail, 
                partFullName, personAddr, perZipcode, legalRepr, contactor, 
                officePhone, contactorMobile, contactorEmail, certType, "C26", partCategories, "mchtType01" };
            List<string> params_ = new List<string>() { "jsonObject" };
            List<object> values = new List<object>() { T2Operate.GetJsonObject(columns, items) };
            T2Exception exception = null;
            // The function number and caption are passed unchanged; the reply arrives in
            // CallbackComp.
            T2Operate.AsyncSendT2(306118, "企业注册", params_, values, CallbackComp, ref exception);
        }

        /// <summary>
        /// Mirrors CallbackRegistor. It re-enables the company submit first, so the button returns
        /// on every outcome.
        /// </summary>
        private void CallbackComp(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            EnableCompany = true;
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                string msg = T2Operate.GetErrorInfo(esbmsg);
                ShowMsg(msg);
                return;
            }

            if (dataTable.Columns.Contains("error_no") && dataTable.Rows[0]["error_no"].ToString() == "0")
            {
                ShowMsg(registorSuccess);
                Dispatcher.Invoke(new Action(() => { Close(); }));
            }
            else
            {
                string error = dataTable.Rows[0]["error_msg"].ToString();
                ShowMsg(error);
            }
        }

        private void SubmitPic1(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "请选择上传的图片";
            openFileDialog.Filter = "图片格式|*.jpg;*.jpeg;*.gif;*.png";
            openFileDialog.Multiselect = false;
            // Only one file can be chosen, and cancelling leaves SelectedImage and img1 unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                string fileName = openFileDialog.FileName;
                FileInfo info = new FileInfo(fileName);
                // The path is stored before the size check, so an oversized file is still kept in
                // SelectedImage while img1 is not shown for it.
                SelectedImage = fileName;
                // 2097152 bytes is 2 × 1024 × 1024, the 2M limit named in the message.
                if (info.Length > 2097152)
                {
                    ShowMsg("仅限jpg/jpeg/gif/png且小于2M的图片");
                    return;
                }
                img1.Visibility = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Accepts only a string of exactly 18 characters, each an ASCII letter or digit. For example,
    /// a 17-character value fails the length test before the pattern runs, and 18 characters
    /// containing a dash fail the pattern.
    /// </summary>
    public class SetLength : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string str = (string)value;
            if (str.Length != 18)
            {
                return new ValidationResult(false, "只能输入18位英文和数字");
            }

            if (System.Text.RegularExpressions.Regex.IsMatch(str, @"^[0-9a-zA-Z]+$"))
            {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, "只能输入18位英文和数字");
        }
    }
}
