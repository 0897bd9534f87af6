/*
 * Backs a WPF history-deal query screen. It asks T2Func for deals in a date range, optionally
 * filtered by product code and side, and turns each returned DataTable into HistoryDealModel rows
 * through DealDt. A first query runs through QueryHistoryDeal and CallbackQuery and replaces the
 * list. GetMore and CallbackMore then fetch later pages for the same dates and append them, using
 * the inherited index, isLast and isMoreGetting flags. The gather command switches among three
 * views built in memory from the loaded rows: the plain list, totals per product and side, and
 * totals per product, side and day. Export, export enablement and the export name all follow
 * whichever of the three visibility flags is Visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Linq;
using COM.XmlOperate;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using COM.Interface;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.Trade.Query.Model;
using COM.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using COM.Model;
using System.Windows.Input;

namespace LANVOVIK.Trade.Query.ViewModel
{
    /// <summary>
    /// 历史成交查询
    /// </summary>
    public class HistoryDealViewModel : DatagridWithDateViewModel, IExport2FileWithName
    {
        #region 属性
        /// <summary>
        /// Command fields are created on first read by their property getters below and reused
        /// after that.
        /// </summary>
        private UserCommand cmdGather;
        private RelayCommand<object> cmdExportPDF;
        private UserCommand searchCmd;

        /// <summary>
        /// Backing field for OpenPop; GatherDeal sets it to false before it switches views.
        /// </summary>
        private bool openPop;

        /// <summary>
        /// visNormal has no initializer, so it starts as Visibility.Visible, the enum's zero value,
        /// while the two gather flags start Collapsed; the plain list is therefore the first view
        /// shown.
        /// </summary>
        private Visibility visNormal;
        /// <summary>
        /// Holds every row loaded so far, the first page plus any pages appended by CallbackMore;
        /// it becomes null after an empty or unsent query.
        /// </summary>
        private ObservableCollection<HistoryDealModel> lstHistoryDeal;
        private List<GatherCodeOpModel> lstGatherCodeOp;
        private List<GatherOpDateModel> lstGatherOpDate;
        /// <summary>
        /// Maps the logical column names listed in DealDt to the DataTable's column names; it is
        /// filled on the first DealDt call and reused by every later one.
        /// </summary>
        private Dictionary<string, string> dic;
        public List<EntrustBsModel> ListEntrustBs
        {
            get { return GetValue(() => ListEntrustBs); }
            set { SetValue(() => ListEntrustBs, value); }
        }
        /// <summary>
        /// A null selection means no side filter: QueryHistoryDeal then sends an empty string for
        /// the side.
        /// </summary>
        public EntrustBsModel SelectEntrustBs
        {
            get { return GetValue(() => SelectEntrustBs); }
            set { SetValue(() => SelectEntrustBs, value); }
        }
        private Visibility visGatherOpDate = Visibility.Collapsed;

        private Visibility visGatherOp = Visibility.Collapsed;

        #endregion

        public HistoryDealViewModel()
        {
            // The two side choices get the IDs "1" and "2", which QueryHistoryDeal sends as the
            // side filter; their display names come from the EntrustDirection dictionary.
            ListEntrustBs = new List<EntrustBsModel>();
            EntrustBsModel one = new EntrustBsModel() { EntrustBsID = "1", EntrustBsName = TradeKeyValues.GetDictionValue("EntrustDirection", "1") };
            EntrustBsModel two = new EntrustBsModel() { EntrustBsID = "2", EntrustBsName = TradeKeyValues.GetDictionValue("EntrustDirection", "2") };
            ListEntrustBs.Add(one);
            ListEntrustBs.Add(two);
        }


        #region 覆盖

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="file"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool Export2Excel(string file, out string result)
        {            
            // The first Visible flag found decides which list and grid layout are exported; if
            // neither the plain view nor the per-product view is Visible, the per-day totals are
            // exported.
            if (visNormal == Visibility.Visible)
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryDeal, "dgvHangHistoryDeal",
                    this.LstHistoryDeal, file, out result);
            }
            else if (this.visGatherOp == Visibility.Visible)
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryDeal, "dgvSpotSaleGatherOp",
                    this.lstGatherCodeOp, file, out result);
            }
            else
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryDeal, "dgvSpotSaleGatherOpDate",
                    this.lstGatherOpDate, file, out result);
            }
        }

        /// <summary>
        /// Returns the configured export name for the current view, chosen in the same order as
        /// Export2Excel; ExportPDF uses it as the file name.
        /// </summary>
        public string GetUseFor()
        {
            if (visNormal == Visibility.Visible)
            {
                return IniOperate.GetDisplaySetting("Main", "ExprotHisDeal", enumBizType.Trade);
            }
            else if (this.visGatherOp == Visibility.Visible)
            {
                return IniOperate.GetDisplaySetting("Main", "ExprotHisDealSum", enumBizType.Trade);
            }
            else
            {
                return IniOperate.GetDisplaySetting("Main", "ExprotHisDealDateSum", enumBizType.Trade);
            }

        }

        /// <summary>
        /// 导出按钮可用状态
        /// </summary>
        /// <returns></returns>
        public override bool CanExport()
        {
            // Checks the views in the same order as Export2Excel, so the button is enabled only
            // when the list that would be exported is non-null and has at least one row.
            if (visNormal == Visibility.Visible)
            {
                if (LstHistoryDeal == null || LstHistoryDeal.Count <= 0) return false;
            }
            else if (visGatherOp == Visibility.Visible)
            {

                if (lstGatherCodeOp == null || lstGatherCodeOp.Count <= 0) return false;
            }
            else
            {
                if (lstGatherOpDate == null || lstGatherOpDate.Count <= 0) return false;
            }
            return true;
        }

        public override void GetMore()
        {
            // The offset moves forward one page before the request. If the request cannot be sent,
            // the offset is moved back and the flags are cleared, so the next GetMore asks for the
            // same page again.
            isMoreGetting = true;
            index += T2Data.OnceQueryAmount;
            Visloading = Visibility.Visible;
            // Reuses the dates that QueryHistoryDeal saved and passes empty strings for the
            // product-code and side arguments.
            if (!T2Func.QueryHistoryDeal(lastQueryStartDate, lastQueryEndDate, "", "", CallbackMore, index: index))
            {
                index -= T2Data.OnceQueryAmount;
                isLast = false;
                isMoreGetting = false;
                Visloading = Visibility.Hidden;
            }
        }

        private void CallbackMore(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncPara.QueryHistoryDeal, dataTable);
            // A missing or empty page means there is nothing more to load: isLast is set and the
            // loading indicator is hidden, and the list is left as it is.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                isLast = true;
                isMoreGetting = false;
                Visloading = Visibility.Hidden;
                return;
            }
            // A page shorter than OnceQueryAmount is taken as the last one. A full page leaves
            // isLast false, so another GetMore can follow.
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
            {
                isLast = true;
            }
            else
            {
                isLast = false;
            }
            var tmp = DealDt(dataTable);
            if (tmp != null && lstHistoryDeal != null)
            {
                // The rows are appended on the UI dispatcher because the collection is bound to
                // the grid. Capturing srcLst sends them to the list that existed when the page
                // arrived, even if a new query replaces LstHistoryDeal in the meantime. The
                // loading indicator and isMoreGetting are cleared only after the append.
                var srcLst = lstHistoryDeal;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (var m in tmp)
                        {
                            srcLst.Add(m);
                        }
                        Visloading = Visibility.Hidden;
                        isMoreGetting = false;
                    }));
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 导出PDF
        /// </summary>
        /// <param name="obj"></param>
        public void ExportPDF(object obj)
        {
            try
            {
                // The PDF goes to the system temp folder, named after GetUseFor plus ".pdf". Any
                // exception is caught here and goes no further.
                PDFHelper.Export2PDF(obj, System.IO.Path.Combine(System.IO.Path.GetTempPath(), GetUseFor() + ".pdf"));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Refresh and Query both run QueryData, which starts again from the first page.
        /// </summary>
        public override void RefreshCurrent()
        {
            QueryData();
        }

        protected override void Query(object obj)
        {
            QueryData();
        }

        private void QueryData()
        {
            // Only the date parts are compared. If the start is after the end, the start is reset
            // to seven days before the end: an end on day 10 with a start on day 12 gives a start
            // on day 3.
            if (DateTime.Compare(this.StartDate.Date, this.EndDate.Date) > 0)
            {
                this.StartDate = this.EndDate.AddDays(-7);
            }
            string bs = "";
            if (SelectEntrustBs != null)
            {
                bs = SelectEntrustBs.EntrustBsID;
            }
            // Both dates are sent as yyyyMMdd strings, the same format DealDt expects when it
            // parses DealDate back.
            QueryHistoryDeal(this.StartDate.ToString("yyyyMMdd"), this.EndDate.ToString("yyyyMMdd"));
        }

        /// <summary>
        /// 查询挂售历史成交
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        private void QueryHistoryDeal(string start, string end)
        {
            // Resetting index to 0 and saving both dates lets GetMore page through this same query
            // later.
            index = 0;
            lastQueryEndDate = end;
            lastQueryStartDate = start;
            Visloading = Visibility.Visible;
            string bs = "";
            if (SelectEntrustBs != null)
            {
                bs = SelectEntrustBs.EntrustBsID;
            }
            // If the request cannot be sent, ChangeCMDDateTable is given null, the list is cleared
            // and the loading indicator is hidden, so no callback is awaited.
            if (!T2Func.QueryHistoryDeal(start, end, this.ProdCode, bs, CallbackQuery))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHistoryDeal, null);
                this.LstHistoryDeal = null;
                this.Visloading = Visibility.Hidden;
            }
        }

        private void CallbackQuery(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // ChangeCMDDateTable receives the raw table before any check, even when it is null or
            // empty.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHistoryDeal, dataTable);
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                // An empty result sets the list to null rather than to an empty collection. This
                // disables export through CanExport and makes GatherDeal fall back to the plain
                // view.
                this.LstHistoryDeal = null;
                isLast = true;
                this.Visloading = Visibility.Hidden;
                return; ;
            }
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
            {
                isLast = true;
            }
            else
            {
                isLast = false;
            }
            // Replaces the whole list with a new collection, so pages appended earlier by GetMore
            // are dropped.
            this.LstHistoryDeal = DealDt(dataTable);
            this.Visloading = Visibility.Hidden;
        }

        private ObservableCollection<HistoryDealModel> DealDt(DataTable dt)
        {
            // Returns an empty collection, never null, when the table is null.
            ObservableCollection<HistoryDealModel> lstDeal = new ObservableCollection<HistoryDealModel>();
            if (dt != null)
            {                
                if (dic == null)
                {
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryHistoryDeal, "dgvHangHistoryDeal",
                        new List<string>() { "Index", "ProdCode", "ProdName", "oppUserName", "oppUserId", "DealPrice", "DealAmount",
                        "EntrustBs", "DealMoney", "TradeAccount", "ContractNo", "FarexCommission", "FarexTrade",
                        "DealDate", "DealTime", "EntrustNo", "DealNo", "MarketID", "ExtraStr1", "ExtraStr2", "ExtraStr3", "ExtraStr4", "ExtraStr5" });
                }

                // Index numbers rows from 1 within this table only, so each page appended by
                // CallbackMore starts again at 1.
                int index = 0;
                // A failing row stops the loop, for example a DealDate not in yyyyMMdd form, which
                // makes ParseExact throw. The error is logged, and the rows converted before it
                // are still returned.
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        index++;
                        HistoryDealModel model = new HistoryDealModel();
                        model.Index = index;
                        model.ProdCode = FormatterHelper.GetColStringValue(dt, dr, dic["ProdCode"]);
                        model.ProdName = FormatterHelper.GetColStringValue(dt, dr, dic["ProdName"]);
                        model.oppUserName = FormatterHelper.GetColStringValue(dt, dr, dic["oppUserName"]);
                        model.TradeAccount = FormatterHelper.GetColStringValue(dt, dr, dic["TradeAccount"]);
                        model.ContractNo = FormatterHelper.GetColStringValue(dt, dr, dic["ContractNo"]);
                        model.oppUserId = FormatterHelper.GetColStringValue(dt, dr, dic["oppUserId"]);
                        // Price, money, FarexCommission and FarexTrade are each divided by 100, so
                        // a raw 2550 becomes 25.50.
                        model.DealPrice = FormatterHelper.GetColDecimalValue(dt, dr, dic["DealPrice"])
                            / 100;
                        model.DealAmount = FormatterHelper.GetColIntValue(dt, dr, dic["DealAmount"]);
                        model.EntrustBs = FormatterHelper.GetColStringValue(dt, dr, dic["EntrustBs"]);
                        model.DealMoney = FormatterHelper.GetColDecimalValue(dt, dr, dic["DealMoney"]) / 100;
                        // Buyer and seller IDs are read by fixed column names rather than through
                        // dic. The DataRow indexer throws if such a column is absent, and the
                        // catch below handles that like any other row error.
                        model.BuyerId = dr["buyer_id"].ToString();
                        model.SellId = dr["seller_id"].ToString();
                        string dtStr = FormatterHelper.GetColStringValue(dt, dr, dic["DealDate"]);
                        // ParseExact with yyyyMMdd gives a time of midnight, so every deal on the
                        // same day has an equal DealDate, which GatherByOpDate relies on when it
                        // groups by day.
                        model.DealDate = DateTime.ParseExact(dtStr, "yyyyMMdd", null);
                        model.DealTime = FormatterHelper.DealTime(FormatterHelper.GetColStringValue(dt, dr, dic["DealTime"]));
                        model.EntrustNo = FormatterHelper.GetColStringValue(dt, dr, dic["EntrustNo"]);
                        model.DealNo = FormatterHelper.GetColStringValue(dt, dr, dic["DealNo"]);
                        model.MarketID = FormatterHelper.GetColStringValue(dt, dr, dic["MarketID"]);
                        model.ExtraStr1 = FormatterHelper.GetColStringValue(dt, dr, dic["ExtraStr1"]);
                        model.ExtraStr2 = FormatterHelper.GetColStringValue(dt, dr, dic["ExtraStr2"]);
                        model.ExtraStr3 = FormatterHelper.GetColStringValue(dt, dr, dic["ExtraStr3"]);
                        model.ExtraStr4 = FormatterHelper.GetColStringValue(dt, dr, dic["ExtraStr4"]);
                        model.ExtraStr5 = FormatterHelper.GetColStringValue(dt, dr, dic["ExtraStr5"]);
                        model.FarexCommission = FormatterHelper.GetColDecimalValue(dt, dr, dic["FarexCommission"]) / 100;
                        model.FarexTrade = FormatterHelper.GetColDecimalValue(dt, dr, dic["FarexTrade"]) / 100;

                        lstDeal.Add(model);
                    }
                }
                catch (Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
            }
            return lstDeal;
        }

        /// <summary>
        /// "0" shows the plain list, "2" sums per product and side, and "3" does the
        /// same per day. Other values change nothing. With no list loaded, the parameter is ignored
        /// and the plain view is forced.
        /// </summary>
        private void GatherDeal(object obj)
        {
            // The popup is closed on every call, whatever the parameter and whether or not a list
            // is loaded.
            OpenPop = false;
            if (LstHistoryDeal == null)
            {
                if (visNormal == Visibility.Collapsed)
                {
                    VisNormal = Visibility.Visible;
                    // The chained assignment sets both gather flags to Collapsed.
                    VisGatherOp = VisGatherOpDate = Visibility.Collapsed;
                }

                return;
            }
            // Each branch changes the flags only when its view is not already Visible, so choosing
            // the current view again raises no change notifications; "2" and "3" still rebuild
            // their totals.
            switch (obj.ToString())
            {
                case "0":
                    if (visNormal == Visibility.Collapsed)
                    {
                        VisGatherOp = Visibility.Collapsed;
                        VisNormal = Visibility.Visible;
                        VisGatherOpDate = Visibility.Collapsed;
                    }
                    break;
                case "2":
                    GatherByOp();
                    break;
                case "3":
                    GatherByOpDate();
                    break;
                default:
                    break;
            }
        }

        private void GatherByOp()
        {
            // The flags change only if this view is not already shown; the totals below are
            // rebuilt either way. lstHistoryDeal is known to be non-null here because GatherDeal
            // returns early on null.
            if (visGatherOp == Visibility.Collapsed)
            {
                VisNormal = Visibility.Collapsed;
                VisGatherOpDate = Visibility.Collapsed;
                VisGatherOp = Visibility.Visible;
            }
            // Rows are grouped by ProdCode, ProdName and side (EntrustBs). AvgBalance is total money
            // over total amount, so 1000.00 over 40 gives 25.00. A zero total amount gives 0
            // instead of dividing by zero.
            var ls = lstHistoryDeal.GroupBy(tmp => new { tmp.ProdCode, tmp.ProdName, tmp.EntrustBs })
                            .Select(g => { return new { g.Key.ProdCode, g.Key.ProdName, g.Key.EntrustBs, SumAmount = g.Sum(a => a.DealAmount), SumBalance = g.Sum(a => a.DealMoney) }; });
            List<GatherCodeOpModel> lst = new List<GatherCodeOpModel>();
            foreach (var l in ls)
            {
                GatherCodeOpModel m = new GatherCodeOpModel();
                m.StockName = l.ProdName;
                m.StockCode = l.ProdCode;
                m.EntrustBs = l.EntrustBs;
                m.DealAmount = l.SumAmount;
                m.DealBalance = l.SumBalance;
                m.AvgBalance = l.SumAmount == 0 ? 0 : l.SumBalance / l.SumAmount;
                lst.Add(m);
            }
            // The totals cover only the rows loaded when this runs. Pages appended later by
            // GetMore appear in them only after the gather command runs again.
            LstGatherCodeOp = lst;
        }

        private void GatherByOpDate()
        {
            // Works like GatherByOp: the flags change only if this view is hidden, and it relies
            // on the same non-null check in GatherDeal.
            if (visGatherOpDate == Visibility.Collapsed)
            {
                VisGatherOp = Visibility.Collapsed;
                VisNormal = Visibility.Collapsed;
                VisGatherOpDate = Visibility.Visible;
            }
            // This is the same as GatherByOp, with DealDate added to the key, so each product and
            // side gets one row per day.
            var ls = lstHistoryDeal.GroupBy(tmp => new { tmp.ProdCode, tmp.ProdName, tmp.EntrustBs, tmp.DealDate })
                .Select(g => { return new { g.Key.ProdCode, g.Key.ProdName, g.Key.EntrustBs, g.Key.DealDate, SumAmount = g.Sum(a => a.DealAmount), SumBalance = g.Sum(a => a.DealMoney) }; });
            List<GatherOpDateModel> lst = new List<GatherOpDateModel>();
            foreach (var l in ls)
            {
                GatherOpDateModel m = new GatherOpDateModel();
                m.StockName = l.ProdName;
                m.StockCode = l.ProdCode;
                m.EntrustBs = l.EntrustBs;
                m.DealAmount = l.SumAmount;
                m.DealBalance = l.SumBalance;
                m.AvgBalance = l.SumAmount == 0 ? 0 : l.SumBalance / l.SumAmount;
                m.DealDate = l.DealDate;
                lst.Add(m);
            }
            // Assigning a new List replaces the old totals; because List raises no change events,
            // the new reference is what refreshes the grid.
            LstGatherOpDate = lst;
        }
        #endregion

        #region Command
        /// <summary>
        /// The command parameter is passed straight to GatherDeal, which acts on "0", "2" and "3".
        /// </summary>
        public UserCommand CmdGather
        {
            get
            {
                if (cmdGather == null)
                    cmdGather = new UserCommand((object obj) => { GatherDeal(obj); });
                return cmdGather;
            }
        }

        /// <summary>
        /// Passes the command parameter to ExportPDF as the object to render.
        /// </summary>
        public RelayCommand<object> CmdExportPDF
        {
            get
            {
                if (cmdExportPDF == null)
                    cmdExportPDF = new RelayCommand<object>(ExportPDF);
                return cmdExportPDF;
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public UserCommand SearchCmd
        {
            get
            {
                if (searchCmd == null)
                {
                    // The parameter is handed on to SearchClear, which ignores it.
                    searchCmd = new UserCommand((obj) => { SearchClear(obj); });
                }
                return searchCmd;
            }
        }


        /// <summary>
        /// Resets the filters to a range from seven days before today through today, clears the
        /// product code and side, and then runs a new query right away. It is virtual, so
        /// subclasses can change the reset.
        /// </summary>
        protected virtual void SearchClear(object obj)
        {
            this.EndDate = DateTime.Now.Date;
            this.StartDate = EndDate.AddDays(-7);
            this.ProdCode = "";
            SelectEntrustBs = null;
            QueryData();
        }
        #endregion
        #region 属性
        /// <summary>
        /// 挂售历史成交详细打开 
        /// </summary>
        public bool OpenPop
        {
            get
            {
                return openPop;
            }
            set
            {
                // Notifies only when the value actually changes.
                if (openPop == value) return;

                openPop = value;
                OnPropertyChanged("OpenPop");
            }
        }
        public Visibility VisGatherOpDate
        {
            get
            {
                return visGatherOpDate;
            }
            set
            {
                // The switching code in this class moves between states in which one of the three
                // visibility flags is Visible and the other two are Collapsed. Each setter raises
                // a change only when the value differs.
                if (visGatherOpDate != value)
                {
                    visGatherOpDate = value;
                    OnPropertyChanged("VisGatherOpDate");
                }
            }
        }
        public Visibility VisGatherOp
        {
            get
            {
                return visGatherOp;
            }
            set
            {
                if (visGatherOp != value)
                {
                    visGatherOp = value;
                    OnPropertyChanged("VisGatherOp");
                }
            }
        }
        public Visibility VisNormal
        {
            get
            {
                return visNormal;
            }
            set
            {
                if (visNormal != value)
                {
                    visNormal = value;
                    OnPropertyChanged("VisNormal");
                }
            }
        }
        /// <summary>
        /// 挂牌历史成交列表
        /// </summary>
        public ObservableCollection<HistoryDealModel> LstHistoryDeal
        {
            get { return lstHistoryDeal; }
            set
            {
                // Notifies only when the reference changes. Rows appended by CallbackMore change
                // the collection's contents, which ObservableCollection reports by itself.
                if (lstHistoryDeal == value) return;
                lstHistoryDeal = value;
                OnPropertyChanged("LstHistoryDeal");
            }
        }
        public List<GatherCodeOpModel> LstGatherCodeOp
        {
            get { return lstGatherCodeOp; }
            set
            {
                // The gather lists are plain Lists, so GatherByOp and GatherByOpDate assign a new
                // instance each time to make the grid update.
                if (lstGatherCodeOp == value) return;
                lstGatherCodeOp = value;
                OnPropertyChanged("LstGatherCodeOp");
            }
        }
        public List<GatherOpDateModel> LstGatherOpDate
        {
            get { return lstGatherOpDate; }
            set
            {
                if (lstGatherOpDate == value) return;
                lstGatherOpDate = value;
                OnPropertyChanged("LstGatherOpDate");
            }
        }
        #endregion
    }
}
