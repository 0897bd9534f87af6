/*
 * Keeps one shared view model that asks the T2 service for fund rows and position rows, turns each
 * returned DataTable into observable model collections, and exports them to Excel. Query starts
 * both requests at once, and their callbacks fill LstAsset and LstHold, whose setters raise change
 * notifications for binding. Positions come in pages: QueryHold sets index back to 0, and GetMore
 * moves it forward by T2Data.OnceQueryAmount and appends the new rows on the UI dispatcher. isLast
 * and isMoreGetting track the paging state. Maps from field names to columns are built on first
 * use and then reused.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Windows;
using COM.Interface;
using LANVOVIK.Controls.Converter;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.Trade.Query.Model;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.Pickup;
using COM.T2;
using COM.XmlOperate;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using HSUCF.WPF.Controls;
using HoldModel = LANVOVIK.Trade.Query.Model.HoldModel;


namespace LANVOVIK.Trade.Query.ViewModel
{
    /// <summary>
    /// 标准持仓查询视图模型
    /// </summary>
    public class HangAssetAndHoldViewModel : DataGridViewModelBase, IExport2FileWithName, IExport2File
    {
        /// <summary>
        /// The one instance, created on the first call to GetHoldVm.
        /// </summary>
        static HangAssetAndHoldViewModel vm;
        public bool IsHold = true;
        /// <summary>
        /// Backing field for AssetVis. It is Visible only while a fund request is waiting for its
        /// callback.
        /// </summary>
        Visibility assetVis = Visibility.Collapsed;
        
        /// <summary>
        /// Private, so GetHoldVm is the only way to get an instance.
        /// </summary>
        private HangAssetAndHoldViewModel()
        {
        }

        /// <summary>
        /// Each call returns the same instance, and the first call creates it.
        /// </summary>
        public static HangAssetAndHoldViewModel GetHoldVm()
        {
            if (vm == null)
            {
                vm = new HangAssetAndHoldViewModel();
            }
            return vm;
        }

        /// <summary>
        /// A null list means no rows came back or the request failed. The export and label methods
        /// treat null and empty the same way.
        /// </summary>
        private ObservableCollection<AssetModel> lstAsset;
        private ObservableCollection<HoldModel> lstHold;

        /// <summary>
        /// Both maps turn model field names into the column names given by
        /// FormatterHelper.GetT2OutParaDic for the query and grid. Each is built on its first
        /// conversion and kept after that.
        /// </summary>
        private Dictionary<string, string> dicAsset;
        private Dictionary<string, string> dicHold;

        /// <summary>
        /// Exports only positions, under the grid name the caller passes, with no check for an
        /// empty list.
        /// </summary>
        internal bool Export2Excel(string dgvName, string file, out string result)
        {
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryHold, dgvName, lstHold, file, out result);
        }

        #region 以ExcelHelper实现IExport2File、IExport2FileWithName接口
        /// <summary>
        /// 导出excel
        /// </summary>
        /// <param name="file"></param>
        ///  <param name="result"></param>
        /// <returns></returns>
        public override bool Export2Excel(string file, out string result)
        {
            bool bHold = false;
            bool bAsset = false;
            result = "";
            // Positions go to exactly the path the caller gave.
            if ((lstHold != null) && lstHold.Count > 0)
            {
                bHold = ExcelHelper.GetExprotLst(T2FuncCons.QueryHold, "dgvHangHold", lstHold, file, out result);
            }

            if ((lstAsset != null) && lstAsset.Count > 0)
            {
                string fileTemp = "";
                // If positions were exported too, the fund file gets a suffix before its
                // extension, so report.xlsx becomes report(资金).xlsx.
                if ((lstHold == null) || lstHold.Count ==0)
                {
                    fileTemp = file;
                }
                else
                {
                    string ext = Path.GetExtension(file);
                    fileTemp = file.Substring(0, file.Length - ext.Length) + "(资金)" + ext;
                }                
                // The fund export overwrites result, so when both exports run the caller sees only
                // the fund message.
                bAsset = ExcelHelper.GetExprotLst(T2FuncCons.QueryAsset, "dgvSpotSaleQuery", lstAsset, fileTemp, out result);
            }
            // Succeeds if either export succeeded.
            if (bHold || bAsset) return true;
            return false;
        }

        /// <summary>
        /// Picks a label from which lists have rows: both gives 资金持仓, positions only gives 持仓,
        /// funds only gives 资金, and neither gives an empty string.
        /// </summary>
        public string GetUseFor()
        {
            string str = "";
            if (((lstHold != null) && lstHold.Count > 0) && ((lstAsset != null) && lstAsset.Count > 0))
            {
                str = "资金持仓";
            }
            else if ((lstHold != null) && lstHold.Count > 0 )
            {
                if (lstAsset == null || lstAsset.Count == 0)
                {

                    str = "持仓";
                }
            }
            else if ((lstHold == null || lstHold.Count == 0) && (lstAsset != null) && lstAsset.Count > 0)
            {
                str = "资金";
            }
            return str;
        }

        /// <summary>
        /// Export is allowed when at least one of the two lists has rows.
        /// </summary>
        public override bool CanExport()
        {

            if (((lstHold != null) && lstHold.Count > 0) || ((lstAsset != null) && lstAsset.Count > 0))
            {
                return true;
            }
            return false;
        }


        public bool CanExprotAsset()
        {
            if ((lstAsset != null) && lstAsset.Count > 0) return true;
            return false;
        }

        public string GetUseAssetFor()
        {
            return "资金";
        }

        /// <summary>
        /// Does not check for an empty list. CanExprotAsset reports whether there is anything to
        /// export.
        /// </summary>
        public bool ExportAsset2Excel(string file, out string result)
        {
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryAsset, "dgvSpotSaleQuery", lstAsset, file, out result);
        }
#endregion

        /// <summary>
        /// Runs the fund query and the first-page position query again.
        /// </summary>
        public override void RefreshCurrent()
        {
            Query(null);
        }


        #region 多行持仓
        /// <summary>
        /// 查询更多持仓数据
        /// </summary>
        public override void GetMore()
        {
            // Only positions are paged; fund data is always fetched whole.
            GetMoreHold();
        }
        /// <summary>
        /// 查询更多持仓数据
        /// </summary>
        private void GetMoreHold()
        {
            // Set before the request goes out. It is cleared either in the failure branch below or
            // after the dispatcher has appended the rows.
            isMoreGetting = true;
            // The offset moves forward before the request so the new value is what gets sent. With
            // 20 rows per page, the first GetMore asks from 20 and the next from 40.
            index += T2Data.OnceQueryAmount;
            Visloading = Visibility.Visible;
            // If the request cannot be sent, index is rolled back so the next GetMore asks for the
            // same offset again, and the loading indicator is hidden.
            if (!T2Func.QueryHold("10", CallbackMoreHold, index))
            {
                index -= T2Data.OnceQueryAmount;
                isLast = false;
                isMoreGetting = false;
                Visloading = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 拉取更多持仓数据回调
        /// </summary>
        /// <param name="esbmsg">接收的消息类</param>
        /// <param name="dataTable">多行数据集</param>
        private void CallbackMoreHold(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Hands the raw table to T2Helper under the position-query key before any check, even
            // when the table is null.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHold, dataTable);
            // An empty page means there is nothing further to fetch.
            if ((dataTable == null) || dataTable.Rows.Count < 1)//无持仓数据
            {
                isLast = true;
                isMoreGetting = false;
                Visloading = Visibility.Hidden;
                return;
            }
            // A short page is the last one: with 20 per page, 7 rows set isLast.
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)//数据不足一次查询的行数
            {
                isLast = true;
            }
            else
            {
                isLast = false;
            }
            // initSum false makes numbering carry on from index, so a page fetched at offset 20 is
            // numbered 21, 22 and so on.
            ObservableCollection<HoldModel> tmp = DealholdDt(dataTable, false);

            if (tmp != null)
            {
                // Rows are appended only when a list already exists from a first page.
                if (lstHold != null)
                {                    
                    // Captures the current collection so the queued append goes to the list that
                    // existed when this page arrived, even if LstHold is replaced in the meantime.
                    ObservableCollection<HoldModel> srcLst = lstHold;
                    // An ObservableCollection bound to WPF controls is changed on the dispatcher
                    // thread, so the append and the flag reset are queued there.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        foreach (HoldModel model in tmp)
                        {
                            srcLst.Add(model);
                        }
                        // The flags are cleared only after every row is added, so a caller that
                        // checks isMoreGetting cannot start a new page in the middle of an append.
                        Visloading = Visibility.Hidden;
                        isMoreGetting = false;
                    }));
                }
            }            
        }
#endregion


        /// <summary>
        /// Both requests are asynchronous, and their callbacks can arrive in either order. obj is
        /// not used.
        /// </summary>
        protected override void Query(object obj)
        {
            AsyncQueryAsset();
            QueryHold();
        }

        /// <summary>
        /// Starts a fresh first page. Rows already loaded are replaced when the callback arrives.
        /// </summary>
        public void QueryHold()
        {
            Visloading = Visibility.Visible;
            index = 0;
            // If the request cannot be sent, the grid is cleared by setting the list to null.
            if (!T2Func.QueryHold("10", CallbackHold, 0))
            {
                LstHold = null;
                Visloading = Visibility.Hidden;
            }
        }
        private void CallbackHold(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHold, dataTable);

            // With no rows, the list becomes null instead of empty, so CanExport and GetUseFor
            // treat positions as missing.
            if ((dataTable == null) || dataTable.Rows.Count < 1)
            {
                LstHold = null;
                isLast = true;
                Visloading = Visibility.Hidden;
                return;
            }
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
            {
                isLast = true;
            }
            else
            {
                isLast = false;
            }
            // The table is sorted three times, and each sort reads the table the previous one
            // produced. The last sort is by variety_type ascending.
            DataView dv = dataTable.DefaultView;
            dv.Sort = "goods_code asc";
            dataTable = dv.ToTable();
            DataView dv1 = dataTable.DefaultView;
            dv1.Sort = "goods_type asc";
            dataTable = dv1.ToTable();
            DataView dv2 = dataTable.DefaultView;
            dv2.Sort = "variety_type asc";
            dataTable = dv2.ToTable();
            // Replaces the whole collection, and the setter raises LstHold.
            LstHold = DealholdDt(dataTable);
            Visloading = Visibility.Hidden;
        }

        /// <summary>
        /// Builds one HoldModel per row and returns an empty collection for a null table. With
        /// initSum true the rows are numbered from 1, otherwise from index + 1.
        /// </summary>
        private ObservableCollection<HoldModel> DealholdDt(DataTable dt, bool initSum = true)
        {
            ObservableCollection<HoldModel> c = new ObservableCollection<HoldModel>();
            if (dt != null)
            {
                if (dicHold == null)
                {
                    dicHold = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryHold, "dgvHangHold",
                    new List<string>() { "Index", "StockCode", "StockName", "InitAmount", "EnableSellAmount", "CostPrice",
                    "CurrentPrice","MarketValue", "IncomeBalance", "FloatRate", "ShareholderCode", "TradeAccount",
                    "FrozenAmount", "NotSellAmount","ResoldNotSellAmount","ResoldNotSellFrozenAmount","MarketId","StockType"});
                }
                int i;
                if (initSum)
                {
                    i = 0;
                }
                else
                {
                    i = index;
                }
                foreach (DataRow row in dt.Rows)
                {
                    i++;
                    HoldModel model = new HoldModel();
                    model.Index = i;
                    // Type code "1" becomes CEA, "2" becomes CCER, and any other value an empty
                    // string.
                    if (FormatterHelper.GetColStringValue(dt, row, dicHold["StockType"]) == "1")
                    {
                        model.StockType = "CEA";
                    }
                    else if (FormatterHelper.GetColStringValue(dt, row, dicHold["StockType"]) == "2")
                    {
                        model.StockType = "CCER";
                    }
                    else
                    {
                        model.StockType = "";
                    }
                    model.StockCode = FormatterHelper.GetColStringValue(dt, row, dicHold["StockCode"]);
                    model.StockName = FormatterHelper.GetColStringValue(dt, row, dicHold["StockName"]);
                    model.InitAmount = FormatterHelper.GetColDecimalValue(dt, row, dicHold["InitAmount"]);
                    model.EnableSellAmount = FormatterHelper.GetColDecimalValue(dt, row, dicHold["EnableSellAmount"]);
                    model.FrozenAmount = FormatterHelper.GetColDecimalValue(dt, row, dicHold["FrozenAmount"]);
                    // The not-sellable amount is worked out, not read: ResoldNotSellAmount minus
                    // ResoldNotSellFrozenAmount, so 500 and 120 give 380. The NotSellAmount column
                    // is not used.
                    decimal ResoldNotSellAmount = FormatterHelper.GetColDecimalValue(dt, row, dicHold["ResoldNotSellAmount"]) - FormatterHelper.GetColDecimalValue(dt, row, dicHold["ResoldNotSellFrozenAmount"]);
                    model.NotSellAmount = ResoldNotSellAmount;
                    // Price and money columns are divided by 100, so raw 1234 becomes 12.34.
                    // Quantities and FloatRate are used as they come.
                    model.CostPrice = FormatterHelper.GetColDecimalValue(dt, row, dicHold["CostPrice"]) / 100;

                    decimal currenprice = FormatterHelper.GetColDecimalValue(dt, row, dicHold["CurrentPrice"]) / 100;
                    // A zero price is shown as "-". Any other price is formatted with two
                    // decimals, so raw 1999 becomes "19.99".
                    if (currenprice == 0)
                    {
                        model.CurrentPrice = "-";
                    }
                    else
                    {
                        model.CurrentPrice = Convert.ToString(currenprice.ToString("0.00"));
                    }

                    model.MarketValue = FormatterHelper.GetColDecimalValue(dt, row, dicHold["MarketValue"]) / 100;
                    model.FloatValue = FormatterHelper.GetColDecimalValue(dt, row, dicHold["IncomeBalance"]) / 100;
                    model.FloatRate = FormatterHelper.GetColDecimalValue(dt, row, dicHold["FloatRate"]);
                    model.ShareholderCode = FormatterHelper.GetColStringValue(dt, row, dicHold["ShareholderCode"]);
                    model.TradeAccount = FormatterHelper.GetColStringValue(dt, row, dicHold["TradeAccount"]);
                    model.MarketId = FormatterHelper.GetColStringValue(dt, row, dicHold["MarketId"]);
                    // The row colour is derived from FloatValue, the income balance after dividing
                    // by 100.
                    model.RowForeground = SpotSellConvert.Int2Foreground(model.FloatValue);
                    c.Add(model);
                }
            }
            return c;
        }

        /// <summary>
        /// Fetches funds again and leaves positions untouched.
        /// </summary>
        public void RefreshAsset()
        {
            AsyncQueryAsset();
        }


        private void AsyncQueryAsset()
        {
            AssetVis = Visibility.Visible;

            // If the request cannot be sent, a null table is recorded under the fund-query key,
            // the list is cleared and the indicator is hidden.
            if (!T2Func.QueryFunds(CallbackAsset))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryAsset, null);
                LstAsset = null;
                AssetVis = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 查询资金回调
        /// </summary>
        /// <param name="esbmsg">接收的消息类</param>
        /// <param name="dataTable">多行数据集</param>
        private void CallbackAsset(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryAsset, dataTable);

            // With no rows, the list becomes null instead of empty.
            if ((dataTable == null) || dataTable.Rows.Count < 1)
            {
                LstAsset = null;
                AssetVis = Visibility.Collapsed;
                return;
            }

            // The indicator is hidden on both the empty path and the filled path.
            LstAsset = DealAssetDt(dataTable);
            AssetVis = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds one AssetModel per row and returns an empty collection for a null table.
        /// </summary>
        private ObservableCollection<AssetModel> DealAssetDt(DataTable dt)
        {
            ObservableCollection<AssetModel> c = new ObservableCollection<AssetModel>();
            if (dt != null)
            {
                if (dicAsset == null)
                {
                    // FrozenBalance and the four formatted S columns are in the map, but their
                    // values are computed below instead of read.
                    dicAsset = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryAsset, "dgvSpotSaleQuery",
                    new List<string>() { "CalcAccount", "Currency", "CurBalance", "AvailableFunds", "TotalAsset", "ExtraStr1",  "ExtraStr2",  "ExtraStr3",  "ExtraStr4",  "ExtraStr5","FrozenBalance","CurBalanceS","AvailableFundsS","TotalAssetS","FrozenBalanceS" });
                }
                foreach (DataRow row in dt.Rows)
                {
                    AssetModel model = new AssetModel();
                    model.CalcAccount = FormatterHelper.GetColStringValue(dt, row, dicAsset["CalcAccount"]);
                    model.Currency = FormatterHelper.GetColStringValue(dt, row, dicAsset["Currency"]);
                    model.CurBalance = FormatterHelper.GetColDecimalValue(dt, row, dicAsset["CurBalance"]) / 100;
                    model.AvailableFunds = FormatterHelper.GetColDecimalValue(dt, row, dicAsset["AvailableFunds"]) / 100;
                    model.TotalAsset = FormatterHelper.GetColDecimalValue(dt, row, dicAsset["TotalAsset"]) / 100;
                    // Frozen is the current balance minus available funds, so 1500.00 and 1200.00
                    // give 300.00.
                    model.FrozenBalance = model.CurBalance - model.AvailableFunds;
                    // N2 adds digit grouping by the current culture and two decimals, so 12345.6
                    // shows as ￥12,345.60 where commas group digits.
                    model.CurBalanceS = "￥" + string.Format("{0:N2}", model.CurBalance);
                    model.AvailableFundsS = "￥" + string.Format("{0:N2}", model.AvailableFunds);
                    model.TotalAssetS = "￥" + string.Format("{0:N2}", model.TotalAsset);
                    model.FrozenBalanceS = "￥" + string.Format("{0:N2}", model.FrozenBalance);
                    model.ExtraStr1 = FormatterHelper.GetColStringValue(dt, row, dicAsset["ExtraStr1"]);
                    model.ExtraStr2 = FormatterHelper.GetColStringValue(dt, row, dicAsset["ExtraStr2"]);
                    model.ExtraStr3 = FormatterHelper.GetColStringValue(dt, row, dicAsset["ExtraStr3"]);
                    model.ExtraStr4 = FormatterHelper.GetColStringValue(dt, row, dicAsset["ExtraStr4"]);
                    model.ExtraStr5 = FormatterHelper.GetColStringValue(dt, row, dicAsset["ExtraStr5"]);
                    c.Add(model);
                }
            }
            return c;
        }

        /// <summary>
        /// Change notification is raised only when the value actually changes.
        /// </summary>
        public Visibility AssetVis
        {
            get
            {
                return assetVis;
            }

            set
            {
                if (assetVis != value)
                {
                    assetVis = value;
                    OnPropertyChanged("AssetVis");
                }
            }
        }

        /// <summary>
        /// The comparison is by reference, so assigning the same collection again raises no
        /// notification, and changes made inside it are reported by the collection itself.
        /// </summary>
        public ObservableCollection<AssetModel> LstAsset
        {
            get
            {
                return lstAsset;
            }

            set
            {
                if (lstAsset != value)
                {
                    lstAsset = value;
                    OnPropertyChanged("LstAsset");
                }
            }
        }

        public ObservableCollection<HoldModel> LstHold
        {
            get
            {
                return lstHold;
            }

            set
            {
                if (lstHold != value)
                {
                    lstHold = value;
                    OnPropertyChanged("LstHold");
                }
            }
        }
        /// <summary>
        /// Bindable visibility flags. visHold starts as Visible, the enum's default value, and
        /// visAsset starts as Collapsed.
        /// </summary>
        Visibility visHold;
        public Visibility VisHold
        {
            get { return visHold; }
            set { if (visHold != value) { visHold = value; OnPropertyChanged("VisHold"); } }
        }
        Visibility visAsset = Visibility.Collapsed;
        public Visibility VisAsset
        {
            get { return visAsset; }
            set { if (visAsset != value) { visAsset = value; OnPropertyChanged("VisAsset"); } }
        }
    }
}
