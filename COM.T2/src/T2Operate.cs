/*
 * Wraps the client's requests to a remote service reached through UcfContext.T2, covering login
 * and logout, session checks, watch-list boards, notices and mail, registration, password changes
 * and market or goods queries. Each request builds a key list and a value list that must line up
 * by position. It then either hands them to T2Utils.GetDataTable or AsyncGetDataTable, or takes a
 * message from GetT2Esbmsg, sets SystemNo, sends it, and releases the message in a finally block.
 * Replies come back as a DataTable whose first row is read by column name, and most failures are
 * logged and returned as false, null or an empty string. CheckLogin copies the session fields into
 * GlobalData through SaveAccountInfo. Later calls read UserId, RootUserId, Session and Token from
 * there, so they depend on a successful login first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Data;
using System.Text;

using HSUCF.Communication;
using HSUCF.WPF.Core;
using COM.Model;
using COM.Utils;
using COM.XmlOperate;
using COM.Interface;

using System.Windows.Controls; 
using System.Collections;
using static COM.T2.T2FunctionID;
using static COM.T2.TradeHelper;
using static COM.T2.T2Helper;
using Alnonex.Framework.H5Common;


namespace COM.T2
{
    /// <summary>
    /// The class has no fields of its own; its methods share state only through GlobalData and
    /// UcfContext, so a value written by one method (for example the session written at login) is
    /// what every later request reads.
    /// </summary>
    public static class T2Operate
    {
        #region 登录T2

        /// <summary>
        /// 保存会话信息
        /// </summary>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="row"></param>
        private static void SaveAccountInfo(string account,string pwd,DataRow row)
        {
            #region 登录会话
            // Copies the first row of a successful login reply into the static GlobalData fields.
            // Every column read with the indexer must exist in the reply, or DataRow throws and
            // CheckLogin's general catch reports the exception text as the login result; only flag
            // and date_str are checked for presence first.
            GlobalData.UserId = row["user_id"].ToString();
            GlobalData.holderName = GlobalData.UserId;
            GlobalData.RootUserId = row["root_user_id"].ToString();
            GlobalData.SecretPwd = row["login_pwd"].ToString();
            GlobalData.Session = row["session_id"].ToString();
            GlobalData.Token = row["user_token"].ToString();
            GlobalData.MiddleMan = row["middle_man"].ToString();
            // SetUser receives the account text exactly as passed in, while GlobalData.Account
            // below takes the server's account column; CheckLogin trims trailing spaces only on
            // the copy it sends, so these two values can differ.
            UcfContext.SetUser(account);

            GlobalData.Account = row["account"].ToString();
            GlobalData.UserFullName = row["part_full_name"].ToString();
            GlobalData.beforeURL = row["uc_domian"].ToString();
            GlobalData.isNeedCheckCode = row["need_validate_active"].ToString();
            GlobalData.isFirstLogin = row["is_password_verify"].ToString();
            string sUserStatus = row["status"].ToString();
            GlobalData.LoginUserStatus = sUserStatus;

            // A status of "3" or an empty status counts as normal and anything else as pending
            // approval; a DBNull status also lands in the normal branch because its ToString is
            // empty.
            if (sUserStatus.Equals("3") || sUserStatus == string.Empty)
            {
                GlobalData.UserStatus = eUserStatus.STATUS_NORMAL;
            }
            else
            {
                GlobalData.UserStatus = eUserStatus.STATUS_APRROVE;
            }

            // An empty is_password_verify value, including DBNull, is replaced by "N", so the
            // stored flag is never empty after login.
            if (GlobalData.isFirstLogin == string.Empty)
            {
                GlobalData.isFirstLogin = "N";
            }
            // The flag column is optional; when the reply lacks it, UserIdFlag keeps whatever
            // value the static field already held, for example from an earlier login in the same
            // process.
            if (row.Table.Columns.Contains("flag"))
            {
                GlobalData.UserIdFlag = row["flag"].ToString();
            }
            // When the server sends no date_str the local clock is used, formatted as yyyyMMdd, so
            // nowDate is an eight-digit string on the fallback path.
            if (row.Table.Columns.Contains("date_str"))
            {
                GlobalData.nowDate = row["date_str"].ToString();
            }
            else
            {
                GlobalData.nowDate = System.DateTime.Now.ToString("yyyyMMdd");
            }
            #endregion
        }

        /// <summary>
        /// 获取交易系统市场状态
        /// </summary>

        public static int GetMarketStatus()
        {
            // Sends market_id "CTS" synchronously and returns the first row's market_status. No
            // reply and a status of 0 both give 0, so callers cannot tell them apart; a
            // non-numeric or empty status makes Convert.ToInt32 throw, and nothing here catches
            // it.
            int _result = 0;
            int functionId = 306719;
            List<string> lstKeys = new List<string>() { "market_id" };
            List<object> lstValues = new List<object>() { "CTS" };
            DataTable dt = T2Utils.GetDataTable(functionId, "GetTradeTimeList", lstKeys, lstValues);
            if (dt == null || (dt != null && dt.Rows.Count == 0))
            {
                return 0;
            }
            else
            {
                _result = Convert.ToInt32(dt.Rows[0]["market_status"].ToString());
            }
            return _result;
        }
        //获取交易费用信息
        public static bool GetPayFees(string account)
        {
            // Returns false when there is no reply or no row. Convert.ToBoolean on a string
            // accepts only "True" or "False" in any letter case; a value such as "1" or an empty
            // string throws FormatException, which is not caught here.
            bool _result = false;
            int functionId = 91010405;
            List<string> lstKeys = new List<string>() { "account" };
            List<object> lstValues = new List<object>() { account };
            DataTable dt = T2Utils.GetDataTable(functionId, "validUserIsPayFees", lstKeys, lstValues);
            if (dt == null || (dt != null && dt.Rows.Count == 0))
            {
                return false;
            }
            else
            {
                _result = Convert.ToBoolean(dt.Rows[0]["result"].ToString());
            }
            return _result;
        }


        //获取摘牌敲击标识
        public static bool GetPickFlag()
        {
            // Reads a dictionary entry selected by dictCode and dictStatus 0. Only a
            // dict_sub_value of exactly "1" yields true, so "01" or " 1" give false, as do a
            // missing reply and an empty table.
            bool _result = false;
            int functionId = 300579;
            List<string> lstKeys = new List<string>() { "dictCode", "dictStatus" };
            List<object> lstValues = new List<object>() { "priceRuleE", 0 };
            DataTable dt = T2Utils.GetDataTable(functionId, "GetPickFlag", lstKeys, lstValues);
            if (dt == null || (dt != null && dt.Rows.Count == 0))
            {
                return _result;
            }
            else
            {
                if (dt.Rows[0]["dict_sub_value"].ToString() == "1")
                {
                    _result = true;
                }
                else
                {
                    _result = false;
                }
            }
            return _result;
        }


        /// <summary>
        /// 获取交易时间段
        /// </summary>

        public static bool GetTradeTimeList()
        {
            // Rebuilds GlobalData.TradeGroup from the trading-session rows. It returns false
            // without sending when disconnected, and also on an empty reply or an exception.
            bool bResult = false;
            int functionId = 91030020;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage esbmsg = null;
                DataTable dt = null;
                try
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(functionId);
                    esbmsg.SystemNo = (int) eT2Module.T2;

                    List<string> lstKeys = new List<string>() { "market_id" };
                    List<object> lstValues = new List<object>() { "CTS" };

                    TradeHelper.GetTradeInfoStr(functionId, "GetTradeTimeList", lstKeys, lstValues);
                    dt = UcfContext.T2.GetDataTable(esbmsg, lstKeys, lstValues);

                    // An empty reply returns before the clear below, so the previous list of
                    // sessions stays in place; the finally block still releases the message.
                    if (dt == null || (dt != null && dt.Rows.Count == 0))
                    {
                        return bResult;
                    }

                    // The list is cleared only after a non-empty reply arrives. If a row fails to
                    // parse inside the loop, the exception is logged and the list stays partly
                    // refilled while the method returns false.
                    GlobalData.TradeGroup.Clear();
                    TradeSection ts = null;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ts = new TradeSection();
                        // OpenTime concatenates the hour and minute text, and OpenMin counts
                        // minutes since midnight: hour "9" and minute "30" give OpenTime 930 and
                        // OpenMin 9*60+30 = 570. Compare OpenTime only with CloseTime and OpenMin
                        // only with CloseMin.
                        ts.OpenTime = Convert.ToInt32(dt.Rows[i]["gmt_start_hour"].ToString() + dt.Rows[i]["gmt_start_minute"].ToString());
                        ts.CloseTime = Convert.ToInt32(dt.Rows[i]["gmt_end_hour"].ToString() + dt.Rows[i]["gmt_end_minute"].ToString());
                        ts.OpenMin = Convert.ToInt32(dt.Rows[i]["gmt_start_hour"].ToString()) * 60 + Convert.ToInt32(dt.Rows[i]["gmt_start_minute"].ToString());
                        ts.CloseMin = Convert.ToInt32(dt.Rows[i]["gmt_end_hour"].ToString()) * 60 + Convert.ToInt32(dt.Rows[i]["gmt_end_minute"].ToString());
                        GlobalData.TradeGroup.Add(ts);
                    }

                    // Set only after every row has been added, so true means the list holds the
                    // complete reply.
                    bResult = true;
                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                }
                finally
                {
                    // Runs on every path, including the early return above and the case where
                    // GetT2Esbmsg itself threw, in which esbmsg is still null when it is passed
                    // here.
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }
            return bResult;
        }

        /// <summary>
        /// 获取加密后的密码
        /// </summary>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public static string GetSM4Password(string password)
        {
            // Sends the given text under the key "flag" and returns the first row's "result"
            // column. The method returns an empty string when there is no reply, no row or no
            // result column. CheckLogin, ChangeLoginPwd and ChangePayPwd all treat an empty return
            // as a rejection.
            string _password = string.Empty;
            int functionId = 91010403;
            List<string> lstKeys = new List<string>() { "flag" };
            List<object> lstValues = new List<object>() { password };
            DataTable dt = T2Utils.GetDataTable(functionId, "GetSM4Password", lstKeys, lstValues);

            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                if (dt.Columns.Contains("result"))
                {
                    _password = row["result"].ToString();
                }
            }

            return _password;
        }

        /// <summary>
        /// 验证用户名密码
        /// </summary>
        /// <param name="rootUserId">根用户id</param>
        /// <param name="account">账号</param>
        /// <param name="pwd">密码</param>
        /// <returns></returns>
        public static bool CheckLogin(string rootUserId, string account, string pwd, string phoneCode, string token, ref string result)
        {
            // The result text ends as empty on success and holds the reason on every failure path.
            // Checks run in a fixed order: connection, the password pre-check, an empty reply,
            // error_msg, and finally is_success.
            var _isLogin = false;
            var functionId = T2FunctionID.Login;

            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage esbmsg = null;
                DataTable dt = null;
                try
                {
                    //加密前对>特殊符号校验
                    if (string.IsNullOrEmpty(GetSM4Password(StringUtils.Base64Encode(Encoding.UTF8, pwd))))
                    {
                        result = "账号或密码不正确";
                        return _isLogin;
                    }

                    esbmsg = UcfContext.T2.GetT2Esbmsg(functionId);
                    esbmsg.SystemNo = (int) eT2Module.T2;
                    // The keys come from the per-function configuration read by T2FuncPara, and
                    // the values below are positional, so their order and count must match that
                    // key list exactly.
                    var _lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(functionId);
                    List<object> _lstValues = new List<object>();
                    _lstValues.Add(rootUserId.TrimEnd()); //根用户
                    _lstValues.Add(account.TrimEnd()); //应用账户
                    _lstValues.Add(pwd); //登陆密码
                    // Split(':')[0] keeps the text before the first colon, so an address written
                    // as "host:port" becomes "host"; an address without a colon is sent whole.
                    _lstValues.Add(UcfContext.T2.SelfAddress.Split(':')[0]); //客户端IP
                    _lstValues.Add("0"); //定时保活周期
                    _lstValues.Add("pcClient"); //设备标识
                    _lstValues.Add("7"); //客户端类型
                    _lstValues.Add(phoneCode); //手机验证码
                    _lstValues.Add(token); //手机验证票
                 

                    // A parallel list used only for the request log. It replaces the password with
                    // the char '*', keeps the full SelfAddress including the port, and holds the
                    // keep-alive value as the int 0 instead of the string "0".
                    var _logValues = new List<object>();
                    _logValues.Add(rootUserId.TrimEnd()); //根用户
                    _logValues.Add(account.TrimEnd()); //应用账户
                    _logValues.Add('*'); //登陆密码
                    _logValues.Add(UcfContext.T2.SelfAddress); //客户端IP
                    _logValues.Add(0); //定时保活周期
                    _logValues.Add("pcClient"); //设备标识
                    _logValues.Add("7"); //客户端类型
                    _logValues.Add(phoneCode); //手机验证码
                    _logValues.Add(token); //手机验证票
       

                    // The masked list goes to GetTradeInfoStr, while the real values go to
                    // GetDataTable on the next line; keep both lists in step when adding a
                    // parameter.
                    TradeHelper.GetTradeInfoStr(functionId, "Login", _lstKeys, _logValues);
                    dt = UcfContext.T2.GetDataTable(esbmsg, _lstKeys, _lstValues);

                    // A missing or empty reply maps to the configured T2ReturnNull message.
                    if (dt == null || (dt != null && dt.Rows.Count == 0))
                    {
                        result = LANVOVIKConfig.T2ReturnNull;
                        return _isLogin;
                    }

                    DataRow row = dt.Rows[0];
                    // error_msg is checked before is_success, so a non-empty error message wins
                    // even when the same row reports success.
                    if (row.Table.Columns.Contains("error_msg") && row["error_msg"].ToString() != string.Empty)
                    {
                        result = row["error_msg"].ToString();
                        return _isLogin;
                    }

                    // Only is_success "1" logs the user in. SaveAccountInfo runs only on this
                    // branch, so on any failure the GlobalData session fields keep their earlier
                    // values.
                    if (row["is_success"].ToString().Equals("1"))//判断是否能成功登录T2系统，0：T2请求成功，但返回用户不能登录系统--200系统处理成功
                    {
                        _isLogin = true;
                        result = string.Empty;
                        SaveAccountInfo(account, pwd, row);//是否保存账号
                    }
                    else//是否弹出输入密码错误次数提示
                    {
                        // A rejected login gets the LoginFail text read from the display XML
                        // resource, not the server's own wording.
                        result = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "LoginFail");
                    }

                    return _isLogin;
                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                    // A T2Exception reports its ErrorInfo; any other exception reports its full
                    // ToString text, which includes the stack trace.
                    result = ex.ErrorInfo;
                    return _isLogin;
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                    result = exp.ToString();
                    return _isLogin;
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }
            else
            {
                // When disconnected, no request is made and the configured T2Disconnect message is
                // returned.
                result = LANVOVIKConfig.T2Disconnect;
                return _isLogin;
            }
        }

        /// <summary>
        /// 获取发票中客户开具的单位信息
        /// </summary>

        public static bool GetOperatorBillInfo(string userid)
        {
            // When connected, UserBillInfo is reset to null before sending, so a failed or empty
            // query leaves it null instead of stale. When disconnected, the previous value is left
            // untouched.
            bool bResult = false;
            int functionId = 314347;
            IT2ESBMessage esbmsg = null;

            if (UcfContext.T2.Connected)
            {
                try
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(functionId);
                    esbmsg.SystemNo = (int) eT2Module.T2;
                    GlobalData.UserBillInfo = null;

                    List<string> lstKeys = new List<string>() { "user_id" };
                    List<object> lstValues = new List<object>() { userid };
                    TradeHelper.GetTradeInfoStr(functionId, "GetOperatorBillInfo", lstKeys, lstValues);
                    DataTable dt = UcfContext.T2.GetDataTable(esbmsg, lstKeys, lstValues);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Each row overwrites UserBillInfo, so only the last row survives. A
                        // missing column throws inside the initializer, which leaves the previous
                        // assignment (or null) in place and returns false through the catch.
                        foreach (DataRow row in dt.Rows)
                        {
                            GlobalData.UserBillInfo = new BillInfoModel()
                            {
                                ExchangeId = row["exchange_id"].ToString(),
                                UserId = row["user_id"].ToString(),
                                UserName = row["user_name"].ToString(),
                                FullName = row["full_name"].ToString(),
                                ShortName = row["short_name"].ToString(),
                                Account = row["account"].ToString(),
                                TaxRegister = row["tax_register"].ToString(),
                                Address = row["address"].ToString(),
                                Phone = row["phone"].ToString(),
                                BankName = row["bank_name"].ToString(),
                                BankAccount = row["bank_account"].ToString(),
                                Contact = row["contact"].ToString(),
                                ContactTelphone = row["contact_telphone"].ToString(),
                                ContactMobile = row["contact_mobile"].ToString()
                            };
                        }

                        bResult = true;
                    }
                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }
            else
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// 用户退出系统
        /// </summary>
        /// <returns></returns>
        public static bool ExitClient()
        {
            // Logout is sent asynchronously with no callback, so the return value reflects only
            // what T2Utils.AsyncGetDataTable reports about dispatching the request. The four
            // values are positional against the configured keys: account, client host, client type
            // "7" and user id.
            int functionId = T2FunctionID.Exit;

            var lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(functionId);

            List<object> _lstValues = new List<object>();
            _lstValues.Add(GlobalData.Account); //应用账户
            _lstValues.Add(UcfContext.T2.SelfAddress.Split(':')[0]); ;
            _lstValues.Add("7");
            _lstValues.Add(GlobalData.UserId);

            return T2Utils.AsyncGetDataTable(functionId, "ExitClient", null, lstKeys, _lstValues);
        }

        /// <summary>
        /// 获取菜单
        /// </summary>
        /// <returns></returns>
        public static DataTable GetMenuList()
        {
            // Uses the session id stored at login, so calling this before a successful CheckLogin
            // sends an empty or stale session; 20000 is passed as the last argument, where the
            // board queries also pass it.
            return T2Utils.GetDataTable(306192, "GetMenuList",
                new List<string>() { "session_id" },
                new List<object>() { GlobalData.Session }, null, 20000);
        }
        #endregion

        #region 板块管理

        /// <summary>
        /// 查询系统板块
        /// </summary>
        /// <returns></returns>
        public static DataTable QuerySysBoardList()
        {
            // Asks for the system boards with page_count 1 as the only parameter.
            return T2Utils.GetDataTable(80011706, "QuerySysBoardList",
                new List<string>() { "page_count" },
                new List<object>() { 1 }, null, 20000);
        }

        /// <summary>
        /// 查询系统板块股票
        /// </summary>
        /// <param name="boardCode">板块code</param>
        /// <returns></returns>
        public static DataTable QuerySysBoardStockList(string boardCode)
        {
            // Requests the first page with a page size of 5000, so a board whose stock list is
            // longer than that is cut at one page.
            return T2Utils.GetDataTable(80011716, "QuerySysBoardStockList",
                new List<string>() { "plate_code", "page_size", "current_page", "page_count" },
                new List<object>() { boardCode, 5000, 1, 1 }, null, 20000);
        }
        /// <summary>
        /// 查询自选板块股票
        /// </summary>
        /// <param name="boardCode">板块code</param>
        /// <returns></returns>
        public static DataTable QueryUserBoardStockList(string opt_user_id,string boardCode)
        {
            // Same paging as the system-board query, with the operating user id added in front of
            // the board code.
            return T2Utils.GetDataTable(80011718, "QueryUserBoardStockList",
                new List<string>() {"opt_user_id", "plate_code", "page_size", "current_page", "page_count" },
                new List<object>() { opt_user_id, boardCode, 5000, 1, 1 }, null, 20000);
        }
        /// <summary>
        /// 添加自定义板块
        /// </summary>

        public static string AddUserCustomBoard(string opt_user_id, string rootUserId, string boardName, int sortno, out string result)
        {
            // Returns the new board's id from the result column and reports the error text through
            // the out parameter; plate_code is sent empty because the server fills it.
            string id = string.Empty;
            int functionId = 80011719;

            result = string.Empty;
            List<string> lstKeys = new List<string>() { "plate_code", "plate_name", "sort_no", "opt_user_id", "user_id", "page_count" };
            List<object> lstValues = new List<object>() { "", boardName, sortno, opt_user_id, rootUserId, 1 };
            DataTable dt = T2Utils.GetDataTable(functionId, "AddUserCustomBoard", lstKeys, lstValues);

            if (dt == null || (dt != null && dt.Rows.Count == 0))
            {
                result = string.Empty;
            }
            else
            {
                DataRow row = dt.Rows[0];
                // Trace: when error_info is missing or empty, the id is taken from the result
                // column if that column exists; otherwise error_no "0" leaves both outputs empty.
                // A non-empty error_info gives an empty id and that text. Callers should test
                // whether the id is empty rather than relying only on result.
                if (!row.Table.Columns.Contains("error_info") || row["error_info"].ToString() == string.Empty)
                {
                    if (row.Table.Columns.Contains("result"))
                    {
                        id = row["result"].ToString();
                    }
                    else if (row["error_no"].ToString().Equals("0"))
                    {
                        result = string.Empty;
                    }
                    else
                    {
                        result = row["error_info"].ToString();
                    }
                }
                else
                {
                    result = row["error_info"].ToString();
                }
            }
            return id;
        }

        /// <summary>
        /// 删除自定义板块
        /// </summary>

        public static bool RemoveUserCustomBoard(string opt_user_id, string boardID, out string result)
        {
            // Success needs both an absent or empty error_info and an error_no of "0". No reply
            // returns false with an empty message, the same outputs as a rejection without text.
            // The same decision is repeated in the rename and the three stock-level methods below.
            bool _result = false;
            int functionId = 80011721;

            List<string> lstKeys = new List<string>() { "id", "opt_user_id", "page_count" };
            List<object> lstValues = new List<object>() { boardID, opt_user_id, 1 };
            DataTable dt = T2Utils.GetDataTable(functionId, "RemoveUserCustomBoard", lstKeys, lstValues);

            if (dt == null || (dt != null && dt.Rows.Count == 0))
            {
                result = string.Empty;
            }
            else
            {
                DataRow row = dt.Rows[0];
                if (!row.Table.Columns.Contains("error_info") || row["error_info"].ToString() == string.Empty)
                {
                    if (row["error_no"].ToString().Equals("0"))
                    {
                        _result = true;
                        result = string.Empty;
                    }
                    else
                    {
                        result = row["error_info"].ToString();
                    }
                }
                else
                {
                    result = row["error_info"].ToString();
                }
            }

            return _result;
        }

        /// <summary>
        /// 重命名自定义板块
        /// </summary>


        public static bool RenameUserCustomBoard(string opt_user_id, string boardID, string boardName, out string result)
        {
            // Sends the board id, operator, new name and page_count 1, then applies the same
            // error_info and error_no test as the removal.
            var _result = false;
            var functionId = 80011720;

            List<string> lstKeys = new List<string>() { "id", "opt_user_id", "plate_name", "page_count" };
            List<object> lstValues = new List<object>() { boardID, opt_user_id, boardName, 1 };
            DataTable dt = T2Utils.GetDataTable(functionId, "RenameUserCustomBoard", lstKeys, lstValues);

            if (dt == null || (dt != null && dt.Rows.Count == 0))
            {
                result = string.Empty;
            }
            else
            {
                DataRow row = dt.Rows[0];
                if (!row.Table.Columns.Contains("error_info") || row["error_info"].ToString() == string.Empty)
                {
                    if (row["error_no"].ToString().Equals("0"))
                    {
                        _result = true;
                        result = string.Empty;
                    }
                    else
                    {
                        result = row["error_info"].ToString();
                    }
                }
                else
                {
                    result = row["error_info"].ToString();
                }
            }
            return _result;
        }

        /// <summary>
        /// 增加自选股
        /// </summary>


        public static bool AddStockUserCustomBoard(string opt_user_id, string boardId, string boardName,
            string stockCode, string stockName, int stockSort, out string result)
        {
            // Adds one stock to a board at the given sort position; values line up positionally
            // with the key list directly above them.
            var _result = false;
            var functionId = 80011722;

            List<string> lstKeys = new List<string>() { "opt_user_id", "plate_id", "plate_name", "goods_code", "goods_name", "sort_no", "page_count" };
            List<object> lstValues = new List<object>() { opt_user_id, boardId, boardName, stockCode, stockName, stockSort, 1 };
            DataTable dt = T2Utils.GetDataTable(functionId, "AddStock2UserCustomBoard", lstKeys, lstValues);

            if (dt == null || (dt != null && dt.Rows.Count == 0))
            {
                result = string.Empty;
            }
            else
            {
                DataRow row = dt.Rows[0];
                if (!row.Table.Columns.Contains("error_info") || row["error_info"].ToString() == string.Empty)
                {
                    if (row["error_no"].ToString().Equals("0"))
                    {
                        _result = true;
                        result = string.Empty;
                    }
                    else
                    {
                        result = row["error_info"].ToString();
                    }
                }
                else
                {
                    result = row["error_info"].ToString();
                }
            }

            return _result;
        }


        /// <summary>
        /// 移除自选股
        /// </summary>


        public static bool RemoveStockUserCustomBoard(string opt_user_id, string boardId, string boardCode, string stockCode, out string result)
        {
            // Both the board id and the board code are sent along with the stock code to identify
            // the entry to remove.
            var _result = false;
            var functionId = 80011723;

            List<string> lstKeys = new List<string>() { "plate_id", "opt_user_id", "plate_code", "goods_code", "page_count" };
            List<object> lstValues = new List<object>() { boardId, opt_user_id, boardCode, stockCode, 1 };
            DataTable dt = T2Utils.GetDataTable(functionId, "RemoveStock2UserCustomBoard", lstKeys, lstValues);

            if (dt == null || (dt != null && dt.Rows.Count == 0))
            {
                result = string.Empty;
            }
            else
            {
                DataRow row = dt.Rows[0];
                if (!row.Table.Columns.Contains("error_info") || row["error_info"].ToString() == string.Empty)
                {
                    if (row["error_no"].ToString().Equals("0"))
                    {
                        _result = true;
                        result = string.Empty;
                    }
                    else
                    {
                        result = row["error_info"].ToString();
                    }
                }
                else
                {
                    result = row["error_info"].ToString();
                }
            }

            return _result;
        }

        /// <summary>
        /// 修改自选股顺序
        /// </summary>


        public static bool ModifyStockSortUserCustomBoard(string opt_user_id, string boardId, string boardName,
            string stockCode, string stockName, int stockSort, out string result)
        {
            // Sends the stock's new sort_no together with the board and stock names; success is
            // decided exactly as in the other board methods.
            var _result = false;
            var functionId = 80011724;

            List<string> lstKeys = new List<string>() { "plate_id", "opt_user_id", "plate_name", "goods_code", "goods_name", "sort_no", "page_count" };
            List<object> lstValues = new List<object>() { boardId, opt_user_id, boardName, stockCode, stockName, stockSort, 1 };

            DataTable dt = T2Utils.GetDataTable(functionId, "RemoveStock2UserCustomBoard", lstKeys, lstValues);

            if (dt == null || (dt != null && dt.Rows.Count == 0))
            {
                result = string.Empty;
            }
            else
            {
                DataRow row = dt.Rows[0];
                if (!row.Table.Columns.Contains("error_info") || row["error_info"].ToString() == string.Empty)
                {
                    if (row["error_no"].ToString().Equals("0"))
                    {
                        _result = true;
                        result = string.Empty;
                    }
                    else
                    {
                        result = row["error_info"].ToString();
                    }
                }
                else
                {
                    result = row["error_info"].ToString();
                }
            }

            return _result;
        }




        /// <summary>
        /// 查询自选板块
        /// </summary>
        /// <returns></returns>
        public static DataTable QueryUserBoardList(string opt_user_id)
        {
            // Returns the caller's own boards for the given operator, with page_count 1 and 20000
            // as the last argument.
            return T2Utils.GetDataTable(80011717, "QueryUserBoardList",
                new List<string>() { "opt_user_id", "page_count" },
                new List<object>() { opt_user_id, 1 }, null, 20000);
        }
        #endregion

        #region 公告信息

        /// <summary>
        /// 获取公告列表
        /// </summary>
        /// <param name="startDate">起始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="noticeType">查询类型01新闻、02公告、00所有</param>
        /// <param name="noticeTitle">查询标题</param>
        /// <param name="callback">回调函数delegate void OnReceivedDataTableDelegate(IT2ESBMessage esbmsg, DataTable dt);</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageNo">页码</param>
        /// <param name="horseLamp">是否查询跑马灯</param>
        public static bool GetNoticeInfoList(string startDate, string endDate, string noticeType, string noticeTitle, OnReceivedDataTableDelegate callback, int pageSize, int pageNo, string horseLamp)
        {
            // Asynchronous notice query whose rows arrive in the callback. The eight values are
            // positional against the configured keys, with the root user id from login inserted
            // third. The return value is whatever T2Utils.AsyncGetDataTable reports for
            // dispatching.
            int functionId = T2FunctionID.GetNoticeInfoList;
            var lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(functionId);
            List<object> lstValues = new List<object>();
            lstValues.Add(startDate);
            lstValues.Add(endDate);
            lstValues.Add(GlobalData.RootUserId);
            lstValues.Add(noticeType);
            lstValues.Add(noticeTitle);
            lstValues.Add(pageSize);
            lstValues.Add(pageNo);
            lstValues.Add(horseLamp);
            return T2Utils.AsyncGetDataTable(functionId, "GetNoticeInfoList", callback, lstKeys, lstValues);
        }

        /// <summary>
        /// 获取消息详细
        /// </summary>
        /// <param name="code">消息代码</param>
        /// <returns></returns>
        public static NewsInfo GetNotice(string code)
        {
            // Returns null when no user is logged in (UserId is empty) or when the reply has no
            // rows; otherwise it builds a NewsInfo from the first row only.
            var functionId = GetNoticeInfoByCode;
            if (string.IsNullOrEmpty(GlobalData.UserId)) return null;

            var lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(functionId);

            List<object> lstValues = new List<object>();
            lstValues.Add(GlobalData.RootUserId);
            lstValues.Add(code);
            var dt = T2Utils.GetDataTable(functionId, "GetNotice", lstKeys, lstValues);

            if (dt == null || dt.Rows.Count < 1) return null;

            var result = new NewsInfo();
            var row = dt.Rows[0];
            result.CreateOperator = row["create_operator"].ToString();
            result.GmtCreate = row["gmt_create"].ToString();
            result.GmtModify = row["gmt_modify"].ToString();
            // Convert.ToInt64 throws on an empty or non-numeric id, and this method does not catch
            // it.
            result.Id = Convert.ToInt64(row["id"].ToString());
            result.MarketId = row["market_id"].ToString();
            result.NoticeCode = row["notice_code"].ToString();
            result.NoticeContent = row["notice_content"].ToString();
            result.NoticeStatus = row["notice_status"].ToString();
            result.NoticeTitle = row["notice_title"].ToString();
            result.NoticeType = row["notice_type"].ToString();
            result.UserId = row["user_id"].ToString();
            return result;
        }

        /// <summary>
        /// 根据公告编码获取公告信息
        /// </summary>
        public static bool GetNoticeInfoListByCode(string code, OnReceivedDataTableDelegate callback)
        {
            // Uses the function id's number as the text label passed to T2Utils, and returns only
            // whether the asynchronous request was dispatched.
            var _fuunctionID = GetNoticeInfoByCode;
            var lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(_fuunctionID);

            List<object> lstValues = new List<object>();
            lstValues.Add(GlobalData.RootUserId);
            lstValues.Add(code);

            return T2Utils.AsyncGetDataTable(_fuunctionID, _fuunctionID.ToString(), callback, lstKeys, lstValues);
        }
        /// <summary>
        /// 登录用户自检
        /// </summary>
        /// <returns></returns>
        public static bool LoginUserHeartBeat()
        {
            // Sends the user id and token from login with 5000 as the last argument. True needs a
            // result column on the first row equal to "1"; a missing reply or column, or any other
            // value, gives false.
            int functionId = T2FunctionID.HeartBeat;

            List<string> lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(functionId);
            List<object> lstValues = new List<object>() { GlobalData.UserId, GlobalData.Token };

            DataTable dt = T2Utils.GetDataTable(functionId, "LoginUserHeartBeat", lstKeys, lstValues, null, 5000);

            if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("result")
                && dt.Rows[0]["result"].ToString() == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 刷新交易系统登录状态
        /// </summary>
        /// <returns></returns>
        public static bool RefreshLoginUser()
        {
            // Applies the same "1" test as the heartbeat but sends only user_id under a different
            // function id, reusing the heartbeat's label.
            int functionId = 91010404;

            List<string> lstKeys = new List<string>() { "user_id" };
            List<object> lstValues = new List<object>() { GlobalData.UserId };

            DataTable dt = T2Utils.GetDataTable(functionId, "LoginUserHeartBeat", lstKeys, lstValues, null, 5000);

            if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("result")
                && dt.Rows[0]["result"].ToString() == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 查询市场信息
        /// </summary>
        /// <param name="callback">回调函数delegate void OnReceivedDataTableDelegate(IT2ESBMessage esbmsg, DataTable dt);</param>
        public static DataTable GetMarketInfo(OnReceivedDataTableDelegate callback)
        {

            // Runs synchronously with a single empty-string value and returns the table directly;
            // the callback argument is not passed on.
            int functionId = T2FunctionID.GetMarketInfo;
            var lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(functionId);
            List<object> lstValues = new List<object> { string.Empty };
            return T2Utils.GetDataTable(functionId, "GetMarketInfo", lstKeys, lstValues);
        }
        /// <summary>
        /// 获取公告列表
        /// </summary>
        /// <param name="startDate">起始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="noticeType">查询类型01新闻、02公告、00所有</param>
        /// <param name="noticeTitle">查询标题</param>
        /// 
        public static DataTable GetNotice(string startDate, string endDate, string noticeType, string noticeTitle, int pageSize, int pageNo, string horseLamp)
        {
            // Synchronous counterpart of GetNoticeInfoList with the same eight positional values;
            // returns null when no user is logged in.
            if (string.IsNullOrEmpty(GlobalData.UserId)) return null;
            int functionId = T2FunctionID.GetNoticeInfoList;

            var lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(functionId);
            List<object> lstValues = new List<object>();
            lstValues.Add(startDate);
            lstValues.Add(endDate);
            lstValues.Add(GlobalData.RootUserId);
            lstValues.Add(noticeType);
            lstValues.Add(noticeTitle);
            lstValues.Add(pageSize);
            lstValues.Add(pageNo);
            lstValues.Add(horseLamp);

            return T2Utils.GetDataTable(functionId, "GetNotice", lstKeys, lstValues);
        }


        /// <summary>
        /// 是否存在未读新闻
        /// </summary>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        public static bool IsExistUnreadNews(string startDate, string endDate)
        {
            // Asks for the current user's mail list with an empty title, page values 1000 and
            // 1000, and page_count 1. The mail rows come packed inside the first row's items
            // column, not as rows of the reply.
            bool _bResult = false;
            var _functionID = T2FunctionID.GetMailInfoList;

            var lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(_functionID);
            List<object> lstValues = new List<object>();
            lstValues.Add(startDate);
            lstValues.Add(endDate);
            lstValues.Add(GlobalData.UserId);
            lstValues.Add(string.Empty);
            lstValues.Add(1000);
            lstValues.Add(1000);
            lstValues.Add(1);

            DataTable _dt = T2Utils.GetDataTable(_functionID, "IsExistUnreadNews", lstKeys, lstValues);
            if (_dt != null && _dt.Rows.Count > 0)
            {
                // A DBNull items value has an empty ToString and is treated as no mail. Any other
                // value is cast to byte[], and a value of another type throws
                // InvalidCastException, which is not caught here.
                object _items = _dt.Rows[0]["items"];
                if (!string.IsNullOrEmpty(_items.ToString()))
                {
                    byte[] _msg = (byte[])_items;
                    if (_msg != null)
                    {
                        IT2UnPacker _unPacker = new T2UnPacker(_msg);
                        if (_unPacker != null && !_unPacker.IsEmpty)
                        {
                            DataTable mailDT = _unPacker.ToDataTable();
                            // Mail counts as unread when read_status is not '1', while notices
                            // below use 'Y' for read, so the two checks are not interchangeable.
                            if (mailDT != null && mailDT.Rows.Count > 0 && mailDT.Select("read_status <> '1'").Length > 0)
                            {
                                _bResult = true;
                            }
                        }
                    }
                }
            }

            return _bResult;
        }

        /// <summary>
        ///  是否存在未读公告
        /// </summary>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        public static bool IsExistUnreadNotice(string startDate, string endDate)
        {
            // Notice rows come directly in the reply rather than packed. The query sends an empty
            // type and title, page size 1000, page 1 and horseLamp "1".
            bool _bResult = false;

            var _functionID = T2FunctionID.GetNoticeInfoList;
            var lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(_functionID);
            List<object> lstValues = new List<object>();
            lstValues.Add(startDate);
            lstValues.Add(endDate);
            lstValues.Add(GlobalData.RootUserId);
            lstValues.Add(string.Empty);
            lstValues.Add(string.Empty);
            lstValues.Add(1000);
            lstValues.Add(1);
            lstValues.Add("1");
            DataTable _dt = T2Utils.GetDataTable(_functionID, "IsExistUnreadNotice", lstKeys, lstValues);
            if (_dt != null && _dt.Rows.Count > 0)
            {
                // A notice counts as unread when its read_status is anything other than 'Y'.
                if (_dt.Select("read_status <> 'Y'").Length > 0)
                {
                    _bResult = true;
                }
            }

            return _bResult;
        }

        /// <summary>
        /// 是否存在未读消息
        /// </summary>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        public static bool IsExistUnreadMsg(string startDate, string endDate)
        {
            // Notices are checked first; the mail request is sent only when no unread notice is
            // found.
            if (T2Operate.IsExistUnreadNotice(startDate, endDate))
            {
                return true;
            }
            else if (T2Operate.IsExistUnreadNews(startDate, endDate))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取邮件
        /// </summary>
        /// <param name="startDate">起始时间</param>
        /// <param name="endDate">截至时间</param>
        /// <param name="title">查询标题(可为""，查询全部)</param>
        /// <param name="pageSize">当页显示条数</param>
        /// <param name="pageNo">当前页</param>
        /// <param name="totalcount">总记录数</param>
        /// <returns></returns>
        public static DataTable GetMailList(string startDate, string endDate, string title, int pageSize, int pageNo, ref int totalcount)
        {
            // Returns null when no user is logged in, when disconnected, and on every failure.
            // totalcount is assigned from total_item before the items checks, so it can change
            // even when null is returned; it is left untouched when no request is made.
            if (string.IsNullOrEmpty(GlobalData.UserId)) return null;
            DataTable _result = null;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage esbmsg = null;
                int _functionId = T2FunctionID.GetMailInfoList;
                List<string> _lstKeys = new List<string>() { "start_date", "end_date", "reciver", "title", "page_size", "current_page","page_count" };
                // The same pageSize value is sent as both page_size and page_count.
                List<object> _lstValues = new List<object>() { startDate, endDate, GlobalData.UserId, title, pageSize, pageNo, pageSize };
                try
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(_functionId);
                    esbmsg.SystemNo = (int) eT2Module.T2;
                    DataTable mailDT = UcfContext.T2.GetDataTable(esbmsg, _lstKeys, _lstValues);

                    if (mailDT == null || mailDT.Rows.Count < 1) return null;
                    // Convert.ToInt32 on a DBNull total_item throws InvalidCastException; the
                    // general catch logs it and the method returns null.
                    totalcount = Convert.ToInt32(mailDT.Rows[0]["total_item"]);
                    if (totalcount < 1) return null;

                    // The mail rows arrive packed as bytes in the items column, and T2UnPacker
                    // turns them into the returned table, as in IsExistUnreadNews.
                    object _items = mailDT.Rows[0]["items"];
                    if (string.IsNullOrEmpty(_items.ToString()))
                    {
                        return null;
                    }

                    byte[] _msg = (byte[])_items;
                    if (_msg == null)
                    {
                        return null;
                    }

                    IT2UnPacker _unPacker = new T2UnPacker(_msg);
                    if (_unPacker == null || _unPacker.IsEmpty)
                    {
                        return null;
                    }

                    _result = _unPacker.ToDataTable();
                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }
            return _result;
        }

        /// <summary>
        /// 读取邮件
        /// </summary>
        /// <param name="id">邮件ID</param>
        /// <returns></returns>
        public static bool ReadMailInfo(string id)
        {
            // Sends the mail id with two fixed 1 values positionally against the configured keys.
            // Only a result of exactly "true" in lower case counts as success; a logged-out user
            // gets false without a request.
            if (string.IsNullOrEmpty(GlobalData.UserId)) return false;
            bool _result = false;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage esbmsg = null;
                int _functionId = GetMailInfoById;

                List<string> _lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(_functionId);
                List<object> _lstValues = new List<object>() { id, 1, 1 };
                try
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(_functionId);
                    esbmsg.SystemNo = (int)eT2Module.T2;
                    DataTable _dt = UcfContext.T2.GetDataTable(esbmsg, _lstKeys, _lstValues);
                    if (_dt == null || _dt.Rows.Count < 1) return false;
                    if (_dt.Rows[0]["result"].ToString() == "true")
                    {
                        _result = true;
                    }

                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }
            return _result;
        }

        /// <summary>
        /// 通过字节数组获取DataTable
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static DataTable GetDtFromByteArray(byte[] msg)
        {
            // Returns null when the unpacked data is empty; an exception from the T2UnPacker
            // constructor is not caught here.
            IT2UnPacker _unPacker = new T2UnPacker(msg);
            if (_unPacker == null || _unPacker.IsEmpty)
            {
                return null;
            }

            return _unPacker.ToDataTable();
        }

        #endregion

        #region 注册界面功能

        /// <summary>
        /// 获取手机号码
        /// </summary>
        /// <param name="account">账号</param>
        /// <param name="callback">回调函数delegate void OnReceivedDataTableDelegate(IT2ESBMessage esbmsg, DataTable dt);</param>
        public static bool GetPhoneByAccount(string account, OnReceivedDataTableDelegate callback)
        {
            // Success means only that no T2Exception was captured. AsyncSendT2 logs other
            // exceptions without setting _t2ex, so such a failure still returns true here, and the
            // phone number itself arrives later in the callback.
            bool _result = false;
            if (UcfContext.T2.Connected)
            {
                var lstKeys = new List<string>() { "account" };
                List<object> lstValues = new List<object>() { account };
                T2Exception _t2ex = null;
                AsyncSendT2(91010402, "获取手机号码", lstKeys, lstValues, callback, ref _t2ex);
                if (_t2ex == null)
                {
                    _result = true;
                }
                else
                {
                    UcfContext.LogError("GetPhoneByAccount t2ex is not null");
                }
            }
            else
            {
                UcfContext.LogError("GetPhoneByAccount is not connected");
            }

            return _result;
        }

        /// <summary>
        /// 获取忘记密码验证码
        /// </summary>
        /// <param name="account">账号</param>
        /// <param name="codeFlag">0手机，1邮箱</param>
        /// <param name="callback">回调函数delegate void OnReceivedDataTableDelegate(IT2ESBMessage esbmsg, DataTable dt);</param>
        public static bool GetForgetPWDCheckcode(string account, string codeFlag, OnReceivedDataTableDelegate callback)
        {
            // send_type is fixed to "sms" while codeFlag travels as type; true means no
            // T2Exception was captured while dispatching.
            if (UcfContext.T2.Connected)
            {
                var lstKeys = new List<string>() { "send_type", "account", "type" };
                List<object> lstValues = new List<object>() { "sms", account, codeFlag };
                T2Exception _t2ex = null;
                AsyncSendT2(314308, "获取验证码", lstKeys, lstValues, callback, ref _t2ex);
                if (_t2ex == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 修改登录密码
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="oldPwd">旧密码tbx.GetSecret();</param>
        /// <param name="newPwd">新密码tbx.GetSecret();</param>
        /// <param name="pwdType">业务请固定传1 static</param>
        /// <returns></returns>
        public static bool ChangeLoginPwd(string userId, string oldPwd, string newPwd, string pwdType, ref string result)
        {
            // Both passwords are Base64-encoded from their UTF-8 bytes and transformed through
            // GetSM4Password before sending. If either comes back empty, no change request is made
            // and the fixed message below is returned.
            bool _result = false;
            int functionId = 314310;
            //Base64
            string oldPWD = StringUtils.Base64Encode(System.Text.Encoding.UTF8, oldPwd);
            string newPWD = StringUtils.Base64Encode(System.Text.Encoding.UTF8, newPwd);

            //sm4
            string _oldPwdSM4 = GetSM4Password(oldPWD);
            string _newPwdSM4 = GetSM4Password(newPWD);
            string _secretPwd = "Y";

            if (!string.IsNullOrEmpty(_oldPwdSM4) && !string.IsNullOrEmpty(_newPwdSM4))
            {
                List<string> lstKeys = new List<string>() { "user_id", "pwd_type", "pwd_code", "new_pwd_code", "secret_pwd" };
                List<object> lstValues = new List<object>() { userId, pwdType, _oldPwdSM4, _newPwdSM4, _secretPwd };
                T2Exception _t2ex = null;
                string _errorInfo = string.Empty;
                DataTable dt = SyncSendT2(functionId, "修改登录密码", lstKeys, lstValues, ref _t2ex, ref _errorInfo);

                // Success needs is_success "1"; otherwise the server's error_msg becomes the
                // result text.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    if (row.Table.Columns.Contains("is_success") && Convert.ToString(row["is_success"]) == "1")
                    {
                        result = string.Empty;
                        _result = true;
                    }
                    else
                    {
                        result = Convert.ToString(row["error_msg"]);
                    }
                }
                else
                {
                    // With no reply rows, the text is the T2Exception's ErrorInfo if there was
                    // one; otherwise it is _errorInfo, which SyncSendT2 sets only on a
                    // T2Exception, so it stays empty for any other failure.
                    result = _t2ex != null ? _t2ex.ErrorInfo : _errorInfo;
                }
            }
            else
            {
                result = "账号或密码不正确";
            }

            return _result;
        }


        /// <summary>
        /// 修改支付密码
        /// </summary>
        /// <param name="oldPwd">旧密码tbx.GetSecret();</param>
        /// <param name="newPwd">新密码tbx.GetSecret();</param>
        /// <param name="pwdType">业务请固定传1 static</param>
        /// <returns></returns>
        public static bool ChangePayPwd(string oldPwd, string newPwd, string pwdType, ref string result)
        {
            // Follows the same encode-then-transform path as ChangeLoginPwd but takes the user id
            // from GlobalData and treats a result of "true" as success.
            bool _result = false;

            int functionId = 305802;
            //Base64
            string oldPWD = StringUtils.Base64Encode(System.Text.Encoding.UTF8, oldPwd);
            string newPWD = StringUtils.Base64Encode(System.Text.Encoding.UTF8, newPwd);
            //sm4
            string _oldPwdSM4 = GetSM4Password(oldPWD);
            string _newPwdSM4 = GetSM4Password(newPWD);
            string _secretPwd = "Y";
            if (!string.IsNullOrEmpty(_oldPwdSM4) && !string.IsNullOrEmpty(_newPwdSM4))
            {
                List<string> lstKeys = new List<string>() { "user_id", "pwd_type", "pwd_code", "new_pwd_code", "secret_pwd" };
                List<object> lstValues = new List<object>() { GlobalData.UserId, pwdType, _oldPwdSM4, _newPwdSM4, _secretPwd };
                T2Exception _t2ex = null;
                string _errorInfo = string.Empty;

                DataTable dt = SyncSendT2(functionId, "修改支付密码", lstKeys, lstValues, ref _t2ex, ref _errorInfo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    if (row.Table.Columns.Contains("result") && Convert.ToString(row["result"]) == "true")
                    {
                        result = string.Empty;
                        _result = true;
                    }
                    else
                    {
                        // A reply row means SyncSendT2 raised no T2Exception, so _t2ex is null and
                        // _errorInfo empty here, and a rejected change leaves result empty.
                        result = _t2ex != null ? _t2ex.ErrorInfo : _errorInfo;
                    }
                }
                else
                {
                    result = _t2ex != null ? _t2ex.ErrorInfo : _errorInfo;
                }
            }
            else
            {
                result = "账号或密码不正确";
            }


            return _result;
        }

        /// <summary>
        /// T2异步同步
        /// </summary>

        public static void AsyncSendT2(int funcID, string userFor, List<string> keys, List<object> values,
            OnReceivedDataTableDelegate callBack, ref T2Exception t2ex, IList<object> logValues = null)
        {
            // Logs the request, then starts an asynchronous send whose reply is delivered to
            // callBack. Only a T2Exception is handed back through t2ex; other exceptions are only
            // logged.
            IT2ESBMessage esbmsg = null;
            try
            {
                if (UcfContext.T2.Connected)
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(funcID);
                    esbmsg.SystemNo = (int) eT2Module.T2;

                    // When logValues is supplied, the log receives that list instead of the real
                    // values, which lets callers mask fields such as passwords.
                    if (logValues != null)
                    {
                        TradeHelper.GetTradeInfoStr(funcID, userFor, keys, logValues);
                    }
                    else
                    {
                        TradeHelper.GetTradeInfoStr(funcID, userFor, keys, values);
                    }

                    // With a null callback nothing is sent; the request is only logged.
                    if (callBack != null)
                    {
                        UcfContext.T2.AsyncGetDataTable(esbmsg, callBack, keys, values);
                    }
                }
                else
                {
                    UcfContext.LogError("AsyncSendT2 is not connected funcID:" + funcID);
                    // When disconnected, the callback is invoked at once with a null message and a
                    // null table, so callers waiting on it still get a reply.
                    callBack(esbmsg, null);
                }
            }
            catch (T2Exception ex)
            {
                t2ex = ex;
                UcfContext.LogError("funcID:" + funcID + ",ErrorInfo:" + ex.ErrorInfo);
            }
            catch (Exception exp)
            {
                UcfContext.LogError("AsyncSendT2-funcID:" + funcID + ",ErrorInfo:" + exp.Message);
            }
            finally
            {
                // The message is released in finally on every path, including right after the
                // asynchronous dispatch returns.
                UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
            }
        }
        /// <summary>
        /// T2同步发送
        /// </summary>
        /// <param name="funcID"></param>
        /// <param name="keys"></param>
        /// <param name="values"></param>
        /// <param name="t2ex"></param>
        /// <param name="errofInfo"></param>
        /// <param name="logValues"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static DataTable SyncSendT2(int funcID, string userFor, List<string> keys, List<object> values,
            ref T2Exception t2ex, ref string errofInfo, IList<object> logValues = null, int timeout = 10000)
        {
            // Unlike most methods here, this one does not check the connection first; a failure to
            // get or send the message is caught, and the method returns null. timeout, 10000 by
            // default, is passed to GetDataTable.
            IT2ESBMessage esbmsg = null;
            DataTable _dt = null;
            try
            {
                esbmsg = UcfContext.T2.GetT2Esbmsg(funcID);
                esbmsg.SystemNo = (int) eT2Module.T2;
                if (logValues != null)
                {
                    TradeHelper.GetTradeInfoStr(funcID, userFor, keys, logValues);
                }
                else
                {
                    TradeHelper.GetTradeInfoStr(funcID, userFor, keys, values);
                }
                _dt = UcfContext.T2.GetDataTable(esbmsg, keys, values, null, timeout);
            }
            catch (T2Exception ex)
            {
                t2ex = ex;
                // A T2Exception fills both ref arguments, the message with a fixed password-change
                // failure text; any other exception leaves both unchanged.
                errofInfo = "修改密码不成功";
                UcfContext.LogError(ex.ToString());
            }
            catch (Exception exp)
            {
                UcfContext.LogError(exp.ToString());
            }
            finally
            {
                UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
            }
            return _dt;
        }
        /// <summary>
        /// 发送错误
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <returns></returns>
        public static string GetErrorInfo(IT2ESBMessage esbmsg)
        {
            // Reads error_info from the message body; the result is empty when no unpacker is
            // returned.
            string s = string.Empty;
            IT2UnPacker unpacker = UcfContext.T2.GetT2UnPacker(esbmsg.MsgBody);
            if (unpacker != null)
            {
                string errorInfo = unpacker.GetStr("error_info");
                string[] p = errorInfo.Split(']');
                if (p.Length >= 3)
                {
                    // Splitting "[a][b]rest" on ']' gives "[a", "[b" and "rest"; with three or
                    // more parts, the second part minus its first character, "b", is returned.
                    // Text with fewer than two ']' characters is returned whole.
                    s = p[1].Substring(1);
                }
                else
                {
                    s = errorInfo;
                }
            }
            // Release is called whether or not an unpacker was obtained, so it can receive null.
            UcfContext.T2.ReleaseT2UnPacker(unpacker);
            return s;
        }
        public static string GetJsonObject(List<string> keys, List<object> values)
        {
            // Keys and values pair by position, so lists of different lengths throw
            // ArgumentException before anything is built.
            if (keys.Count != values.Count)
            {
                throw new ArgumentException("长度有问题");
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            for (int i = 0; i < keys.Count; i++)
            {
                // Every value is written as a JSON string: keys a and b with values 1 and "x"
                // produce {"a":"1","b":"x"}. A null value becomes an empty string through
                // Convert.ToString, and a char becomes its one-letter text.
                sb.Append(string.Format("{0}\"{1}\":\"{2}\"", i > 0 ? "," : "", EscapeJsonString(keys[i]), EscapeJsonString(Convert.ToString(values[i]))));
            }
            sb.Append("}");

            return sb.ToString();

        }

        private static string EscapeJsonString(string value)
        {
            // Null and empty input both yield an empty string, which GetJsonObject then writes as
            // "".
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20 || c == '\u2028' || c == '\u2029')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// 获取注册协议
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool GetAgreement(OnReceivedDataTableDelegate callback)
        {
            // Sends a single key "1" with the value 1; true means no T2Exception was captured
            // while dispatching, and the agreement text arrives in the callback.
            if (UcfContext.T2.Connected)
            {
                T2Exception _t2ex = null;
                AsyncSendT2(306156, "获取注册协议",
                     new List<string>() { "1" }, new List<object>() { 1 }, callback, ref _t2ex);

                return _t2ex == null;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 卖家注册
        /// </summary>
        /// <param name="account"></param>
        /// <param name="partFullName"></param>
        /// <param name="pwd"></param>
        /// <param name="certType"></param>
        /// <param name="certNo"></param>
        /// <param name="perZipcode"></param>
        /// <param name="cellPhone"></param>
        /// <param name="perEmail"></param>
        /// <param name="regChkCode"></param>
        /// <returns></returns>
        public static bool RegistorSys(string account, string partFullName, string pwd, string certType, string certNo
            , string perZipcode, string cellPhone, string perEmail, string regChkCode, OnReceivedDataTableDelegate callback)
        {


            // Builds the form fields as parallel lists, logs them, and then packs every pair into
            // one JSON string sent under the single key jsonObject. Field order matters only for
            // pairing keys with values.
            var functionID = 306118;
            //动态表单 验证和提交
            List<string> lstKeys = new List<string>() { 
                            "formCode",
                            "status" ,
                            "bizType",
                            "exchangeId",
                            "account",
                            "partFullName",
                            "password",
                            "certType",
                            "certNo",
                            "perZipcode",
                            "cellPhone",
                            "perEmail",
                            "regChkCode",
                            "partCategories1"
            };
            // The status value is the char '3', which GetJsonObject writes as the string "3", the
            // same as every other value.
            List<object> lstValues = new List<object>() {
                "BASIC_MCHT_USER_FORM",
                '3',
                "userReg",
                "0",
                account,
                partFullName,
                pwd,
                certType,
                certNo,
                perZipcode,
                cellPhone,
                perEmail,
                regChkCode,
                "mchtType02"};
            TradeHelper.GetTradeInfoStr(
                functionID,
                "会员注册",
                lstKeys,
                lstValues);
            List<string> _lstkeys = new List<string>() { "jsonObject" };

            List<object> _lstValues = new List<object> { GetJsonObject(lstKeys, lstValues) };

            return T2Utils.AsyncGetDataTable(functionID, "会员注册", callback, _lstkeys, _lstValues);
        }

        /// <summary>
        /// 验证码接口
        /// </summary>
        /// <param name="account"></param>
        /// <param name="checkCode"></param>
        /// <returns></returns>
        public static bool checkLoginCode(string account, string checkCode, string type)
        {
            // The request is sent only when connected; the reply is checked after the try block,
            // and only a result of exactly "true" counts as a valid code.
            bool _result = false;

            DataTable _dt = null;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage esbmsg = null;

                int functionId = 305701;
                List<string> _lstKeys = new List<string>() { "send_type", "account", "type", "active_code" };
                List<object> _lstValues = new List<object>() { "sms", account, type, checkCode };
                try
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(functionId);
                    esbmsg.SystemNo = (int) eT2Module.T2;
                    _dt = UcfContext.T2.GetDataTable(esbmsg, _lstKeys, _lstValues);

                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }

            if (_dt != null && _dt.Rows.Count > 0 && _dt.Columns.Contains("result")
                && _dt.Rows[0]["result"].ToString() == "true")
            {
                _result = true;
            }
            return _result;
        }

        /// <summary>
        /// 获取注册验证码
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool GetRegistorCheckCode(string phoneNo, OnReceivedDataTableDelegate callback)
        {
            // Uses the same function id as GetForgetPWDCheckcode but passes type "reg_mobile" and
            // the phone number as send_contact_str.
            if (UcfContext.T2.Connected)
            {
                List<string> _lstKeys = new List<string>() { "type", "send_type", "send_contact_str" }; ;
                List<object> _lstValues = new List<object>() { "reg_mobile", "sms", phoneNo };
                T2Exception _t2ex = null;
                string _errorInfo = string.Empty;

                AsyncSendT2(314308, "注册验证码",
                    _lstKeys, _lstValues, callback, ref _t2ex);

                return _t2ex == null;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Extension method that formats the date as yyyyMMdd and parses the digits, so year, month
        /// and day come back as one integer in that digit order; the time of day is dropped.
        /// </summary>
        public static int DateTime2Int(this DateTime time)
        {
            int n = 0;
            string s = time.ToString("yyyyMMdd");
            if (!s.Equals(string.Empty))
            {
                n = Convert.ToInt32(s);
            }
            return n;
        }

        #endregion

        #region 市场信息查询

        /// <summary>
        /// 确认商品是否为终止
        /// </summary>
        /// <param name="stockCode"></param>
        /// <returns></returns>
        public static bool GoodsIsStop(string stockCode)
        {
            // An empty stock code returns false without sending. Otherwise the goods are queried
            // for the current user in market "CTS", and failures are logged and read as false.
            bool isResult = false;

            if (stockCode != string.Empty)
            {
                int _functionID = 84006000;

                DataTable _dt = null;
                if (UcfContext.T2.Connected)
                {
                    IT2ESBMessage esbmsg = null;
                    List<string> _lstKeys = new List<string>() { "trade_user_id", "market_id", "goods_code" };
                    List<object> _lstValues = new List<object>() { GlobalData.UserId, "CTS", stockCode };
                    try
                    {
                        esbmsg = UcfContext.T2.GetT2Esbmsg(_functionID);
                        esbmsg.SystemNo = (int) eT2Module.T2;
                        _dt = UcfContext.T2.GetDataTable(esbmsg, _lstKeys, _lstValues);
                    }
                    catch (T2Exception ex)
                    {
                        UcfContext.LogError(ex.ToString());
                    }
                    catch (Exception exp)
                    {
                        UcfContext.LogError(exp.ToString());
                    }
                    finally
                    {
                        UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                    }
                }

                if (_dt != null && _dt.Rows.Count > 0)
                {
                    DataRow _row = _dt.Rows[0];
                    // Only a goods_status of "3" on the first row counts as stopped.
                    if (FormatterHelper.GetColStringValue(_dt, _row, "goods_status") == "3")
                    {
                        isResult = true;
                    }
                }
            }

            return isResult;
        }

        /// <summary>
        /// 现货交易账户检查（业务允许并在控制范围内该方法才能使用）
        /// </summary>
        public static DataTable QueryStockInfo()
        {
            // Returns null when disconnected or when the request fails, and otherwise the raw
            // reply table. The next three methods repeat this pattern with different function ids
            // and the same market_id "CTS".
            DataTable _dt = null;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage esbmsg = null;
                int _functionId = 84006014;
                List<string> _lstKeys = new List<string>() { "market_id" };
                List<object> _lstValues = new List<object>() { "CTS" };

                try
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(_functionId);
                    esbmsg.SystemNo = (int) eT2Module.T2;
                    _dt = UcfContext.T2.GetDataTable(esbmsg, _lstKeys, _lstValues);
                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }
            return _dt;
        }

        /// <summary>
        /// 区域交易分区查询
        /// </summary>
        public static DataTable QueryAreaCodeInfo()
        {
            // Same connected-only pattern as QueryStockInfo; a null return means no reply, not an
            // empty result.
            DataTable _dt = null;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage esbmsg = null;
                int _functionId = 84006016;
                List<string> _lstKeys = new List<string>() { "market_id" };
                List<object> _lstValues = new List<object>() { "CTS" };

                try
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(_functionId);
                    esbmsg.SystemNo = (int) eT2Module.T2;
                    _dt = UcfContext.T2.GetDataTable(esbmsg, _lstKeys, _lstValues);
                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }
            return _dt;
        }

        /// <summary>
        /// 区域交易分类查询
        /// </summary>
        public static DataTable QueryProjectTypeInfo()
        {
            // Same pattern again, with its own function id.
            DataTable _dt = null;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage esbmsg = null;
                int _functionId = 84006015;
                List<string> _lstKeys = new List<string>() { "market_id" };
                List<object> _lstValues = new List<object>() { "CTS" };

                try
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(_functionId);
                    esbmsg.SystemNo = (int) eT2Module.T2;
                    _dt = UcfContext.T2.GetDataTable(esbmsg, _lstKeys, _lstValues);
                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }
            return _dt;
        }

        /// <summary>
        /// 现货交易账户检查（业务允许并在控制范围内该方法才能使用）
        /// </summary>
        public static DataTable QueryCCERStockInfo()
        {
            // Same pattern again, with its own function id.
            DataTable _dt = null;
            if (UcfContext.T2.Connected)
            {

                IT2ESBMessage esbmsg = null;
                int _functionId = 84006017;
                List<string> _lstKeys = new List<string>() { "market_id" };
                List<object> _lstValues = new List<object>() { "CTS" };

                try
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(_functionId);
                    esbmsg.SystemNo = (int) eT2Module.T2;
                    _dt = UcfContext.T2.GetDataTable(esbmsg, _lstKeys, _lstValues);

                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }
            return _dt;
        }

        #endregion

        #region 账户信息查询

        /// <summary>
        /// 现货交易账户检查
        /// </summary>
        public static bool TradeAccountCheck(TradeAccountModel account, string stockCode)
        {
            // The goods query runs only when the account's UserCode is "1"; it then returns true
            // only when the first row's goods_type is "2". Keys come from the configured list for
            // QueryGoodInfo, and the values are the user id and stock code in that order.
            bool isResult = false;
            if (account.UserCode != string.Empty && account.UserCode == "1")
            {
                int functionId = T2FunctionID.QueryGoodInfo;
                List<string> lstKeys = COM.XmlOperate.T2FuncPara.GetT2Para(T2FunctionID.QueryGoodInfo);
                List<object> lstValues = new List<object>() { GlobalData.UserId, stockCode };
                DataTable dt = T2Utils.GetDataTable(functionId, "TradeAccountCheck", lstKeys, lstValues);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    if (FormatterHelper.GetColStringValue(dt, row, "goods_type") == "2")
                    {
                        isResult = true;
                    }
                }
            }

            return isResult;
        }

        /// <summary>
        /// 查询市场上商品状态
        /// </summary>
        public static bool GetGoodsAccount(string code, OnReceivedDataTableDelegate Callback)
        {
            // Starts as true and becomes false only when disconnected or when dispatching throws.
            // True means the request was sent; the goods state itself arrives later in Callback.
            bool isResult = true;

            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage esbmsg = null;
                int functionId = 84006080;
                List<string> lstKeys = new List<string>() { "trade_user_id", "goods_code", "op_entrust_way" };
                List<object> lstValues = new List<object>() { GlobalData.UserId, code, "7" };
                // The same key and value lists go to both AddCMDInfo and GetTradeInfoStr before
                // the send, with different labels.
                T2Helper.AddCMDInfo(functionId, "市场查询", lstKeys, lstValues);
                try
                {
                    esbmsg = UcfContext.T2.GetT2Esbmsg(functionId);
                    esbmsg.SystemNo = (int) eT2Module.T2;
                    TradeHelper.GetTradeInfoStr(functionId, "GetGoodsInfo", lstKeys, lstValues);
                    UcfContext.T2.AsyncGetDataTable(esbmsg, Callback, lstKeys, lstValues);
                }
                catch (T2Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                    isResult = false;
                }
                catch (Exception exp)
                {
                    UcfContext.LogError(exp.ToString());
                    isResult = false;
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(esbmsg);
                }
            }
            else
            {
                isResult = false;
            }



            return isResult;
        }
        #endregion
    }
}
