/*
 * Loads the day's deals into a grid through a paged, asynchronous query, turns each returned row
 * into a TodayDealModel and keeps one summary row with the total amount and balance. QueryData
 * resets the totals and the paging offset, then asks for the first page with CallbackQuery as the
 * handler; that callback sorts the rows newest first and replaces LstTodayDeal. GetMore moves the
 * shared offset forward by one page, and its CallbackMore appends the new rows to the existing
 * list on the UI dispatcher. Both callbacks pass their rows through DealDt, which reads columns
 * through a dictionary built once and updates LstSummery[0]. A page shorter than OnceQueryAmount
 * sets isLast.
 */
using LANVOVIK.Controls.Converter;
using LANVOVIK.Controls.Model;
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.Trade.HangT2;
using LANVOVIK.Trade.Query.Model;
using COM.Interface;
using COM.Interface.TradeSP;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.Trade.Query.ViewModel
{
    public class TodayDealViewModel : DataGridViewModelBase, IExport2FileWithName
    {
        #region 单体

        /// <summary>
        /// Holds the one instance that GetVm hands out. Because the constructor is private, GetVm
        /// is the only way to get the object.
        /// </summary>
        private static TodayDealViewModel vm;
        private TodayDealViewModel()
        {
            // The view model starts with no direction filter, so the first query sends an empty
            // direction string.
            SelectBS = 0;
        }
        /// <summary>
        /// 总入口
        /// </summary>
        /// <returns></returns>
        public static TodayDealViewModel GetVm()
        {
            // The instance is created on the first call and reused after that, so the lists,
            // totals and paging offset are kept between callers.
            if (vm == null)
                vm = new TodayDealViewModel();
            return vm;
        }
        #endregion

        #region 导出部分

        public override bool Export2Excel(string file, out string result)
        {
            // Exports the rows now held in LstTodayDeal using the dgvHangDeal column layout of the
            // deal query function. The helper's message comes back in result.
            return ExcelHelper.GetExprotLst(T2FuncPara.QueryTodayDeal, "dgvHangDeal", LstTodayDeal, file, out result);
        }
        public string GetUseFor()
        {
            return IniOperate.GetDisplaySetting("Main", "ExprotDeal", enumBizType.Query);
        }
        public override bool CanExport()
        {
            // Export is offered only when a list is loaded and has at least one row. A failed or
            // empty query sets the list to null, which turns export off.
            return (LstTodayDeal != null && LstTodayDeal.Count > 0);
        }

        #endregion

        RelayCommand<object> cmdExportPDF;

        /// <summary>
        /// 生成PDF
        /// </summary>
        public RelayCommand<object> CmdExportPDF
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same command object.
                if (cmdExportPDF == null)
                    cmdExportPDF = new RelayCommand<object>(ExportPDF);
                return cmdExportPDF;
            }
        }

        /// <summary>
        /// 生成PDF
        /// </summary>
        /// <param name="obj"></param>
        private void ExportPDF(object obj)
        {
            // The command does nothing unless its parameter is a HistoryDealModel. Null and any
            // other row type return at once.
            if (obj == null)
            {
                return;
            }
            HistoryDealModel model = obj as HistoryDealModel;
            if (model == null)
            {
                return;
            }
            // The document is produced on a thread-pool task, so the UI is not blocked. Only the
            // failure message goes back to the UI thread, because HsMessageBox is a WPF window and
            // must be shown there.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                                                         {
                                                             string result;
                                                             if (!WordHelper.OpenWord(model.EntrustProp, model.ProdCode, model.ProdName,
                                                                                      model.DealPrice.ToString(), model.DealAmount.ToString(), model.DealMoney.ToString(),
                                                                                      model.DealTime, model.DealDate.ToString(), model.DealNo.ToString(), model.oppUserName, model.oppUserId, out result))
                                                             {
                                                                 Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                 {
                                                                     HsMessageBox.Show(Application.Current.MainWindow, result, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                                                                 }));
                                                             }
                                                         });

        }

        #region private
        /// <summary>
        /// 总订单数量
        /// </summary>
        ObservableCollection<TodayDealSumModel> lstSummery;

        /// <summary>
        /// 总订单数量
        /// </summary>
        public ObservableCollection<TodayDealSumModel> LstSummery
        {
            get
            {
                // The collection is built on first access with a single zeroed row, so callers can
                // always index [0]. Every read and write in this class goes to that row.
                if (lstSummery == null)
                {
                    lstSummery = new ObservableCollection<TodayDealSumModel>();
                    lstSummery.Add(new TodayDealSumModel { DealBalance = decimal.Zero, DealAmount = decimal.Zero });
                }
                return lstSummery;
            }
        }
        #endregion

        /// <summary>
        /// 当日成交
        /// </summary>
        ObservableCollection<TodayDealModel> lstTodayDeal = null;

        #region 当日成交
        /// <summary>
        /// 当日成交列表
        /// </summary>
        public ObservableCollection<TodayDealModel> LstTodayDeal
        {
            get { return lstTodayDeal; }
            set
            {
                // Change notification is raised only when a different collection instance is
                // assigned. GetMore adds to the same instance, and the collection's own
                // notifications tell the grid about those rows.
                if (lstTodayDeal != value)
                {
                    lstTodayDeal = value;
                    OnPropertyChanged("LstTodayDeal");
                }
            }
        }
        /// <summary>
        /// 选择买卖方向
        /// </summary>
        public int SelectBS
        {
            get { return GetValue<int>(() => SelectBS); }
            set { SetValue(() => SelectBS, value); }
        }
        #endregion

        Visibility visDeal = Visibility.Collapsed;

        /// <summary>
        /// 是否显示成交
        /// </summary>
        public Visibility VisDeal
        {
            get { return visDeal; }
            set
            {
                if (visDeal != value)
                {
                    visDeal = value;
                    OnPropertyChanged("VisDeal");
                }
            }
        }

        #region 重载父类的刷新方法
        /// <summary>
        /// 刷新当前视图模型
        /// </summary>
        public override void RefreshCurrent()
        {
            // A refresh reruns the first-page query. This drops any pages loaded by GetMore and
            // recomputes the totals.
            QueryData();
        }

        #endregion

        #region 点击查询

        /// <summary>
        /// 当日委托
        /// </summary>
        /// <param name="obj"></param>
        protected override void Query(object obj)
        {
            QueryData();
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void QueryData()
        {
            // The totals are zeroed before the request is sent, so the summary row does not keep
            // showing old figures while the reply is pending.
            LstSummery[0].DealBalance = decimal.Zero;
            LstSummery[0].DealAmount = decimal.Zero;
            Visloading = Visibility.Visible;

            // Resets the offset that GetMore advances, so the next "more" request starts right
            // after the new first page.
            index = 0;

            string bscode = "";
            // A SelectBS of 0 is sent as an empty string. Any other value is sent as its decimal
            // text, so 2 becomes "2".
            if (SelectBS == 0)
            {
                bscode = "";
            }
            else
            {
                bscode = SelectBS.ToString();
            }

            // The request is asynchronous and its rows arrive in CallbackQuery. If the send fails
            // there is no callback, so the list is cleared and the loading indicator hidden here.
            if (!T2Func.QueryTodayDeal(CallbackQuery, 0, bscode))
            {
                LstTodayDeal = null;
                Visloading = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// 查询回调
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void CallbackQuery(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // The raw table is handed to T2Helper under the deal query function before the empty
            // check, so null and empty results are passed on too.
            T2Helper.ChangeCMDDateTable(T2FuncPara.QueryTodayDeal, dataTable);
            // A missing or empty result clears the grid, marks the last page as reached and hides
            // the loading indicator.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                LstTodayDeal = null;
                isLast = true;
                Visloading = Visibility.Collapsed;
                return;
            }

            // A short page means there are no more rows. If OnceQueryAmount were 50, a page of 37
            // rows would set isLast to true, while exactly 50 rows would leave it false so that
            // another page can be asked for.
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
            {
                isLast = true;
            }
            else
            {
                isLast = false;
            }

            // ToTable copies the view sorted by business_time, newest first, so DealDt numbers the
            // rows in display order starting at 1.
            DataView dv = dataTable.DefaultView;
            dv.Sort = "business_time desc";
            DataTable dt = dv.ToTable();
            // Passing initAmount as true restarts the totals from zero for a fresh first page.
            LstTodayDeal = DealDt(dt, true);
            Visloading = Visibility.Collapsed;
        }


        /// <summary>
        /// 表格格式化对应字典
        /// </summary>
        Dictionary<string, string> dic = null;
        /// <summary>
        /// 成交转化为对应对象
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<TodayDealModel> DealDt(DataTable dt, bool initAmount = true)
        {
            // When dt is null, an empty collection is returned and the totals are left as they
            // were.
            var lst = new ObservableCollection<TodayDealModel>();
            if (dt != null)
            {
                // The map from model field name to result column is built on first use and then
                // reused. Each key read below with dic[...] must be in the returned dictionary, or
                // the indexer throws KeyNotFoundException.
                if (dic == null)
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncPara.QueryTodayDeal, "dgvHangDeal",
                                                          new List<string>() { "Index", "OrderNo", "DealTime", "StockCode", "StockName", "DealPrice",
					                                                    "TradeAccount", "DealAmount", "TargetName", "DealNo", "DealBalance", "DealStatus", "EntrustProp", 
					                                                    "MarketID", "BusinessFare", "EntrustWay", "FarexCommission", "FarexTrade", "OrderSpend", "IncomeBalance",
					                                                    "OppUserName", "OppUserId" ,"UserAccount", "OppUserAccount",
                                                                        "DealBalanceS", "BusinessFareS"});
                // num starts from zero on every call, so the rows of each appended page are
                // numbered from 1 again.
                int num = 0;
                decimal amount;
                decimal balance;
                // With initAmount false, the totals carry on from the summary row. For example, 50
                // units and 1000.00 already shown, plus a page of 30 units and 600.00, gives 80
                // and 1600.00.
                if (initAmount)
                {
                    amount = decimal.Zero;
                    balance = decimal.Zero;

                }
                else
                {
                    amount = LstSummery[0].DealAmount;
                    balance = LstSummery[0].DealBalance;
                }
                foreach (DataRow drow in dt.Rows)
                {
                    num++;
                    var msg = new TodayDealModel();

                    msg.Index = num;
                    msg.OrderNo = FormatterHelper.GetColStringValue(dt, drow, dic["OrderNo"]);
                    msg.DealTime = FormatterHelper.DealTime(FormatterHelper.GetColStringValue(dt, drow, dic["DealTime"]));
                    msg.StockCode = FormatterHelper.GetColStringValue(dt, drow, dic["StockCode"]);
                    msg.StockName = FormatterHelper.GetColStringValue(dt, drow, dic["StockName"]);
                    // Money columns (price, balance, fares, income) are divided by 100, so 12345
                    // becomes 123.45. The amount is not scaled.
                    msg.DealPrice = FormatterHelper.GetColDecimalValue(dt, drow, dic["DealPrice"]) / 100;
                    msg.DealAmount = FormatterHelper.GetColDecimalValue(dt, drow, dic["DealAmount"]);
                    msg.TargetName = FormatterHelper.GetColStringValue(dt, drow, dic["TargetName"]);
                    msg.DealNo = FormatterHelper.GetColStringValue(dt, drow, dic["DealNo"]);
                    msg.MarketID = FormatterHelper.GetColStringValue(dt, drow, dic["MarketID"]);
                    msg.DealBalance = FormatterHelper.GetColDecimalValue(dt, drow, dic["DealBalance"]) / 100;
                    msg.DealStatus = FormatterHelper.GetColStringValue(dt, drow, dic["DealStatus"]);
                    msg.EntrustProp = FormatterHelper.GetColStringValue(dt, drow, dic["EntrustProp"]);
                    msg.EntrustWay = FormatterHelper.GetColStringValue(dt, drow, dic["EntrustWay"]);
                    // The row colour is chosen from the EntrustWay value.
                    msg.RowForeground = SpotSellConvert.String2Foreground(msg.EntrustWay);
                    msg.TradeAccount = FormatterHelper.GetColStringValue(dt, drow, dic["TradeAccount"]);
                    msg.OppUserName = FormatterHelper.GetColStringValue(dt, drow, dic["OppUserName"]);
                    msg.OppUserId = FormatterHelper.GetColStringValue(dt, drow, dic["OppUserId"]);
                    msg.BusinessFare = FormatterHelper.GetColDecimalValue(dt, drow, dic["BusinessFare"]) / 100;
                    msg.FarexCommission = FormatterHelper.GetColDecimalValue(dt, drow, dic["FarexCommission"]) / 100;
                    msg.FarexTrade = FormatterHelper.GetColDecimalValue(dt, drow, dic["FarexTrade"]) / 100;
                    msg.IncomeBalance = FormatterHelper.GetColDecimalValue(dt, drow, dic["IncomeBalance"]) / 100;
                    msg.UserAccount = FormatterHelper.GetColStringValue(dt, drow, dic["UserAccount"]);
                    msg.OppUserAccount = FormatterHelper.GetColStringValue(dt, drow, dic["OppUserAccount"]);
                    // The display strings are built from the already scaled values with N2
                    // formatting, so a DealBalance of 1234.5 becomes ￥1,234.50, with the
                    // separators of the current culture.
                    msg.DealBalanceS = "￥" + string.Format("{0:N2}", msg.DealBalance);
                    msg.BusinessFareS = "￥" + string.Format("{0:N2}", msg.BusinessFare);

                    // Amounts are summed unscaled and balances after scaling. When the totals were
                    // carried in, these sums are added on top of them.
                    amount += msg.DealAmount;

                    // TargetAccount is filled from the same column as TargetName.
                    msg.TargetAccount = FormatterHelper.GetColStringValue(dt, drow, dic["TargetName"]);
                    lst.Add(msg);
                    balance += msg.DealBalance;
                }
                // The balance is rounded to two decimals by formatting and parsing it again:
                // 1600.456 becomes "1600.46" and then 1600.46. Both steps use the current culture,
                // so they match. The amount is stored without rounding.
                LstSummery[0].DealBalance = decimal.Parse(balance.ToString("#0.00"));
                LstSummery[0].DealAmount = amount;
            }
            return lst;
        }
        #endregion

        #region 更多 相关代码

        /// <summary>
        /// 查看更多
        /// </summary>
        public override void GetMore()
        {
            // Marks a fetch as in progress before sending. CallbackMore clears the flag, and so
            // does a failed send below.
            isMoreGetting = true;
            // Advances the offset by one page. If OnceQueryAmount were 50, the requests would
            // start at 50, then at 100.
            index += T2Data.OnceQueryAmount;
            Visloading = Visibility.Visible;
            string entrustBs = "";
            if (SelectBS == 0)
            {
                entrustBs = "";
            }
            else
            {
                entrustBs = SelectBS.ToString();
            }
            bool issend = T2Func.QueryTodayDeal(CallbackMore, index, entrustBs);
            // After a failed send the offset is rolled back, so a retry asks for the same page,
            // and the fetch flags are reset.
            if (!issend)
            {
                isLast = false;
                isMoreGetting = false;
                index -= T2Data.OnceQueryAmount;
                Visloading = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 查询更多的回调
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void CallbackMore(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncPara.QueryTodayDeal, dataTable);
            // With no rows, the last page is marked and the fetch ends without touching the list.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                isLast = true;
                isMoreGetting = false;
                Visloading = Visibility.Collapsed;
                return;
            }

            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
            {
                isLast = true;
            }
            else
            {
                isLast = false;
            }



            // initAmount is false so the totals build up. This page is not sorted again, unlike
            // the first page, and keeps the order it was received in.
            var lstx = DealDt(dataTable, false);

            // The list reference is taken before dispatching, so the items go to the collection
            // that was current when the page arrived. The adds run on the UI dispatcher because
            // WPF requires a bound ObservableCollection to be changed on its owning thread.
            if (lstx != null && LstTodayDeal != null)
            {
                var srcLst = LstTodayDeal;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                      {
                                                                          foreach (var item in lstx)
                                                                          {
                                                                              srcLst.Add(item);
                                                                          }
                                                                          // The loading indicator and the fetch flag are
                                                                          // cleared only after the items have been added,
                                                                          // inside the same dispatched action.
                                                                          Visloading = Visibility.Collapsed;
                                                                          isMoreGetting = false;
                                                                      }));
            }


        }
        #endregion
    }


}
