/*
 * Loads the records returned by the QueryMatch function for a date range into a grid-bound
 * collection and exports them to Excel. Query and RefreshCurrent both correct the start date, then
 * call QueryMatch. QueryMatch shows the loading indicator and sends the request through T2Func,
 * with Callback as the completion handler. Callback stores the returned table with T2Helper, then
 * either clears the list or converts the rows on a background task through DealDt. The dic field
 * is filled on the first conversion and reused by every later one.
 */
using COM.T2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Linq;
using System.Threading.Tasks;
using COM.XmlOperate;
using HSUCF.Communication;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.SpotSale.T2;

namespace LANVOVIK.SpotSale.Pickup.ViewModel
{ 
    class MatchViewModel : DatagridWithDateViewModel
    {
        /// <summary>
        /// Bound list of converted rows; it is set to null rather than emptied when a request fails
        /// or returns no rows.
        /// </summary>
        public ObservableCollection<MatchModel> LstMatch
        {
            get { return GetValue(() => LstMatch); }
            set { SetValue(() => LstMatch, value); }
        }

        /// <summary>
        /// Maps each MatchModel field name to its column for function QueryMatch and grid
        /// dgvSpotSalePeiHao; DealDt builds it once, on first use.
        /// </summary>
        private Dictionary<string, string> dic;
 
        protected override void Query(object obj)
        { 
            //亲 这里判断下起始日期 大于 截止日期怎么破
            if (DateTime.Compare(this.StartDate.Date, this.EndDate.Date) > 0)
            { 
                // A start date after the end date is moved to one day before the end, so start day
                // 10 with end day 5 becomes start day 4 with end day 5.
                this.StartDate = this.EndDate.AddDays(-1);
            }
            //查询匹配信息
            QueryMatch(T2Operate.DateTime2Int(this.StartDate), T2Operate.DateTime2Int(this.EndDate));
        }

        public override void RefreshCurrent()
        { 
            //亲 这里判断下起始日期 大于 截止日期怎么破
            if (DateTime.Compare(this.StartDate.Date, this.EndDate.Date) > 0)
            { 
                // Same correction as Query, so a refresh never sends a range whose start is after
                // its end.
                this.StartDate = this.EndDate.AddDays(-1);
            }
            //查询匹配信息
            QueryMatch(T2Operate.DateTime2Int(this.StartDate), T2Operate.DateTime2Int(this.EndDate));
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="file"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool Export2Excel(string file, out string result)
        { 
            // Uses the same function constant and grid name that DealDt uses to build its column
            // map.
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryMatch, "dgvSpotSalePeiHao", this.LstMatch, file, out result);
        }

        /// <summary>
        /// 判断是否可以导出
        /// </summary>
        /// <returns></returns>
        public override bool CanExport()
        { 
            // A null list, left by a failed or empty query, blocks export just as a zero-count
            // list does.
            if (LstMatch == null || LstMatch.Count <= 0)
            { 
                return false;
            }

            return true;
        }

        /// <summary>
        /// 查询匹配信息
        /// </summary>
        private void QueryMatch(int start, int end)
        {
            // The indicator is shown before the request, and every completion path below hides it
            // again.
            Visloading = System.Windows.Visibility.Visible;
            // A false return means the request was not sent, so this branch resets the stored
            // table, the list and the indicator itself.
            if (!T2Func.QueryMatch(start, end, Callback))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryMatch, null);
                LstMatch = null;
                Visloading = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// 回调
        /// </summary>
        private void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // The table is stored before any check, so a null or empty result also replaces the
            // previously stored table.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryMatch, dataTable);
            // Null or zero-row results leave LstMatch null, which also makes CanExport return
            // false.
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                this.LstMatch = null;
                Visloading = System.Windows.Visibility.Hidden;
                return;
            }
            // Rows are converted off the calling thread, and the continuation assigns the list and
            // hides the indicator only after DealDt has returned.
            Task.Factory.StartNew(() =>
            {
                return DealDt(dataTable);
            })
            .ContinueWith(t =>
            {
                this.LstMatch = t.Result;
                Visloading = System.Windows.Visibility.Hidden;
            });
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<MatchModel> DealDt(DataTable dt)
        {
            // A null table yields an empty collection rather than null.
            ObservableCollection<MatchModel> lst = new ObservableCollection<MatchModel>();
            if (dt != null)
            {
                //初始化字段
                if (dic == null)
                { 
                    // Every key read from dic in the initializer below appears in this list, so a
                    // new MatchModel field read the same way needs its key added here as well.
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryMatch, "dgvSpotSalePeiHao", new System.Collections.Generic.List<string>() {	"MarketID", 
																			"ApplyNo", 
																			"TradeAccount", 
																			"ProdCode", 
																			"ProdName", 
																			"ApplyDate", 
																			"ApplyStatus", 
																			"ApplyAmount", 
																			"ApplyMoney", 
																			"StartMatch", 
																			"EndMatch", 
																			"ExtraStr1", 
																			"ExtraStr2", 
																			"ExtraStr3", 
																			"ExtraStr4", 
																			"ExtraStr5" });
                }

                // Index numbers rows from 1 in table order.
                int index = 0;
                foreach (DataRow row in dt.Rows)
                {
                    ++index;
                    // ApplyDate is passed through DealDate, and ApplyMoney is divided by 100 while
                    // ApplyAmount is kept as read; a raw ApplyMoney of 12345 becomes 123.45.
                    MatchModel model = new MatchModel()
                    {
                        Index = index,
                        MarketID = FormatterHelper.GetColStringValue(dt, row, dic["MarketID"]),
                        ApplyNo = FormatterHelper.GetColStringValue(dt, row, dic["ApplyNo"]),
                        TradeAccount = FormatterHelper.GetColStringValue(dt, row, dic["TradeAccount"]),
                        ProdCode = FormatterHelper.GetColStringValue(dt, row, dic["ProdCode"]),
                        ProdName = FormatterHelper.GetColStringValue(dt, row, dic["ProdName"]),
                        ApplyDate = FormatterHelper.DealDate(FormatterHelper.GetColStringValue(dt, row, dic["ApplyDate"])),
                        ApplyStatus = FormatterHelper.GetColStringValue(dt, row, dic["ApplyStatus"]),
                        ApplyAmount = FormatterHelper.GetColDecimalValue(dt, row, dic["ApplyAmount"]),
                        ApplyMoney = FormatterHelper.GetColDecimalValue(dt, row, dic["ApplyMoney"]) / 100,
                        StartMatch = FormatterHelper.GetColStringValue(dt, row, dic["StartMatch"]),
                        EndMatch = FormatterHelper.GetColStringValue(dt, row, dic["EndMatch"]),
                        ExtraStr1 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr1"]),
                        ExtraStr2 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr2"]),
                        ExtraStr3 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr3"]),
                        ExtraStr4 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr4"]),
                        ExtraStr5 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr5"])
                    };
                    lst.Add(model);
                }
            }
            return lst ;
        }
    }
}
