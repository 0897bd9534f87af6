namespace LANVOVIK.Login.Window
{
    /// <summary>
    /// 常量类
    /// </summary>
    internal class ContentConst
    {
        /// <summary>
        /// 短信发送间隔60秒
        /// </summary>
        internal const int Max_Send_Interval = 60;

        /// <summary>
        /// 2 * 1024 * 1024 = 2,097,152 bytes.
        /// </summary>
        internal const long Max_Upload_Size = 2 * 1024 * 1024;
        /// <summary>
        /// 输入账号提示
        /// </summary>
        internal const string InputAccount = "InputAccount";

        /// <summary>
        /// These values are lookup keys, not display text. They are passed to GetMainContent to
        /// fetch the shown wording, so renaming one breaks its lookup unless the content entry is
        /// renamed too.
        /// </summary>
        public const string Phone = "Phone";

        /// <summary>
        /// 验证码提示
        /// </summary>
        internal const string CheckCode = "CheckCode";

        /// <summary>
        /// 下一步
        /// </summary>
        internal const string NextStep = "NextStep";

        /// <summary>
        /// 忘记密码
        /// </summary>
        internal const string Forgetpwd = "Forgetpwd";

        /// <summary>
        /// 发送验证码到客户的手机
        /// </summary>
        internal const string Send2PhoneSuccess = "Send2PhoneSuccess";

        /// <summary>
        /// This is the label for the send-code button. RestTime appends the remaining seconds to it
        /// during the countdown.
        /// </summary>
        internal const string SendCheckCode = "SendCheckCode";

        /// <summary>
        /// This message is shown when the server accepts a code request and the countdown starts.
        /// </summary>
        internal const string SendCheckCodeSucess = "SendCheckCodeSucess";


        /// <summary>
        /// 客户协议
        /// </summary>
        internal const string Agreement = "Agreement";

        /// <summary>
        /// 注册
        /// </summary>
        internal const string Registor = "Registor";

        /// <summary>
        /// 姓名提示
        /// </summary>
        internal const string InputName = "InputName";

        /// <summary>
        /// 密码提示
        /// </summary>
        internal const string InputPwd = "InputPwd";

        /// <summary>
        /// 确认密码提示
        /// </summary>
        internal const string InputConfirmPwd = "InputConfirmPwd";

        /// <summary>
        /// <!--身份证-->
        /// </summary>
        internal const string IDCard = "IDCard";

        /// <summary>
        /// <!--护照-->
        /// </summary>
        internal const string HuZhao = "HuZhao";
        /// <summary>
        /// <!--军官证-->
        /// </summary>
        internal const string JunGuanZheng = "JunGuanZheng";

        /// <summary>
        /// <!--证件号-->
        /// </summary>
        internal const string CertNo = "CertNo";


        /// <summary>
        /// <!--邮箱-->
        /// </summary>
        internal const string Email = "Email";

        /// <summary>
        /// <!--邮政-->
        /// </summary>

        internal const string ZipCode = "ZipCode";


        /// <summary>
        /// <!--我已阅读签署-->
        /// </summary>
        internal const string Argee = "Argee";

        /// <summary>
        /// <!--提交-->
        /// </summary>
        internal const string Sumbit = "Sumbit";
        /// <summary>
        /// 注册提交时提示信息
        /// </summary>
        internal const string RegistorOk = "RegistorOk";

        /// <summary>
        /// PleaseAgree, PleaseInputPwd and ConfirmPwdError are lookup keys in the same way as the
        /// others.
        /// </summary>
        internal const string PleaseAgree = "PleaseAgree";

        internal const string PleaseInputPwd = "PleaseInputPwd";

        internal const string ConfirmPwdError = "ConfirmPwdError";

        /// <summary>
        /// 长度为6~20个字符，不能全为数字、全为字母或全为符号。
        /// </summary>
        internal const string PwdReg = @"(?!^[0-9]+$)(?!^[A-z]+$)(?!^[^A-z0-9]+$)^.{6,20}$";

        /// <summary>
        /// 手机号
        /// </summary>
        internal const string mobiePhone = @"^((\+?86)|(\(\+86\)))?(13[0-9]{9}|15[012356789][0-9]{8}|18[056789][0-9]{8}|17[0-9]{9}|199[0-9]{8})$";
    }
}
