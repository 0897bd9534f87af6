/*
 * Shows a list of funds-detail records for a date range and lets the user switch between the raw
 * list and two summaries: one grouped by product and buy/sell side, one also grouped by deal date.
 * Query and RefreshCurrent send the request through T2Func, and Callback receives the DataTable,
 * converts it to models on a background task with DealDt, and reruns whichever summary is visible.
 * Three Visibility properties pick the view, and the Export2Excel and CanExport overrides use them
 * to choose which list to export. The isLatest and hasOpGather/hasOpDateGather flags let a summary
 * be reused until new data arrives.
 */
using COM.Layout;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using LANVOVIK.SpotSale.CtrlContent;


namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    /// <summary>
    /// 资金明细
    /// </summary>
    class FundsDetailViewModel : DatagridWithDateViewModel
    {

        #region 属性

        /// <summary>
        /// Bound flag for the grouping popup; GatherDeal sets it false so the popup closes whenever
        /// a grouping choice is made.
        /// </summary>
        public bool OpenPop
        {
            get { return openPop; }
            set
            {
                if (openPop != value)
                {
                    openPop = value;
                    this.OnPropertyChanged("OpenPop");
                }
            }
        }
        #endregion

        /// <summary>
        /// 按日期分组界面
        /// </summary>
        Visibility visGatherOpDate=Visibility.Collapsed;
        /// <summary>
        /// 按日期分组界面
        /// </summary>
        public Visibility VisGatherOpDate
        {
            get { return visGatherOpDate; }
            // Like the other view setters, this raises the change notification only when the value
            // actually changes.
            set
            {
                if (visGatherOpDate != value)
                {
                    visGatherOpDate = value;
                    this.OnPropertyChanged("VisGatherOpDate");
                }
            }
        }

        /// <summary>
        /// 按品种分组界面
        /// </summary>
        Visibility visGatherOp=Visibility.Collapsed;

        /// <summary>
        /// 按品种分组界面
        /// </summary>
        public Visibility VisGatherOp
        {
            get { return visGatherOp; }
            set
            {
                if (visGatherOp != value)
                {
                    visGatherOp = value;
                    this.OnPropertyChanged("VisGatherOp");
                }
            }
        }
        /// <summary>
        /// 默认界面
        /// </summary>
        Visibility visNormal;
        /// <summary>
        /// 默认界面
        /// </summary>
        public Visibility VisNormal
        {
            // The backing field has no initializer, so it starts as default(Visibility), which is
            // Visible; the raw list is therefore the view shown first.
            get { return visNormal; }
            set
            {
                if (visNormal != value)
                {
                    visNormal = value;
                    this.OnPropertyChanged("VisNormal");
                }
            }
        }

        /// <summary>
        /// 按证券品种合并后的记录集
        /// </summary>
        List<GatherCodeOpModel> lstGatherCodeOp;
        /// <summary>
        /// 按日期合并后的记录集
        /// </summary>
        List<GatherOpDateModel> lstGatherOpDate;
        /// <summary>
        /// 按证券品种合并后的记录集
        /// </summary>
        public List<GatherCodeOpModel> LstGatherCodeOp
        {
            get { return lstGatherCodeOp; }
            set
            {
                if (lstGatherCodeOp != value)
                {
                    lstGatherCodeOp = value;
                    this.OnPropertyChanged("LstGatherCodeOp");
                }
            }
        }

        /// <summary>
        /// 按日期合并后的记录集
        /// </summary>
        public List<GatherOpDateModel> LstGatherOpDate
        {
            get { return lstGatherOpDate; }
            set
            {
                if (lstGatherOpDate != value)
                {
                    lstGatherOpDate = value;
                    this.OnPropertyChanged("LstGatherOpDate");
                }
            }
        }

        /// <summary>
        /// Stored through the base class GetValue/SetValue. It is null before any data arrives,
        /// after a failed send and after an empty reply, and GatherDeal checks for that.
        /// </summary>
        public ObservableCollection<FundsDetailModel> LstFundsDetail
        {
            get { return GetValue(() => LstFundsDetail); }
            set { SetValue(() => LstFundsDetail, value); }
        }

        /// <summary>
        /// 合并命令
        /// </summary>
        UserCommand cmdGather;
        /// <summary>
        /// 合并命令
        /// </summary>
        public UserCommand CmdGather
        {
            get
            {
                // The command is created on first access and then reused for every later binding.
                if (cmdGather == null)
                {
                    cmdGather = new UserCommand(GatherDeal);
                }
                return cmdGather;
            }
        }

        /// <summary>
        /// 分组_品种
        /// </summary>
        private void GatherByOp()
        {
            // Switches to the product summary only if it is hidden, so an already visible view
            // doesn't raise needless notifications.
            if (visGatherOp== Visibility.Collapsed)
            {  
                VisNormal = Visibility.Collapsed;
                VisGatherOpDate = Visibility.Collapsed;
                VisGatherOp = Visibility.Visible;
            }
            // isLatest and hasOpGather are both cleared by Callback, so the grouping is skipped
            // only when it was already built from the data now in LstFundsDetail.
            if (isLatest && hasOpGather)
            {
                return;
            }
       
            // These flags are set before the grouping runs. A later call on the same data then
            // returns at the check above.
            isLatest = true;
            hasOpGather = true;

            //分组
            var dt = from tmp in LstFundsDetail
                     group tmp by new
                     {
                         // The key includes ProdName as well as ProdCode, so one code reported
                         // with two different names gives two rows.
                         tmp.ProdCode,
                         tmp.ProdName,
                         tmp.EntrustBs
                     } into g
                     select new
                     {
                         ProdCode = g.Key.ProdCode,
                         ProdName = g.Key.ProdName,
                         EntrustBs = g.Key.EntrustBs,
                         SumAmount = g.Sum(a => a.DealAmount),
                         SumBalance = g.Sum(a => a.DealMoney)
                     };
            //结果集
            List<GatherCodeOpModel> lstResult = new List<GatherCodeOpModel>();
            foreach (var tmp in dt)
            {
                GatherCodeOpModel resultDt = new GatherCodeOpModel();
                resultDt.StockCode = tmp.ProdCode;
                resultDt.StockName = tmp.ProdName;
                resultDt.EntrustBs = tmp.EntrustBs;
                resultDt.DealAmount = tmp.SumAmount;
                resultDt.DealBalance = tmp.SumBalance;
                // Average price is total money over total amount. For example, rows with amounts
                // 10 and 30 and money 100 and 500 give 600 / 40 = 15; a zero total amount gives 0
                // instead of dividing by zero.
                resultDt.AvgBalance = tmp.SumAmount == 0 ? 0 : tmp.SumBalance / tmp.SumAmount;
                lstResult.Add(resultDt);
            }
            // Assigning a new list through the property is what tells the bound grid to refresh.
            LstGatherCodeOp = lstResult;
        }

        /// <summary>
        /// 分组_日期
        /// </summary>
        private void GatherByOpDate()
        {
            // Same view switch as in GatherByOp, but for the summary grouped by date.
            if(visGatherOpDate== Visibility.Collapsed)
            {
                VisGatherOp = Visibility.Collapsed;
                VisNormal = Visibility.Collapsed;
                VisGatherOpDate = Visibility.Visible;
            }

            // Has its own hasOpDateGather flag, so building the product summary does not count as
            // building this one even though both set isLatest.
            if (isLatest && hasOpDateGather)
            {
                return;
            }
            hasOpDateGather = true;            
            isLatest = true;
            //分组
            var dt = from tmp in LstFundsDetail
                     group tmp by new
                     {
                         // Adds DealDate to the product key, so each product and side gets one row
                         // per trading day.
                         tmp.ProdCode,
                         tmp.ProdName,
                         tmp.EntrustBs,
                         tmp.DealDate
                     } into g
                     select new
                     {
                         ProdCode = g.Key.ProdCode,
                         ProdName = g.Key.ProdName,
                         EntrustBs = g.Key.EntrustBs,
                         DealDate = g.Key.DealDate,
                         SumAmount = g.Sum(a => a.DealAmount),
                         SumBalance = g.Sum(a => a.DealMoney)
                     };
            //结果集
            List<GatherOpDateModel> lstResult = new List<GatherOpDateModel>();
            foreach (var tmp in dt)
            {
                GatherOpDateModel resultDt = new GatherOpDateModel();
                resultDt.StockName = tmp.ProdName;
                resultDt.StockCode = tmp.ProdCode;
                resultDt.EntrustBs = tmp.EntrustBs;
                resultDt.DealAmount = tmp.SumAmount;
                resultDt.DealBalance = tmp.SumBalance;
                // Same average rule as the product summary, with 0 when the day's total amount is
                // zero.
                resultDt.AvgBalance = tmp.SumAmount == 0 ? 0 : tmp.SumBalance / tmp.SumAmount;
                resultDt.DealDate = tmp.DealDate;
                lstResult.Add(resultDt);
            }
            LstGatherOpDate = lstResult;
        }

        /// <summary>
        /// 分组处理
        /// </summary>
        /// <param name="obj"></param>
        private void GatherDeal(object obj)
        {
            // The popup is closed before anything else, so it closes even when there is no data to
            // group.
            OpenPop = false;
            // With no data loaded, any choice falls back to the raw list view and no grouping is
            // tried.
            if (LstFundsDetail == null)
            {
                if(visNormal==Visibility.Collapsed)
                {
                    VisNormal = Visibility.Visible;
                    VisGatherOp = VisGatherOpDate = Visibility.Collapsed;
                }                
                return;
            }
            // The parameter is compared as text. "0" shows the raw list, "2" groups by product and
            // "3" groups by product and date; any other value changes nothing.
            switch (obj.ToString())
            {
                case "0":
                    if(visNormal == Visibility.Collapsed)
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
            }
        }        

        /// <summary>
        /// 页面查询
        /// </summary>
        /// <param name="obj"></param>
        protected override void Query(object obj)
        {
            // If the start date is later than the end date, the start is moved to one day before
            // the end. For example, start on the 10th and end on the 5th becomes start on the 4th.
            if (DateTime.Compare(StartDate.Date, EndDate.Date) > 0)
            {
                StartDate = EndDate.AddDays(-1);
            }
            // Dates are sent as yyyyMMdd strings, together with the ProdCode filter from the base
            // class.
            QueryFundsDetail(StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"), ProdCode);
        }
        /// <summary>
        /// 页面刷新
        /// </summary>
        public override void RefreshCurrent()
        {
            // Same date correction and request as Query, so a refresh keeps the range valid.
            if (DateTime.Compare(StartDate.Date, EndDate.Date) > 0)
            {
                StartDate = EndDate.AddDays(-1);
            }
            QueryFundsDetail(StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"), ProdCode);
        }
        //导出
        public override bool Export2Excel(string file, out string result)
        {
            // The export picks its list from whichever view is visible, and each grid name selects
            // its own column layout.
            if (visNormal == Visibility.Visible)
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryFundsDetail, "dgvSpotSaleFundsDetail", LstFundsDetail, file, out result);
            }
            else if (visGatherOp == Visibility.Visible)
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryFundsDetail, "dgvSpotSaleGatherOp", lstGatherCodeOp, file, out result);

            }
            else
            {
                // Reached whenever neither the raw list nor the product summary is visible.
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryFundsDetail, "dgvSpotSaleGatherOpDate", lstGatherOpDate, file, out result);
            }
           
        }

        //是否可以导出
        public override bool CanExport()
        {
            // Export is allowed only when the list behind the visible view is non-null and has at
            // least one row.
            if (VisNormal == Visibility.Visible)
            {
                if (LstFundsDetail == null || LstFundsDetail.Count <= 0)
                {
                    return false;
                }
            }
            else if (VisGatherOp == Visibility.Visible)
            {
                if (lstGatherCodeOp == null || lstGatherCodeOp.Count <= 0)
                {
                    return false;
                }
            }
            else
            {
                // Checks the date summary whenever the other two views are hidden, matching the
                // fallback branch in Export2Excel.
                if (lstGatherOpDate == null || lstGatherOpDate.Count <= 0)
                {
                    return false;
                }
            }
            return true;
        }
        

        /// <summary>
        /// 查询资金明细
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="prodCode"></param>
        void QueryFundsDetail(string start, string end, string prodCode)
        {
            // The loading indicator stays on until Callback finishes, or is cleared right away if
            // the send fails.
            Visloading = Visibility.Visible;
            // The range is saved before sending, so it reflects the last request even if no reply
            // comes.
            this.lastQueryEndDate = end;
            this.lastQueryStartDate = start;
            // Callback is handed over here and receives the reply DataTable; the result here only
            // tells whether the request was sent.
            bool boo = T2Func.QueryFundsDetail(start, end, prodCode, Callback, 19);
            // When the send fails, no callback is expected, so the cached table and the list are
            // cleared and loading ends here.
            if (!boo)
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryFundsDetail, null);
                LstFundsDetail = null;
                Visloading = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 回调
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {

            // The raw reply table is stored under this function's constant before any checks, so
            // an empty or null reply also replaces what was stored.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryFundsDetail, dataTable);
            // All three flags are reset because both summaries were built from older data.
            isLatest = false;
            hasOpGather = false;
            hasOpDateGather = false;
            // For an empty reply the raw list and both summaries are cleared, so no view keeps
            // rows from an earlier query.
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                LstFundsDetail = null;
                LstGatherCodeOp = null;
                LstGatherOpDate = null;
                Visloading = Visibility.Collapsed;
                return;
            }
            // Rows are converted on a background task, and the continuation then assigns the list
            // and rebuilds any visible summary.
            System.Threading.Tasks.Task.Factory.StartNew(() => DealDt(dataTable)).ContinueWith(t =>
            {
                LstFundsDetail = t.Result;
                // Only the summary on screen is rebuilt now; the other one is built when the user
                // next switches to it, since its flag is false.
                if (VisGatherOp == Visibility.Visible)
                {
                    GatherByOp();
                }
                else if (VisGatherOpDate == Visibility.Visible)
                {
                    GatherByOpDate();
                }
                Visloading = Visibility.Collapsed;
            });            
        }
        /// <summary>
        /// 格式化回调dt
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        ObservableCollection<FundsDetailModel> DealDt(DataTable dt)
        {
            ObservableCollection<FundsDetailModel> lstFounds = new ObservableCollection<FundsDetailModel>();
            if (dt != null)
            {
                // The column map is built once, on the first reply, and reused for every later
                // conversion.
                if(dic==null)
                {
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryFundsDetail, "dgvSpotSaleFundsDetail", new List<string>() {"DealDate","DealTime","ProdCode","ProdName","EntrustBs","DealPrice","DealAmount","DealMoney","OccurMoney","CurrentMoney","MarketID","ExtraStr1","ExtraStr2","ExtraStr3","ExtraStr4","ExtraStr5" });
                }
                int index = 0;
                // A failure in any row stops the loop; rows converted before it are kept and
                // returned, and the error is logged.
                try
                {
                    foreach (DataRow tmp in dt.Rows)
                    {
                        // Index numbers rows from 1 in the order of the DataTable.
                        index++;
                        FundsDetailModel foundsModel = new FundsDetailModel();
                        foundsModel.Index = index;
                        string dealDateStr = FormatterHelper.GetColStringValue(dt, tmp, dic["DealDate"]);
                        // The deal date must be exactly yyyyMMdd; any other text makes ParseExact
                        // throw, which ends the loop through the catch below.
                        foundsModel.DealDate = DateTime.ParseExact(dealDateStr, "yyyyMMdd", null);
                        foundsModel.DealTime = FormatterHelper.DealTime(FormatterHelper.GetColStringValue(dt, tmp, dic["DealTime"]));
                        foundsModel.ProdCode = FormatterHelper.GetColStringValue(dt, tmp, dic["ProdCode"]);
                        foundsModel.ProdName = FormatterHelper.GetColStringValue(dt, tmp, dic["ProdName"]);
                        foundsModel.EntrustBs = FormatterHelper.GetColStringValue(dt, tmp, dic["EntrustBs"]);
                        // Price and the three money columns are divided by 100, so a raw 12345
                        // becomes 123.45. DealAmount is used as received.
                        foundsModel.DealPrice = FormatterHelper.GetColDecimalValue(dt, tmp, dic["DealPrice"]) / 100;
                        foundsModel.DealAmount = FormatterHelper.GetColDecimalValue(dt, tmp, dic["DealAmount"]);
                        foundsModel.DealMoney = FormatterHelper.GetColDecimalValue(dt, tmp, dic["DealMoney"]) / 100;
                        foundsModel.OccurMoney = FormatterHelper.GetColDecimalValue(dt, tmp, dic["OccurMoney"]) / 100;
                        foundsModel.CurrentMoney = FormatterHelper.GetColDecimalValue(dt, tmp, dic["CurrentMoney"]) / 100;
                        foundsModel.MarketID = FormatterHelper.GetColStringValue(dt, tmp, dic["MarketID"]);
                        foundsModel.ExtraStr1= FormatterHelper.GetColStringValue(dt, tmp, dic["ExtraStr1"]);
                        foundsModel.ExtraStr2= FormatterHelper.GetColStringValue(dt, tmp, dic["ExtraStr2"]);
                        foundsModel.ExtraStr3= FormatterHelper.GetColStringValue(dt, tmp, dic["ExtraStr3"]);
                        foundsModel.ExtraStr4= FormatterHelper.GetColStringValue(dt, tmp, dic["ExtraStr4"]);
                        foundsModel.ExtraStr5= FormatterHelper.GetColStringValue(dt, tmp, dic["ExtraStr5"]);
                        lstFounds.Add(foundsModel);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so the continuation still receives
                    // a list, possibly empty or partial.
                    HSUCF.WPF.Core.UcfContext.LogError(ex.ToString());
                }
            }
            // Returns an empty collection rather than null when the table is null, so the
            // continuation always gets a list.
            return lstFounds;
        }

        /// <summary>
        /// Cleared by each Callback and set by each grouping; combined with the per-summary flags,
        /// it decides whether a summary must be rebuilt.
        /// </summary>
        bool isLatest;//是否已经查询最近的数据
        
        bool hasOpGather;//是否分组品种
        bool hasOpDateGather;//是否按天分组
        /// <summary>
        /// Backing field for OpenPop.
        /// </summary>
        bool openPop;
        /// <summary>
        /// Maps each model field name to its column key, from the layout for the raw list grid;
        /// filled lazily in DealDt.
        /// </summary>
        Dictionary<string, string> dic;
    }
}
