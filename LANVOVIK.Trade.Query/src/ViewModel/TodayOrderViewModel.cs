/*
 * Loads the day's orders into a grid with the same paged, asynchronous query pattern, keeps totals
 * of ordered, dealt and revoked amounts, and cancels an order on double-click. QueryData resets
 * the totals and the offset, turns the selected direction and status indexes into request strings,
 * and asks for the first page. CallbackQuery sorts that page by entrust_time, newest first, and
 * replaces LstTodayEntrust. GetMore advances the shared offset, and CallbackMore appends the new
 * rows on the UI dispatcher. Both callbacks build rows through DealDT, which updates
 * LstSummery[0]. MouseDoubleClick hands the clicked row to CancelOneOrder, which checks the
 * status, can ask for confirmation, submits the revoke and can refresh.
 */
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.Controls.Converter;
using LANVOVIK.Controls.Model;
using LANVOVIK.SpotSale.ViewModelBase;
using HangSettings = COM.XmlOperate.TradeSettings;
using LANVOVIK.Trade.Query.Model;
using COM.Interface;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;

namespace LANVOVIK.Trade.Query.ViewModel
{
    /// <summary>
    /// 当日委托的数据 和 命令操作的ViewModel
    /// </summary>
    public class TodayOrderViewModel : DataGridViewModelBase, COM.Interface.TradeSP.IDoubleClick, IExport2FileWithName
    {

        #region 单体

        /// <summary>
        /// Holds the one instance that GetVm hands out. Because the constructor is private, GetVm
        /// is the only way to get the object.
        /// </summary>
        private static TodayOrderViewModel vm;
        private TodayOrderViewModel()
        {
            // The view model starts with no direction filter, so the first query sends an empty
            // direction string.
            SelectBS = 0;
        }
        /// <summary>
        /// 总入口
        /// </summary>
        /// <returns></returns>
        public static TodayOrderViewModel GetVm()
        {
            // The instance is created on the first call and reused after that, so the lists,
            // totals, filters and paging offset are kept between callers.
            if (vm == null)
                vm = new TodayOrderViewModel();
            return vm;
        }
        #endregion

        #region 导出部分

        public override bool Export2Excel(string file, out string result)
        {
            // Exports the rows of LstTodayEntrust using the dgvHangOrder column layout of the
            // order query function. The helper's message comes back in result.
            return ExcelHelper.GetExprotLst(SpotSale.T2.T2FuncCons.QueryTodayOrder, "dgvHangOrder", LstTodayEntrust, file, out result);
        }
        public string GetUseFor()
        {
            return IniOperate.GetDisplaySetting("Main", "ExprotOrder", enumBizType.Query);
        }
        public override bool CanExport()
        {
            // Export is offered only when a list is loaded and has at least one row.
            return (LstTodayEntrust != null && LstTodayEntrust.Count > 0);
        }

        #endregion

        #region 重载父类

