/*
 * Loads transfer records for a data grid one page at a time, appends further pages on demand, and
 * exports the loaded rows to Excel. RefreshCurrent starts again at offset zero and replaces
 * LstData through Callback. GetMore advances the shared index by one page size and appends rows
 * through CallbackMore. Both callbacks turn the returned DataTable into models with DealDt, and
 * both set isLast when a page holds fewer rows than T2Data.OnceQueryAmount.
 */
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.Trade.HangT2;
using T2FuncCons = LANVOVIK.SpotSale.T2.T2FuncCons;
using LANVOVIK.Trade.Query.Model;
using COM.Interface;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using HSUCF.Communication;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;

namespace LANVOVIK.Trade.Query.ViewModel
{
    public class TransferMallViewModel : DataGridViewModelBase, IExport2FileWithName, IExport2File
    {
        #region 成员和属性
        /// <summary>
        /// Maps each model field name to the result column that holds it. DealDt fills it on first
        /// use and reuses it afterwards.
        /// </summary>
        private Dictionary<string, string> dic;
        private ObservableCollection<TransferMallModel> lstData;

        
        public ObservableCollection<TransferMallModel> LstData
        {
            get { return lstData; }
            set
            {
                // Assigning the same reference returns early, so no change notification is raised
                // for it.
                if (lstData == value)
                {
                    return;
                }
                lstData = value;
                OnPropertyChanged("LstData");
            }
        }
        #endregion
        #region 刷新和更多

        public override void RefreshCurrent()
        {
            QueryTransferInfo();
        }

        public override void GetMore()
        {
            // The offset is advanced before the request, so the new value is the page start sent
            // to QueryTransfer. For example, with index 0 and a page size of 50, the request asks
            // for offset 50.
            isMoreGetting = true;
            index += T2Data.OnceQueryAmount;
            Visloading = Visibility.Visible;
            if (T2Func.QueryTransfer(CallbackMore, index))
            {

            }
            else
            {
                // When the request cannot be sent, the offset is restored and the flags are reset,
                // so a later GetMore asks for the same page again.
                index -= T2Data.OnceQueryAmount;
                isLast = false;
                isMoreGetting = false;
                Visloading = Visibility.Collapsed;
            }
        }

        private void CallbackMore(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // A missing or empty page ends paging and leaves the loaded list as it is.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                isLast = true;
                isMoreGetting = false;
                Visloading = Visibility.Collapsed;
            }
            else
            {
                // A short page means there are no more rows. With a page size of 50, a page of 30
                // rows sets isLast, while exactly 50 rows keeps paging open.
                if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
                {
                    isLast = true;
                }
                else
                {
                    isLast = false;
                }
                var tmp = DealDt(dataTable);
                if (tmp != null && lstData != null)
                {
                    // The current collection is captured, and the additions, the spinner and the
                    // busy flag are applied on the application dispatcher, so the bound collection
                    // changes on the UI thread.
                    var src = lstData;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (TransferMallModel r in tmp)
                        {
                            src.Add(r);
                        }
                        Visloading = Visibility.Collapsed;
                        isMoreGetting = false;
                    }));
                }
            }
        }
        #endregion
        #region 查询
        /// <summary>
        /// 页面查询功能实现
        /// </summary>
        private void QueryTransferInfo()
        {
            // A refresh always restarts paging from the first page.
            index = 0;

            Visloading = Visibility.Visible;
            if (T2Func.QueryTransfer(Callback, 0))
            {

            }
            else
            {
                Visloading = Visibility.Collapsed;
                // If the request cannot be sent, the grid is cleared rather than left showing
                // earlier results.
                LstData = null;
            }
        }

        private void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                LstData = null;
                isLast = true;
                Visloading = Visibility.Collapsed;
            }
            else
            {
                if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
                {
                    isLast = true;
                }
                else
                {
                    isLast = false;
                }
                // The whole list is replaced through the setter, which raises the LstData change
                // notification.
                LstData = DealDt(dataTable);
                Visloading = Visibility.Collapsed;
            }
        }

        private ObservableCollection<TransferMallModel> DealDt(DataTable dt)
        {
            ObservableCollection<TransferMallModel> transferMalls = new ObservableCollection<TransferMallModel>();
            if (dic == null)
            {
                dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryTransfer, "dgvHangTransferMall", new List<string>()
                {
                    "TradeAccount",
                    "MarketID",
                    "StockCode",
                    "AllotStatus",
                    "Amount",
                });
            }
            // Each row yields one model, so an empty table gives an empty collection. Each dic
            // lookup needs its key to be present in the mapping.
            foreach (DataRow dr in dt.Rows)
            {
                TransferMallModel transferMall = new TransferMallModel();
                transferMall.TradeAccount = FormatterHelper.GetColStringValue(dt, dr, dic["TradeAccount"]);
                transferMall.MarketID = FormatterHelper.GetColStringValue(dt, dr, dic["MarketID"]);
                transferMall.StockCode = FormatterHelper.GetColStringValue(dt, dr, dic["StockCode"]);
                transferMall.AllotStatus = FormatterHelper.GetColStringValue(dt, dr, dic["AllotStatus"]);
                transferMall.Amount = FormatterHelper.GetColDecimalValue(dt, dr, dic["Amount"]);
                transferMalls.Add(transferMall);
            }
            return transferMalls;
        }
        #endregion

        #region 导出
        public override bool CanExport()
        {
            // Export is offered only when at least one row is loaded.
            return lstData != null && lstData.Count > 0;
        }
        public string GetUseFor()
        {
            return IniOperate.GetDisplaySetting("Main", "ExprotTransf", COM.XmlOperate.enumBizType.ttyt);
        }

        public override bool Export2Excel(string file, out string result)
        {
            // Uses the same function and grid identifiers as the column mapping in DealDt. It
            // writes the current lstData to the file and reports back through result.
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryTransfer, "dgvHangTransferMall", lstData, file, out result);
        }



        #endregion
    }
}
