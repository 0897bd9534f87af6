/*
 * Backs a history-order screen. Query rejects a start time later than the end time, sends both
 * dates with the ECode and BsCode of SelectEntrustBs as request YZ5320 through SendMymessage, and
 * names Callback as the reply handler. Callback shows H_MSG_CTX and stops on any status other than
 * N001; otherwise it converts the table on a task through DealDt, and OnHistoryOrderLoaded stores
 * the outcome in LstHistoryOrder and TableCount. The fee summary command reads LstHistoryOrder, so
 * it has rows only after a query has been answered. It chooses which grid is shown through the
 * three Visibility properties and OpenPop.
 */
using COM.Model;
using HSUCF.Communication;
using HSUCF.WPF.Core.Mvvm.WCF.T2ESB;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using LANVOVIK.SpotSale.Pickup.Model;

namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    // 作    用：历 史 查 询——ViewModel
    internal class HistoryOrderViewModel : ViewModelBase.DatagridWithDateViewModel
    {
        /// <summary>
        /// Starts in the normal grid view with both summary views hidden; CmdGather is the only
        /// command created here, bound to GatherDeal.
        /// </summary>
        public HistoryOrderViewModel()
        {
            CmdGather = new UserCommand(GatherDeal);
            VisNormal = Visibility.Visible;
            VisGatherOp = Visibility.Hidden;
            VisGatherOpDate = Visibility.Hidden;
        }

        #region 查询类

        protected override void Query(object obj)
        {
            // The full DateTime values are compared, so equal values pass, while a start later on
            // the same day is still rejected even though both would format to the same date.
            if (base.StartTime > base.EndTime)
            {
                PlatformMessageBox.Show("起始时间大于终止时间，请重新设置时间。");
                return;
            }
            // SelectEntrustBs is read without a null check, so a selection must exist before Query
            // runs.
            string prodCode = SelectEntrustBs.ECode;
            string entrustBs = SelectEntrustBs.BsCode;
            // Only the date part is sent, as eight digits in year, month, day order; the time of
            // day is dropped.
            QueryHistoryOrder(StartTime.ToString("yyyyMMdd"), EndTime.ToString("yyyyMMdd"), prodCode, entrustBs);
        }

        public override void RefreshCurrent()
        {
            // Re-runs the query with the current dates and selection; Query does not use its
            // argument.
            Query(new object());
        }

        /// <summary>
        /// 导出到Excel
        /// </summary>
        /// <param name="file"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool Export2Excel(string file, out string result)
        {
            result = "";
            return true;
        }
        public override bool CanExport()
        {
            return true;
        }
        #endregion

        #region 历史费用汇总
        /// <summary>
        /// 按交易品种汇总
        /// </summary>
        private void GatherByOp()
        {
            if (LstHistoryOrder == null) return;
            // The key is member, product code and product name together, so one product code under
            // two members gives two rows. Example: three orders for one member and product with
            // pickup fees 10, 20 and 5 give one row with TotalPlanPickupFee 35.
            var groups = LstHistoryOrder.GroupBy(tmp => new { tmp.MemberCode, tmp.ProdCode, tmp.ProdName })
                .Select(g => new
                {
                    g.Key.MemberCode,
                    g.Key.ProdCode,
                    g.Key.ProdName,
                    TotalPlanPickupFee = g.Sum(a => a.PlanPickupFee),
                    TotalPlanShipmentFee = g.Sum(a => a.PlanShipmentFee)
                });
            // A fresh list is assigned; an empty LstHistoryOrder still yields an empty, non-null
            // list, which is enough for GatherDeal to set OpenPop.
            LstGatherCodeOp = new List<GatherCodeOpModel>();
            foreach (var g in groups)
            {
                GatherCodeOpModel gatherModel = new GatherCodeOpModel();
                gatherModel.MemberCode = g.MemberCode;
                gatherModel.ProdCode = g.ProdCode;
                gatherModel.ProdName = g.ProdName;
                gatherModel.TotalPlanPickupFee = g.TotalPlanPickupFee;
                gatherModel.TotalPlanShipmentFee = g.TotalPlanShipmentFee;
                LstGatherCodeOp.Add(gatherModel);
            }
        }
        /// <summary>
        /// 按交易日汇总
        /// </summary>
        private void GatherByOpDate()
        {
            if (LstHistoryOrder == null) return;
            // Same as GatherByOp but RequestDate is part of the key, so orders for one product on
            // two request dates give two rows.
            var groups = LstHistoryOrder.GroupBy(tmp => new { tmp.MemberCode, tmp.ProdCode, tmp.ProdName, tmp.RequestDate })
                .Select(g => new
                {
                    g.Key.MemberCode,
                    g.Key.ProdCode,
                    g.Key.ProdName,
                    g.Key.RequestDate,
                    TotalPlanPickupFee = g.Sum(a => a.PlanPickupFee),
                    TotalPlanShipmentFee = g.Sum(a => a.PlanShipmentFee)
                });
            LstGatherOpDate = new List<GatherOpDateModel>();
            foreach (var g in groups)
            {
                GatherOpDateModel opDateModel = new GatherOpDateModel();
                opDateModel.MemberCode = g.MemberCode;
                opDateModel.ProdCode = g.ProdCode;
                opDateModel.ProdName = g.ProdName;
                opDateModel.RequestDate = g.RequestDate;
                opDateModel.TotalPlanPickupFee = g.TotalPlanPickupFee;
                opDateModel.TotalPlanShipmentFee = g.TotalPlanShipmentFee;
                LstGatherOpDate.Add(opDateModel);
            }
        }
        /// <summary>
        /// GatherDeal sets this to true when a summary list was built; nothing in this class sets
        /// it back to false.
        /// </summary>
        public bool OpenPop { get; set; }
        public Visibility VisGatherOpDate { get; set; }
        public Visibility VisGatherOp { get; set; }
        public Visibility VisNormal { get; set; }
        /// <summary>
        /// 按交易品种汇总
        /// </summary>
        public List<GatherCodeOpModel> LstGatherCodeOp { get; set; }

        /// <summary>
        /// 按交易日汇总
        /// </summary>
        public List<GatherOpDateModel> LstGatherOpDate { get; set; }
        /// <summary>
        /// 费用汇总命令
        /// </summary>
        public COM.Model.UserCommand CmdGather
        {
            get;
        }

        /// <summary>
        /// The command parameter chooses the view: "1" sums by product, "2" by product and request
        /// date, and any other value returns to the normal grid. A null parameter fails at
        /// obj.ToString().
        /// </summary>
        private void GatherDeal(object obj)
        {//1费用按交易品种汇总，2费用按交易日汇总
            LstGatherCodeOp = null;
            LstGatherOpDate = null;
            // If LstHistoryOrder is null, neither builder assigns its list, so both stay null and
            // the popup is not opened, though the visibility switch below still takes place.
            if (obj.ToString() == "1") GatherByOp();//按交易品种汇总
            if (obj.ToString() == "2") GatherByOpDate();//按交易日汇总
            if (obj.ToString() == "1")
            {
                VisGatherOp = Visibility.Visible;
                VisGatherOpDate = Visibility.Hidden;
                VisNormal = Visibility.Hidden;
            }
            else if (obj.ToString() == "2")
            {
                VisGatherOp = Visibility.Hidden;
                VisGatherOpDate = Visibility.Visible;
                VisNormal = Visibility.Hidden;
            }
            else
            {
                VisGatherOp = Visibility.Hidden;
                VisGatherOpDate = Visibility.Hidden;
                VisNormal = Visibility.Visible;
            }
            // The popup opens once either summary list exists. Both lists are reset at the start of
            // this call, so only a list built by this call lets it open.
            if (LstGatherCodeOp == null && LstGatherOpDate == null)
            {
                return;
            }
            OpenPop = true;

        }
        #endregion

        #region 历史委托
        /// <summary>
        /// 历史委托
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="prodCode"></param>
        /// <param name="entrustBs"></param>
        private void QueryHistoryOrder(string start, string end, string prodCode, string entrustBs)
        {
            // The four filters go as name/value pairs inside a single DataParam; the reply reaches
            // Callback together with its result table.
            SendMymessage("YZ5320", p =>
            {
                List<AddBody> addBlist = new List<AddBody>();
                addBlist.Add(new AddBody { name = "start_date", value = start });
                addBlist.Add(new AddBody { name = "end_date", value = end });
                addBlist.Add(new AddBody { name = "product_code", value = prodCode });
                addBlist.Add(new AddBody { name = "bs_flag", value = entrustBs });
                p.AppHead.Total = "2";
                p.BodyData.DATA = new List<BodyData.DataParam>()
                       {
                           new BodyData.DataParam{
                            addbody=addBlist
                           }
                        };
            }, Callback);
        }
        public ObservableCollection<HistoryOrderModel> LstHistoryOrder { get; set; }
        public List<EntrustBsModel> ListEntrustBs { get; set; }

        public EntrustBsModel SelectEntrustBs { get; set; }

        #endregion

        private void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // On a failed status LstHistoryOrder and TableCount keep their previous values.
            if (esbmsg.Body.H_RET_STS != "N001")
            {
                PlatformMessageBox.Show("错误:" + esbmsg.Body.H_MSG_CTX);
                return;
            }
            var tData = dataTable;

            // A null or empty table skips DealDt and yields null, which OnHistoryOrderLoaded turns
            // into a TableCount of 0.
            Task<ObservableCollection<HistoryOrderModel>>.Factory.StartNew(() =>
            {
                if (tData != null && tData.Rows.Count > 0)
                    return DealDt(tData);
                else
                    return null;
            }).ContinueWith(OnHistoryOrderLoaded);
        }

        private void OnHistoryOrderLoaded(Task<ObservableCollection<HistoryOrderModel>> t)
        {
            // Runs as a continuation of the conversion task, so t.Result rethrows any exception
            // from that task wrapped in an AggregateException.
            LstHistoryOrder = t.Result;
            TableCount = LstHistoryOrder == null ? 0 : LstHistoryOrder.Count;
        }

        private ObservableCollection<HistoryOrderModel> DealDt(DataTable dt)
        {
            return null;
        }
    }
}
