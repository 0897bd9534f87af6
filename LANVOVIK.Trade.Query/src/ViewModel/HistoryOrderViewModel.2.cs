/*
 * Lists historical orders for a date range, fetched page by page through T2Func.QueryHistoryOrder,
 * and can regroup them into two summary views. QueryData or SearchClear start a query whose
 * callback turns the returned DataTable into HistoryOrderModel rows with DealDt. GetMore moves the
 * shared paging index forward, and CallbackMore appends the next page to the same collection on
 * the UI dispatcher. The three Visibility fields decide whether the raw list, the per-code summary
 * or the per-code-and-date summary is shown, and Export2Excel, GetUseFor and CanExport follow the
 * same choice. GatherDeal, bound through CmdGather, switches views and rebuilds a summary from
 * rows already loaded, while ExportPDF hands one row to WordHelper off the UI thread.
 */
namespace LANVOVIK.Trade.Query.ViewModel
{
    using LANVOVIK.Controls;
    using LANVOVIK.SpotSale.Pickup.Model;
    using LANVOVIK.SpotSale.T2;
    using LANVOVIK.SpotSale.ViewModelBase;
    using LANVOVIK.Trade.Query.Model;
    using COM.Interface;
    using COM.Model;
    using COM.T2;
    using COM.XmlOperate;
    using HSUCF.Communication;
    using HSUCF.WPF.Controls;
    using HSUCF.WPF.Core;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// The paging state (index, isLast, isMoreGetting and the last query dates) and Visloading come
    /// from the base class and are shared between the first query and each GetMore call.
    /// </summary>
    public class HistoryOrderViewModel : DatagridWithDateViewModel, IExport2FileWithName, IExport2File
    {
        /// <summary>
        /// Direction choices for the filter; the constructor fills it with IDs "1" and "2", whose
        /// display names come from the EntrustDirection dictionary.
        /// </summary>
        public List<COM.Model.EntrustBsModel> ListEntrustBs
        {
            get { return this.GetValue(() => this.ListEntrustBs); }
            set { this.SetValue(() => this.ListEntrustBs, value); }
        }

        /// <summary>
        /// The selected direction's EntrustBsID is sent as the direction filter; when this is null
        /// an empty string is sent instead.
        /// </summary>
        public COM.Model.EntrustBsModel SelectEntrustBs
        {
            get { return this.GetValue(() => this.SelectEntrustBs); }
            set { this.SetValue(() => this.SelectEntrustBs, value); }
        }

        private UserCommand cmdGather;
        private RelayCommand<object> cmdExportPDF;
        private UserCommand searchCmd;
        private bool openPop;
        /// <summary>
        /// visNormal has no initializer, so it starts as Visibility.Visible, the enum's default
        /// value; with both summary fields starting Collapsed, the raw list is the view shown
        /// first.
        /// </summary>
        private System.Windows.Visibility visNormal;
        private System.Windows.Visibility visGatherOpDate = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility visGatherOp = System.Windows.Visibility.Collapsed;
        private ObservableCollection<HistoryOrderModel> lstHistoryOrder;
        private List<GatherCodeOpModel> lstGatherCodeOp;
        private List<GatherOpDateModel> lstGatherOpDate;
        /// <summary>
        /// Maps each logical column name used in DealDt to the column name looked up in the
        /// DataTable; it is built on first use and then reused for every page.
        /// </summary>
        private Dictionary<string, string> dic;

        /// <summary>
        /// 构造函数
        /// </summary>
        public HistoryOrderViewModel()
            : base()
        {
            // Only two directions are offered; there is no entry for "any direction", which is
            // chosen instead by setting SelectEntrustBs to null, as SearchClear does.
            this.ListEntrustBs = new List<COM.Model.EntrustBsModel>();
            COM.Model.EntrustBsModel bsbuy = new COM.Model.EntrustBsModel() { EntrustBsID = "1", EntrustBsName = TradeKeyValues.GetDictionValue("EntrustDirection", "1") };
            COM.Model.EntrustBsModel bssell = new COM.Model.EntrustBsModel() { EntrustBsID = "2", EntrustBsName = TradeKeyValues.GetDictionValue("EntrustDirection", "2") };

            this.ListEntrustBs.Add(bsbuy);
            this.ListEntrustBs.Add(bssell);
        }

