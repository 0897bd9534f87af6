/*
 * Drives a delivery-record grid filtered by code and a start/end date range, with paged loading.
 * Query and RefreshCurrent call QueryLuck, which stores the code and dates, resets paging and
 * sends the first T2 request; Callback then converts the rows on a background task and replaces
 * LstDelivery. GetMore requests the next page at the current offset plus the page size, and
 * CallbackMore appends those rows on the UI dispatcher and sets isLast when a short page arrives.
 * While the page is loaded, SearchCode follows the quote stock through OnQuoteStockChangeEvent.
 * The goodMode string given to the constructor is passed with every request and decides which
 * keyboard setting applies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using LANVOVIK.Controls.Converter;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.Pickup.View;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using HangSettings = COM.XmlOperate.TradeSettings;
using COM.Interface;
using COM.Model;
using COM.T2;
using COM.TradeCore;
using COM.XmlOperate;
using DB.Database;
using HSUCF.Communication;

namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    /// <summary>
    /// 交收查询ViewModel
    /// </summary>
    class DeliveryViewModel : DatagridWithDateViewModel, IUpdataUC, IExport2FileWithName, IExport2File
    {
        /// <summary>
        /// Code of the last query; GetMore and RefreshCurrent reuse it, so paging and refresh stay
        /// on the same filter.
        /// </summary>
        private string lastQueryCode = string.Empty;
        private string searchCode;
        private string goodMode;
        /// <summary>
        /// 交收字典
        /// </summary>
        private Dictionary<string, string> dic;

        public DeliveryViewModel(string model)
        {
            goodMode = model;
        }

        /// <summary>
        /// 是否调用键盘
        /// </summary>
        internal bool ShowKeyBoard()
        {
            // A null or empty goodMode reads the unaliased TradeSettings; any other value reads
            // the HangSettings alias of COM.XmlOperate.TradeSettings.
            if (string.IsNullOrEmpty(goodMode))
                return TradeSettings.IsUseKeyboard;
            else
                return HangSettings.IsUseKeyboard;
        }

        public string SearchCode
        {
            get { return searchCode; }
            // Raises change notification on every set, even when the value is unchanged.
            set { searchCode = value; OnPropertyChanged("SearchCode"); }
        }

        /// <summary>
        /// 实体绑定的交收记录集合
        /// </summary>
        public ObservableCollection<DeliveryModel> LstDelivery
        {
            get { return GetValue(() => LstDelivery); }
            set { SetValue(() => LstDelivery, value); }
        }

        /// <summary>
        /// 实体绑定的代码
        /// </summary>
        public string Code
        {
            get { return GetValue(() => Code); }
            set { SetValue(() => Code, value); }
        }

        #region 接口实现
        public void Update()
        {
            // With no quote stock, the null-conditional makes SearchCode null.
            SearchCode = ((Stock)DB.Database.Database.QuoteStock)?.ProdCode;
        }
        public override void LoadPage()
        {
            base.LoadPage();
            // Subscribed on load and removed on unload as a pair; loading twice without an unload
            // in between would attach MsgHandle twice.
            Database.OnQuoteStockChangeEvent += MsgHandle;
        }

        public override void UnLoadPage()
        {
            base.UnLoadPage();
            Database.OnQuoteStockChangeEvent -= MsgHandle;
        }
        protected void MsgHandle(Stock value, EventArgs args)
        {
            // A cleared quote stock sets SearchCode to string.Empty, whereas Update yields null in
            // the same case.
            if (value == null)
            {
                SearchCode = string.Empty;
                return;
            }
            SearchCode = value.ProdCode;
        }

        /// <summary>
        /// 查询
        /// </summary>
        protected override void Query(object obj)
        {
            // If the start date is after the end date, start moves to the day before the end; for
            // example, start day 10 with end day 5 becomes start day 4.
            if (DateTime.Compare(StartDate.Date, EndDate.Date) > 0)
            {
                StartDate = EndDate.AddDays(-1);
            }
            // obj must be non-null; its text becomes the code and is kept for refresh and paging.
            lastQueryCode = obj.ToString();
            QueryLuck(lastQueryCode, StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"));
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public override void RefreshCurrent()
        {
            if (DateTime.Compare(StartDate.Date, EndDate.Date) > 0)
            {
                StartDate = EndDate.AddDays(-1);
            }
            // Applies the same date correction as Query, then reruns the last code from the first
            // page.
            QueryLuck(lastQueryCode, StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"));
        }


        /// <summary>
        /// 获取更多的数据
        /// </summary>
        public override void GetMore()
        {
            // isMoreGetting marks a page request in flight until a callback or the failure branch
            // clears it.
            isMoreGetting = true;
            Visloading = Visibility.Visible;
            // The row offset is advanced before sending; with a page size of 50, the first GetMore
            // asks from 50 and the next from 100.
            index += T2Data.OnceQueryAmount;
            // Uses the dates stored by QueryLuck, not the current StartDate/EndDate, so editing
            // the dates does not change the paged query.
            if (!T2Func.QueryDelivery(lastQueryCode, lastQueryStartDate, lastQueryEndDate, goodMode, CallbackMore, index))
            {
                // If the request is not sent, the offset is rolled back so a retry asks for the
                // same page.
                index -= T2Data.OnceQueryAmount;
                isLast = false;
                isMoreGetting = false;
                Visloading = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 接口获取更多数据返回回调函数
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void CallbackMore(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryDelivery, dataTable);
            // An empty page means nothing more is left, so isLast is set and the loading state is
            // cleared.
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                isLast = true;
                Visloading = Visibility.Collapsed;
                isMoreGetting = false;
                return;
            }
            // A page shorter than the page size is the last one; a full page may still have more
            // after it.
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
            {
                isLast = true;
            }
            else
            {
                isLast = false;
            }
            // With initAll false, new rows are numbered from the current index, so after the
            // offset moves to 50 they are numbered 51 onwards, after the first page's 1 to 50.
            ObservableCollection<DeliveryModel> tmp = DealDt(dataTable, false);
            if (tmp != null && LstDelivery != null)
            {
                // The current collection is captured, and the Add calls run on the UI thread
                // through the dispatcher, which is where WPF-bound ObservableCollection changes
                // are made.
                ObservableCollection<DeliveryModel> srcLst = LstDelivery;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    foreach (DeliveryModel item in tmp)
                    {
                        srcLst.Add(item);
                    }
                    Visloading = Visibility.Collapsed;
                    isMoreGetting = false;
                }));
            }
        }
        /// <summary>
        /// 是否可导出CSV
        /// </summary>
        /// <returns></returns>
        public override bool CanExport()
        {
            // Export needs at least one loaded row.
            if (LstDelivery == null || LstDelivery.Count <= 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public string GetUseFor()
        {
            return "交收查询";
        }

        /// <summary>
        /// 导出数据到CSV
        /// </summary>
        public override bool Export2Excel(string file, out string result)
        {
            // Exports with the QueryDelivery column layout for the dgvSpotSaleDelivery grid, the
            // same grid name DealDt uses to build its column map.
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryDelivery, "dgvSpotSaleDelivery", LstDelivery, file, out result);


        }



        #endregion

        /// <summary>
        /// 查询方法
        /// </summary>
        /// <param name="code">证券代码</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        private void QueryLuck(string code, string start, string end)
        {
            Visloading = Visibility.Visible;
            // The dates are stored before sending, because GetMore pages with them.
            lastQueryEndDate = end;
            lastQueryStartDate = start;
            // A new query pages from its first row again.
            index = 0;
            // isLast is cleared so that paging is allowed again for the new result.
            isLast = false;
            // A false return means Callback will not run, so its empty-result handling happens
            // here.
            if (!T2Func.QueryDelivery(code, start, end, goodMode, Callback))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryDelivery, null);
                LstDelivery = null;
                Visloading = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 接口返回回调函数
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryDelivery, dataTable);
            // No rows clears the grid to null.
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                LstDelivery = null;
                Visloading = Visibility.Collapsed;
                return;
            }
            else
            {
                // Rows are converted on a thread-pool task, and the continuation then assigns
                // LstDelivery and hides the spinner.
                System.Threading.Tasks.Task.Factory.StartNew(() => DealDt(dataTable))
                       .ContinueWith((t) =>
                       {
                           LstDelivery = t.Result;
                           Visloading = Visibility.Collapsed;
                       });
            }

        }
        /// <summary>
        /// 格式化数据列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<DeliveryModel> DealDt(DataTable dt, bool initAll = true)
        {
            ObservableCollection<DeliveryModel> bmLst = new ObservableCollection<DeliveryModel>();
            if (dt != null)
            {
                // The column map is built once per instance and reused by both first-page and
                // paged conversions; each name below must exist in it, or the dictionary lookup
                // throws.
                if (dic == null)
                {
                    List<string> lstNames = new List<string>();
                    lstNames.Add("MarketID");
                    lstNames.Add("TradeAccount");
                    lstNames.Add("ProdCode");
                    lstNames.Add("DeliveyDate");
                    lstNames.Add("DeliveryAmount");

                    lstNames.Add("DeliveryStatus");
                    lstNames.Add("Remarks");
                    lstNames.Add("ExtraStr1");
                    lstNames.Add("ExtraStr2");
                    lstNames.Add("ExtraStr3");

                    lstNames.Add("ExtraStr4");
                    lstNames.Add("ExtraStr5");
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryDelivery, "dgvSpotSaleDelivery", lstNames);
                }
                int i;
                // With initAll true rows are numbered from 1; with false, numbering continues from
                // index (see CallbackMore).
                if (initAll)
                    i = 0;
                else
                    i = index;
                foreach (DataRow row in dt.Rows)
                {
                    i++;
                    DeliveryModel dModel = new DeliveryModel();
                    dModel.Index = i;
                    dModel.MarketID = FormatterHelper.GetColStringValue(dt, row, dic["MarketID"]);
                    dModel.TradeAccount = FormatterHelper.GetColStringValue(dt, row, dic["TradeAccount"]);
                    dModel.ProdCode = FormatterHelper.GetColStringValue(dt, row, dic["ProdCode"]);
                    // The delivery date string is passed through FormatterHelper.DealDate before
                    // display.
                    dModel.DeliveyDate = FormatterHelper.DealDate(FormatterHelper.GetColStringValue(dt, row, dic["DeliveyDate"]));
                    dModel.DeliveryAmount = FormatterHelper.GetColDecimalValue(dt, row, dic["DeliveryAmount"]);

                    dModel.DeliveryStatus = FormatterHelper.GetColStringValue(dt, row, dic["DeliveryStatus"]);
                    dModel.Remarks = FormatterHelper.GetColStringValue(dt, row, dic["Remarks"]);
                    dModel.ExtraStr1 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr1"]);
                    dModel.ExtraStr2 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr2"]);
                    dModel.ExtraStr3 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr3"]);

                    dModel.ExtraStr4 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr4"]);
                    dModel.ExtraStr5 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr5"]);
                    bmLst.Add(dModel);
                }
            }

            // A null table gives an empty collection, not null.
            return bmLst;
        }
    }
}
