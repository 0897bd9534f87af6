/*
 * Lists the T2 request messages in a window that cannot be resized, and shows the selected
 * request's fields as text. The constructor binds both grids and the window to the one shared
 * WinT2MessageViewModel and keeps the request grid scrolled to its last row whenever its items
 * change. Selecting a row writes that request's description and its key=value lines below the
 * grids. IList2Str builds one line of text from a list of parameter names and a list of values,
 * such as a cancel notice or a price line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HSUCF.WPF.Controls;
using HSUCF.Tools;
using H5SDK.Connection;
using System.Collections.ObjectModel;
using COM.Model;
using COM.Model.TradeModel;
using COM.T2;
using System.Collections.Specialized;
using HSUCF.WPF.Common;
using COM;
using System.Windows.Controls;
using COM.Interface;
using LANVOVIK.Controls.Dialog.ViewModel;

namespace LANVOVIK.Controls.Dialog.View
{
    public partial class WinT2Message : HsWindow
    {
        public WinT2Message()
        {
            // Both grids and the window bind to the single T2 message list (WinT2MessageViewModel, fed
            // by T2Helper from its first use on, on this window's dispatcher).
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;//Why:修改可能带来的在比较大屏上会发现窗体禁用了缩放
            ///Why:初始化dg表格和窗体大小
            WinT2MessageViewModel messages = WinT2MessageViewModel.GetInstance(Dispatcher);
            dgRequestList.DataContext = messages;
            dgAccpet.DataContext = messages;
            this.DataContext = messages;//Why:添加显示交易数量和最小成交数量
            // The request grid is 160 high (there is no resume button here).
            dgRequestList.Height = 160;
            //Why:默认滚动条滚动到底部
            ScrollMethod(dgRequestList);
            ((INotifyCollectionChanged)dgRequestList.Items).CollectionChanged += (s, e) => { ScrollMethod(dgRequestList); };
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            ((INotifyCollectionChanged)dgRequestList.Items).CollectionChanged -= (s, ex) => { ScrollMethod(dgRequestList); };
            ((INotifyCollectionChanged)dgAccpet.Items).CollectionChanged -= (s, ex) => { ScrollMethod(dgAccpet); };
            base.OnClosing(e);
        }
        private void UpdataContent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var selectedData = dgRequestList.SelectedValue as WinT2MessageModel;

            if (selectedData == null)
            {
                // A cleared selection leaves the text box as it was.
                return;
            }

            if (dgRequestList.Visibility == System.Windows.Visibility.Visible)
            {
                // The request as sent, key=value a line (there are no message templates here to
                // decode it with); its reply is the other grid.
                txtContext.Text = selectedData.Description + Environment.NewLine + string.Join(Environment.NewLine,
                    selectedData.SendMsg.Select((key, i) => key + "=" + (i < selectedData.SendMsgValue.Count ? selectedData.SendMsgValue[i] : null)));
            }
        }

        /// <summary>
        /// Shows the grid's last row.
        /// </summary>
        private void ScrollMethod(DataGrid grid)
        {
            // An empty grid has no last row, and indexing Items[-1] would throw, so nothing is
            // scrolled.
            if (grid.Items.Count > 0)
            {
                grid.ScrollIntoView(grid.Items[grid.Items.Count - 1]);
            }
        }

        private string IList2Str(IList<string> para, IList<object> valuePara)
        {
            try
            {
                // Every name except the "@temp" markers is counted. For example, five names with
                // one "@temp" give before_count 4, and nine values then give afther_count 9 - 4 -
                // 1 = 4.
                int before_count = para.Where(k => k != "@temp").Count();
                // The slot para[afther_count + 4] decides the branch. An index past the end of
                // para throws and is caught below, which returns "".
                int afther_count = valuePara.Count() - before_count - 1;

                if ((para.Count() >= 3 && para[0] == "2" && para[1] == "@temp") || (before_count > afther_count && para[afther_count + 4] == ""))
                {
                    //Why: 批量撤单
                    return para[2].Trim();
                }
                else if ((before_count == afther_count || before_count <= afther_count) && para[afther_count + 4] != "")
                {
                    //根据需求：全成数量相同的过滤不提示
                    if (para[01] == "5" && para[02] == "5") return "";
                    // pName is the label and pValue the value of the returned line.
                    string pName;
                    if (para[01] != "@temp")
                    {
                        pName = para[01]; 
                    }
                    else
                    {
                        // A "@temp" in slot 1 takes its label from value 23: 1 gives "GPPRICE",
                        // and anything else gives "PRN".
                        Int32 pTemp = 0;
                        pTemp = Convert.ToInt32(valuePara[23]);
                        pName = (pTemp == 1) ? "GPPRICE" : "PRN";                     
                    }
                    string pValue;

                    if (para[afther_count + 4] != "@temp")
                    {
                        pValue = para[afther_count + 4];
                        var replacestr = string.Format("[{0}]", afther_count + 4);
                        // A "[n]" placeholder, where n is the slot's own index, is replaced by
                        // value 1 divided by 1000. For example, "[8]" with value 12500 becomes
                        // "12.5".
                        if (pValue.Contains(replacestr))
                        {
                            pValue = pValue.Replace(replacestr, string.Format("{0}", Convert.ToDouble(valuePara[1]) / 1000));
                        }
                    }
                    else
                    {
                        if (pName == "GPPRICE")
                        {
                            decimal _temp = 0;
                            long _temp2 = 0;

                            // Value 5 is scaled down by 1000, so 12345 becomes 12.345.
                            double dbTemp = Convert.ToDouble(valuePara[5]) / 1000f;

                            // Decimal.TryParse with the default number style rejects exponent text
                            // such as "1E-05". Such a value falls through to the plain double text
                            // at 389.
                            if (Decimal.TryParse(dbTemp.ToString(), out _temp))
                            {
                                if (_temp != 0)
                                {
                                    // A nonzero price always gets three decimals, so 12.5 shows as
                                    // "12.500".
                                    pValue = String.Format("{0:F3}", dbTemp);
                                }
                                else if (_temp == 0)
                                {
                                    //Why:增加在品种未知的情况下广度行情委托价格为小数被错误格式化
                                    pValue = dbTemp + "";
                                }
                                else if (Int64.TryParse(dbTemp.ToString(), out _temp2))
                                {
                                    if (_temp2 == 0)
                                    {
                                        if (valuePara.Count > 29 && Convert.ToDouble(valuePara[29]) > 0)
                                        {
                                            pValue = String.Format("{0:F" + (int)Convert.ToDouble(valuePara[29]) + "}", Convert.ToDouble(valuePara[5]) / 1000f);
                                        }
                                        else
                                        {
                                            pValue = String.Format("{0:F0}", _temp);
                                        }
                                    }
                                    else
                                    {
                                        pValue = dbTemp + "";
                                    }
                                }
                                else
                                {
                                    pValue = dbTemp + "";
                                }
                            }
                            else
                            {
                                pValue = dbTemp + "";
                            }
                        }
                        else
                        {
                            // Labels other than "GPPRICE" show value 5 unscaled.
                            pValue = valuePara[5] + "";
                        }
                    }

                    // The line reads "para[0].para[afther_count + 3] pName：pValue", each part
                    // trimmed. For example, "3", "Buy", "GPPRICE" and "12.345" give "3.Buy
                    // GPPRICE：12.345".
                    return string.Format("{0}.{1} {2}：{3}", para[0].Trim(), para[afther_count + 3].Trim(), pName.Trim(), pValue.Trim());
                }

                // Inputs that match neither branch yield no text.
                return "";
            }
            catch (Exception ex)
            {
                // Any failure, such as an index out of range or a value that cannot be converted,
                // is logged with its stack trace and gives "", the same as no match.
                Log.Write(ex.Message + "\r\n" + ex.StackTrace);
                return "";
            }
        }
    }
}
