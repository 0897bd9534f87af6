/*
 * Queries LuckModel records for a date range through T2Func.QueryLuck and shows them in one grid.
 * Query and RefreshCurrent fix up the dates and call QueryLuck. Callback receives the DataTable,
 * and DealDt turns it into rows inside a task before LstLuck is replaced.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using LANVOVIK.SpotSale.ViewModelBase;
using HSUCF.Communication;
using LANVOVIK.SpotSale.Pickup.Model;
using COM.XmlOperate;
using COM.T2;
using LANVOVIK.SpotSale.T2;

using System.Collections.Generic;

using System.Threading.Tasks;

using System.Windows;
namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    /// <summary>
    /// 中签情况 ViewModel
    /// </summary>
    class LuckViewModel : DatagridWithDateViewModel
    {
        /// <summary>
        /// Maps field names to table columns; built on the first parse and reused for every later
        /// query.
        /// </summary>
        Dictionary<string, string> dic = null;
        /// <summary>
        /// 中签情况列表
        /// </summary>
        public ObservableCollection<LuckModel> LstLuck { get => GetValue<ObservableCollection<LuckModel>>(() => LstLuck); set => SetValue(() => LstLuck, value); }

        /// <summary>
        /// A start date later than the end date is moved to one day before the end; for example, a
        /// start of the 10th and an end of the 5th becomes a start of the 4th.
        /// </summary>
        protected override void Query(object obj)
        {
            #region 对时间判断

            if (DateTime.Compare(StartDate.Date, EndDate.Date) > 0)
            {
                StartDate = EndDate.AddDays(-1);
            }

            #endregion
            // Unlike the history order query, the dates are sent as the int values that
            // DateTime2Int returns.
            QueryLuck(StartDate.DateTime2Int(), EndDate.DateTime2Int());
        }
        /// <summary>
        /// Uses the same date fix and query as Query, so the two should be changed together.
        /// </summary>
        public override void RefreshCurrent()
        {
            #region 对时间判断

            if (DateTime.Compare(StartDate.Date, EndDate.Date) > 0)
            {
                StartDate = EndDate.AddDays(-1);
            }

            #endregion
            QueryLuck(StartDate.DateTime2Int(), EndDate.DateTime2Int());
        }



        public override bool Export2Excel(string file, out string result)
        {
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryLuck, "dgvSpotSaleZhongQian", LstLuck, file, out result);
        }

        /// <summary>
        /// Returns true only when LstLuck exists and holds at least one row.
        /// </summary>
        public override bool CanExport()
        {
            if (LstLuck == null)
            {
                return false;
            }
            if (LstLuck.Count <= 0)
            {
                return false;
            }
            return true;
        }

        void QueryLuck(int start, int end)
        {
            Visloading = Visibility.Visible;
            // When T2Func.QueryLuck returns false, the cached table and the list are cleared here
            // and the loading indicator is hidden.
            if (!T2Func.QueryLuck(start, end, Callback))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryLuck, null);
                LstLuck = null;
                Visloading = Visibility.Collapsed;
            }
        }
        void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // The table, even when it is null, is handed to T2Helper before any check is made.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryLuck, dataTable);
            // An empty or missing result clears the list so that rows from an earlier query do not
            // stay on screen.
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                LstLuck = null;
                Visloading = Visibility.Collapsed;
                return;
            }
            // The table is parsed inside a task, and the continuation then replaces the list and
            // hides the loading indicator.
            Task.Factory.StartNew(
                () =>
                {
                    return DealDt(dataTable);
                }).ContinueWith(
                 t =>
                 {
                     LstLuck = t.Result;
                     Visloading = Visibility.Collapsed;
                 });
        }

        /// <summary>
        /// Builds one LuckModel for each row, with a 1-based Index and field values read through
        /// dic; unlike the history order parser, this loop has no try/catch.
        /// </summary>
        ObservableCollection<LuckModel> DealDt(DataTable dt)
        {
            var lstLuck = new ObservableCollection<LuckModel>();
            if (dt != null)
            {
                if (dic == null)
                {
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryLuck, "dgvSpotSaleZhongQian",
                                                                new List<string>()
                                                       {
                               "MarketID",
                               "TradeAccount",
                               "ProdCode",
                               "ProdName",
                               "ListDate",
                               "TradeDate",
                               "DealPrice",
                               "DealAmount",
                               "DealBalance",
                               "ExtraStr1",
                               "ExtraStr2",
                               "ExtraStr3",
                               "ExtraStr4",
                               "ExtraStr5"
                                                       });//分拣字段对应关系
                }
                int index = 0;
                foreach (DataRow tmp in dt.Rows)
                {
                    index++;
                    var model = new LuckModel();
                    model.Index = index;
                    model.MarketID = dt.GetColStringValue(tmp, dic["MarketID"]);//市场代码
                    model.TradeAccount = dt.GetColStringValue(tmp, dic["TradeAccount"]);//交易账户
                    model.ProdCode = dt.GetColStringValue(tmp, dic["ProdCode"]);//股票代码
                    model.ProdName = dt.GetColStringValue(tmp, dic["ProdName"]);//股票名称
                    // The listing date and trade date are read as text and passed through DealDate
                    // before they are stored.
                    model.ListDate = dt.GetColStringValue(tmp, dic["ListDate"]).DealDate();//上市日期
                    model.TradeDate = dt.GetColStringValue(tmp, dic["TradeDate"]).DealDate();//成交日期
                    // Price and money arrive in hundredths, as in the history order parser.
                    model.DealPrice = dt.GetColDecimalValue(tmp, dic["DealPrice"]) / 100;//成交价
                    model.DealAmount = dt.GetColDecimalValue(tmp, dic["DealAmount"]);//成交数量
                    model.DealBalance = dt.GetColDecimalValue(tmp, dic["DealBalance"]) / 100;//成交金额
                    model.ExtraStr1 = dt.GetColStringValue(tmp, dic["ExtraStr1"]);
                    model.ExtraStr2 = dt.GetColStringValue(tmp, dic["ExtraStr2"]);
                    model.ExtraStr3 = dt.GetColStringValue(tmp, dic["ExtraStr3"]);
                    model.ExtraStr4 = dt.GetColStringValue(tmp, dic["ExtraStr4"]);
                    model.ExtraStr5 = dt.GetColStringValue(tmp, dic["ExtraStr5"]);
                    lstLuck.Add(model);
                }
            }
            return lstLuck;
        }
    }
}
