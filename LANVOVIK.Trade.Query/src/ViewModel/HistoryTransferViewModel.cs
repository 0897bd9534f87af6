/*
 * Lists historical transfer records for a date range, fetched page by page through
 * T2Func.QueryHistoryTransfer and exported with the same grid layout name used to build its column
 * map. RefreshCurrent starts a query that resets paging and records the dates. Callback converts
 * the first page with DealDt and replaces LstData, while GetMore moves the shared index forward
 * and CallbackMore appends later pages to the existing collection on the UI dispatcher.
 */
namespace LANVOVIK.Trade.Query.ViewModel
{
    using LANVOVIK.SpotSale.ViewModelBase;
    using LANVOVIK.Trade.HangT2;
    using LANVOVIK.Trade.Query.Model;
    using COM.Interface;
    using COM.T2;
    using COM.XmlOperate;
    using HSUCF.Communication;
    using HSUCF.WPF.Core;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Windows;

    /// <summary>
    /// 历史报价方转让流水 查询
    /// </summary>
    class HistoryTransferViewModel : DatagridWithDateViewModel, IExport2FileWithName, IExport2File
    {
        /// <summary>
        /// Maps logical column names to DataTable columns for DealDt; it is built on the first
        /// conversion and reused for every page.
        /// </summary>
        private Dictionary<string, string> dic;

        private ObservableCollection<TransferMallModel> lstData;

        public ObservableCollection<TransferMallModel> LstData
        {
            get { return lstData; }
            set
            {
                if (this.lstData == value)
                {
                    return;
                }
                this.lstData = value;
                OnPropertyChanged("LstData");
            }
        }
        public string GetUseFor()
        {
            return IniOperate.GetDisplaySetting("Main", "ExprotHisTransf", enumBizType.Trade);
        }

        /// <summary>
        /// Export is offered only when at least one record is loaded.
        /// </summary>
        public override bool CanExport()
        {
            return this.lstData != null && this.lstData.Count > 0;
        }

        public override bool Export2Excel(string file, out string result)
        {
            // Uses the same function number and grid name as the column map in DealDt, so the
            // exported columns match the ones read.
            return ExcelHelper.GetExprotLst(315433, "dgvHangHistoryTransferMall", this.lstData, file, out result);
        }

        #region 查询结果
        /// <summary>
        /// 刷新当前查询
        /// </summary>
        public override void RefreshCurrent()
        {
            QueryHistoryData();
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void QueryHistoryData()
        {
            // Paging restarts at offset 0, and the dates are stored as yyyyMMdd strings so GetMore
            // can repeat the same range.
            this.Visloading = System.Windows.Visibility.Visible;
            this.index = 0;
            this.lastQueryEndDate = EndDate.ToString("yyyyMMdd");
            this.lastQueryStartDate = StartDate.ToString("yyyyMMdd");

            // If the request cannot be sent, only the loading indicator is hidden, and the
            // previous LstData is kept.
            if (!T2Func.QueryHistoryTransfer(this.lastQueryStartDate, this.lastQueryEndDate, this.Callback))
            {
                this.Visloading = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// T2历史委托回调
        /// </summary>
        /// <param name="retMsg"></param>
        /// <returns></returns>
        private void Callback(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            // An empty result sets LstData to null, which also makes CanExport return false.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                this.LstData = null;
                this.isLast = true;
                this.Visloading = System.Windows.Visibility.Collapsed;
                return;
            }
            // A page with fewer rows than the page size is the last one; a full page leaves isLast
            // false so GetMore can fetch the next.
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
                this.isLast = true;
            else
                this.isLast = false;
            this.LstData = DealDt(dataTable);

            this.Visloading = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// DataTable数据转换到显示绑定的对象List
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<TransferMallModel> DealDt(DataTable dt)
        {
            ObservableCollection<TransferMallModel> retList = new ObservableCollection<TransferMallModel>();
            if (dic == null)
            {
                dic = FormatterHelper.GetT2OutParaDic(315433, "dgvHangHistoryTransferMall", new List<string>() { "TradeAccount", "MarketID", "StockCode", "AllotStatus", "Amount" });
            }
            // Each row fills five fields: Amount is read as a decimal and the others as strings.
            foreach (DataRow dr in dt.Rows)
            {
                TransferMallModel model = new TransferMallModel();
                model.TradeAccount = FormatterHelper.GetColStringValue(dt, dr, dic["TradeAccount"]);
                model.MarketID = FormatterHelper.GetColStringValue(dt, dr, dic["MarketID"]);
                model.StockCode = FormatterHelper.GetColStringValue(dt, dr, dic["StockCode"]);
                model.AllotStatus = FormatterHelper.GetColStringValue(dt, dr, dic["AllotStatus"]);
                model.Amount = FormatterHelper.GetColDecimalValue(dt, dr, dic["Amount"]);
                retList.Add(model);
            }
            return retList;
        }

        #endregion 查询结果

        #region 更多
        /// <summary>
        /// 更多
        /// </summary>
        public override void GetMore()
        {
            this.isMoreGetting = true;

            // The offset moves one page forward before the request and moves back if the request
            // cannot be sent, so a retry asks for the same page.
            this.index += T2Data.OnceQueryAmount;

            this.Visloading = System.Windows.Visibility.Visible;

            if (!T2Func.QueryHistoryTransfer(this.lastQueryStartDate, this.lastQueryEndDate, this.CallbackMore, this.index))
            {
                this.index -= T2Data.OnceQueryAmount;
                this.isLast = false;
                this.isMoreGetting = false;
                this.Visloading = System.Windows.Visibility.Collapsed;
            }
        }

        private void CallbackMore(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                this.isLast = true;
                this.isMoreGetting = false;
                this.Visloading = System.Windows.Visibility.Collapsed;
                return;
            }

            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
                this.isLast = true;
            else
                this.isLast = false;
            var tmp = DealDt(dataTable);

            if (tmp != null && lstData != null)
            {
                // The collection is captured here, so the page goes into the list that existed
                // when it arrived, and the rows are added on the UI thread, where the bound grid
                // observes the collection.
                var srcLst = this.lstData;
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
        # endregion
    }
}