        #region 导出

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public override bool Export2Excel(string file, out string result)
        {
            // Picks the grid layout that matches the visible view; when neither the raw list nor
            // the per-code summary is visible, the per-code-and-date summary is exported, so these
            // checks must stay in this order.
            if (this.visNormal == System.Windows.Visibility.Visible)
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryOrder, "dgvHangHistoryOrder", this.LstHistoryOrder, file, out result);
            }
            if (this.visGatherOp == System.Windows.Visibility.Visible)
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryOrder, "dgvSpotSaleGatherOp", this.lstGatherCodeOp, file, out result);
            }
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryOrder, "dgvSpotSaleGatherOpDate", this.lstGatherOpDate, file, out result);
        }

        /// <summary>
        /// 获取用途
        /// </summary>
        /// <returns></returns>
        public string GetUseFor()
        {
            // Same three-way choice as Export2Excel, returning the display-setting key for
            // whichever view is visible.
            if (this.visNormal == System.Windows.Visibility.Visible)
            {
                return IniOperate.GetDisplaySetting("Main", "ExprotHisOrder", enumBizType.Trade);
            }
            if (this.visGatherOp == System.Windows.Visibility.Visible)
            {
                return IniOperate.GetDisplaySetting("Main", "ExprotHisOrderSum", enumBizType.Trade);
            }
            return IniOperate.GetDisplaySetting("Main", "ExprotHisOrderDateSum", enumBizType.Trade);
        }

        #endregion

        /// <summary>
        /// 当前列表是否可以导出
        /// </summary>
        /// <returns></returns>
        public override bool CanExport()
        {
            // Returns false when the list behind the visible view is null or empty; the last
            // branch covers the per-code-and-date view.
            if (this.visNormal == System.Windows.Visibility.Visible)
            {
                if (this.LstHistoryOrder == null || this.LstHistoryOrder.Count <= 0)
                    return false;
            }
            else if (this.visGatherOp == System.Windows.Visibility.Visible)
            {
                if (this.lstGatherCodeOp == null || this.lstGatherCodeOp.Count <= 0)
                    return false;
            }
            else if (this.lstGatherOpDate == null || lstGatherOpDate.Count <= 0)
            {
                return false;
            }
            return true;
        }

        #region 查询结果

        /// <summary>
        /// 更多
        /// </summary>
        public override void GetMore()
        {
            // Marks a fetch in progress and moves the offset one page forward before sending the
            // request; with a page size of 50, an index of 0 becomes 50. The request reuses the
            // dates recorded by QueryHistoryOrder and passes empty strings for the code and
            // direction arguments.
            this.isMoreGetting = true;

            this.index += T2Data.OnceQueryAmount;

            this.Visloading = System.Windows.Visibility.Visible;

            if (!T2Func.QueryHistoryOrder(this.lastQueryStartDate, this.lastQueryEndDate, "", "", CallbackMore, index: this.index))
            {
                // If the request could not be sent, the offset goes back one page so a later
                // GetMore asks for the same page, and the busy flags and the loading indicator are
                // cleared.
                this.index -= T2Data.OnceQueryAmount;
                this.isLast = false;
                this.isMoreGetting = false;
                this.Visloading = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// T2查询委托回调
        /// </summary>
        /// <param name="retMsg"></param>
        /// <param name="result"></param>
        private void CallbackMore(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            // The raw table goes to T2Helper.ChangeCMDDateTable before it is checked, so this also
            // happens for an empty result.
            T2Helper.ChangeCMDDateTable(T2FuncPara.QueryHistoryOrder, dataTable);

            // An empty page means there is nothing more to fetch. Paging stops and the indicator
            // is hidden, and the list is left unchanged.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                this.isLast = true;
                this.isMoreGetting = false;
                this.Visloading = System.Windows.Visibility.Collapsed;
                return;
            }
            // A short page is the last one. With a page size of 50, a page of 37 rows sets isLast,
            // while exactly 50 rows leave it false and allow another GetMore.
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
                this.isLast = true;
            else
                this.isLast = false;

            var tmp = this.DealDt(dataTable);

            if (tmp != null && lstHistoryOrder != null)
            {
                // The current collection is captured, so rows go into the list that existed when
                // the page arrived, even if LstHistoryOrder is replaced before the dispatched
                // action runs. Appending on the application dispatcher keeps the bound grid's
                // change notifications on the UI thread, and the busy flag is cleared only after
                // the rows are added.
                var srcLst = this.lstHistoryOrder;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                  {
                      foreach (var m in tmp)
                      {
                          srcLst.Add(m);
                      }
                      this.Visloading = System.Windows.Visibility.Collapsed;
                      this.isMoreGetting = false;
                  }));
            }
        }

        /// <summary>
        /// DataTable数据转换到显示绑定的对象List
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<HistoryOrderModel> DealDt(DataTable dt)
        {
            // Always returns a collection, which is empty when dt is null.
            ObservableCollection<HistoryOrderModel> retList = new ObservableCollection<HistoryOrderModel>();
            if (dt != null)
            {
                if (dic == null)
                {
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryHistoryOrder, "dgvHangHistoryOrder", new List<string>() { "Index", "StockCode", "StockName", "OrderNo", "OrderDate", "TradeAccount", "OrderTime", "RevokeTime", "OrderPrice", "EntrustBs", "RevokeAmount", "OrderStatus", "OrderAmount", "DealAmount", "MarketID" });
                }


                // Index counts from 1 within each table, so every page passed in, including pages
                // appended by CallbackMore, starts its numbering again at 1.
                int i = 0;
                // Any exception while reading a row, such as an order date not in yyyyMMdd form,
                // is logged and ends the loop, so the rows converted before it are still returned.
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        i++;
                        HistoryOrderModel model = new HistoryOrderModel();
                        model.Index = i;
                        model.StockCode = FormatterHelper.GetColStringValue(dt, dr, dic["StockCode"]);
                        model.StockName = FormatterHelper.GetColStringValue(dt, dr, dic["StockName"]);
                        model.OrderNo = FormatterHelper.GetColStringValue(dt, dr, dic["OrderNo"]);
                        var date = FormatterHelper.GetColStringValue(dt, dr, dic["OrderDate"]);
                        // OrderDate holds only a date, with no time part, so GatherByOpDate puts
                        // all orders from the same day into one group.
                        model.OrderDate = DateTime.ParseExact(date, "yyyyMMdd", null);
                        model.OrderTime = FormatterHelper.DealTime(FormatterHelper.GetColStringValue(dt, dr, dic["OrderTime"]));
                        model.RevokeTime = FormatterHelper.GetColStringValue(dt, dr, dic["RevokeTime"]);
                        // The raw price is divided by 100, so a column value of 1250 becomes
                        // 12.50.
                        model.OrderPrice = FormatterHelper.GetColDecimalValue(dt, dr, dic["OrderPrice"]) / 100;
                        model.EntrustBs = FormatterHelper.GetColStringValue(dt, dr, dic["EntrustBs"]);
                        model.OrderStatus = FormatterHelper.GetColStringValue(dt, dr, dic["OrderStatus"]);
                        model.OrderAmount = FormatterHelper.GetColDecimalValue(dt, dr, dic["OrderAmount"]);
                        model.DealAmount = FormatterHelper.GetColDecimalValue(dt, dr, dic["DealAmount"]);
                        model.RevokeAmount = FormatterHelper.GetColDecimalValue(dt, dr, dic["RevokeAmount"]);
                        model.TradeAccount = FormatterHelper.GetColStringValue(dt, dr, dic["TradeAccount"]);
                        model.MarketID = FormatterHelper.GetColStringValue(dt, dr, dic["MarketID"]);
                        retList.Add(model);
                    }
                }
                catch (Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
            }

            return retList;
        }
        #endregion

        /// <summary>
        /// 汇总成交
        /// </summary>
        /// <param name="obj"></param>
        private void GatherDeal(object obj)
        {
            // The popup is closed on every call. With no orders loaded, the summaries have nothing
            // to group, so the raw-list view is made visible and the method returns.
            this.OpenPop = false;
            if (this.LstHistoryOrder == null)
            {
                if (visNormal == System.Windows.Visibility.Collapsed)
                {
                    this.VisNormal = System.Windows.Visibility.Visible;
                    this.VisGatherOp = this.VisGatherOpDate = System.Windows.Visibility.Collapsed;
                }
                return;
            }

            // The parameter's text picks the view: "0" is the raw list, "2" the per-code summary
            // and "3" the per-code-and-date summary; any other value leaves the view unchanged.
            switch (obj.ToString())
            {
                case "0":
                    if (visNormal == System.Windows.Visibility.Collapsed)
                    {
                        //正常显示
                        this.VisGatherOp = System.Windows.Visibility.Collapsed;
                        this.VisNormal = System.Windows.Visibility.Visible;
                        this.VisGatherOpDate = System.Windows.Visibility.Collapsed;
                    }
                    break;

                case "2"://按代码汇总
                    this.GatherByOp();
                    break;

                case "3"://按代码日期汇总
                    this.GatherByOpDate();
                    break;
            }

        }

        /// <summary>
        /// 按代码汇总
        /// </summary>
        private void GatherByOp()
        {
            // Switches to the per-code view only if it is hidden, but always recomputes the
            // summary, so choosing it again after GetMore has appended rows includes those rows.
            if (visGatherOp == System.Windows.Visibility.Collapsed)
            {
                this.VisNormal = System.Windows.Visibility.Collapsed;
                this.VisGatherOpDate = System.Windows.Visibility.Collapsed;
                this.VisGatherOp = System.Windows.Visibility.Visible;
            }

            // Rows are grouped on stock code, name and direction together, using the value
            // equality of anonymous types. For example, two buy orders for one code with order
            // amounts 100 and 200 and dealt amounts 100 and 50 become one row with 300 ordered and
            // 150 dealt, while a sell order for that code forms a separate row.
            var group = this.lstHistoryOrder.GroupBy(tmp => new { StockCode = tmp.StockCode, StockName = tmp.StockName, EntrustBs = tmp.EntrustBs }).Select(
                           (g) => new
                           {
                               ProdCode = g.Key.StockCode,//产品代码
                               ProdName = g.Key.StockName,//产品名称
                               EntrustBs = g.Key.EntrustBs,//买卖方向
                               SumEntrustAmount = g.Sum(a => a.OrderAmount),//委托总量
                               SumDealAmount = g.Sum(a => a.DealAmount),//成交总量
                           }

                           );
            List<GatherCodeOpModel> lst = new List<GatherCodeOpModel>();

            foreach (var item in group)
            {
                GatherCodeOpModel g = new GatherCodeOpModel();
                g.StockName = item.ProdName;
                g.StockCode = item.ProdCode;
                g.EntrustBs = item.EntrustBs;
                g.EntrustAmount = item.SumEntrustAmount;
                g.DealAmount = item.SumDealAmount;
                lst.Add(g);
            }

            // A new list is assigned, and because the setter compares references, this raises
            // LstGatherCodeOp's change notification.
            this.LstGatherCodeOp = lst;

        }

        /// <summary>
        /// 按代码日期汇总
        /// </summary>
        private void GatherByOpDate()
        {
            // Works like GatherByOp but adds the order date to the key, so orders for one code and
            // direction on different days stay in separate rows.
            if (visGatherOpDate == System.Windows.Visibility.Collapsed)
            {
                this.VisGatherOp = System.Windows.Visibility.Collapsed;
                this.VisNormal = System.Windows.Visibility.Collapsed;
                this.VisGatherOpDate = System.Windows.Visibility.Visible;
            }

            var group = this.lstHistoryOrder.GroupBy(tmp => new { StockCode = tmp.StockCode, StockName = tmp.StockName, EntrustBs = tmp.EntrustBs, Date = tmp.OrderDate }).Select(
                           (g) => new
                           {
                               ProdCode = g.Key.StockCode,//产品代码
                               ProdName = g.Key.StockName,//产品名称
                               EntrustBs = g.Key.EntrustBs,//买卖方向
                               EntrustDate = g.Key.Date,
                               SumEntrustAmount = g.Sum(a => a.OrderAmount),//委托总量
                               SumDealAmount = g.Sum(a => a.DealAmount),//成交总量
                           }

                           );
            List<GatherOpDateModel> lst = new List<GatherOpDateModel>();

            foreach (var item in group)
            {
                GatherOpDateModel g = new GatherOpDateModel();
                g.StockName = item.ProdName;
                g.StockCode = item.ProdCode;
                g.EntrustBs = item.EntrustBs;
                g.EntrustAmount = item.SumEntrustAmount;
                g.DealAmount = item.SumDealAmount;
                g.DealDate = item.EntrustDate;
                lst.Add(g);
            }

            // A new list each time, so the setter's reference check always notifies the bound
            // grid.
            this.LstGatherOpDate = lst;
        }

        #region 实体属性

        /// <summary>
        /// 命令 汇总
        /// </summary>
        public UserCommand CmdGather
        {
            // The command is created on first read, and the same instance is returned after that.
            get
            {
                if (cmdGather == null)
                {
                    cmdGather = new UserCommand(GatherDeal);
                }
                return cmdGather;
            }
        }

        public RelayCommand<object> CmdExportPDF
        {
            get
            {
                // The command's parameter is the row to print, handed on to ExportPDF.
                if (this.cmdExportPDF == null)
                    this.cmdExportPDF = new RelayCommand<object>(this.ExportPDF);
                return this.cmdExportPDF;
            }
        }

        /// <summary>
        /// 条件搜索命令
        /// </summary>
        public UserCommand SearchCmd
        {
            get
            {
                if (this.searchCmd == null)
                {
                    this.searchCmd = new UserCommand(SearchClear);
                }
                return this.searchCmd;
            }
        }

        /// <summary>
        /// 清空搜索条件
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void SearchClear(object obj)
        {
            // Resets the filter to the seven days ending today, clears the code and direction, and
            // runs a new query.
            base.EndDate = DateTime.Now.Date;
            base.StartDate = base.EndDate.AddDays(-7);
            base.ProdCode = "";
            SelectEntrustBs = null;
            QueryData();
        }

        /// <summary>
        /// 是否弹出
        /// </summary>
        public bool OpenPop
        {
            get { return this.openPop; }
            set
            {
                // Equal values return early so bindings are notified only on a real change; the
                // Visibility and list setters below follow the same rule.
                if (this.openPop == value)
                {
                    return;
                }
                this.openPop = value;
                OnPropertyChanged("OpenPop");
            }
        }

        /// <summary>
        /// 按代码日期汇总 显隐
        /// </summary>
        public System.Windows.Visibility VisGatherOpDate
        {
            get { return this.visGatherOpDate; }
            set
            {
                if (visGatherOpDate != value)
                {
                    this.visGatherOpDate = value;
                    OnPropertyChanged("VisGatherOpDate");
                }
            }
        }

        /// <summary>
        /// 按代码汇总 显隐
        /// </summary>
        public System.Windows.Visibility VisGatherOp
        {
            get { return this.visGatherOp; }
            set
            {
                if (visGatherOp != value)
                {
                    this.visGatherOp = value;
                    OnPropertyChanged("VisGatherOp");
                }
            }
        }

        /// <summary>
        /// 正常显示 显隐
        /// </summary>
        public System.Windows.Visibility VisNormal
        {
            get { return this.visNormal; }
            set
            {
                if (visNormal != value)
                {
                    this.visNormal = value;
                    OnPropertyChanged("VisNormal");
                }
            }
        }

        /// <summary>
        /// 历史委托列表
        /// </summary>
        public ObservableCollection<HistoryOrderModel> LstHistoryOrder
        {
            get { return lstHistoryOrder; }
            set
            {
                if (this.lstHistoryOrder != value)
                {
                    this.lstHistoryOrder = value;
                    OnPropertyChanged("LstHistoryOrder");
                }
            }
        }

        /// <summary>
        /// 历史委托汇总 按代码
        /// </summary>
        public List<GatherCodeOpModel> LstGatherCodeOp
        {
            get { return lstGatherCodeOp; }
            set
            {
                if (this.lstGatherCodeOp != value)
                {
                    this.lstGatherCodeOp = value;
                    OnPropertyChanged("LstGatherCodeOp");
                }
            }
        }

        /// <summary>
        /// 历史委托汇总 按代码日期
        /// </summary>
        public List<GatherOpDateModel> LstGatherOpDate
        {
            get { return lstGatherOpDate; }
            set
            {
                if (this.lstGatherOpDate != value)
                {
                    this.lstGatherOpDate = value;
                    OnPropertyChanged("LstGatherOpDate");
                }
            }
        }
        #endregion 实体属性

        #region WordPrint
        /// <summary>
        /// Parameters that are null or not a HistoryOrderModel are ignored.
        /// </summary>
        private void ExportPDF(object obj)
        {
            if (obj == null)
                return;
            var tmp = obj as HistoryOrderModel;
            if (tmp == null)
                return;

            // The document is produced on a thread-pool task. Only the failure message goes back
            // to the UI thread through the dispatcher, because the message box must be shown
            // there. The last two text arguments are passed as empty strings.
            Task.Factory.StartNew(() =>
            {
                string result;
                if (!WordHelper.OpenWord(tmp.EntrustBs, tmp.StockCode, tmp.StockName, tmp.OrderPrice.ToString(), tmp.OrderAmount.ToString(), tmp.DealAmount.ToString(), tmp.OrderTime, tmp.OrderDate.ToString(), tmp.OrderNo, "", "", out result))
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       HsMessageBox.Show(Application.Current.MainWindow, result, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                   }));
                }
            });
        }

        #endregion

        #region 查询

        /// <summary>
        /// 刷新当前数据
        /// </summary>
        public override void RefreshCurrent()
        {
            this.QueryData();
        }

        protected override void Query(object obj)
        {
            this.QueryData();
        }

        private void QueryData()
        {
            // If the start date is after the end date, the start is moved to seven days before the
            // end; a start on the 25th with an end on the 20th becomes a start on the 13th. Only
            // the date parts are compared.
            if (base.StartDate.Date.CompareTo(base.EndDate.Date) > 0)
                base.StartDate = base.EndDate.AddDays(-7);

            string strDirect = "";//买卖标志
            if (this.SelectEntrustBs != null)
            {
                strDirect = this.SelectEntrustBs.EntrustBsID;
            }
            // Dates are sent as yyyyMMdd strings, the same format DealDt parses for OrderDate.
            this.QueryHistoryOrder(StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"));
        }

        /// <summary>
        /// 查询历史委托
        /// </summary>
        private void QueryHistoryOrder(string start, string end)
        {
            // A new query restarts paging at offset 0 and records the dates that GetMore reuses
            // for later pages.
            this.index = 0;
            this.lastQueryEndDate = end;
            this.lastQueryStartDate = start;
            this.Visloading = System.Windows.Visibility.Visible;

            string strDirect = "";//买卖标志
            if (this.SelectEntrustBs != null)
            {
                strDirect = this.SelectEntrustBs.EntrustBsID;
            }

            // If the request cannot be sent, the shared table is cleared and the list is set to
            // null, so CanExport returns false and GatherDeal falls back to the raw view.
            if (!T2Func.QueryHistoryOrder(start, end, ProdCode, strDirect, CallbackQuery))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHistoryOrder, null);
                this.LstHistoryOrder = null;
                this.Visloading = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// T2查询委托回调
        /// </summary>
        /// <param name="retMsg"></param>
        /// <param name="result"></param>
        private void CallbackQuery(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHistoryOrder, dataTable);

            // An empty result clears the list instead of keeping the previous query's rows, and
            // marks paging as finished.
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                this.LstHistoryOrder = null;
                this.isLast = true;
                this.Visloading = System.Windows.Visibility.Collapsed;
                return;
            }
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
                this.isLast = true;
            else
                this.isLast = false;
            // The first page replaces the whole collection, which raises LstHistoryOrder's change
            // notification; later pages are appended by CallbackMore.
            this.LstHistoryOrder = DealDt(dataTable);
            this.Visloading = System.Windows.Visibility.Collapsed;
        }

        #endregion 查询
    }

}
