/*
 * Loads the day's deals into a grid-bound list and keeps a one-row summary of totals, through a
 * single shared view model instance. Query and RefreshCurrent both call QueryTodayDeal, which
 * takes no date range. It resets the summary totals, shows the loading indicator and sends the
 * request with CallbackTodayDeal as the handler. The callback stores the table with T2Helper and
 * converts the rows on a background task through DealDt. DealDt builds each model, sums amount,
 * money and Farex into LstSummery[0], and the continuation assigns the list.
 */
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.T2;
using COM.T2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using COM.XmlOperate;
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.Controls.Converter;
using HSUCF.Communication;
using System.Threading.Tasks;
using System.Windows;

namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    /// <summary>
    /// Created only through GetVm, because the constructor is private.
    /// </summary>
    public class TodayDealViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// The single instance handed out by GetVm.
        /// </summary>
        private static TodayDealViewModel vm;
        /// <summary>
        /// Backing store for LstSummery, created on first read with one zeroed row.
        /// </summary>
        private ObservableCollection<TodayDealSumModel> lstSummery;
        /// <summary>
        /// Column map for QueryTodayDeal and grid dgvSpotSaleNowDayDeal; DealDt fills it once.
        /// </summary>
        private Dictionary<string, string> dic;

        private TodayDealViewModel()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same instance on every later
        /// call.
        /// </summary>
        public static TodayDealViewModel GetVm()
        {
            if (vm == null)
            {
                vm = new TodayDealViewModel();
            }
            return vm;
        }

        private void QueryTodayDeal()
        {
            // Shown before sending; every completion path hides it.
            Visloading = System.Windows.Visibility.Visible;
            // Totals are zeroed before each request, so a failed or empty query leaves a summary
            // of zeros rather than the previous day's figures.
            this.LstSummery[0].Farex = 0;
            this.LstSummery[0].DealMoney = 0;
            this.LstSummery[0].DealAmount = 0;
            // A false return means nothing was sent, so this branch clears the stored table and
            // the list itself.
            if (!T2Func.QueryTodayDeal(CallbackTodayDeal))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryTodayDeal, null);
                LstTodayDeal = null;
                Visloading = System.Windows.Visibility.Hidden; 
            }
        }

        private void CallbackTodayDeal(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Stored before the checks, so an empty result also replaces the stored table.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryTodayDeal, dataTable);
            // With no rows, the list is nulled and the totals keep the zeros set in
            // QueryTodayDeal.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                LstTodayDeal = null;
                Visloading = System.Windows.Visibility.Hidden;
                return;
            }
            // DealDt runs off the calling thread and also writes the summary totals. The
            // continuation assigns the list afterwards.
            Task.Factory.StartNew(() =>
            {
                return DealDt(dataTable);
            })
            .ContinueWith(t =>
            {
                // The list is assigned only once conversion and totalling have finished.
                LstTodayDeal = t.Result;
                Visloading = System.Windows.Visibility.Hidden;
            });
        }
        /// <summary>
        /// Converts every row to a TodayDealModel and writes the sums of DealAmount, DealMoney and
        /// Farex into LstSummery[0]. A null table returns an empty list and leaves the totals
        /// unchanged.
        /// </summary>
        private ObservableCollection<TodayDealModel> DealDt(DataTable dt)
        {
            ObservableCollection<TodayDealModel> lstTodayDeal = new ObservableCollection<TodayDealModel>();
            if (dt != null)
            {
                if (dic == null)
                {
                    // Every key looked up through dic below appears in this list.
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryTodayDeal, "dgvSpotSaleNowDayDeal", new System.Collections.Generic.List<string>() {	 
																			"ProdCode", 
																			"ProdName", 
																			"oppUserName", 
																			"oppUserId", 
																			"DealPrice", 
																			"DealAmount", 
																			"EntrustBs", 
																			"DealMoney", 
																			"Farex", 
																			"DealTime", 
																			"StrEntrustNo", 
																			"StrDealNo", 
																			"EntrustNo", 
																			"DealNo", 
																			"MarketID", 
																			"TradeAccount", 
																			"ContractNo", 
																			"ExtraStr1", 
																			"ExtraStr2", 
																			"ExtraStr3", 
																			"ExtraStr4", 
																			"ExtraStr5" });
                }

                // Rows are numbered from 1 in table order.
                int index = 0;
                // Running totals: d1 sums DealAmount, d2 sums DealMoney and d3 sums Farex.
                decimal d1 = 0;
                decimal d2 = 0;
                decimal d3 = 0;
                foreach (DataRow row in dt.Rows)
                {
                    ++index;
                    // DealPrice, DealMoney and Farex are divided by 100, while DealAmount is kept
                    // as read, so a raw DealMoney of 25000 becomes 250. RowForeground is derived
                    // from the same EntrustBs value, and EntrustNo and DealNo are read as ints
                    // alongside their string forms.
                    TodayDealModel model = new TodayDealModel()
                    {
                        Index = index,
                        ProdCode = FormatterHelper.GetColStringValue(dt, row, dic["ProdCode"]),
                        ProdName = FormatterHelper.GetColStringValue(dt, row, dic["ProdName"]),
                        oppUserId = FormatterHelper.GetColStringValue(dt, row, dic["oppUserId"]),
                        oppUserName = FormatterHelper.GetColStringValue(dt, row, dic["oppUserName"]),
                        DealPrice = FormatterHelper.GetColDecimalValue(dt, row, dic["DealPrice"]) / 100,
                        DealAmount = FormatterHelper.GetColDecimalValue(dt, row, dic["DealAmount"]),
                        EntrustBs = FormatterHelper.GetColStringValue(dt, row, dic["EntrustBs"]),
                        RowForeground = SpotSellConvert.String2Foreground(FormatterHelper.GetColStringValue(dt, row, dic["EntrustBs"])),
                        DealMoney = FormatterHelper.GetColDecimalValue(dt, row, dic["DealMoney"]) / 100,
                        Farex = FormatterHelper.GetColDecimalValue(dt, row, dic["Farex"]) / 100,
                        DealTime = FormatterHelper.DealTime(FormatterHelper.GetColStringValue(dt, row, dic["DealTime"])),
                        EntrustNo = FormatterHelper.GetColIntValue(dt, row, dic["EntrustNo"]),
                        DealNo = FormatterHelper.GetColIntValue(dt, row, dic["DealNo"]),
                        StrEntrustNo = FormatterHelper.GetColStringValue(dt, row, dic["StrEntrustNo"]),
                        StrDealNo = FormatterHelper.GetColStringValue(dt, row, dic["StrDealNo"]),
                        MarketID = FormatterHelper.GetColStringValue(dt, row, dic["MarketID"]),
                        TradeAccount = FormatterHelper.GetColStringValue(dt, row, dic["TradeAccount"]),
                        ContractNo = FormatterHelper.GetColStringValue(dt, row, dic["ContractNo"]),
                        ExtraStr1 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr1"]),
                        ExtraStr2 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr2"]),
                        ExtraStr3 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr3"]),
                        ExtraStr4 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr4"]),
                        ExtraStr5 = FormatterHelper.GetColStringValue(dt, row, dic["ExtraStr5"])
                    };

                    // The totals add the already scaled values. For example, two rows with
                    // DealMoney 250 and 100.5 give d2 = 350.5.
                    d1 += model.DealAmount;
                    d2 += model.DealMoney;
                    d3 += model.Farex;
                
                    lstTodayDeal.Add(model);
                }


                // The totals replace the zeros set before the request. They are written to the
                // existing summary row, not to a new one.
                LstSummery[0].Farex = d3;
                LstSummery[0].DealMoney = d2;
                LstSummery[0].DealAmount = d1;
            }

            return lstTodayDeal;
        }

        /// <summary>
        /// Always holds exactly one row. It is created with zeros on first read, and QueryTodayDeal
        /// and DealDt update that row in place.
        /// </summary>
        public ObservableCollection<TodayDealSumModel> LstSummery
        {
            get
            {
                if (lstSummery == null)
                {
                    lstSummery = new ObservableCollection<TodayDealSumModel>();
                    lstSummery.Add(new TodayDealSumModel() { DealAmount = 0, DealMoney = 0, Farex = 0 });
                }
                return lstSummery;
            }
        }

        /// <summary>
        /// Starts Collapsed, and notifies only when the value actually changes.
        /// </summary>
        private Visibility visDeal = Visibility.Collapsed;
        public Visibility VisDeal
        {
            get
            {
                return visDeal;
            }
            set
            {
                if (visDeal != value)
                {
                    visDeal = value;
                    OnPropertyChanged("VisDeal");
                }
            }
        }

        public ObservableCollection<TodayDealModel> LstTodayDeal
        {
            get { return GetValue(() => LstTodayDeal); }
            set { SetValue(() => LstTodayDeal, value); }
        }

        /// <summary>
        /// Ignores its argument; there are no dates to check.
        /// </summary>
        protected override void Query(object obj)
        {
            QueryTodayDeal();
        }

        /// <summary>
        /// Re-runs the same query as Query.
        /// </summary>
        public override void RefreshCurrent()
        {
            QueryTodayDeal();
        }

        public override bool Export2Excel(string file, out string result)
        {
            // Uses the same function constant and grid name that DealDt uses for its column map.
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryTodayDeal, "dgvSpotSaleNowDayDeal", this.LstTodayDeal, file, out result);
        }

        public override bool CanExport()
        {
            // Export needs at least one deal; null counts as empty.
            if (LstTodayDeal == null || LstTodayDeal.Count <= 0)
            {
                return false;
            }

            return true;
        }
    }
}
