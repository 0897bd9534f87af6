/*
 * Backs a WPF screen that lists one day's historical orders. QueryData turns the selected date
 * into day-start and day-end strings, QueryHistoryOrder picks a stored command and builds SQL
 * condition strings from QueryParams, and the paged query's asynchronous callback fills the grid.
 * DealDt converts every returned DataRow into a HistoryOrderModel and reworks its price fields
 * according to the bid start time. Each load sets both the bound collection LstHistoryOrder and
 * the private list _LstCache from the same rows, and the gathering code reads _LstCache. GetMore
 * edits the criteria in a dialog and then refreshes, RefreshCurrent loads through a column-picking
 * dialog instead, and the export members switch the view back to the normal order layout first.
 */
using LANVOVIK.SpotSale.ViewModelBase;
using COM.Interface;
using COM.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using COM.XmlOperate;
using LANVOVIK.Trade.Query.Definition;
using DB;
using System.Data;
using LANVOVIK.Trade.Query.Model;
using HSUCF.Communication;
using HSUCF.Communication.ServiceProxy;
using COM;
using COM.Table;
using LANVOVIK.SpotSale.Common.Definition;
using LANVOVIK.Trade.Query.Views;
using COM.Win32;
using HSUCF.WPF.Core;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.Pickup.Definition;
using HSUCF.WPF.Controls;
using System.Windows.Controls;
using Microsoft.Win32;

namespace LANVOVIK.Trade.Query.ViewModel
{
    /// <summary>
    ///  历史委托单
    /// </summary>
    public class HistoryOrderViewModel : DatagridWithDateViewModel, IExport2FileWithName
    {
        #region  绑定类

        /// <summary>
        ///  导出pdf集合
        /// </summary>
        public List<EntrustBsModel> ListEntrustBs { get; set; } = new List<EntrustBsModel>();
        public EntrustBsModel SelectEntrustBs { get; set; }
        #endregion

        //  相关绑定字段
        #region Define
        /// <summary>
        ///  收取按钮权限
        /// </summary>
        public UserCommand CmdGather { get; } = new UserCommand("O050902", UserCommand.FuncType.Normal);

        /// <summary>
        /// The expression-bodied getter builds a new RelayCommand on every read, so each binding
        /// that reads it gets its own instance pointing at ExportPDF.
        /// </summary>
        public RelayCommand<object> CmdExportPDF => new RelayCommand<object>(ExportPDF);

        public UserCommand SearchCmd { get; } = new UserCommand("O0509", UserCommand.FuncType.Query);

        protected virtual void SearchClear(object obj)
        {
            ResetQueryCondition();
        }
        /// <summary>
        /// The getter always returns true and the empty setter discards any assigned value, so a
        /// two-way binding cannot turn the flag off.
        /// </summary>
        public Boolean OpenPop { get { return true; } set { } }

