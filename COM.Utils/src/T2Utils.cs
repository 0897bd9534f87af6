/*
 * Wraps T2 requests made through UcfContext.T2. Each call gets a message for the function id, sets
 * its SystemNo, sends it either synchronously or asynchronously, releases the message and logs the
 * elapsed time. Nothing is sent when the connection is down. Failures are logged and never
 * rethrown, so callers see only a null table or false. GetTradeInfoStr builds the request text
 * that both calls log, and GetDataTable also logs the reply serialized with JsonUtils.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using HSUCF.Communication;
using HSUCF.WPF.Core;


namespace COM.Utils
{
    public class T2Utils
    {
        #region 原UCFClientUtils.cs
        /// <summary>
        /// 获取T2的返回的数据（DataTable）
        /// </summary>
        /// <param name="funcId"></param>
        /// <param name="funcName"></param>
        /// <param name="funcPara"></param>
        /// <param name="funcValue"></param>
        /// <param name="captions"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static DataTable GetDataTable(int funcId, string funcName, List<string> funcPara, List<object> funcValue, List<string> captions = null, int timeout = 10000)
        {
            // Stays null when not connected or when the request throws, so null is the only
            // failure signal callers get.
            DataTable dt = null;

            if (UcfContext.T2.Connected)
            {
                var stopwatch = new Stopwatch();
                HSUCF.Communication.IT2ESBMessage iT2ESBMessage = null;
                // This runs before the try, so an exception here, such as from a null parameter
                // list, is not caught or logged by this method.
                var inputTrade = GetTradeInfoStr(funcId, funcName, funcPara, funcValue);
                try
                {
                    stopwatch.Start();

                    iT2ESBMessage = UcfContext.T2.GetT2Esbmsg(funcId, -1, -1, -1, -1);
                    iT2ESBMessage.SystemNo = 2;
                    dt = UcfContext.T2.GetDataTable(iT2ESBMessage, funcPara, funcValue, captions, timeout);
                }
                catch (T2Exception t2e)
                {
                    UcfContext.LogError(t2e.ToString());
                }
                catch (Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                finally
                {
                    // The finally releases the message and logs on every path, success or failure.
                    // When dt is null, ToJson returns null and the reply part of the log is empty.
                    UcfContext.T2.ReleaseT2Esbmsg(iT2ESBMessage);
                    stopwatch.Stop();
                    var backTrade = JsonUtils.ToJson(dt);
                    UcfContext.LogDebug(inputTrade + Environment.NewLine + backTrade + Environment.NewLine + "ElapsedMS: " + stopwatch.ElapsedMilliseconds);
                }
            }

            return dt;
        }

        /// <summary>
        /// 异步的方式读取T2的返回信息
        /// </summary>
        /// <param name="funcId"></param>
        /// <param name="funcName"></param>
        /// <param name="callback"></param>
        /// <param name="funcPara"></param>
        /// <param name="funcValue"></param>
        /// <returns></returns>
        public static bool AsyncGetDataTable(int funcId, string funcName, OnReceivedDataTableDelegate callback, List<string> funcPara, List<object> funcValue)
        {
            // True only means the request was handed to AsyncGetDataTable without an exception.
            // The data arrives later through callback.
            bool bResult = false;
            if (UcfContext.T2.Connected)
            {
                var stopwatch = new Stopwatch();
                HSUCF.Communication.IT2ESBMessage iT2ESBMessage = null;
                var inputTrade = GetTradeInfoStr(funcId, funcName, funcPara, funcValue);
                try
                {
                    stopwatch.Start();
                    iT2ESBMessage = UcfContext.T2.GetT2Esbmsg(funcId, -1, -1, -1, -1);
                    iT2ESBMessage.SystemNo = 2;
                    UcfContext.T2.AsyncGetDataTable(iT2ESBMessage, callback, funcPara, funcValue);
                    bResult = true;
                }
                catch (T2Exception t2e)
                {
                    UcfContext.LogError(t2e.ToString());
                }
                catch (Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
                finally
                {
                    UcfContext.T2.ReleaseT2Esbmsg(iT2ESBMessage);

                    // Only the time to dispatch the request is measured here, not the time until
                    // the reply, and it is logged at info level with no reply text.
                    stopwatch.Stop();
                    UcfContext.LogInfo(inputTrade + Environment.NewLine + "ElapsedMS: " + stopwatch.ElapsedMilliseconds);
                }
            }
            return bResult;

        }
        #endregion

        #region 原T2Invoker.cs
        /// <summary>
        /// Example: id 100, name "q", paras ["a","b"], values [1,"x"] gives
        /// "FuncID[100],FuncName[q]:", a newline, "a|b|", a newline, then "1|x|".
        /// </summary>
        public static string GetTradeInfoStr(int funcID, string funcName, IList<string> listPara, IList<object> listValue)
        {
            var sb = new StringBuilder();

            sb.Append($"FuncID[{funcID}],FuncName[{funcName}]:");
            sb.AppendLine();

            //check para length == value length
            if (listPara.Count != listValue.Count)
            {
                sb.Append("Para Length not equal value length");
                return sb.ToString();
            }

            foreach (string item in listPara)
            {
                sb.Append(item);
                sb.Append('|');
            }

            sb.AppendLine();

            foreach (var item in listValue)
            {
                // Each value goes through StringBuilder.Append(object), so it is written as its
                // ToString text and a null value adds nothing before the '|'.
                sb.Append(item);
                sb.Append('|');

            }

            return sb.ToString();
        }
        #endregion
    }
}
