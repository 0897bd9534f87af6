/*
 * Fetches historical deal records for a date range, product code and buy/sell direction through an
 * asynchronous T2 call, turns the returned DataTable into HistoryDealModel rows, and shows them in
 * one of three views: the plain list, totals per product and direction, or totals per product,
 * direction and deal date. Query and RefreshCurrent both go through QueryHistoryDeal, and its
 * Callback parses the rows on a background task, then sets LstHistoryDeal and regroups whichever
 * grouped view is showing. The three Visibility fields act as the view switch: GatherDeal changes
 * them, and Export2Excel and CanExport test them in the order normal, by direction, otherwise by
 * date. The isLatest, hasOpGather and hasOpDateGather flags let a grouping method skip regrouping
 * until Callback clears them on new data.
 */
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.T2;
using COM.Model;
using COM.XmlOperate;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using LANVOVIK.SpotSale.ViewModelBase;
using COM.T2;

namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    /// <summary>
    /// 交收历史成交查询业务层
    /// </summary>
    class HistoryDealViewModel : DatagridWithDateViewModel
    {
        #region 构造函数
        public HistoryDealViewModel()
        {
        }
        #endregion

        #region 字段
        /// <summary>
        /// 汇总数据是否为最新
        /// </summary>
        private bool isLatest;
        /// <summary>
        /// 是否已按持仓汇总
        /// </summary>
        private bool hasOpGather;
        /// <summary>
        /// 是否已按持仓/日期汇总
        /// </summary>
        private bool hasOpDateGather;
        /// <summary>
        /// 输出参数对照
        /// </summary>
        private Dictionary<string, string> dic;
        /// <summary>
        /// 现货产品代码
        /// </summary>
        private string prodCode = "";
        #endregion

        #region 信息显示

        /// <summary>
        /// 是否打开汇总弹框
        /// </summary>
        private bool openPop = false;
        /// <summary>
        /// GatherDeal sets this to false first, so choosing any grouping option closes the popup.
        /// </summary>
        public bool OpenPop
        {
            get { return openPop; }
            set
            {
                // Raising the change only when the value differs keeps bound views from refreshing
                // on repeated assignments of the same value.
                if (openPop != value)
                {
                    openPop = value;
                    OnPropertyChanged("OpenPop");
                }
            }
        }
        /// <summary>
        /// 按照品种/买卖方向/日期汇总界面是否显示
        /// </summary>
        private Visibility visGatherOpDate = Visibility.Collapsed;
        public Visibility VisGatherOpDate
        {
            get { return visGatherOpDate; }
            set
            {
                if (visGatherOpDate != value)
                {
                    visGatherOpDate = value;
                    OnPropertyChanged("VisGatherOpDate");
                }
            }
        }
        /// <summary>
        /// 按照品种/买卖方向汇总界面是否显示
        /// </summary>
        private Visibility visGatherOp = Visibility.Collapsed;
        public Visibility VisGatherOp
        {
            get { return visGatherOp; }
            set
            {
                if (visGatherOp != value)
                {
                    visGatherOp = value;
                    OnPropertyChanged("VisGatherOp");
                }
            }
        }
        /// <summary>
        /// 常规界面是否显示
        /// </summary>
        private Visibility visNormal = Visibility.Visible;
        public Visibility VisNormal
        {
            get { return visNormal; }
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
        /// 已按持仓汇总数据
        /// </summary>
        private List<GatherCodeOpModel> lstGatherCodeOp;
        /// <summary>
        /// The setter compares list references, so only assigning a different list notifies the
        /// view; GatherByOp builds a new list every time it regroups instead of editing this one in
        /// place.
        /// </summary>
        public List<GatherCodeOpModel> LstGatherCodeOp
        {
            get { return lstGatherCodeOp; }
            set
            {
                if (lstGatherCodeOp != value)
                {
                    lstGatherCodeOp = value;
                    OnPropertyChanged("LstGatherCodeOp");
                }
            }
        }
        /// <summary>
        /// 已按持仓/发生日期汇总数据
        /// </summary>
        private List<GatherOpDateModel> lstGatherOpDate;
        /// <summary>
        /// Like LstGatherCodeOp, this notifies only when a new list reference is assigned, which
        /// GatherByOpDate does on each regrouping.
        /// </summary>
        public List<GatherOpDateModel> LstGatherOpDate
        {
            get { return lstGatherOpDate; }
            set
            {
                if (lstGatherOpDate != value)
                {
                    lstGatherOpDate = value;
                    OnPropertyChanged("LstGatherOpDate");
                }
            }
        }
        /// <summary>
        /// 历史成交数据
        /// </summary>
        public ObservableCollection<HistoryDealModel> LstHistoryDeal
        {
            get { return GetValue(() => LstHistoryDeal); }
            set { SetValue(() => LstHistoryDeal, value); }
        }
        /// <summary>
        /// 显示买卖类型
        /// </summary>
        public List<EntrustBsModel> ListEntrustBs
        {
            get { return GetValue(() => ListEntrustBs); }
            set { SetValue(() => ListEntrustBs, value); }
        }
        /// <summary>
        /// 买卖类型选择
        /// </summary>
        public EntrustBsModel SelectEntrustBs
        {
            get { return GetValue(() => SelectEntrustBs); }
            set { SetValue(() => SelectEntrustBs, value); }
        }

        #endregion

        #region 查询历史成交
        protected override void Query(object obj)
        {
            // A start date later than the end date is moved to the day before the end date. For
            // example, start 10 March and end 5 March becomes start 4 March, end 5 March.
            if (DateTime.Compare(this.StartDate.Date, this.EndDate.Date) > 0)
            {
                this.StartDate = this.EndDate.AddDays(-1);
            }
            // With no direction selected, an empty string is passed so the query is sent without a
            // direction value.
            string entrustBs = "";
            if (SelectEntrustBs != null)
            {
                entrustBs = SelectEntrustBs.EntrustBsID;
            }
            // Both dates are sent as yyyyMMdd text, and the same strings are kept by
            // QueryHistoryDeal as the last queried range.
            QueryHistoryDeal(this.StartDate.ToString("yyyyMMdd"), this.EndDate.ToString("yyyyMMdd"), this.ProdCode, entrustBs);
        }
        /// <summary>
        /// 刷新当前
        /// </summary>
        public override void RefreshCurrent()
        {
            // Repeats the Query steps: the same date correction, the same default direction and
            // the same call. Changes made to one method should be made to both.
            if (DateTime.Compare(this.StartDate.Date, this.EndDate.Date) > 0)
            {
                this.StartDate = this.EndDate.AddDays(-1);
            }
            string entrustBs = "";
            if (SelectEntrustBs != null)
            {
                entrustBs = SelectEntrustBs.EntrustBsID;
            }
            QueryHistoryDeal(this.StartDate.ToString("yyyyMMdd"), this.EndDate.ToString("yyyyMMdd"), this.ProdCode, entrustBs);
            
        }
        #endregion

        #region 导出
        /// <summary>
        /// 导出到Excel
        /// </summary>
        /// <param name="file">文件全路径</param>
        /// <param name="result">错误信息</param>
        /// <returns>导出是否成功</returns>
        public override bool Export2Excel(string file, out string result)
        {
            // The export follows the view on screen. Each branch passes the list behind that view
            // together with a grid name that matches it.
            if (visNormal == Visibility.Visible)
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryDeal, "dgvSpotSaleHistoryDeal", LstHistoryDeal, file, out result);
            }
            else if (visGatherOp == Visibility.Visible)
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryDeal, "dgvSpotSaleGatherOp", lstGatherCodeOp, file, out result);
            }
            else
            {
                // Reached when neither the normal view nor the by-direction view is visible, which
                // leaves the by-date view.
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryDeal, "dgvSpotSaleGatherOpDate", lstGatherOpDate, file, out result);
            }
        }
        /// <summary>
        /// 导出是否可用
        /// </summary>
        /// <returns></returns>
        public override bool CanExport()
        {
            // Export is disabled when the list behind the visible view is null or empty. It checks
            // the views in the same order as Export2Excel.
            if (visNormal == Visibility.Visible)
            {
                if (LstHistoryDeal == null || LstHistoryDeal.Count <= 0)
                {
                    return false;
                }
            }
            else if (visGatherOp == Visibility.Visible)
            {
                if (lstGatherCodeOp == null || lstGatherCodeOp.Count <= 0)
                {
                    return false;
                }
            }
            else
            {
                if (lstGatherOpDate == null || lstGatherOpDate.Count <= 0)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 按持仓分类
        
        /// <summary>
        /// 按持仓分类
        /// </summary>
        private void GatherByOp()
        {
            // Switches to the by-direction view only if it is not already shown, so calling this
            // again while it is showing leaves visibility alone.
            if (visGatherOp == Visibility.Collapsed)
            {
                VisNormal = Visibility.Collapsed;
                VisGatherOpDate = Visibility.Collapsed;
                VisGatherOp = Visibility.Visible;
            }
            // Once grouping has run on the current data, later calls only switch the view.
            // Callback resets both flags when new data arrives.
            if (isLatest && hasOpGather)
            {
                return;
            }
            // The flags are set before grouping. LstHistoryDeal must not be null here: GatherDeal
            // checks it, and Callback calls this only after assigning the parsed rows.
            isLatest = true;
            hasOpGather = true;
            // Groups rows by product code, name and direction, and sums quantity, money and fee.
            // Example: two buy rows of one product with amounts 10 and 30 and money 1000 and 3300
            // give one row with amount 40, balance 4300 and average 107.5.
            var dt = from tmp in LstHistoryDeal
                     group tmp by new { tmp.ProdCode, tmp.ProdName, tmp.EntrustBs } into g
                     select new { g.Key.ProdCode, g.Key.ProdName, g.Key.EntrustBs, SumAmount = g.Sum(a => a.DealAmount), SumBalance = g.Sum(a => a.DealMoney), SumFarex = g.Sum(a => a.Farex) };

            List<GatherCodeOpModel> lstGather = new List<GatherCodeOpModel>();
            foreach (var item in dt)
            {
                GatherCodeOpModel gather = new GatherCodeOpModel();
                gather.StockCode = item.ProdCode;
                gather.StockName = item.ProdName;
                gather.EntrustBs = item.EntrustBs;
                gather.DealAmount = item.SumAmount;
                gather.DealBalance = item.SumBalance;
                // A group whose amounts sum to zero gets an average of 0 instead of a division by
                // zero.
                gather.AvgBalance = item.SumAmount == 0 ? 0 : item.SumBalance / item.SumAmount;
                gather.Farex = item.SumFarex;
                lstGather.Add(gather);
            }
            // Assigning the new list raises LstGatherCodeOp so the grouped grid reloads.
            LstGatherCodeOp = lstGather;
        }
        #endregion

        #region 按照持仓/发生日期汇总
        /// <summary>
        /// 按照品种/持仓/日期汇总
        /// </summary>
        private void GatherByOpDate()
        {
            // Switches to the by-date view only if it is not already shown.
            if (visGatherOpDate == Visibility.Collapsed)
            {
                VisGatherOp = Visibility.Collapsed;
                VisNormal = Visibility.Collapsed;
                VisGatherOpDate = Visibility.Visible;
            }
            // Skips regrouping when this grouping already ran on the current data. isLatest is
            // shared with GatherByOp, but each grouping has its own has-flag.
            if (isLatest && hasOpDateGather)
            {
                return;
            }
            hasOpDateGather = true;
            isLatest = true;
            // Adds DealDate to the grouping key. The same product and direction traded on two days
            // therefore gives two rows, one per day, each with its own sums and average.
            var dt = from tmp in LstHistoryDeal
                     group tmp by new { tmp.ProdCode, tmp.ProdName, tmp.EntrustBs, tmp.DealDate } into g
                     select new { g.Key.ProdCode, g.Key.ProdName, g.Key.EntrustBs, g.Key.DealDate, SumAmount = g.Sum(a => a.DealAmount), SumBalance = g.Sum(a => a.DealMoney), SumFarex = g.Sum(a => a.Farex) };

            List<GatherOpDateModel> lstGather = new List<GatherOpDateModel>();
            foreach (var item in dt)
            {
                GatherOpDateModel gather = new GatherOpDateModel();
                gather.StockCode = item.ProdCode;
                gather.StockName = item.ProdName;
                gather.EntrustBs = item.EntrustBs;
                gather.DealDate = item.DealDate;
                gather.DealAmount = item.SumAmount;
                gather.DealBalance = item.SumBalance;
                // Uses the same zero-amount rule as GatherByOp: the average is 0 when the summed
                // amount is 0.
                gather.AvgBalance = item.SumAmount == 0 ? 0 : item.SumBalance / item.SumAmount;
                gather.Farex = item.SumFarex;
                lstGather.Add(gather);
            }
            LstGatherOpDate = lstGather;
        }
        #endregion

        #region 汇总查询命令
        UserCommand cmdGather;
        public UserCommand CmdGather
        {
            get
            {
                // The command is created on first access and then reused, so every binding shares
                // one instance that runs GatherDeal.
                if (cmdGather == null)
                {
                    cmdGather = new UserCommand(GatherDeal);
                }
                return cmdGather;
            }
        }
        /// <summary>
        /// 汇总
        /// </summary>
        /// <param name="obj">0-常规 2-按照持仓 3-按照持仓/日期</param>
        private void GatherDeal(object obj)
        {
            // When no data is loaded, every option returns to the normal view and no grouping is
            // attempted.
            OpenPop = false;
            if (LstHistoryDeal==null)
            {
                if (visNormal == Visibility.Collapsed)
                {
                    VisNormal = Visibility.Visible;
                    VisGatherOp = VisGatherOpDate = Visibility.Collapsed;
                }
                return;
            }
            // The command parameter is compared as text. "0" shows the normal list, "2" groups by
            // direction and "3" groups by direction and date. Any other value only closes the
            // popup.
            string param = obj.ToString();
            switch (param)
            {
                case "0":
                    // The normal view needs no computation, so this only swaps visibility when
                    // another view is showing.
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
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 查询历史成交
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">截止日期</param>
        /// <param name="prodCode">现货产品代码</param>
        /// <param name="entrustBs">买卖方向</param>
        private void QueryHistoryDeal(string start, string end, string prodCode, string entrustBs)
        {
            // Shows the loading indicator. It is hidden here on a failed send, and otherwise later
            // by Callback or its continuation.
            this.Visloading = Visibility.Visible;
            // Records the requested range in fields that are not declared in this class.
            lastQueryEndDate = end;
            lastQueryStartDate = start;
            
            // When T2Func.QueryHistoryDeal returns false, the cached table for this function is
            // cleared, the list is emptied and loading is hidden, because no Callback is expected.
            if (!T2Func.QueryHistoryDeal(start, end, prodCode, entrustBs, Callback, 19))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHistoryDeal, null);
                LstHistoryDeal = null;
                this.Visloading = Visibility.Hidden;
            }          
        }
        /// <summary>
        /// 接收传过来的数据
        /// </summary>
        private void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Stores the raw result table under the query function id before anything else,
            // including when it is null or empty.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHistoryDeal, dataTable);
            // Any arrival of a new result clears these flags, so the next gather request regroups
            // instead of returning early.
            isLatest = false;
            hasOpGather = false;
            hasOpDateGather = false;
            // A non-empty table is converted to models on a background task. The continuation then
            // assigns LstHistoryDeal, regroups the visible grouped view and hides the loading
            // indicator.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                Task<ObservableCollection<HistoryDealModel>>.Factory.StartNew(() => DealDt(dataTable)).ContinueWith(new Action<Task<ObservableCollection<HistoryDealModel>>>
                         (t =>
                         {
                             LstHistoryDeal = t.Result;
                             // Because the flags were just cleared, this grouping call recomputes
                             // the totals from the new rows instead of returning early.
                             if (VisGatherOp == Visibility.Visible)
                             {
                                 GatherByOp();
                             }
                             else if (VisGatherOpDate == Visibility.Visible)
                             {
                                 GatherByOpDate();
                             }
                             this.Visloading = Visibility.Hidden;
                         }));
            }
            else
            {
                // A null or empty result clears the plain list and both grouped lists, so no view
                // keeps stale rows.
                LstHistoryDeal = null;
                LstGatherCodeOp = null;
                LstGatherOpDate = null;
                this.Visloading = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 数据处理
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<HistoryDealModel> DealDt(DataTable dt)
        {
            // Always returns a collection, never null. It is empty when the table is null, and it
            // holds the rows parsed so far if parsing stops on an error.
            ObservableCollection<HistoryDealModel> datatable = new ObservableCollection<HistoryDealModel>();
            if (dt != null)
            {
                // The name-to-column map is built on the first call and then reused for every
                // later result. It maps each listed logical name to a column for this query
                // function and grid.
                if (dic == null)
                {
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryHistoryDeal, "dgvSpotSaleHistoryDeal", new List<string> { 
                        "ProdCode", "ProdName", "oppUserName","oppUserId","DealPrice", "DealAmount", "EntrustBs", "DealMoney",
                        "TradeAccount", "ContractNo", "Farex", "DealDate", "DealTime", "EntrustNo", "DealNo", "MarketID", "ExtraStr1", "ExtraStr2", "ExtraStr3", "ExtraStr4", "ExtraStr5" });
                }

                // Rows are numbered from 1 in table order and stored in Index.
                int index = 0;
                // Any exception ends the loop. The error is logged, and the rows added before the
                // failing one are still returned.
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        index++;
                        HistoryDealModel row = new HistoryDealModel();
                        row.Index = index;
                        row.ProdCode = FormatterHelper.GetColStringValue(dt, dr, dic["ProdCode"]);
                        row.ProdName = FormatterHelper.GetColStringValue(dt, dr, dic["ProdName"]);
                        row.oppUserName = FormatterHelper.GetColStringValue(dt, dr, dic["oppUserName"]);
                        row.TradeAccount = FormatterHelper.GetColStringValue(dt, dr, dic["TradeAccount"]);
                        row.ContractNo = FormatterHelper.GetColStringValue(dt, dr, dic["ContractNo"]);
                        row.oppUserId = FormatterHelper.GetColStringValue(dt, dr, dic["oppUserId"]);
                        // The price, deal money and fee columns are divided by 100, so a raw 12345
                        // becomes 123.45. DealAmount is taken as is.
                        row.DealPrice = FormatterHelper.GetColDecimalValue(dt, dr, dic["DealPrice"]) / 100;
                        row.DealAmount = FormatterHelper.GetColDecimalValue(dt, dr, dic["DealAmount"]);
                        row.EntrustBs = FormatterHelper.GetColStringValue(dt, dr, dic["EntrustBs"]);
                        row.DealMoney = FormatterHelper.GetColDecimalValue(dt, dr, dic["DealMoney"]) / 100;
                        // The buyer and seller ids are read by fixed column name, not through the
                        // map, so the table must contain these two columns.
                        row.BuyerId = dr["buyer_id"].ToString();
                        row.SellId = dr["seller_id"].ToString();
                        row.Farex = FormatterHelper.GetColDecimalValue(dt, dr, dic["Farex"]) / 100;
                        string dateStr = FormatterHelper.GetColStringValue(dt, dr, dic["DealDate"]);
                        // The deal date must be exactly in yyyyMMdd form. Any other text throws
                        // here, and the catch then stops parsing at this row.
                        row.DealDate = DateTime.ParseExact(dateStr, "yyyyMMdd", null);
                        row.DealTime = FormatterHelper.DealTime(FormatterHelper.GetColStringValue(dt, dr, dic["DealTime"]));
                        row.EntrustNo = FormatterHelper.GetColIntValue(dt, dr, dic["EntrustNo"], 0, false);
                        row.DealNo = FormatterHelper.GetColIntValue(dt, dr, dic["DealNo"], 0, false);
                        row.MarketID = FormatterHelper.GetColStringValue(dt, dr, dic["MarketID"]);
                        row.ExtraStr1 = FormatterHelper.GetColStringValue(dt, dr, dic["ExtraStr1"]);
                        row.ExtraStr2 = FormatterHelper.GetColStringValue(dt, dr, dic["ExtraStr2"]);
                        row.ExtraStr3 = FormatterHelper.GetColStringValue(dt, dr, dic["ExtraStr3"]);
                        row.ExtraStr4 = FormatterHelper.GetColStringValue(dt, dr, dic["ExtraStr4"]);
                        row.ExtraStr5 = FormatterHelper.GetColStringValue(dt, dr, dic["ExtraStr5"]);
                        datatable.Add(row);
                    }
                }
                catch (Exception ex)
                {
                    UcfContext.LogError(ex.ToString());
                }
            }            
            return datatable;
        }
        #endregion

    }
}