        /// <summary>
        /// 刷新当前的视图模型
        /// </summary>
        public override void RefreshCurrent()
        {
            // A refresh reruns the first-page query, which drops any appended pages and recomputes
            // the totals.
            QueryData();
        }
        public override void GetMore()
        {
            // Marks a fetch as in progress and shows the loading indicator before the request is
            // sent.
            isMoreGetting = true;
            Visloading = Visibility.Visible;
            // Advances the offset by one page. If OnceQueryAmount were 50, the second page would
            // start at 50.
            index += T2Data.OnceQueryAmount;
            string entrustBs = "";
            if (SelectBS == 0)
            {
                entrustBs = "";
            }
            else
            {
                entrustBs = SelectBS.ToString();
            }
            // Both filters are read again here, so a direction or status changed after the first
            // query also applies to the later pages.
            setEntrustState();
            // The request is asynchronous and its rows arrive in CallbackMore.
            bool issend = SpotSale.T2.T2Func.QueryTodayOrder("10", CallbackMore, index, entrustBs, entrustState);
            // After a failed send the offset is rolled back, so a retry asks for the same page,
            // and the flags and indicator are reset.
            if (!issend)
            {
                index -= T2Data.OnceQueryAmount;
                isLast = false;
                isMoreGetting = false;
                Visloading = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 查询更多tradesp回调
        /// </summary>
        /// <param name="esbmsg"></param>
        private void CallbackMore(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // The raw table is handed to T2Helper under the order query function before the empty
            // check, so null and empty results are passed on too.
            T2Helper.ChangeCMDDateTable(SpotSale.T2.T2FuncCons.QueryTodayOrder, dataTable);
            // With no rows, the last page is marked and the fetch ends without changing the list.
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                isLast = true;
                Visloading = Visibility.Collapsed;
                isMoreGetting = false;
                return;
            }

            // A page with fewer rows than OnceQueryAmount is the last one. A full page leaves room
            // for another request.
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
            {
                isLast = true;
            }
            else
            {
                isLast = false;
            }

            // initSum is false, so this page's amounts are added to the current totals. The page
            // keeps the order it was received in.
            var lstx = DealDT(dataTable, false);

            if (lstx != null && LstTodayEntrust != null)
            {
                // The list reference is taken before dispatching, and the adds run on the UI
                // dispatcher because a WPF-bound ObservableCollection must be changed on its
                // owning thread.
                var srcLst = LstTodayEntrust;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                            {
                                                                                foreach (var item in lstx)
                                                                                {
                                                                                    srcLst.Add(item);
                                                                                }
                                                                                Visloading = Visibility.Collapsed;
                                                                                isMoreGetting = false;
                                                                            }));


            }
        }
        #endregion

        #region 当日委托

        /// <summary>
        /// 字典，显示的委托流水列的对应关系
        /// </summary>

        Dictionary<string, string> dic = null;

        /// <summary>
        /// Stays null until a first query succeeds, and goes back to null after a failed send or an
        /// empty result.
        /// </summary>
        private ObservableCollection<TodayOrderModel> lstTodayEntrust = null;
        #region 当日委托
        /// <summary>
        /// 展示委托列表的查询摘要
        /// </summary>
        ObservableCollection<TodayEntrustSumModel> lstSummery;

        public ObservableCollection<TodayOrderModel> LstTodayEntrust
        {
            get { return lstTodayEntrust; }
            set
            {
                // Change notification is raised only when a new collection instance is assigned.
                // Rows appended by GetMore notify through the collection itself.
                if (lstTodayEntrust != value)
                {
                    lstTodayEntrust = value;
                    OnPropertyChanged("LstTodayEntrust");
                }
            }
        }
        /// <summary>
        /// 总订单数量
        /// </summary>
        public ObservableCollection<TodayEntrustSumModel> LstSummery
        {
            get
            {
                // The collection is built on first access with a single zeroed row, so callers can
                // always index [0].
                if (lstSummery == null)
                {
                    lstSummery = new ObservableCollection<TodayEntrustSumModel>();
                    lstSummery.Add(new TodayEntrustSumModel { RevokeAmount = decimal.Zero, DealAmount = decimal.Zero, OrderAmount = decimal.Zero });
                }
                return lstSummery;
            }
            set
            {
                if (lstSummery != value)
                {
                    lstSummery = value;
                }
            }
        }
        Visibility visOrder = Visibility.Collapsed;

        /// <summary>
        /// 是否显示委托
        /// </summary>
        public Visibility VisOrder
        {
            get { return visOrder; }
            set
            {
                if (visOrder != value)
                {
                    visOrder = value;
                    OnPropertyChanged("VisOrder");
                }
            }
        }

        /// <summary>
        /// 选择买卖方向
        /// </summary>
        public int SelectBS
        {
            get { return GetValue<int>(() => SelectBS); }
            set
            {
                SetValue<int>(() => SelectBS, value);
            }
        }

        /// <summary>
        /// 选择委托状态
        /// </summary>
        public int SelectEntrustState
        {
            // This is an index that setEntrustState turns into the status string sent with each
            // request.
            get { return GetValue<int>(() => SelectEntrustState); }
            set { SetValue(() => SelectEntrustState, value); }
        }

