// Stand-in for the exchange's trade (T2) server (outside code): users, logins and sessions, the
// codes it sends, passwords and registration.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    public partial class Exchange
    {
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly Dictionary<string, Tuple<string, DateTime>> codes = new Dictionary<string, Tuple<string, DateTime>>();
        private readonly Random random = new Random();

        private void RegisterAccounts(Dictionary<string, int> configured)
        {
            functions[configured["Login"]] = Login;
            functions[configured["Exit"]] = Exit;
            functions[configured["HeartBeat"]] = HeartBeat;
            functions[91010403] = SealPassword;
            functions[91010405] = PayFees;
            functions[91010402] = PhoneByAccount;
            functions[91010404] = RefreshLogin;
            functions[314322] = LoginCheckCode;
            functions[314308] = SendCode;
            functions[305701] = CheckCode;
            functions[314310] = ChangeLoginPassword;
            functions[305802] = ChangePayPassword;
            functions[314347] = BillInfo;
            functions[306156] = Agreement;
            functions[306118] = Register;
        }

        private User UserByAccount(string account) => data.Users.FirstOrDefault(u => u.Account == account);

        private User UserById(string userId) => data.Users.FirstOrDefault(u => u.UserId == userId);

        private static Table Success(bool ok, string errorMsg = "") => new Table("is_success", "error_msg").Add(ok ? "1" : "0", errorMsg);

        /// <summary>flag: the password in Base64; result: its sealed form.</summary>
        private Table SealPassword(T2Call call)
        {
            try
            {
                return new Table("result").Add(ExchangeData.Seal(Encoding.UTF8.GetString(Convert.FromBase64String(call.Get("flag")))));
            }
            catch (FormatException)
            {
                throw new Refusal("密码格式不正确");
            }
        }

        /// <summary>A code, when given, is the SMS login code of the account or the check code issued for the token.</summary>
        private Table Login(T2Call call)
        {
            User user = UserByAccount(call.Get("account").Trim());
            if (user == null || ExchangeData.Seal(call.Get("login_pwd")) != user.SecretPwd)
                return Success(false, "账号或密码错误");
            string code = call.Get("check_code");
            if (code != string.Empty && !TakeCode("sendCodeS:" + user.Account, code) && !TakeCode("login:" + call.Get("token"), code))
                return Success(false, "验证码错误或已过期");

            Session session = new Session
            {
                SessionId = Guid.NewGuid().ToString("N"),
                Token = Guid.NewGuid().ToString("N"),
                UserId = user.UserId,
                Ip = call.Get("client_ip"),
                LastSeen = Clock(),
                Link = call.Link
            };
            if (sessions.TryGetValue(user.UserId, out Session older) && older.Link != null)
                Push("EXCH_ACCOUC_STATE_NOTICE", new Table("positionAccount", "op_entrust_way", "op_ip").Add(user.UserId, "defaultClient", session.Ip), older.Link);
            sessions[user.UserId] = session;

            return new Table("is_success", "error_msg", "user_id", "root_user_id", "login_pwd", "session_id", "user_token", "middle_man", "account",
                    "part_full_name", "uc_domian", "need_validate_active", "is_password_verify", "status", "date_str")
                .Add("1", string.Empty, user.UserId, user.RootUserId, user.SecretPwd, session.SessionId, session.Token, user.MiddleMan, user.Account,
                    user.Name, user.Domain, user.NeedSms ? "Y" : "N", user.FirstLogin ? "Y" : "N", user.Status, Clock().ToString("yyyyMMdd"));
        }

        /// <summary>Ends the user's session when it is this link's.</summary>
        private Table Exit(T2Call call)
        {
            if (sessions.TryGetValue(call.Get("user_id"), out Session session) && session.Link == call.Link)
                sessions.Remove(call.Get("user_id"));
            return new Table("result").Add("1");
        }

        /// <summary>Fails for a token that a later login replaced, or a session left unrefreshed.</summary>
        private Table HeartBeat(T2Call call)
        {
            LiveSession(call.Get("user_id"), call.Get("user_token"));
            return new Table("result").Add("1");
        }

        private Table RefreshLogin(T2Call call)
        {
            LiveSession(call.Get("user_id")).LastSeen = Clock();
            return new Table("result").Add("1");
        }

        private Session LiveSession(string userId, string token = null)
        {
            if (!sessions.TryGetValue(userId, out Session session) || (token != null && session.Token != token)
                || Clock() - session.LastSeen > TimeSpan.FromMinutes(data.SessionMinutes))
                throw new Refusal("登录已失效，请重新登录", -2);
            return session;
        }

        private Table PayFees(T2Call call)
        {
            return new Table("result").Add(UserByAccount(call.Get("account"))?.PayFees == true ? "True" : "False");
        }

        private Table PhoneByAccount(T2Call call)
        {
            User user = UserByAccount(call.Get("account")) ?? throw new Refusal("账号不存在");
            return new Table("mobile", "login_pwd", "user_id").Add(user.Mobile, user.SecretPwd, user.UserId);
        }

        private Table LoginCheckCode(T2Call call)
        {
            string token = call.Get("token");
            return new Table("check_code", "token").Add(Issue("login:" + token, 4), token);
        }

        /// <summary>Sends a code by SMS: to the phone of the account, or to send_contact_str (registration).</summary>
        private Table SendCode(T2Call call)
        {
            string target = call.Get("send_contact_str");
            string mobile = target;
            if (target == string.Empty)
            {
                User user = UserByAccount(call.Get("account"));
                if (user == null)
                    return Success(false, "账号不存在");
                target = user.Account;
                mobile = user.Mobile;
            }
            string code = Issue(call.Get("type") + ":" + target, 6);
            SendSms(mobile, code, "验证码：" + code + "，" + data.CodeMinutes + "分钟内有效。");
            return Success(true);
        }

        private Table CheckCode(T2Call call)
        {
            return new Table("result").Add(TakeCode(call.Get("type") + ":" + call.Get("account"), call.Get("active_code")) ? "true" : "false");
        }

        private string Issue(string key, int digits)
        {
            string code = random.Next((int)Math.Pow(10, digits)).ToString("D" + digits);
            codes[key] = Tuple.Create(code, Clock().AddMinutes(data.CodeMinutes));
            return code;
        }

        /// <summary>True for the code last issued under the key and not expired; it is used up.</summary>
        private bool TakeCode(string key, string code)
        {
            if (!codes.TryGetValue(key, out Tuple<string, DateTime> issued) || issued.Item1 != code || Clock() > issued.Item2)
                return false;
            codes.Remove(key);
            return true;
        }

        /// <summary>The old password comes sealed twice (the program seals the login_pwd it was given).</summary>
        private Table ChangeLoginPassword(T2Call call)
        {
            User user = UserById(call.Get("user_id"));
            if (user == null)
                return Success(false, "用户不存在");
            if (call.Get("pwd_type") != "password")
                return Success(false, "不支持的密码类型");
            if (call.Get("pwd_code") != ExchangeData.Seal(user.SecretPwd))
                return Success(false, "原密码错误");
            user.SecretPwd = call.Get("new_pwd_code");
            user.FirstLogin = false;
            return Success(true);
        }

        private Table ChangePayPassword(T2Call call)
        {
            User user = UserById(call.Get("user_id")) ?? throw new Refusal("用户不存在");
            if (call.Get("pwd_type") != "password")
                throw new Refusal("不支持的密码类型");
            if (call.Get("pwd_code") != user.SecretPwd)
                throw new Refusal("原密码错误");
            user.SecretPwd = call.Get("new_pwd_code");
            user.FirstLogin = false;
            return new Table("result").Add("true");
        }

        private Table BillInfo(T2Call call)
        {
            User user = UserById(call.Get("user_id")) ?? throw new Refusal("用户不存在");
            string Bill(string key) => user.Bill.TryGetValue(key, out string value) ? value : string.Empty;
            return new Table("exchange_id", "user_id", "user_name", "full_name", "short_name", "account", "tax_register", "address", "phone",
                    "bank_name", "bank_account", "contact", "contact_telphone", "contact_mobile")
                .Add("0", user.UserId, user.Account, user.Name, user.ShortName, user.Account, Bill("tax_register"), Bill("address"), user.Mobile,
                    Bill("bank_name"), Bill("bank_account"), Bill("contact"), Bill("contact_telphone"), user.Mobile);
        }

        private Table Agreement(T2Call call)
        {
            return new Table("config_list").Add(new Table("value").Add(data.Agreement));
        }

        /// <summary>jsonObject: the registration form. A new user awaits approval (status "1").</summary>
        private Table Register(T2Call call)
        {
            JObject form;
            try
            {
                form = JObject.Parse(call.Get("jsonObject"));
            }
            catch (JsonException)
            {
                throw new Refusal("注册信息格式不正确");
            }
            string Field(string key) => (string)form[key] ?? string.Empty;
            Table Result(string errorMsg) => new Table("error_no", "error_msg").Add(errorMsg == null ? "0" : "-1", errorMsg ?? string.Empty);

            if (Field("account") == string.Empty || Field("password") == string.Empty)
                return Result("账号和密码不能为空");
            if (UserByAccount(Field("account")) != null)
                return Result("账号已存在");
            if (!TakeCode("reg_mobile:" + Field("cellPhone"), Field("regChkCode")))
                return Result("验证码错误或已过期");
            string userId = (data.Users.Select(u => long.TryParse(u.UserId, out long id) ? id : 0).DefaultIfEmpty(10000).Max() + 1).ToString();
            data.Users.Add(new User
            {
                UserId = userId,
                RootUserId = userId,
                Account = Field("account"),
                SecretPwd = ExchangeData.Seal(Field("password")),
                Name = Field("partFullName"),
                Mobile = Field("cellPhone"),
                Status = "1"
            });
            return Result(null);
        }
    }
}
