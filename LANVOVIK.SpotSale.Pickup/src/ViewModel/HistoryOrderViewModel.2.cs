/*
 * Loads historical entrust orders for a date range and an optional direction through T2Func and
 * turns the returned DataTable into HistoryOrderModel rows inside a task. The rows can be shown as
 * a plain list or summed in one of two grouped views. Query and RefreshCurrent fix up the dates
 * and call QueryHistoryOrder, whose Callback parses the table with DealDt and then rebuilds
 * whichever summary is on screen. CmdGather runs GatherDeal, which switches between the plain
 * list, GatherByOp and GatherByOpDate by setting one Visibility property to Visible and the other
 * two to Collapsed. The isLatest, hasOpGather and hasOpDateGather flags let a built summary be
 * reused until the next Callback clears them, and Export2Excel and CanExport both follow the
 * visible view.
 */
using COM.XmlOperate;
using HSUCF.Communication;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using LANVOVIK.SpotSale.ViewModelBase;
using COM.Model;
using LANVOVIK.SpotSale.T2;
using COM.T2;
using HSUCF.WPF.Core;
using LANVOVIK.SpotSale.Pickup.Model;
using System.Threading.Tasks;

namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    /// <summary>
    /// View model for the history order grid; the date range and ProdCode it queries with come from
    /// DatagridWithDateViewModel.
    /// </summary>
    class HistoryOrderViewModel : DatagridWithDateViewModel
    {
        /// <summary>
        /// Backing field for the popup; GatherDeal closes it on every call, before it looks at the
        /// option chosen.
        /// </summary>
        bool openPop = false;
        /// <summary>
        ///  控制弹出框是否显示
        /// </summary>
        public bool OpenPop
        {
            get
            {
                return openPop;
            }
            set
            {
                if (openPop != value)
                {
                    openPop = value;
                    OnPropertyChanged("OpenPop");
                }
            }
        }

        /// <summary>
        /// Starts Collapsed, so the date summary is hidden until GatherByOpDate shows it.
        /// </summary>
        Visibility visGatherOpDate = Visibility.Collapsed;
        /// <summary>
        /// 用于显示汇总状态列表委托
        /// </summary>
        public Visibility VisGatherOpDate
        {
            get
            {
                return visGatherOpDate;
            }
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
        /// Starts Collapsed, so the code and direction summary is hidden until GatherByOp shows it.
        /// </summary>
        Visibility visGatherOp = Visibility.Collapsed;
        /// <summary>
        /// 用于显示按操作汇总的列表委托
        /// </summary>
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
        /// <summary>
        /// 用于显示正常状态下的列表委托
        /// </summary>
        Visibility visNormal;

        /// <summary>
        /// visNormal has no initializer, so it starts at default(Visibility), which is Visible;
        /// with the other two starting Collapsed, the plain list is the first view shown.
        /// </summary>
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
        /// Filled by GatherByOp and set to null by Callback when a query returns no rows.
        /// </summary>
        List<GatherCodeOpModel> lstGatherCodeOp;
        /// <summary>
        /// 按证券代码、操作分类汇总后的委托列表
        /// </summary>
        public List<GatherCodeOpModel> LstGatherCodeOp
        {
            get
            {
                return lstGatherCodeOp;
            }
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
        /// 按操作、日期分类汇总后的委托列表
        /// </summary>
        List<GatherOpDateModel> lstGatherOpDate;

        /// <summary>
        /// The setter only raises a change when a different list reference is assigned, which
        /// GatherByOpDate always does because it builds a new list.
        /// </summary>
        public List<GatherOpDateModel> LstGatherOpDate
        {
            get
            {
                return lstGatherOpDate;
            }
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
        /// 历史委托列表
        /// </summary>
        public ObservableCollection<HistoryOrderModel> LstHistoryOrder { get => GetValue<ObservableCollection<HistoryOrderModel>>(() => LstHistoryOrder); set => SetValue(() => LstHistoryOrder, value); }

        /// <summary>
        /// 委托方向列表
        /// </summary>
        public List<EntrustBsModel> ListEntrustBs { get => GetValue<List<EntrustBsModel>>(() => ListEntrustBs); set => SetValue(() => ListEntrustBs, value); }

        /// <summary>
        /// 委托方向选中项
        /// </summary>
        public EntrustBsModel SelectEntrustBs { get => GetValue<EntrustBsModel>(() => SelectEntrustBs); set => SetValue(() => SelectEntrustBs, value); }

        /// <summary>
        /// Created on first read of CmdGather and then reused; its parameter is the view option
        /// that GatherDeal switches on.
        /// </summary>
        UserCommand cmdGather;
        /// <summary>
        /// 汇总命令
        /// </summary>
        public UserCommand CmdGather
        {
            get
            {
                if (cmdGather == null)
                {
                    cmdGather = new UserCommand(GatherDeal);
                }
                return cmdGather;
            }
        }


        /// <summary>
        /// If the start date is later than the end date, the start is moved to one day before the
        /// end; for example, a start of the 10th and an end of the 5th becomes a start of the 4th.
        /// Only the date parts are compared.
        /// </summary>
        protected override void Query(object obj)
        {
            #region 对时间判断

            if (DateTime.Compare(StartDate.Date, EndDate.Date) > 0)
            {
                StartDate = EndDate.AddDays(-1);
            }

            #endregion
            // An empty id is sent when no direction is selected.
            string entrustBsId = "";
            if (SelectEntrustBs != null)
            {
                entrustBsId = SelectEntrustBs.EntrustBsID;
            }
            // Both dates go to the query as yyyyMMdd text, for example 20240105.
            QueryHistoryOrder(StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"), ProdCode, entrustBsId);
        }
        /// <summary>
        /// Repeats the same steps as Query, so a change to one should be made in the other as well.
        /// </summary>
        public override void RefreshCurrent()
        {
            #region 对时间判断

            if (DateTime.Compare(StartDate.Date, EndDate.Date) > 0)
            {
                StartDate = EndDate.AddDays(-1);
            }

            #endregion
            string entrustBsId = "";
            if (SelectEntrustBs != null)
            {
                entrustBsId = SelectEntrustBs.EntrustBsID;
            }
            QueryHistoryOrder(StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"), ProdCode, entrustBsId);
        }

        /// <summary>
        /// The list and grid layout exported are picked by the visible view; if neither the plain
        /// list nor the code summary is visible, the date summary is exported.
        /// </summary>
        public override bool Export2Excel(string file, out string result)
        {
            if (VisNormal == Visibility.Visible)
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryOrder, "dgvSpotSaleHistoryOrder", LstHistoryOrder, file, out result);
            }
            else if (VisGatherOp == Visibility.Visible)
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryOrder, "dgvSpotSaleGatherOp", lstGatherCodeOp, file, out result);
            }
            else
            {
                return ExcelHelper.GetExprotLst(T2FuncCons.QueryHistoryOrder, "dgvSpotSaleGatherOpDate", lstGatherOpDate, file, out result);
            }
        }

        /// <summary>
        /// Returns true only when the list behind the visible view is non-null and holds at least
        /// one row, checking the views in the same order as Export2Excel.
        /// </summary>
        public override bool CanExport()
        {
            if (VisNormal == Visibility.Visible)
            {
                if (LstHistoryOrder == null)
                {
                    return false;
                }
                if (LstHistoryOrder.Count <= 0)
                {
                    return false;
                }

                return true;
            }
            else if (visGatherOp == Visibility.Visible)
            {
                if (lstGatherCodeOp == null)
                {
                    return false;
                }
                if (lstGatherCodeOp.Count <= 0)
                {
                    return false;
                }
                return true;
            }
            else
            {
                if (LstGatherOpDate == null)
                {
                    return false;
                }
                if (LstGatherOpDate.Count <= 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 根据证券代码、操作分类汇总数据
        /// </summary>
        void GatherByOp()
        {
            // Switches the views only if this summary is not already shown; the two other views
            // are collapsed first.
            if (visGatherOp == Visibility.Collapsed)
            {
                VisNormal = Visibility.Collapsed;
                VisGatherOpDate = Visibility.Collapsed;
                VisGatherOp = Visibility.Visible;
            }
            // Reuses the existing summary when no new data has arrived since it was built.
            // Callback clears both flags, so the first call after new data always rebuilds it.
            if (isLatest && hasOpGather)
            {
                return;
            }
            isLatest = true;
            hasOpGather = true;
            // Groups orders by code, name and direction and sums their amounts. For example, two
            // buy orders for the same code with entrust amounts 100 and 200 and deal amounts 50
            // and 0 give one row of 300 and 50.
            var dt = from tmp in LstHistoryOrder
                     group tmp by new
                     {
                         tmp.ProdCode,
                         tmp.ProdName,
                         tmp.EntrustBs
                     }
                 into g
                     select new
                     {
                         ProdCode = g.Key.ProdCode,
                         ProdName = g.Key.ProdName,
                         EntrustBs = g.Key.EntrustBs,
                         SumEntrustAmount = g.Sum(a => a.EntrustAmount),
                         SumDealAmount = g.Sum(a => a.DealAmount)
                     };
            List<GatherCodeOpModel> gatherCodeOpLst = new List<GatherCodeOpModel>();
            foreach (var tmp in dt)
            {
                GatherCodeOpModel gatherCodeOp = new GatherCodeOpModel();
                gatherCodeOp.StockCode = tmp.ProdCode;
                gatherCodeOp.StockName = tmp.ProdName;
                gatherCodeOp.EntrustBs = tmp.EntrustBs;
                gatherCodeOp.EntrustAmount = tmp.SumEntrustAmount;
                gatherCodeOp.DealAmount = tmp.SumDealAmount;
                gatherCodeOpLst.Add(gatherCodeOp);
            }
            // Assigning a new list raises the change for the grid; the summary rows are copied
            // into GatherCodeOpModel, whose Stock fields take the Prod values.
            LstGatherCodeOp = gatherCodeOpLst;
        }

        /// <summary>
        /// 根据操作、日期分类汇总数据
        /// </summary>
        void GatherByOpDate()
        {
            // Shows the date summary and hides the other two views, but only when it is not
            // already visible.
            if (visGatherOpDate == Visibility.Collapsed)
            {
                VisGatherOp = Visibility.Collapsed;
                VisNormal = Visibility.Collapsed;
                VisGatherOpDate = Visibility.Visible;
            }
            // Has the same reuse rule as GatherByOp, but uses its own flag, so a code summary
            // built earlier does not stop this one from being built.
            if (isLatest && hasOpDateGather)
            {
                return;
            }
            hasOpDateGather = true;
            isLatest = true;
            // Adds EntrustDate to the grouping key, so the same code and direction on two
            // different days give two rows.
            var dt = from tmp in LstHistoryOrder
                     group tmp by new
                     {
                         tmp.ProdCode,
                         tmp.ProdName,
                         tmp.EntrustBs,
                         tmp.EntrustDate
                     }
                 into g
                     select new
                     {
                         ProdCode = g.Key.ProdCode,
                         ProdName = g.Key.ProdName,
                         EntrustBs = g.Key.EntrustBs,
                         EntrustDate = g.Key.EntrustDate,
                         SumEntrustAmount = g.Sum(a => a.EntrustAmount),
                         SumDealAmount = g.Sum(a => a.DealAmount)
                     };
            var gatherOpDateLst = new List<GatherOpDateModel>();
            foreach (var tmp in dt)
            {
                var gatherCodeOp = new GatherOpDateModel();
                gatherCodeOp.StockCode = tmp.ProdCode;
                gatherCodeOp.StockName = tmp.ProdName;
                gatherCodeOp.EntrustBs = tmp.EntrustBs;
                gatherCodeOp.EntrustAmount = tmp.SumEntrustAmount;
                gatherCodeOp.DealAmount = tmp.SumDealAmount;
                // The output's DealDate holds the entrust date taken from the group key.
                gatherCodeOp.DealDate = tmp.EntrustDate;
                gatherOpDateLst.Add(gatherCodeOp);
            }
            LstGatherOpDate = gatherOpDateLst;
        }

        /// <summary>
        /// 汇总处理
        /// </summary>
        /// <param name="obj"></param>
        void GatherDeal(object obj)
        {
            OpenPop = false;
            // With no data there is nothing to group, so the view falls back to the plain list
            // whatever option was chosen.
            if (LstHistoryOrder == null)
            {
                if (visNormal == Visibility.Collapsed)
                {
                    VisNormal = Visibility.Visible;
                    VisGatherOpDate = Visibility.Collapsed;
                    VisGatherOp = Visibility.Collapsed;
                }
                return;
            }
            // "0" shows the plain list, "2" the summary by code and direction, and "3" the summary
            // that also splits by date; any other value changes nothing apart from closing the
            // popup.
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




        /// <summary>
        /// 查询历史委托
        /// </summary>
        void QueryHistoryOrder(string start, string end, string prodCode, string entrustBs)
        {
            // The loading indicator stays on until Callback hides it, or until the check below
            // hides it when the call returns false.
            Visloading = Visibility.Visible;
            // Stores the requested range in lastQueryEndDate and lastQueryStartDate.
            lastQueryEndDate = end;
            lastQueryStartDate = start;
            // When T2Func.QueryHistoryOrder returns false, the cached table and the list are
            // cleared here and the loading indicator is hidden.
            if (!T2Func.QueryHistoryOrder(start, end, prodCode, entrustBs, Callback, 19))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHistoryOrder, null);
                LstHistoryOrder = null;
                Visloading = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 历史委托查询回调函数
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // The received table, even when it is null, is handed to T2Helper before any check is
            // made.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHistoryOrder, dataTable);
            // Clearing all three flags makes the next GatherByOp or GatherByOpDate rebuild from
            // the new rows instead of showing an old summary.
            isLatest = false;
            hasOpGather = false;
            hasOpDateGather = false;
            // An empty or missing result clears the plain list and both summaries, so no view
            // keeps rows from an earlier query.
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                LstHistoryOrder = null;
                LstGatherCodeOp = null;
                LstGatherOpDate = null;
                Visloading = Visibility.Collapsed;
                return;
            }
            // The rows are parsed inside a task, and the continuation uses the parsed list.
            Task.Factory.StartNew(
                () =>
                {
                    return DealDt(dataTable);
                }
                )
                .ContinueWith(
                 t =>
                 {
                     LstHistoryOrder = t.Result;
                     // Only the summary that is currently visible is rebuilt from the new list;
                     // the hidden one waits until GatherDeal asks for it, which works because its
                     // flag is now cleared.
                     if (VisGatherOp == Visibility.Visible)
                     {
                         GatherByOp();
                     }
                     else if (VisGatherOpDate == Visibility.Visible)
                     {
                         GatherByOpDate();
                     }
                     Visloading = Visibility.Collapsed;
                 }
                 );
        }


        /// <summary>
        /// Converts each row of the table into a HistoryOrderModel with a 1-based Index. Column
        /// names are looked up through dic, so the table's own column names do not need to match
        /// the model's.
        /// </summary>
        ObservableCollection<HistoryOrderModel> DealDt(DataTable dt)
        {
            ObservableCollection<HistoryOrderModel> lstHistoryOrder = new ObservableCollection<HistoryOrderModel>();
            if (dt != null)
            {
                // The map from model field names to table columns is built on the first parse and
                // kept for every later query.
                if (dic == null)
                {
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryHistoryOrder, "dgvSpotSaleHistoryOrder",
                        new List<string>()
                        {
                            "EntrustDate",
                            "EntrustTime",
                            "ProdCode",
                            "ProdName",
                            "EntrustPrice",
                            "EntrustBs",
                            "EntrustStatus",
                            "EntrustNo",
                            "EntrustAmount",
                            "DealAmount",
                            "MarketID",
                            "TradeAccount",
                            "ContractNo",
                            "ExtraStr1",
                            "ExtraStr2",
                            "ExtraStr3",
                            "ExtraStr4",
                            "ExtraStr5"
                        });//分拣字段对应关系
                }
                int index = 0;
                // Any exception ends the loop and is logged; the rows added before it are kept and
                // returned.
                try
                {
                    foreach (DataRow tmp in dt.Rows)
                    {
                        index++;
                        HistoryOrderModel model = new HistoryOrderModel();
                        model.Index = index;
                        string strEntrustDate = dt.GetColStringValue(tmp, dic["EntrustDate"]);//委托日期
                        // The entrust date must be exactly eight digits in yyyyMMdd form, or
                        // ParseExact throws and the catch below ends the parse.
                        model.EntrustDate = DateTime.ParseExact(strEntrustDate, "yyyyMMdd", null);
                        model.EntrustTime = dt.GetColStringValue(tmp, dic["EntrustTime"]).DealTime();//委托时间
                        model.ProdCode = dt.GetColStringValue(tmp, dic["ProdCode"]);//股票代码
                        model.ProdName = dt.GetColStringValue(tmp, dic["ProdName"]);//股票名称

                        // Prices are divided by 100, so a value of 1234 becomes 12.34; an empty
                        // cell gives a price of 0.
                        if (dt.GetColStringValue(tmp, dic["EntrustPrice"]) != "")
                        {
                            model.EntrustPrice = dt.GetColDecimalValue(tmp, dic["EntrustPrice"]) / 100m; //委托价格
                        }
                        else
                        {
                            model.EntrustPrice = 0m;
                        }
                        model.EntrustBs = dt.GetColStringValue(tmp, dic["EntrustBs"]);
                        model.EntrustStatus = dt.GetColStringValue(tmp, dic["EntrustStatus"]);//委托状态
                        model.EntrustNo = dt.GetColIntValue(tmp, dic["EntrustNo"], 0, false);//委托号
                        model.EntrustAmount = dt.GetColDecimalValue(tmp, dic["EntrustAmount"]);//委托数量
                        model.DealAmount = dt.GetColDecimalValue(tmp, dic["DealAmount"]);//成交数量
                        model.TradeAccount = dt.GetColStringValue(tmp, dic["TradeAccount"]);
                        model.ContractNo = dt.GetColStringValue(tmp, dic["ContractNo"]);
                        model.MarketID = dt.GetColStringValue(tmp, dic["MarketID"]);
                        model.ExtraStr1 = dt.GetColStringValue(tmp, dic["ExtraStr1"]);
                        model.ExtraStr2 = dt.GetColStringValue(tmp, dic["ExtraStr2"]);
                        model.ExtraStr3 = dt.GetColStringValue(tmp, dic["ExtraStr3"]);
                        model.ExtraStr4 = dt.GetColStringValue(tmp, dic["ExtraStr4"]);
                        model.ExtraStr5 = dt.GetColStringValue(tmp, dic["ExtraStr5"]);
                        lstHistoryOrder.Add(model);
                    }
                }
                catch (Exception ex)
                {
                    UcfContext.LogError(ex.ToString(), null);
                }
            }
            return lstHistoryOrder;
        }

        /// <summary>
        /// Set by either summary when it is built and cleared by Callback, so it means no new data
        /// has arrived since the last summary was built.
        /// </summary>
        bool isLatest = false;
        /// <summary>
        /// 表示列表中是否存储了操作分类汇总数据
        /// </summary>
        bool hasOpGather = false;
        /// <summary>
        /// 表示列表中是否存储了按操作日期分类汇总数据
        /// </summary>
        bool hasOpDateGather = false;

        /// <summary>
        /// Filled once by DealDt and reused for all later queries.
        /// </summary>
        Dictionary<string, string> dic = null;
    }
}