        #endregion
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
        /// 查询相应的委托状态，这里要强转成int
        /// </summary>
        string entrustState = "";
        /// <summary>
        /// 设置委托状态
        /// </summary>
        private void setEntrustState()
        {
            // Turns the status index into the string sent with the query. Index 0 sends an empty
            // string, and indexes 1 to 5 send the fixed codes below, so index 3 sends "6". Any
            // other index leaves entrustState as the previous call set it.
            switch (SelectEntrustState)
            {
                case 0:
                    entrustState = "";
                    break;
                case 1:
                    entrustState = "2";
                    break;
                case 2:
                    entrustState = "5";
                    break;
                case 3:
                    entrustState = "6";
                    break;
                case 4:
                    entrustState = "7";
                    break;
                case 5:
                    entrustState = "8";
                    break;
            }
        }
        private void QueryData()
        {
            // All three totals are zeroed before sending, so old figures do not stay on screen
            // while the reply is pending.
            LstSummery[0].RevokeAmount = decimal.Zero;
            LstSummery[0].DealAmount = decimal.Zero;
            LstSummery[0].OrderAmount = decimal.Zero;

            // Resets the offset that GetMore advances.
            index = 0;
            Visloading = Visibility.Visible;

            string entrustBs = "";
            // A SelectBS of 0 is sent as an empty string, and any other value as its decimal text.
            if (SelectBS == 0)
            {
                entrustBs = "";
            }
            else
            {
                entrustBs = SelectBS.ToString();
            }
            setEntrustState();
            // The first page starts at offset 0, and its rows arrive in CallbackQuery.
            bool issend = SpotSale.T2.T2Func.QueryTodayOrder("10", CallbackQuery, 0, entrustBs, entrustState);
            // If the send fails there is no callback, so T2Helper is given null here, the list is
            // cleared and the indicator hidden.
            if (!issend)
            {
                T2Helper.ChangeCMDDateTable(SpotSale.T2.T2FuncCons.QueryTodayOrder, null);
                LstTodayEntrust = null;
                Visloading = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// 点击查询tradesp回调
        /// </summary>
        /// <param name="esbmsg"></param>
        private void CallbackQuery(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(SpotSale.T2.T2FuncCons.QueryTodayOrder, dataTable);
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                LstTodayEntrust = null;
                Visloading = Visibility.Collapsed;
                isLast = true;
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
            // ToTable copies the rows sorted by entrust_time, newest first, so the row numbers
            // follow display order.
            DataView dv = dataTable.DefaultView;
            dv.Sort = "entrust_time desc";
            DataTable dt = dv.ToTable();
            // Passing initSum as true restarts all three totals from zero.
            LstTodayEntrust = DealDT(dt, true);
            Visloading = Visibility.Collapsed;
        }

        /// <summary>
        /// 字典转模型
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<TodayOrderModel> DealDT(DataTable dt, bool initSum = true)
        {
            // dt must not be null because nothing here checks it. Both callbacks return early on a
            // null table before calling this method.
            var lst = new ObservableCollection<TodayOrderModel>();
            // The field-to-column map is built once and reused. Every key read below must be in
            // it, or the indexer throws KeyNotFoundException.
            if (dic == null)
                dic = FormatterHelper.GetT2OutParaDic(SpotSale.T2.T2FuncCons.QueryTodayOrder, "dgvHangOrder",
                                                      new List<string>() { 
                            "Index","OrderNo","OrderTime","OrderStatus","StockCode",
                            "StockName","TradeAccount","MarketId","RevokeAmount","OrderPrice",
                            "OrderAmount","DealAmount","EntrustProp","EntrustWay","FrozenBalance",
                            "WithdrawTime","EntrustBs" });
            // The row number starts from zero on every call, so appended pages are numbered from 1
            // again.
            int num = 0;
            decimal orderamount;
            decimal dealamount;
            decimal revokeamount;
            // With initSum false, the totals continue from the summary row. For example, 100
            // ordered already shown plus a page with 40 ordered gives 140, and the dealt and
            // revoked totals work the same way.
            if (initSum)
            {
                orderamount = decimal.Zero;
                dealamount = decimal.Zero;
                revokeamount = decimal.Zero;
            }
            else
            {
                revokeamount = LstSummery[0].RevokeAmount;
                dealamount = LstSummery[0].DealAmount;
                orderamount = LstSummery[0].OrderAmount;
            }
            foreach (DataRow drow in dt.Rows)
            {
                num++;
                var msg = new TodayOrderModel();

                msg.Index = num;
                msg.OrderNo = FormatterHelper.GetColStringValue(dt, drow, dic["OrderNo"]);
                msg.OrderTime = FormatterHelper.DealTime(FormatterHelper.GetColStringValue(dt, drow, dic["OrderTime"]));
                // A withdrawal time of "0" is shown as blank, and any other value is formatted by
                // DealTime.
                if (FormatterHelper.GetColStringValue(dt, drow, dic["WithdrawTime"]) != "0")
                {
                    msg.WithdrawTime = FormatterHelper.DealTime(FormatterHelper.GetColStringValue(dt, drow, dic["WithdrawTime"]));
                }
                else
                {
                    msg.WithdrawTime = "";
                }
                msg.OrderStatus = FormatterHelper.GetColStringValue(dt, drow, dic["OrderStatus"]);
                msg.EntrustBs = FormatterHelper.GetColStringValue(dt, drow, dic["EntrustBs"]);
                msg.TradeAccount = FormatterHelper.GetColStringValue(dt, drow, dic["TradeAccount"]);
                msg.StockCode = FormatterHelper.GetColStringValue(dt, drow, dic["StockCode"]);
                msg.StockName = FormatterHelper.GetColStringValue(dt, drow, dic["StockName"]);
                // Only the price is divided by 100, so 12345 becomes 123.45. The ordered, dealt
                // and revoked amounts and FrozenBalance are used as received.
                msg.OrderPrice = FormatterHelper.GetColDecimalValue(dt, drow, dic["OrderPrice"]) / 100;
                msg.OrderAmount = FormatterHelper.GetColDecimalValue(dt, drow, dic["OrderAmount"]);
                msg.DealAmount = FormatterHelper.GetColDecimalValue(dt, drow, dic["DealAmount"]);
                msg.RevokeAmount = FormatterHelper.GetColDecimalValue(dt, drow, dic["RevokeAmount"]);
                msg.EntrustWay = FormatterHelper.GetColStringValue(dt, drow, dic["EntrustWay"]);
                msg.FrozenBalance = FormatterHelper.GetColDecimalValue(dt, drow, dic["FrozenBalance"]);
                msg.EntrustProp = FormatterHelper.GetColStringValue(dt, drow, dic["EntrustProp"]);
                msg.MarketId = FormatterHelper.GetColStringValue(dt, drow, dic["MarketId"]);
                // Order rows are coloured by EntrustBs, while deal rows are coloured by
                // EntrustWay.
                msg.RowForeground = SpotSellConvert.String2Foreground(msg.EntrustBs);
                // EntrustNO is read straight from the entrust_no column, not through dic. That
                // column must exist, or the DataRow indexer throws ArgumentException.
                // CancelOneOrder submits this number.
                msg.EntrustNO = drow["entrust_no"].ToString();

                // Each row's three amounts are added to the running totals, which are written back
                // unrounded after the loop.
                orderamount += msg.OrderAmount;
                dealamount += msg.DealAmount;
                revokeamount += msg.RevokeAmount;
                lst.Add(msg);

            }
            LstSummery[0].RevokeAmount = revokeamount;
            LstSummery[0].DealAmount = dealamount;
            LstSummery[0].OrderAmount = orderamount;
            return lst;
        }

        #endregion
        /// <summary>
        /// Keeps the last row that was double-clicked.
        /// </summary>
        TodayOrderModel clickModel = null;

        public void MouseDoubleClick(Object obj)
        {
            // Rows that are not a TodayOrderModel, and null, are ignored.
            clickModel = obj as TodayOrderModel;
            if (clickModel == null)
            {
                return;
            }
            CancelOneOrder(clickModel);

        }
        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="model"></param>
        private bool CancelOneOrder(TodayOrderModel model)
        {
            // The prompt inside Dispatcher.Invoke sets isContinue. Invoke waits for the dialog to
            // close, so the value is ready when it is checked below.
            bool isContinue = false;
            string result = "";
            if (model == null)
            {
                return false;
            }
            // Orders in status 5, 6, 8 or 9 are refused with a message before any prompt or
            // request is made.
            if (model.OrderStatus == "6" || model.OrderStatus == "8" || model.OrderStatus == "9" || model.OrderStatus == "5")
            {
                HsMessageBox.Show("当前委托单状态不能撤单");
                return false;
            }
            // The user is asked to confirm only when SumbitEntrustInfo is set. Otherwise the
            // revoke is sent at once.
            if (HangSettings.SumbitEntrustInfo)
            {
                string msgformat;
                var unitkvs = IniOperate.GetPagePartList(enumBizType.Query, "CancelOrder");
                if (unitkvs == null)
                {
                    msgformat = string.Empty;
                }
                else
                {
                    // The configured pieces are joined into one format string. string.Format below
                    // fills placeholder 0 with TradeAccount, then OrderNo, StockCode, StockName,
                    // OrderPrice and OrderAmount up to placeholder 5, so the configured texts must
                    // use those indexes.
                    msgformat = PriceHelper.LinkString(new string[] { IniOperate.GetContentStr(unitkvs, "Way"),
                                                                      IniOperate.GetContentStr(unitkvs, "Account"),
                                                                      IniOperate.GetContentStr(unitkvs, "OrderNo"),
                                                                      IniOperate.GetContentStr(unitkvs, "Code"),
                                                                      IniOperate.GetContentStr(unitkvs, "Name"),
                                                                      IniOperate.GetContentStr(unitkvs, "OrderPrice"),
                                                                      IniOperate.GetContentStr(unitkvs, "ConfirmEntrust") });
                }
                string msgtext = string.Format(msgformat, model.TradeAccount, model.OrderNo, model.StockCode, model.StockName, model.OrderPrice, model.OrderAmount);
                // Any answer other than Yes stops here without sending. Yes is the default button.
                if (MessageBoxResult.Yes != HsMessageBox.Show(Application.Current.MainWindow, msgtext, LANVOVIKConfig.MsgInfo,
                                                              MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes))
                {
                    return false;
                }
            }
            // The revoke is sent with the trade account and EntrustNO, not the displayed OrderNo.
            // result carries the reply text for both success and failure.
            if (!SpotSale.T2.T2Func.HangSubmitRevoke(model.TradeAccount, model.EntrustNO, out result, ""))
            {
                // The failure dialog adds the reply text and a continue question to the configured
                // failure message. Invoke waits for the dialog, so CancelOneOrder can also be
                // called from a thread other than the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    string errMsg = IniOperate.GetDisplaySetting("CancelOrder", "EntrustFail", enumBizType.Query);
                    if (MessageBoxResult.Yes == HsMessageBox.Show(Application.Current.MainWindow,
                                                errMsg + "\r\n" + result + "\r\n" + IniOperate.GetDisplaySetting("CancelOrder", "IsContinue", enumBizType.Query),
                                                LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo))
                    {
                        isContinue = true;
                    }
                }));

                // Yes retries by calling this method again with the same model, which checks the
                // status and asks for confirmation again. Each new failure can prompt again, and
                // this call returns false whatever the retry does.
                if (isContinue)
                {
                    CancelOneOrder(model);
                }
                return false;
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                                                                 {
                                                                     HsMessageBox.Show(Application.Current.MainWindow,
                                                                                       IniOperate.GetDisplaySetting("CancelOrder", "CancelOk", enumBizType.Query) + "\r\n" + result,
                                                                                       LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                                                                 }));
                // After a successful revoke, the grid goes back to the first page only when
                // IsRefresh is set. This also resets the totals and the paging offset.
                if (HangSettings.IsRefresh)
                {
                    RefreshCurrent();
                }

            }
            return true;
        }

    }
}
