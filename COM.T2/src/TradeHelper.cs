/*
 * Static helpers for the trading screens: a divisibility check, two builders of a text trace of a
 * T2 call's function id, parameter names and values, a picker of a fixed-point format string from
 * a decimal's fractional digits, and a routine that confirms with the user and then places or
 * revokes one or many orders through an ITradeEntrust. The order routine asks for confirmation
 * unless the mode skips it, and hands each order to DoEntrust or DoRevokeEntrust. It returns the
 * entrust numbers of placed orders, or an empty string when nothing is placed.
 */
using COM.Interface;
using COM.Model;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace COM.T2
{
    public class TradeHelper  
    {
        /// <summary>
        /// Returns true when source is an exact multiple of target. A zero target returns false
        /// before the modulo, so it never divides by zero. Example: (10, 5) gives true, (10, 3)
        /// gives false and (0, 5) gives true.
        /// </summary>
        public static bool IsTimes(int source, int target)
        {
            if (target == 0)
            {
                return false;
            }
            if (source % target == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds a two-line trace: a header, then the names each followed by '|', then the values
        /// the same way. Example: id 314322 with para {"token"} and value {"abc"} gives the header,
        /// then "token|", then "abc|". On a count mismatch it returns only the header and a
        /// mismatch note.
        /// </summary>
        public static string GetTradeInfoStr(int funcID, string funcName, IList<string> listPara, IList<object> listValue)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("FuncID[{0}],FuncName[{1}]:", funcID, funcName));
            sb.AppendLine();
            if (listPara.Count != listValue.Count)
            {
                sb.Append("Para Length not equal value length");
                return sb.ToString();
            }
            foreach (string str in listPara)
            {
                sb.Append(str);
                sb.Append('|');
            }
            sb.AppendLine();
            foreach (object obj in listValue)
            {
                // StringBuilder.Append(object) writes the value's ToString text, so a null value
                // adds nothing and leaves just the '|'.
                sb.Append(obj);
                sb.Append('|');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the same trace for a non-generic list and an array. Here the count check comes
        /// first, so a mismatch returns only the note, without the FuncID header.
        /// </summary>
        public static string GetTradeInfoStr(int funcID, string funcName, IList listPara, object[] listValue)
        {
            StringBuilder sb = new StringBuilder();
            if (listPara.Count != listValue.Length)
            {
                sb.Append("Para Length not equal value length");
                return sb.ToString();
            }
            sb.Append(string.Format("FuncID[{0}],FuncName[{1}]:", funcID, funcName));
            sb.AppendLine();
            foreach (var str in listPara)
            {
                sb.Append(str);
                sb.Append('|');
            }
            sb.AppendLine();
            for (int i = 0; i < listValue.Length; i++)
            {
                sb.Append(listValue[i]);
                sb.Append('|');
            }
            return sb.ToString();
        }

     
     

        /// <summary>
        /// 格式化小数点 （末尾的0自动舍弃）
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        public static string FormatDecimalDigits(decimal price)
        {
            // Returns a format string, not a formatted number, chosen from how many digits follow
            // the '.' in price.ToString(). The decimal keeps its scale, so 12.50m counts two
            // digits and gives "F2", while 3m has no '.' and gives "F0". This initial value is
            // also the result when an exception is caught.
            string digits = "F2";
            try
            {
                string tmpStr = price.ToString().Trim();
                string value = string.Empty;
                // ToString uses the current culture, so where the decimal separator is not '.', no
                // '.' is found and "F0" is returned.
                if (tmpStr.Contains("."))
                {
                    value = tmpStr.Substring(tmpStr.IndexOf(".") + 1);
                }
                else {
                    return "F0";
                }
                int length=0;

                 length = value.Length;

                // One to four digits map to F1 through F4. Five or more fall back to F2, so
                // 1.23456m gives "F2".
                switch (length)
                {
                    case 1:
                        digits = "F1";
                        break;
                    case 2:
                        digits = "F2";
                        break;
                    case 3:
                        digits = "F3";
                        break;
                    case 4:
                        digits = "F4";
                        break;
                    default:
                        digits = "F2";
                        break;
                }
                return digits;
            }
            catch (Exception ex) {
                UcfContext.LogError(ex.ToString());
                return digits;
            }
        }

        /// <summary>
        /// Confirms with the user, then runs the orders according to entrustMode. It returns empty
        /// for null or empty input, a cancelled dialog, a null doEntrust, a failed single order and
        /// every revoke. Otherwise it returns the numbers collected from placed orders.
        /// </summary>
        public static string doRevokeEntrust(ObservableCollection<EntrustInfoModel> entrustInfo,GlobalData.EntrustMode entrustMode, ITradeEntrust doEntrust)
        {
            string entrustNo = string.Empty;
            if (entrustInfo == null || entrustInfo.Count == 0)
            {
                return entrustNo;
            }
            int successCount = 0;
            int failCount = 0;
            bool isSuccess = false;
            // The revoke wording is the default and only Entrust replaces it. EntrustUnConfrim
            // keeps it but never shows a dialog.
            string entrustFlag = "你确定要执行撤单吗？";
            if (entrustMode == GlobalData.EntrustMode.Entrust)
            {
                entrustFlag = "你确定要执行下单吗？";
            }
            else if (entrustMode == GlobalData.EntrustMode.Revoke)
            {
                entrustFlag = "你确定要执行撤单吗？";
            }
            string msg = string.Empty;
            // The input is non-empty here, so this branch means exactly one order, shown in full.
            // Direction code "1" is shown as buy and "2" as sell; any other code leaves the
            // direction blank.
            if (entrustInfo.Count <= 1)
            {
                string entrustDirectionText = string.Empty;
                if (entrustInfo[0].EntrustDirection == "1")
                {
                    entrustDirectionText = "买入";
                }
                else if (entrustInfo[0].EntrustDirection == "2")
                {
                    entrustDirectionText = "卖出";
                }
                msg = "交易账号：" + entrustInfo[0].TradeAccount + "\n\n商品代码：" + entrustInfo[0].ProdCode
                    + "\n\n商品名称：" + entrustInfo[0].ProdName + "\n\n委托方向：" + entrustDirectionText
                    + "\n\n委托价格：" + entrustInfo[0].EntrustPrice + "\n\n委托数量：" + entrustInfo[0].EntrustAmount
                    + "\n\n" + entrustFlag;
            }
            else {
                // Several orders get only their count in the prompt.
                msg ="有"+ entrustInfo.Count+"笔委托待下达，" + entrustFlag;
            }
            MessageBoxResult msgboxResult = MessageBoxResult.None;
            // EntrustUnConfrim skips the dialog and acts as if OK had been pressed.
            if (entrustMode == GlobalData.EntrustMode.EntrustUnConfrim)
            {
                msgboxResult = MessageBoxResult.OK;
            }
            else {
                msgboxResult = HsMessageBox.Show(msg, "下单确认", MessageBoxButton.OKCancel);
            }
            // A dialog result other than Cancel or OK falls through to the final empty return.
            if (msgboxResult == MessageBoxResult.Cancel)
            {
                return entrustNo;
            }
            else if (msgboxResult == MessageBoxResult.OK)
            {
                if (doEntrust == null)
                {
                    return entrustNo;
                }
                try
                {
                    if (entrustMode == GlobalData.EntrustMode.Entrust || entrustMode == GlobalData.EntrustMode.EntrustUnConfrim)
                    {
                        if (entrustInfo.Count == 1)
                        {//单个委托下单
                            string errInfo = string.Empty;
                            isSuccess = doEntrust.DoEntrust(entrustInfo[0], true, out errInfo);
                            if (isSuccess)
                            {
                                // A successful order with an empty pre-number yields "1", which
                                // replaces the EntrustNo appended just before. An order with a
                                // pre-number returns that pre-number.
                                if (entrustInfo[0].EntrustPreNo == string.Empty)
                                {
                                    entrustNo += entrustInfo[0].EntrustNo;
                                    entrustNo = "1";//填入一个1
                                }
                                else {
                                    entrustNo = entrustInfo[0].EntrustPreNo;
                                }
                            }
                            return entrustNo;
                        }
                        else if (entrustInfo.Count > 1)
                        {//批量下单
                            // Each order is sent with false as the second argument, unlike the
                            // single case. Successful numbers are joined with no separator, so
                            // "101" and then "102" give "101102".
                            foreach (var item in entrustInfo)
                            {
                                string errInfo = string.Empty;
                                isSuccess = doEntrust.DoEntrust(item, false, out errInfo);
                                if (isSuccess)
                                {
                                    successCount++;
                                    if (item.EntrustPreNo == string.Empty)
                                    {
                                        entrustNo += item.EntrustNo;
                                    }
                                    else {
                                        entrustNo += item.EntrustPreNo;
                                    }
                                }
                                else if (!isSuccess)
                                {
                                    // After each failure the user chooses whether to go on. No
                                    // stops the loop, and later orders are neither sent nor
                                    // counted.
                                    failCount++;
                                    if (HsMessageBox.Show("委托失败【" + errInfo + "】，是否继续下单？", "下单确认", MessageBoxButton.YesNo) == MessageBoxResult.No)
                                    {
                                        break;
                                    }
                                }
                            }
                            // The refresh and the summary run after the loop, including after an
                            // early stop. The summary is shown through the application dispatcher.
                            doEntrust.entrustRefresh();
                            Application.Current.Dispatcher.Invoke( ()=> {
                                HsMessageBox.Show(Application.Current.MainWindow, "下单完成，成功" + successCount + "笔，失败" + failCount + "笔");
                            } );
                            
                            return entrustNo;
                        }
                    }
                    else if (entrustMode == GlobalData.EntrustMode.Revoke)
                    {
                        if (entrustInfo.Count == 1)
                        {
                            // The single revoke's result is ignored, and empty is returned either
                            // way.
                            doEntrust.DoRevokeEntrust(entrustInfo[0], true);
                            return entrustNo;
                        }
                        else if (entrustInfo.Count > 1)
                        {
                           // A batch revoke starts a task whose body runs the whole loop on the UI
                           // dispatcher, so the failure prompts can show. This method returns
                           // empty at once, without waiting for the loop.
                           Task.Factory.StartNew(() => {
                               Application.Current.Dispatcher.Invoke(() => {
                                   foreach (var item in entrustInfo)
                                   {
                                       isSuccess = doEntrust.DoRevokeEntrust(item, false);
                                       if (isSuccess)
                                       {
                                           successCount++;
                                       }
                                       else if (!isSuccess)
                                       {
                                           if (HsMessageBox.Show("委托编号【" + item.EntrustNo + "】撤单失败，是否继续撤单？", "撤单确认", MessageBoxButton.YesNo) == MessageBoxResult.No)
                                           {
                                               break;
                                           }
                                       }
                                   }
                               });
                           }).ContinueWith((t) => {
                               // The continuation runs once the loop ends, even after an early
                               // stop. It refreshes the revoke list and then shows the completion
                               // notice on the dispatcher.
                               doEntrust.revokeRefresh();
                               Application.Current.Dispatcher.Invoke(() => {
                                   HsMessageBox.Show(Application.Current.MainWindow, "撤单完成");
                               });
                           });
                            
                        }
                        return entrustNo;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the order calls are logged, and the call returns whatever
                    // numbers were gathered before the throw.
                    UcfContext.LogError(ex.ToString());
                    return entrustNo;
                }
                finally
                {
                }
            }
            // Reached for a dialog result other than OK or Cancel, or for a mode other than
            // Entrust, EntrustUnConfrim and Revoke.
            return entrustNo;
        }
    }
}