        /// <summary>
        /// 按商品界面可见性 
        /// </summary>
        public Visibility VisGatherOpDate { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 按会员界面可见性 
        /// </summary>
        public Visibility VisGatherOp { get; set; } = Visibility.Collapsed;
        /// <summary>
        /// 委托单界面可见性 
        /// </summary>
        public Visibility VisNormal { get; set; } = Visibility.Visible;


        //  绑定的数据集
        // ----------------------------------------------------

        private ObservableCollection<HistoryOrderModel> _LstHistoryOrder = new ObservableCollection<HistoryOrderModel>();

        /// <summary>
        /// Holds the same row objects as LstHistoryOrder after each load, as a separate List.
        /// Adding or removing grid rows therefore leaves it unchanged, while edits to a shared row
        /// object show in both. GatherDeal and its grouping helpers read only this list.
        /// </summary>
        private List<HistoryOrderModel> _LstCache = new List<HistoryOrderModel>();

        /// <summary>
        ///  表格绑定的历史记录单表
        /// </summary>
        public ObservableCollection<HistoryOrderModel> LstHistoryOrder
        {
            get
            {
                return _LstHistoryOrder;
            }
            set
            {
                _LstHistoryOrder = value;
            }
        }

        private List<GatherCodeOpModel> _LstGatherCodeOp = new List<GatherCodeOpModel>();
        public List<GatherCodeOpModel> LstGatherCodeOp { get => _LstGatherCodeOp; set => _LstGatherCodeOp = value; }
        public List<GatherOpDateModel> LstGatherOpDate { get => _LstGatherOpDate; set => _LstGatherOpDate = value; }
        private List<GatherOpDateModel> _LstGatherOpDate = new List<GatherOpDateModel>();




        #endregion

        #region ExportPDF

        /// <summary>
        /// 进行收取处理函数
        /// </summary>
        /// <param name="file"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool Export2Excel(String file, out String result)
        {
            // Sets only the three visibility flags back to the normal order layout and reports
            // success with an empty message, so callers see true whatever path is passed.
            VisGatherOp = Visibility.Collapsed;
            VisGatherOpDate = Visibility.Collapsed;
            VisNormal = Visibility.Visible;
            result = "";
            return true;
        }

        /// <summary>
        /// 获取导出的时候显示的信息
        /// </summary>
        /// <returns></returns>
        public String GetUseFor()
        {
            // The label is the query date in yyyy-MM-dd form inside 【】 brackets, followed by the
            // fixed suffix, so it changes whenever QueryParams.CurrentDate changes.
            return "【" + QueryParams.CurrentDate.ToString("yyyy-MM-dd") + "】历史委单";
        }

        /// <summary>
        /// 判断是否能够收取
        /// </summary>
        /// <returns></returns>
        public override Boolean CanExport()
        {
            // Export is always allowed here, whatever the grid holds.
            return true;
        }

        /// <summary>
        /// 导出pdf
        /// </summary>
        /// <param name="obj"></param>
        private void ExportPDF(object obj)
        {
            // Resets the layout to the normal order view before exporting, so the PDF is built
            // from the plain order grid rather than a gathered view.
            VisGatherOp = Visibility.Collapsed;
            VisGatherOpDate = Visibility.Collapsed;
            VisNormal = Visibility.Visible;
            // The suggested file name is the query date in yyyy-MM-dd form followed by a fixed
            // suffix and the .pdf extension.
            Export2File("", "PDF", 1, "*.pdf", QueryParams.CurrentDate.ToString("yyyy-MM-dd") + "历史流程单记录.pdf");
        }
        #endregion

        #region 当前功能点的方法：

        /// <summary>
        /// 获取更多
        /// </summary>
        public override void GetMore()
        {
            // Seeds the search dialog with the product list from DB.Database.OcCodes and the
            // member list from DB.Database.OpCodes. The delegates cast each item to EC or OP
            // respectively, so both lists must hold only those types, or the casts throw
            // InvalidCastException when the dialog reads them.
            SearchFormModel formModel = new SearchFormModel
            {
                LstObject = DB.Database.OcCodes,
                GetObjectListShow = obj =>
                {
                    return ((EC) obj).商品名称;
                },
                GetName = obj => ((EC) obj).商品名称,
                GetCode = obj => ((EC) obj).商品代码,
                LstOperation = DB.Database.OpCodes,
                GetOperationListShow = obj =>
                {
                    return ((OP) obj).COM_NAME;
                },
                GetOperationCode = obj => ((OP) obj).COM_CODE,
                GetOperationName = obj => ((OP) obj).COM_NAME,
                StrObjectNameText = "商品查询",
                StrObjectCodeText = "代码:",
                StrOperationNameText = "会员查询",
                StrOperationCodeText = "代码:",
                CbbEntrustMode = false,
                CbbStatus = false,
            };
            // Prefills the dialog with the current criteria, so reopening it shows the last search
            // rather than blanks.
            formModel.Name = QueryParams.ObjectName;
            formModel.Code = QueryParams.ObjectCode;
            formModel.OperationCode = QueryParams.Operation;

            SearchGeneral wnd = new SearchGeneral(formModel);
            wnd.lotsName = "所有";
            // Lot and warehouse show "所有" as their names, but their codes come from the current
            // delivery filter, so an earlier lot or warehouse choice is kept.
            wnd.lotsCode = QueryParams.Delivery.LotID;
            wnd.warehouseName = "所有";
            wnd.warehouseCode = QueryParams.Delivery.WarehouseID;
            wnd.ShowDialog();
            // Criteria are copied back only when the dialog was accepted, so cancelling leaves
            // QueryParams untouched.
            if (wnd.DialogResult.Value)
            {
                QueryParams.ObjectCode = wnd.Code;
                QueryParams.ObjectName = wnd.Name;
                // Operation takes the member name, not the code, which matches the LIKE filter on
                // OP.COM_NAME that QueryHistoryOrder builds from it.
                QueryParams.Operation = wnd.OperationName;

                QueryParams.Delivery.LotID = wnd.lotsCode;
                QueryParams.Delivery.WarehouseID = wnd.warehouseCode;

                // Refresh runs only after every field has been stored, so the query it triggers
                // sees the new criteria.
                QueryCommand.Refresh();
            }
        }

        /// <summary>
        /// 获取更多的回调函数
        /// </summary>
        /// <param name="esbmsg">返回的 esb消息</param>
        /// <param name="dataTable">返回的数据</param>
        private void CallbackMore(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // On a failed service result the method returns at once, leaving the grid and the
            // cache as they were.
            if (!HSUCF.WPF.Core.SystemApi.IsWCFSuccess(esbmsg))
            {
                return;
            }
            try
            {
                // Appends rather than replaces, adding each converted row to both the grid and the
                // cache so the two stay in step.
                foreach (HistoryOrderModel eachModel in DealDt(dataTable))
                {
                    LstHistoryOrder.Add(eachModel);
                    _LstCache.Add(eachModel);
                }
            }
            catch (Exception exp)
            {
                VhallDialog.ShowTips("", "查询数据出错");
                "查询数据出错".RecordLog(exp);
            }
        }

        /// <summary>
        /// 刷新当前界面的历史订单信息
        /// </summary>
        public override void RefreshCurrent()
        {

            // The three column lists name the member table fields, the product table fields and
            // the result columns passed to the base Query dialog, which returns the chosen rows as
            // a DataTable.
            List<string> lstTableOP = new List<string> {
                T_OP_QUOTE.COM_CODE,
                T_OP_QUOTE.COM_NAME
            };

            List<string> lstTableOC = new List<string>
            {
                T_OC_QUOTE.COM_CC,
                T_OC_QUOTE.COM_NAME,
                T_OC_QUOTE.COM_UNIT
            };

            List<string> lstColName = new List<string>
            {
                RES_QU_TRADE_COMMON_SERVICE_RESULT.ROW_ID,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.TRADE_DATE,

                RES_QU_TRADE_COMMON_SERVICE_RESULT.OC_BIZ_CODE,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.BREED_CODE,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.OC_BIZ_TYPE,

                RES_QU_TRADE_COMMON_SERVICE_RESULT.OC_PRD_SEL_NO,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.OC_PRD_CLIENT_SEL,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.OC_PRD_ONUSER,

                RES_QU_TRADE_COMMON_SERVICE_RESULT.OP_BIZ_CODE_SEL,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.OP_BIZ_CODE_BUY,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.OP_BIZ_TYPE_SEL,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.OP_BIZ_TYPE_BUY,

                RES_QU_TRADE_COMMON_SERVICE_RESULT.ENP_QTY,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.ENP_UNIT,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.ENP_PRC,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.ENP_AMT,

                RES_QU_TRADE_COMMON_SERVICE_RESULT.ENP_STS,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.ENP_BEGIN_BUY_TIME,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.ENP_END_BUY_TIME,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.ENP_END_TIME,

                RES_QU_TRADE_COMMON_SERVICE_RESULT.OUT_LOT_ID,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.OUT_OV_QTY,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.OUT_OV_UNIT,

                RES_QU_TRADE_COMMON_SERVICE_RESULT.IN_LOT_ID,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.IN_OV_QTY,
                RES_QU_TRADE_COMMON_SERVICE_RESULT.IN_OV_UNIT
            };
            HQUDialog dlg = Query(lstColName, lstTableOP, lstTableOC);
            // Only an accepted dialog replaces the data. The cache is rebuilt as a new List copy
            // of the new collection.
            if (dlg.DialogResult.Value)
            {
                DataTable dt = dlg.DataTable;
                LstHistoryOrder = DealDt(dt);
                _LstCache = new List<HistoryOrderModel>(LstHistoryOrder);
            }
        }

        protected override void Query(Object obj)
        {
            QueryData();
        }

        /// <summary>
        /// 表格明细查询
        /// </summary>
        private void QueryData()
        {
            // The two strings bound the whole of QueryParams.CurrentDate, from the start of that
            // day to its end, as given by DateHelper and formatted by ConvertHelper.
            String start = ConvertHelper.DateTimeToStr(DateHelper.GetDateStart(QueryParams.CurrentDate));
            String end = ConvertHelper.DateTimeToStr(DateHelper.GetDateEnd(QueryParams.CurrentDate));
            QueryHistoryOrder(start, end);
        }

        /// <summary>
        /// 转义查询条件中的单引号
        /// </summary>
        /// <param name="value">条件值</param>
        /// <returns></returns>
        private static String EscapeSql(String value)
        {
            // Doubles each single quote so a value stays inside its quoted SQL literal: a'b
            // becomes a''b. A null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询历史委单，调用handler进行数据进行正常的处理
        /// </summary>
        /// <param name="start">查询的开始时间</param>
        /// <param name="end">查询的结束时间</param>
        private void QueryHistoryOrder(String start, String end)
        {
            try
            {

                // The delivery filter decides two things: which stored command text is loaded, and
                // whether ObjectCode is matched against member and breed codes or against the
                // product code.
                Boolean isEmpty = QueryParams.Delivery.IsEmpty();
                String strCommand = HSUCFResourceManager.GetCommandTextByID(isEmpty == false ? "sql_idQ8D41C71F3026416DA7628E1873856E88" : "sql_id42EE1E6E384D4DB78840F38AE5E6E00F");
                // Seeding the list with an always-true term means it is never empty, even when no
                // criteria are set.
                List<String> lstExpression = new List<String> { "1=1 " };
                lstExpression.Add(String.Format(" QU.TRADE_DATE BETWEEN '{0}' AND '{1}' ", start, end));
                // HasResult and HasIncome both compare against the same LotID. When both are true,
                // a row must have that lot as both OUT_LOT_ID and IN_LOT_ID.
                if (QueryParams.Delivery.HasResult() == true)
                {
                    lstExpression.Add(String.Format(" OUT_LOT_ID='{0}'  ", EscapeSql(QueryParams.Delivery.LotID)));
                }
                if (QueryParams.Delivery.HasIncome() == true)
                {
                    lstExpression.Add(String.Format(" IN_LOT_ID='{0}'  ", EscapeSql(QueryParams.Delivery.LotID)));
                }
                // The warehouse condition is added once if either lot condition applies, and never
                // on its own.
                if (QueryParams.Delivery.HasResult() || QueryParams.Delivery.HasIncome())
                {
                    lstExpression.Add(String.Format(" WAREHOUSE_CODE='{0}' ", EscapeSql(QueryParams.Delivery.WarehouseID)));
                }
                // Always drops rows with a null or empty seller member code, whatever else is
                // selected.
                lstExpression.Add(String.Format(" OP_BIZ_CODE_SEL IS NOT NULL AND OP_BIZ_CODE_SEL != ''")); // 增加对交易方式判断
                if (!String.IsNullOrEmpty(QueryParams.Operation))
                {
                    // Substring match on the member name, so "abc" matches any name containing
                    // abc.
                    lstExpression.Add(String.Format(" OP.COM_NAME LIKE '%{0}%' ", EscapeSql(QueryParams.Operation)));
                }
                if (!String.IsNullOrEmpty(QueryParams.ObjectCode))
                {
                    // With a delivery filter, ObjectCode is used twice: as the parent code whose
                    // child members are looked up in T_OP_XSCLIENT, and as the breed code. Without
                    // one, it must equal the product code OC.COM_CC.
                    if (isEmpty == false)
                    {
                        lstExpression.Add(String.Format(" OP.COM_CODE IN ( SELECT OP_BIZ_CODE FROM T_OP_XSCLIENT WHERE UP_OP_BIZ_CODE='{0}' ) ", EscapeSql(QueryParams.ObjectCode)));
                        lstExpression.Add(String.Format(" QU.BREED_CODE = '{0}' ", EscapeSql(QueryParams.ObjectCode)));
                    }
                    else
                    {
                        lstExpression.Add(String.Format(" OC.COM_CC = '{0}' ", EscapeSql(QueryParams.ObjectCode)));
                    }
                }


                // Sorting and paging come from QueryParams, so the server returns only the current
                // page and CallbackQuery reads the total row count separately.
                GridParams gridParams = new GridParams
                {
                    SortName = QueryParams.OrderByField,
                    SortOrder = QueryParams.OrderByDesc,
                    Rows = QueryParams.PageSize,
                    Page = QueryParams.PageIndex
                };

                // The message is built first and then sent with CallbackQuery as the handler. This
                // catch covers only failures while building or sending; data errors are handled in
                // the callback.
                IT2ESBMessage esbmsg = EXServicesProxy.Instance.QueryCommonByGrid(strCommand, gridParams, lstExpression);
                EXServicesProxy.Instance.QueryCommon(esbmsg, CallbackQuery);
            }
            catch (Exception exp)
            {
                VhallDialog.ShowTips("", "查询数据出错");
                "查询数据出错".RecordLog(exp);
            }
        }

        /// <summary>
        /// 查询历史委单回调函数
        /// </summary>
        /// <param name="esbmsg">查询历史委单返回的 esb消息</param>
        /// <param name="dataTable">返回的数据</param>
        private void CallbackQuery(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // A failed call returns before TotalRecords is touched, so the pager keeps its
            // previous count.
            if (!HSUCF.WPF.Core.SystemApi.IsWCFSuccess(esbmsg))
            {
                return;
            }
            // The total is set before the rows are parsed, so the pager count is updated even if
            // DealDt throws below.
            TotalRecords = esbmsg.GetRecords();
            try
            {
                // Replaces the whole collection rather than appending, then rebuilds the cache
                // from it, so paging or re-querying never mixes old and new rows.
                LstHistoryOrder = DealDt(dataTable);
                _LstCache = new List<HistoryOrderModel>(LstHistoryOrder);
            }
            catch (Exception exp)
            {
                VhallDialog.ShowTips("", "查询数据出错");
                "查询数据出错".RecordLog(exp);
            }
        }

        /// <summary>
        /// 处理竞价差价问题
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<HistoryOrderModel> DealDt(DataTable dt)
        {
            // The windows d1–d5 are times of day, compared against the bid start time on that
            // start time's own date. The covered ranges are [8:00, 9:30), [9:30, 12:00) and
            // [13:30, 15:30). A start of 12:45 or 16:00 matches none, and that row is added with
            // its values unchanged.
            DateTime tmpDate = DateTime.Now;

            TimeSpan d1 = new TimeSpan(8, 0, 0);
            TimeSpan d2 = new TimeSpan(9, 30, 0);
            TimeSpan d3 = new TimeSpan(13, 30, 0);
            TimeSpan d4 = new TimeSpan(15, 30, 0);
            TimeSpan d5 = new TimeSpan(12, 0, 0);

            HistoryOrderModel hisModel;
            ObservableCollection<HistoryOrderModel> lstHistoryOrder = new ObservableCollection<HistoryOrderModel>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                hisModel = new HistoryOrderModel(dt.Rows[i]);

                // When the outbound price is nonzero, only the float difference is recomputed as
                // float + opening price − change, with nulls taken as 0. Example: float 2, opening
                // 100, change 5 gives float 97.
                if ((decimal)hisModel.出库价格 != 0)
                {
                    hisModel.浮动差价 = (decimal)((decimal)(hisModel.浮动差价 == null ? 0 : hisModel.浮动差价) + (decimal)(hisModel.开盘价格 == null ? 0 : hisModel.开盘价格) -
                           (decimal)(hisModel.涨跌差价 == null ? 0 : hisModel.涨跌差价));
                    lstHistoryOrder.Add(hisModel);
                    continue;
                }

                // Every window below does the same thing. Example: a bid starting at 10:15 with
                // opening 100, float 3 and change 1 falls in [9:30, 12:00). Its outbound price
                // becomes 100 + 3 − 1 = 102, the change is cleared to null and the float is set to
                // 0.
                tmpDate = hisModel.开始竞价时间;
                if (tmpDate >= tmpDate.Date + d1 && tmpDate < tmpDate.Date + d2)
                {
                    hisModel.出库价格 = (decimal)((hisModel.开盘价格 == null ? 0 : hisModel.开盘价格) +
                        (hisModel.浮动差价 == null ? 0 : hisModel.浮动差价) - (hisModel.涨跌差价 == null ? 0 : hisModel.涨跌差价));
                    hisModel.涨跌差价 = null;
                    hisModel.浮动差价 = 0;
                    lstHistoryOrder.Add(hisModel);
                    continue;
                }

                if (tmpDate >= tmpDate.Date + d2 && tmpDate < tmpDate.Date + d5)
                {
                    hisModel.出库价格 = (decimal)((hisModel.开盘价格 == null ? 0 : hisModel.开盘价格) +
                        (hisModel.浮动差价 == null ? 0 : hisModel.浮动差价) - (hisModel.涨跌差价 == null ? 0 : hisModel.涨跌差价));
                    hisModel.涨跌差价 = null;
                    hisModel.浮动差价 = 0;
                    lstHistoryOrder.Add(hisModel);
                    continue;
                }

                if (tmpDate >= tmpDate.Date + d3 && tmpDate < tmpDate.Date + d4)
                {
                    hisModel.出库价格 = (decimal)((hisModel.开盘价格 == null ? 0 : hisModel.开盘价格) +
                        (hisModel.浮动差价 == null ? 0 : hisModel.浮动差价) - (hisModel.涨跌差价 == null ? 0 : hisModel.涨跌差价));
                    hisModel.涨跌差价 = null;
                    hisModel.浮动差价 = 0;
                    lstHistoryOrder.Add(hisModel);
                    continue;
                }
                lstHistoryOrder.Add(hisModel);

            }
            return lstHistoryOrder;
        }

        /// <summary>
        /// 点击进行收取
        /// </summary>
        /// <param name="obj"></param>
        private void GatherDeal(object obj)
        {
            // In date mode the loop stops at the first cached row that meets either test and sets
            // QueryParams.IsEmpty from it. If no row meets either test, IsEmpty keeps its earlier
            // value.
            if (QueryParams.GatherType == GatherEnum.DATE)
            {
                foreach (HistoryOrderModel eachModel in _LstCache)
                {
                    if (eachModel.是否收货完毕 == false && eachModel.出入库类型 == 1)
                    {
                        QueryParams.IsEmpty = false;
                        break;
                    }
                    if (eachModel.是否收货完毕 == false && eachModel.出入库类型 == 0 || eachModel.出入库类型 == -1)
                    {
                        QueryParams.IsEmpty = true;
                        break;
                    }
                }

                // The date view model gets the cached rows as they stand, not the possibly paged
                // grid collection.
                GatherOpDateViewModel viewModel = new GatherOpDateViewModel(_LstCache);
                new GatherOpDateWindow
                {
                    DataContext = viewModel
                }.ShowDialog();

            }
            else if (QueryParams.GatherType == GatherEnum.OPERATION)
            {
                // In member mode the grouping runs first, then an empty GatherOPViewModel is shown
                // in a modal window.
                GatherByOp();
                GatherOPViewModel viewModel = new GatherOPViewModel();
                new GatherOpWindow
                {
                    DataContext = viewModel
                }.ShowDialog();
            }
            else
            {
                // The fallback branch groups by member and trade date, then shows the same date
                // window as date mode, built from the cache.
                GatherByOpDate();
                GatherOpDateViewModel viewModel = new GatherOpDateViewModel(_LstCache);
                new GatherOpDateWindow
                {
                    DataContext = viewModel
                }.ShowDialog();
            }
        }

        /// <summary>
        /// 按会员统计
        /// </summary>
        private void GatherByOp()
        {
            // Groups the cached rows by member code, member name and product name, summing
            // outbound quantity and amount per group. QueryParams.IsEmpty picks the member fields:
            // 会员1 when true, 委方 otherwise. Example: two rows for the same member and product with
            // quantities 3 and 5 form one group with quantity 8.
            var grouped = new
            {
                list = from tmp in _LstCache
                       group tmp by new
                       {
                           会员代码 = QueryParams.IsEmpty ? tmp.会员1代码 : tmp.委方代码,
                           会员名称 = QueryParams.IsEmpty ? tmp.会员1名称 : tmp.委方名称,
                           商品名称 = tmp.商品名称
                       } into g
                       select new
                       {
                           会员代码 = g.Key.会员代码,
                           会员名称 = g.Key.会员名称,
                           商品名称 = g.Key.商品名称,
                           出库数量 = g.Sum(a => a.出库数量),
                           出库金额 = g.Sum(a => a.出库金额)
                       }
            };
        }

        /// <summary>
        /// 按交易日统计
        /// </summary>
        private void GatherByOpDate()
        {
            // Same grouping as GatherByOp, but the trade date is part of the key, so one member
            // and product traded on two dates yields two groups, each with its own totals.
            var grouped = new
            {
                list = from tmp in _LstCache
                       group tmp by new
                       {
                           会员代码 = QueryParams.IsEmpty ? tmp.会员1代码 : tmp.委方代码,
                           会员名称 = QueryParams.IsEmpty ? tmp.会员1名称 : tmp.委方名称,
                           商品名称 = tmp.商品名称,
                           交易日期 = tmp.交易日期
                       } into g
                       select new
                       {
                           会员代码 = g.Key.会员代码,
                           会员名称 = g.Key.会员名称,
                           商品名称 = g.Key.商品名称,
                           交易日期 = g.Key.交易日期,
                           出库数量 = g.Sum(a => a.出库数量),
                           出库金额 = g.Sum(a => a.出库金额)
                       }
            };
        }


        #endregion
    }
}
