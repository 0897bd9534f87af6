/*
 * Backs the funds and holdings panels with one shared view model instance, obtained through
 * GetHoldVm. Refresh, Query and RefreshCurrent send asynchronous T2 requests for funds and for
 * holdings. Each request's callback passes the returned DataTable to T2Helper, converts its rows
 * into AssetModel or HoldModel objects, and publishes them through LstAsset or LstHold. Funds and
 * holdings have separate loading indicators (AssetVis and the inherited Visloading), so both
 * requests can run at once and each clears only its own. While converting holdings, the code also
 * totals the quantity and profit columns into the single row of LstSummery. Column lookups go
 * through name dictionaries that are built on first use and kept for the instance's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using COM.Interface;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.Pickup.View;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using DB.Database;
using HSUCF.Communication;
using CCERStock = COM.Model.CCERStock;
using COM.Layout;
using HSUCF.WPF.Controls;
using LANVOVIK.Controls.Converter;


namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    /// <summary>
    /// Derives from DataGridViewModelBase, which supplies GetValue/SetValue, OnPropertyChanged and
    /// Visloading, plus the Query, RefreshCurrent and export hooks overridden below.
    /// </summary>
    public class AssetAndHoldViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// 窗口ViewModel对象
        /// </summary>
        private static AssetAndHoldViewModel holdVm;
        /// <summary>
        /// 持仓合计
        /// </summary>
        private ObservableCollection<HoldSumModel> lstSummery;
        /// <summary>
        /// 持仓界面可见性
        /// </summary>
        private Visibility visHold;
        /// <summary>
        /// 资金界面可见性
        /// </summary>
        private Visibility visAsset = Visibility.Collapsed;
        /// <summary>
        /// 资金界面加载圈可见性
        /// </summary>
        private Visibility assetVis = Visibility.Collapsed;
        /// <summary>
        /// 资金字典
        /// </summary>
        private Dictionary<string, string> dicAsset;
        /// <summary>
        /// 持仓字典
        /// </summary>
        private Dictionary<string, string> dicHold;
        /// <summary>
        /// 限制只可以创建一个对象
        /// </summary>
        private AssetAndHoldViewModel()
        {
        }


        #region property


        /// <summary>
        /// Holds a single summary row, created lazily with all totals at zero. DealholdDt
        /// overwrites the fields of element 0 rather than replacing the row, so bindings to that
        /// row stay attached.
        /// </summary>
        public ObservableCollection<HoldSumModel> LstSummery
        {
            get
            {
                if (lstSummery == null)
                {
                    lstSummery = new ObservableCollection<HoldSumModel>();
                    // The zero row lets the summary line show before any holdings query returns,
                    // and DealholdDt depends on index 0 existing.
                    lstSummery.Add(new HoldSumModel() { CurAmount = 0, CanUseAmount = 0, FreezeAmount = 0, IncomeBalance = 0 });
                }
                return lstSummery;
            }
        }
        /// <summary>
        /// VisHold and VisAsset raise change notification only when the value actually changes.
        /// visHold starts at the enum default (Visible), while visAsset starts Collapsed.
        /// </summary>
        public Visibility VisHold
        {
            get
            {
                return visHold;
            }
            set
            {
                if (visHold != value)
                {
                    visHold = value;
                    OnPropertyChanged("VisHold");
                }
            }
        }
        public Visibility VisAsset
        {
            get
            {
                return visAsset;
            }
            set
            {
                if (visAsset != value)
                {
                    visAsset = value;
                    OnPropertyChanged("VisAsset");
                }
            }
        }

        /// <summary>
        /// Stored through the base class's GetValue/SetValue. It is set to null when a query fails
        /// or returns no rows, and replaced with a new collection on success.
        /// </summary>
        public ObservableCollection<HoldModel> LstHold
        {
            get { return GetValue(() => LstHold); }
            set { SetValue(() => LstHold, value); }
        }
        public ObservableCollection<AssetModel> LstAsset
        {
            get { return GetValue(() => LstAsset); }
            set { SetValue(() => LstAsset, value); }
        }
        /// <summary>
        /// Loading indicator for the funds request only; the holdings request uses the inherited
        /// Visloading.
        /// </summary>
        public Visibility AssetVis
        {
            get { return assetVis; }
            set
            {
                if (assetVis != value)
                {
                    assetVis = value;
                    OnPropertyChanged("AssetVis");
                }
            }
        }
        #endregion
        #region method


        /// <summary>
        /// 单例模式:获取窗口ViewModel对象
        /// </summary>
        /// <returns></returns>
        public static AssetAndHoldViewModel GetHoldVm()
        {
            // Creates the one instance on first call; the private constructor keeps other code
            // from making more.
            if (holdVm == null)
            {
                holdVm = new AssetAndHoldViewModel();
            }
            return holdVm;
        }
        /// <summary>
        /// 刷新持仓查询界面
        /// </summary>
        public void RefreshHold(string mode = "7")
        {
            // Only starts the request; the holdings arrive later in CallbackHold.
            AsyncQueryHold(mode);
        }
        /// <summary>
        /// 刷新资金查询界面
        /// </summary>
        public void RefreshAsset()
        {
            // Only starts the request; the funds arrive later in CallbackAsset.
            AsyncQueryAsset();
        }
        /// <summary>
        /// 代码列表分时按钮
        /// </summary>
        /// <param name="stockCode"></param>
        public void ToFenTime(string stockCode)
        {
            CCERStock tmpStock = null;
            // An empty code or a missing stock list leaves tmpStock null, which falls through to
            // the not-found message below.
            if (stockCode != "" && Database.AllStockList != null)
            {
                foreach (COM.Model.CCERStock stock in Database.AllStockList)
                {
                    // Linear scan in which the first stock whose ProdCode equals the code wins.
                    if (((Stock)stock).ProdCode == stockCode)
                    {
                        tmpStock = stock;
                        break;
                    }
                }
            }
            // QuoteStock is assigned even when no match was found, so a failed lookup clears the
            // current quote stock.
            Database.QuoteStock = tmpStock;
            if (Database.QuoteStock != null)
            {
                // Switches the current layout to the time chart panel and plugin for the selected
                // stock.
                LayoutOperation.CurLayout.CurPanelId = Convert.ToInt32(LayoutOperation.PANELTYPE.TimeChart);
                LayoutOperation.CurLayout.CurPluginId = 1003;
            }
            else
            {
                HsMessageBox.Show(XmlGlobal.GB_MessageBoxDic["NoStock"]);
            }
        }

        /// <summary>
        /// 查询资金信息
        /// </summary>
        private void AsyncQueryAsset()
        {
            // The spinner is shown before sending, so every path that ends the request must hide
            // it again.
            AssetVis = Visibility.Visible;
            // A false return means the request was not sent and CallbackAsset will never run. This
            // branch therefore does the callback's empty-result work itself: it passes a null
            // table to T2Helper, clears the list and hides the spinner.
            if (!T2Func.QueryFunds(CallbackAsset))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryAsset, null);
                LstAsset = null;
                AssetVis = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 接口返回回调函数
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void CallbackAsset(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // The table reaches T2Helper before any checks, so null and empty responses are passed
            // on too.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryAsset, dataTable);
            // No rows is handled like a failed query: the grid is cleared by setting LstAsset to
            // null rather than to an empty collection.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                LstAsset = null;
                AssetVis = Visibility.Collapsed;
                return;
            }
            LstAsset = DealAssetDt(dataTable);
            AssetVis = Visibility.Collapsed;
        }


        /// <summary>
        /// 格式化资金数据列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<AssetModel> DealAssetDt(DataTable dt)
        {
            ObservableCollection<AssetModel> bmLst = new ObservableCollection<AssetModel>();
            // A null table yields an empty collection.
            if (dt != null)
            {
                // The map from logical name to column is built once per instance, from the
                // QueryAsset output definition for the dgvSpotSaleQuery grid. Every name added
                // here must be present in that map, or the dictionary lookups below throw
                // KeyNotFoundException.
                if (dicAsset == null)
                {
                    List<string> lstNames = new List<string>();
                    lstNames.Add("CalcAccount");
                    lstNames.Add("Currency");
                    lstNames.Add("CurBalance");
                    lstNames.Add("AvailableFunds");
                    lstNames.Add("TotalAsset");

                    lstNames.Add("ExtraStr1");
                    lstNames.Add("ExtraStr2");
                    lstNames.Add("ExtraStr3");
                    lstNames.Add("ExtraStr4");
                    lstNames.Add("ExtraStr5");
                    dicAsset = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryAsset, "dgvSpotSaleQuery", lstNames);
                }
                foreach (DataRow row in dt.Rows)
                {
                    AssetModel aModel = new AssetModel();
                    aModel.CalcAccount = FormatterHelper.GetColStringValue(dt, row, dicAsset["CalcAccount"]);
                    aModel.Currency = FormatterHelper.GetColStringValue(dt, row, dicAsset["Currency"]);
                    // Money columns are divided by 100; for example, a raw CurBalance of 123456
                    // becomes 1234.56.
                    aModel.CurBalance = FormatterHelper.GetColDecimalValue(dt, row, dicAsset["CurBalance"]) / 100;
                    aModel.AvailableFunds = FormatterHelper.GetColDecimalValue(dt, row, dicAsset["AvailableFunds"]) / 100;
                    aModel.TotalAsset = FormatterHelper.GetColDecimalValue(dt, row, dicAsset["TotalAsset"]) / 100;
                    aModel.ExtraStr1 = FormatterHelper.GetColStringValue(dt, row, dicAsset["ExtraStr1"]);
                    aModel.ExtraStr2 = FormatterHelper.GetColStringValue(dt, row, dicAsset["ExtraStr2"]);
                    aModel.ExtraStr3 = FormatterHelper.GetColStringValue(dt, row, dicAsset["ExtraStr3"]);
                    aModel.ExtraStr4 = FormatterHelper.GetColStringValue(dt, row, dicAsset["ExtraStr4"]);
                    aModel.ExtraStr5 = FormatterHelper.GetColStringValue(dt, row, dicAsset["ExtraStr5"]);
                    bmLst.Add(aModel);
                }
            }

            return bmLst;
        }

        /// <summary>
        /// 查询持仓信息
        /// </summary>
        private void AsyncQueryHold(string mode = "7")
        {
            Visloading = Visibility.Visible;
            // Handles failure the same way as AsyncQueryAsset: a false return means CallbackHold
            // will not run, so the cleanup happens here.
            if (!T2Func.QueryHold("19", CallbackHold))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHold, null);
                LstHold = null;
                Visloading = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 接口返回回调函数
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void CallbackHold(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHold, dataTable);
            // An empty result returns before DealholdDt runs, so LstSummery keeps the totals from
            // the previous non-empty response.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                LstHold = null;
                Visloading = Visibility.Collapsed;
                return;
            }
            LstHold = DealholdDt(dataTable);
            Visloading = Visibility.Collapsed;
        }


        /// <summary>
        /// 格式化持仓数据列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ObservableCollection<HoldModel> DealholdDt(DataTable dt)
        {
            ObservableCollection<HoldModel> bmLst = new ObservableCollection<HoldModel>();
            if (dt != null)
            {
                // Built once from the QueryHold output definition for the dgvSpotSaleHold grid,
                // which is the same grid name Export2Excel uses.
                if (dicHold == null)
                {
                    List<string> lstNames = new List<string>();
                    lstNames.Add("ProdCode");
                    lstNames.Add("ProdName");
                    lstNames.Add("ProdType");
                    lstNames.Add("CurAmount");
                    lstNames.Add("CanUseAmount");

                    lstNames.Add("ContractNo");
                    lstNames.Add("TradeAccount");

                    lstNames.Add("FreezeAmount");
                    lstNames.Add("IncomeBalance");
                    lstNames.Add("LastPrice");

                    lstNames.Add("MarketId");
                    lstNames.Add("ExtraStr1");
                    lstNames.Add("ExtraStr2");
                    lstNames.Add("ExtraStr3");
                    lstNames.Add("ExtraStr4");
                    lstNames.Add("ExtraStr5");
                    dicHold = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryHold, "dgvSpotSaleHold", lstNames);
                }

                // Index numbers rows from 1 in response order, and the four running totals start
                // at zero for each response.
                int i = 0;
                decimal tmpCurAmount = 0;
                decimal tmpCanUseAmount = 0;
                decimal tmpFreezeAmount = 0;
                decimal tmpIncomeBalance = 0;
                foreach (DataRow row in dt.Rows)
                {
                    i++;
                    HoldModel vModel = new HoldModel();
                    vModel.Index = i;
                    vModel.ProdCode = FormatterHelper.GetColStringValue(dt, row, dicHold["ProdCode"]); //证券代码
                    vModel.ProdName = FormatterHelper.GetColStringValue(dt, row, dicHold["ProdName"]);//证券名称
                    vModel.ProdType = FormatterHelper.GetColStringValue(dt, row, dicHold["ProdType"]);
                    // Quantities are taken as they are, while IncomeBalance and LastPrice are
                    // divided by 100.
                    vModel.CurAmount = FormatterHelper.GetColDecimalValue(dt, row, dicHold["CurAmount"]);//数量
                    vModel.CanUseAmount = FormatterHelper.GetColDecimalValue(dt, row, dicHold["CanUseAmount"]);//可用数量
                    vModel.FreezeAmount = FormatterHelper.GetColDecimalValue(dt, row, dicHold["FreezeAmount"]);//冻结数量
                    // For example, a raw value of -2550 becomes -25.50.
                    vModel.IncomeBalance = FormatterHelper.GetColDecimalValue(dt, row, dicHold["IncomeBalance"]) / 100;//浮动盈亏

                    // The row color is derived from the IncomeBalance after it has been divided.
                    vModel.RowForeground = SpotSellConvert.Int2Foreground(vModel.IncomeBalance);//浮动盈亏
                    vModel.LastPrice = FormatterHelper.GetColDecimalValue(dt, row, dicHold["LastPrice"]) / 100;//行情
                    vModel.MarketId = FormatterHelper.GetColStringValue(dt, row, dicHold["MarketId"]);
                    vModel.TradeAccount = FormatterHelper.GetColStringValue(dt, row, dicHold["TradeAccount"]);
                    vModel.ContractNo = FormatterHelper.GetColStringValue(dt, row, dicHold["ContractNo"]);
                    vModel.ExtraStr1 = FormatterHelper.GetColStringValue(dt, row, dicHold["ExtraStr1"]);//最新备案价
                    vModel.ExtraStr2 = FormatterHelper.GetColStringValue(dt, row, dicHold["ExtraStr2"]);//前一交易日价格：上次清算价
                    vModel.ExtraStr3 = FormatterHelper.GetColStringValue(dt, row, dicHold["ExtraStr3"]);//标的物品种名称
                    vModel.ExtraStr4 = FormatterHelper.GetColStringValue(dt, row, dicHold["ExtraStr4"]);//标的物品种代码
                    vModel.ExtraStr5 = FormatterHelper.GetColStringValue(dt, row, dicHold["ExtraStr5"]);//权利证书代码
                    bmLst.Add(vModel);
                    // Totals use the converted values, so the summed IncomeBalance is also in
                    // divided units; two rows with CurAmount 10 and 5 give a total of 15.
                    tmpCurAmount += vModel.CurAmount;
                    tmpCanUseAmount += vModel.CanUseAmount;
                    tmpFreezeAmount += vModel.FreezeAmount;
                    tmpIncomeBalance += vModel.IncomeBalance;
                }
                // Writes into the existing summary row instead of replacing it.
                LstSummery[0].CanUseAmount = tmpCanUseAmount;
                LstSummery[0].CurAmount = tmpCurAmount;
                LstSummery[0].FreezeAmount = tmpFreezeAmount;
                LstSummery[0].IncomeBalance = tmpIncomeBalance;
            }
            return bmLst;
        }
        /// <summary>
        /// 资金持仓界面是否可导出当前行数据到EXCEL表格
        /// </summary>
        /// <returns></returns>
        public override bool CanExport()
        {
            // Only the holdings list decides whether export is possible; funds rows are not
            // considered.
            return LstHold != null && LstHold.Count > 0 ? true : false;
        }
        /// <summary>
        /// 资金持仓界面导出当前行数据到EXCEL表格
        /// </summary>
        /// <param name="file"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool Export2Excel(string file, out string result)
        {
            // Exports LstHold with the column layout of the QueryHold output for dgvSpotSaleHold.
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryHold, "dgvSpotSaleHold", LstHold, file, out result);
        }

        #endregion


        #region 接口实现

        // 刷新数据
        public override void RefreshCurrent()
        {
            // Both requests are sent back to back and complete independently, each hiding its own
            // spinner.
            AsyncQueryAsset();
            AsyncQueryHold();
        }

        /// <summary>
        /// The argument is not used; a query simply reloads funds and holdings.
        /// </summary>
        protected override void Query(object obj)
        {
            AsyncQueryAsset();
            AsyncQueryHold();
        }

        #endregion

    }
}
