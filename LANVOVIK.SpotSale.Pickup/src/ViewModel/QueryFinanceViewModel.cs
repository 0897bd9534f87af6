/*
 * Loads the records returned by the QueryFinance function for a date range into a grid-bound
 * collection and exports them to Excel. RefreshCurrent and Query correct the start date and pass
 * both dates as yyyy-MM-dd strings to QueryFinance. QueryFinance shows the loading indicator and
 * sends the request with Callback as the handler. Callback stores the table with T2Helper, then
 * either clears LstData or converts the rows on a background task through DealDt. The column map
 * in dic is built on the first conversion and kept afterwards.
 */
using COM.T2;
using LANVOVIK.SpotSale.T2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    using COM.XmlOperate;
    using LANVOVIK.SpotSale.Pickup.Model;
    using LANVOVIK.SpotSale.ViewModelBase;
    using HSUCF.Communication;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// 财务查询
    /// </summary>
    class QueryFinanceViewModel : DatagridWithDateViewModel
    {
        /// <summary>
        /// 财务信息集合
        /// </summary>
        public ObservableCollection<QueryFinanceModel> LstData
        {
            // Value is held by the base class's GetValue/SetValue; it is null after a failed or
            // empty query.
            get { return GetValue(() => LstData); }
            set { SetValue(() => LstData, value); }
        }

        public override void RefreshCurrent()
        {
            // When the start is after the end, the start becomes one day before the end. For
            // example, start day 10 with end day 5 sends start day 4 with end day 5, formatted as
            // yyyy-MM-dd, as in 2020-01-04.
            if (DateTime.Compare(this.StartDate.Date, this.EndDate.Date) > 0)
            {
                this.StartDate = this.EndDate.AddDays(-1);
            }
            //查询信息
            QueryFinance(this.StartDate.ToString("yyyy-MM-dd"), this.EndDate.ToString("yyyy-MM-dd"));
        }

        protected override void Query(object obj)
        {
            //亲 这里判断下起始日期 大于 截止日期怎么破
            if (DateTime.Compare(this.StartDate.Date, this.EndDate.Date) > 0)
            {
                // Same correction as RefreshCurrent, so both entry points send the same range for
                // the same dates.
                this.StartDate = this.EndDate.AddDays(-1);
            }
            //查询信息
            QueryFinance(this.StartDate.ToString("yyyy-MM-dd"), this.EndDate.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="file"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool Export2Excel(string file, out string result)
        { 
            // Uses the function constant and grid name that DealDt also uses for its column map.
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryFinance, "dgvQueryFinance", this.LstData, file, out result);
        }

        /// <summary>
        /// 判断是否可以导出
        /// </summary>
        /// <returns></returns>
        public override bool CanExport()
        { 
            // Export needs at least one converted row; null counts as empty.
            if (LstData == null || LstData.Count <= 0)
            { 
                return false;
            }

            return true;
        }

        /// <summary>
        /// 查询财务信息
        /// </summary>
        private void QueryFinance(string start, string end)
        {
            // Shown before sending; each path below hides it.
            Visloading = System.Windows.Visibility.Visible;
            // When the request cannot be sent, this branch clears the stored table and the list
            // and hides the indicator, because no callback result will do so.
            if (!T2Func.QueryFinance(start,end, Callback))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryFinance, null);
                LstData = null;
                Visloading = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// 回调
        /// </summary>
        private void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Stored before the checks, so an empty or null result replaces the previously stored
            // table.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryFinance, dataTable);
            // No rows means a null LstData, which disables export.
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                this.LstData = null;
                Visloading = System.Windows.Visibility.Hidden;
                return;
            }
            // Conversion runs as a background task, and the continuation assigns the list and
            // hides the indicator once DealDt finishes.
            Task.Factory.StartNew(() =>
            {
                return DealDt(dataTable);
            })
            .ContinueWith(t =>
            {
                this.LstData = t.Result;
                Visloading = System.Windows.Visibility.Hidden;
            });
        }

        /// <summary>
        /// Maps field names to columns for QueryFinance and grid dgvQueryFinance; it is filled once
        /// by DealDt.
        /// </summary>
        private Dictionary<string, string> dic;

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<QueryFinanceModel> DealDt(DataTable dt)
        {
            // A null table returns an empty collection.
            ObservableCollection<QueryFinanceModel> lst = new ObservableCollection<QueryFinanceModel>();
            if (dt != null)
            {
                //初始化字段
                if (dic == null)
                {
                    // The keys passed here are the names looked up through dic when the rows are
                    // converted below.
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryFinance, "dgvQueryFinance", new System.Collections.Generic.List<string>() {	"Days", 
																			"MoneyType", 
																			"Rate", 
																			"Balance", 
																			"Date", 
                                                                            "OccurDate",
                                                                            "EntrustWay",
                                                                            "EntrustAmount",
                                                                            "EntrustPrice",
                                                                            "DealPrice",
                                                                            "DealMoney", 
																			"ExtraStr1", 
																			"ExtraStr2", 
																			"ExtraStr3", 
																			"ExtraStr4", 
																			"ExtraStr5" });
                }

                // Rows are numbered from 1 in table order.
                int index = 0;
                foreach (DataRow row in dt.Rows)
                {
                    ++index;
                    // Balance is divided by 100 while Rate is kept as read, so a raw Balance of
                    // 5000 shows as 50. Date goes through DealDate.
                    QueryFinanceModel model = new QueryFinanceModel()
                    {
                         Index = index,
                         Days = FormatterHelper.GetColStringValue(dt, row, dic["Days"]),
                         MoneyType = FormatterHelper.GetColStringValue(dt, row, dic["MoneyType"]),
                         Rate = FormatterHelper.GetColDecimalValue(dt, row, dic["Rate"]),
                         Balance = FormatterHelper.GetColDecimalValue(dt, row, dic["Balance"]) / 100,
                         Date = FormatterHelper.DealDate(FormatterHelper.GetColStringValue(dt, row, dic["Date"])),
                        ExtraStr1 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr1"]),
                        ExtraStr2 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr2"]),
                        ExtraStr3 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr3"]),
                        ExtraStr4 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr4"]),
                        ExtraStr5 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr5"])
                    };
                    lst.Add(model);
                }
            }
            // Only rows from a non-null table are returned, one model per row.
            return lst;
        }
    }
}
