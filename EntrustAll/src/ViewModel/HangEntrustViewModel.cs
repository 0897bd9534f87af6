/*
 * View model for a trade-entry screen that keeps the order price in step with market data. It also
 * keeps a tick-by-tick trade list and a five-level quote panel, and switches among four lower
 * grids: holdings, today's orders, assets and today's deals. Market snapshots enter through
 * UpdatePirce, which hands them to UpdataTimeAndFive; that method either rebuilds LstTime from the
 * snapshot or derives one new trade from the growth in cumulative volume, and posts list changes
 * to the UI dispatcher. Balance and maximum quantity come from an asynchronous T2 query whose
 * callback reads the buy or sell limit picked by the preceding GetBalance call. DgIndex selects
 * which child view model the export and paging methods forward to.
 */
using LANVOVIK.Controls;
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.Controls.ViewModel;
using LANVOVIK.SpotSale.CtrlContent;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using HangSettings = COM.XmlOperate.TradeSettings;
using LANVOVIK.Trade.Query.Model;
using LANVOVIK.Trade.Query.ViewModel;
using COM.Interface;
using COM.Model;
using COM.TradeCore;
using COM.XmlOperate;
using DB.Database;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using H5SDK.Connection;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using COM.T2;
using System.Data;
namespace EntrustAll.ViewModel
{
	/// <summary>
	/// Combines order entry with the lower grids and implements the export and paging contracts by
	/// forwarding each call to the child view model picked by dgIndex.
	/// </summary>
	public class HangEntrustViewModel : AsyncXHTYEntrustViewModel, ITradeFunc, IUpdataUC, IExTradeFunc, IHandle<TransactionInfo>
	{

        /// <summary>
        /// Tick list shown beside the quote panel; its first row is treated as the newest trade
        /// when a new one is derived.
        /// </summary>
        private ObservableCollection<TransactionInfo> lstTime;

        /// <summary>
        /// Replacing the collection raises change notification so bound views rebind to the new
        /// list; a null value empties the display.
        /// </summary>
        public ObservableCollection<TransactionInfo> LstTime
        {
            get { return lstTime; }
            set
            {
                lstTime = value;
                this.OnPropertyChanged("LstTime");
            }
        }
        /// <summary>
        /// Raised after the follow flag actually changes, with the new value.
        /// </summary>
        public delegate void IsFollowChange(bool isFollow);
        public event IsFollowChange isFollowChange;

        private string entrustbs = "";
        /// <summary>
        /// Only a real change runs OnFollowChange, so setting the same value twice never resets a
        /// price the user typed.
        /// </summary>
        public bool IsFollow
        {
            get { return isFollow; }
            set
            {
                if (isFollow != value)
                {
                    this.isFollow = value;
                    // Runs before the property notification, so Price is already updated when
                    // bindings see IsFollow change.
                    OnFollowChange(value);
                    OnPropertyChanged("IsFollow");
                }

            }
        }

        public bool LockCode
        {
            get { return codeLock; }
            set
            {
                // Early return avoids a change notification when the value is unchanged.
                if (codeLock == value)
                    return;
                codeLock = value;
                OnPropertyChanged("LockCode");
            }
        }

        public bool IsNoName
        {
            get { return isNoName; }
            set
            {
                if (isNoName != value)
                {
                    isNoName = value;
                    OnPropertyChanged("IsNoName");
                }
            }
        }

        /// <summary>
        /// Tab index of the lower grids: 0 holdings, 1 today's orders, 2 assets, 3 today's deals.
        /// </summary>
        public int DgIndex
        {
            get { return dgIndex; }
            set
            {
                if (dgIndex != value)
                {
                    dgIndex = value;
                    OnDgIndexChange(value);
                    OnPropertyChanged("DgIndex");
                }
            }
        }

        /// <summary>
        /// Turning follow on snaps Price to the last known market price at once instead of waiting
        /// for the next snapshot; turning it off leaves Price as it is.
        /// </summary>
        private void OnFollowChange(bool value)
        {
            if (value)
            {
                Price = latestPrice;
            }
            if (isFollowChange != null)
            {
                isFollowChange(value);
            }
        }

        /// <summary>
        /// Hides every grid, then shows and reloads only the one for the chosen tab. Nothing
        /// happens until EntrustDg has been read at least once, since entrustDg is created lazily
        /// by that getter.
        /// </summary>
        protected void OnDgIndexChange(int value)
        {
            if (entrustDg == null)
            {
                return;
            }
            // Reading VmOrder and VmDeal here creates them through their lazy getters, which is
            // why the cases below can use the vmOrder and vmDeal fields directly.
            VmOrder.VisOrder = entrustDg.VisAsset = entrustDg.VisHold = VmDeal.VisDeal = System.Windows.Visibility.Collapsed;
            switch (value)
            {
                case 0:
                    entrustDg.VisHold = Visibility.Visible;
                    entrustDg.QueryHold();
                    break;
                case 1:
                    vmOrder.VisOrder = System.Windows.Visibility.Visible;
                    vmOrder.Refresh();
                    break;
                case 2:// 资产
                    entrustDg.VisAsset = Visibility.Visible;
                    entrustDg.RefreshAsset();
                    break;
                case 3:
                    vmDeal.VisDeal = System.Windows.Visibility.Visible;
                    vmDeal.Refresh();
                    break;
                // Any index outside 0 to 3 shows the holdings grid without reloading it.
                default: entrustDg.VisHold = Visibility.Visible; break;
            }
        }



        // 当前数据
        private bool isFollow;// 委托窗口是否跟随盘口五档
        private bool codeLock; // 代码框是否被锁定
        private bool isNoName;// 条目显示股票名称，这个将会被废弃
        private int dgIndex;
        protected bool isOK;// 委托成功？

        // 盘口价格
        private decimal totalBalance;
        /// <summary>
        /// Last price of the current security, or its previous close when no trade has printed yet;
        /// 0 when no snapshot is available.
        /// </summary>
        public decimal latestPrice;// 最新价
        protected CCERStock curStock;// 当前证券

        /// <summary>
        /// The holdings and asset tabs share this one view model; the order and deal tabs each have
        /// their own.
        /// </summary>
        private HangAssetAndHoldViewModel entrustDg;// 资产和持仓
        private TodayOrderViewModel vmOrder;// 当日委托 
        private TodayDealViewModel vmDeal; // 当日成交

        // 资金账号市场Id
        private string marketId;



        #region T2成交明细
        /// <summary>
        /// Static, so every instance of this view model serialises its snapshot processing through
        /// one lock.
        /// </summary>
        private static object o = new object();
        /// <summary>
        /// Points the shared quote helper at curStock when it has no stock yet, when its code
        /// differs from StockCode, or when refresh forces it. With refresh true and curStock null
        /// this clears the helper's stock.
        /// </summary>
        protected void SubHQ(bool refresh = false)
        {
            if (HQForTradeHelper.Instance.CurStock == null)
            {
                HQForTradeHelper.Instance.SetCurrentStock(curStock);
            }
            else
            {
                if (refresh || HQForTradeHelper.Instance.CurStock.ProdCode != this.StockCode)
                {
                    HQForTradeHelper.Instance.SetCurrentStock(curStock);
                }
            }
        }


        /// <summary>
        /// 设置最新价格等
        /// </summary>
        /// <param name="stock"></param>
        protected void UpdatePirce(SpotData stock, bool isFirst)
        {
            // A null snapshot clears the trade list and sets latestPrice to 0.
            if (stock != null)
            {
                // A snapshot without a trade list is treated as a first load so the list gets
                // rebuilt rather than extended.
                if (stock.Transactions == null)
                {
                    isFirst = true;
                    if (Database.QuoteStock != null)
                    {
                        // Passes the lot size of the quoted stock, read from Database.QuoteStock,
                        // and is skipped when no quote stock is set.
                        H5ServiceCaller.SetLatestTick(stock, SearchDirection.Later, Database.QuoteStock.SharesPerHand);
                    }
                }
                UpdataTimeAndFive(stock, isFirst);
                // Example: last 0 and preClose 10.50 gives latestPrice 10.50; last 10.62 gives
                // 10.62.
                latestPrice = stock.last == 0m ? stock.preClose : stock.last;
                // While following, every snapshot overwrites the user's price with the latest one.
                if (isFollow)
                {
                    Price = latestPrice;
                }
            }
            else
            {
                LstTime = null;
                latestPrice = 0;
            }
        }

        /// <summary>
        /// Public entry that always rebuilds the trade list from the snapshot instead of appending
        /// to it.
        /// </summary>
        public void UpdataTimeAndFive(SpotData stock)
        {
            UpdataTimeAndFive(stock, true);
        }
        /// <summary>
        /// Snapshots for any code other than StockCode are ignored, so late data for a previously
        /// shown stock cannot overwrite the current display.
        /// </summary>
        private void UpdataTimeAndFive(SpotData stock, bool isFirst)
        {
            if (stock == null)
            {
                return;
            }
            if (stock.ProdCode == this.StockCode)
            {
                lock (o)
                {
                    // Works on a deep copy so the trade built here and the quote panel update use
                    // values that later changes to the caller's snapshot cannot alter.
                    SpotData t = stock.DeepClone();

                    // On a first load the list is copied from the snapshot and totalBalance stores
                    // its cumulative volume as the baseline for later deltas.
                    if (isFirst)
                    {
                        LstTime = SnapShotCaches.Instance.copy(t.Transactions);
                        totalBalance = stock.vol;
                    }
                    else
                    {
                        // Holds the new cumulative volume; it becomes the baseline only when a
                        // trade is actually derived below.
                        decimal tempTotal = t.vol;

                        // A trade is derived only from a known non-zero baseline and a rising
                        // volume. Example: baseline 1,000 and vol 1,300 give a trade of 300 at the
                        // snapshot's last price; equal or lower volume adds nothing and keeps the
                        // baseline.
                        if (totalBalance != 0 && t.vol > totalBalance)
                        {
                            TransactionInfo tran = new TransactionInfo();
                            tran.BusinessAmount = t.vol - totalBalance;
                            tran.BusinessTime = t.dataTimeStamp;
                            tran.HqPrice = t.last;
                            // Direction comes from the quote helper, given the last price, the
                            // panel's best buy and best sell prices and the snapshot's first bid
                            // price; it reads index 0 of all three arrays, so they must hold at
                            // least one level.
                            tran.BusinessDirection = HQForTradeHelper.Instance.SetFlag(t.last, FivePostionViewModel.GetInstance().BuyPostion[0].EntrustPx, FivePostionViewModel.GetInstance().SellPostion[0].EntrustPx, t.bidInfos[0].Price);
                            // Only directions 0 and 1 get a text from the connection's dictionary;
                            // any other value leaves the text unset.
                            if (tran.BusinessDirection == 0)
                            {
                                tran.BusinessDictStr = SdkConnection.Instance.BS_Dic[0];
                            }
                            else if (tran.BusinessDirection == 1)
                            {
                                tran.BusinessDictStr = SdkConnection.Instance.BS_Dic[1];
                            }
                            // Default flag, kept when the list is empty; otherwise 1, -1 or 0 as
                            // the new price is above, below or equal to the newest listed price.
                            tran.PriceChgFlag = 0;

                            // The price-change flag compares with the newest tick already in the
                            // list, its first row. A null or empty list leaves it at 0.
                            if (LstTime != null && LstTime.Count > 0)
                            {
                                if (tran.HqPrice > LstTime.First().HqPrice)
                                {
                                    tran.PriceChgFlag = 1;
                                }
                                else if (tran.HqPrice < LstTime.First().HqPrice)
                                {
                                    tran.PriceChgFlag = -1;
                                }
                                else
                                {
                                    tran.PriceChgFlag = 0;
                                }
                            }

                            // The insert is posted to the UI thread because LstTime is a bound
                            // ObservableCollection. The lambda reads LstTime when it runs, so it
                            // targets whatever list is current at that moment.
                            Application.Current.Dispatcher.BeginInvoke(
                                new Action(() =>
                                {
                                    HQForTradeHelper.Instance.InsertTransaction(tran, LstTime);
                                })
                                );
                            // Moves the baseline forward so the next snapshot measures only volume
                            // traded after this one.
                            totalBalance = tempTotal;
                        }
                    }
                    // The quote panel is refreshed for every matching snapshot, first load or not,
                    // with the configured number of levels.
                    FivePostionViewModel.GetInstance().UpdataUI(t,LANVOVIKConfig.FivePostionCount);
                }
            }
        }
        #endregion
        /// <summary>
        /// Stores the direction for CallbackBalance: "1" makes it read the buy limit, any other
        /// value the sell limit. Overlapping requests share this one field, so the last call
        /// decides how every later callback reads its table.
        /// </summary>
        protected void GetBalance(string code, string account, string entrustBS = "1")
        {
            entrustbs = entrustBS;
            // Returns false when the request could not be sent; in that case the callback never
            // runs, so the cached result table, Fund and MaxAmount are cleared here instead.
            if (!T2Func.QueryInfo(account, "10", code, Price, CallbackBalance))
            {
                // 如果请求失败，则把所有字段都改成空的,股票余额也归纳到0去
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryInfo, null);
                Fund = 0;
                MaxAmount = 0;
            }
        }

        /// <summary>
        /// 查询账号的余额回调
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void CallbackBalance(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            // Caches the raw result table before parsing, including a null table.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryInfo, dataTable);
            // Stays 0 for an empty or missing table, so Fund is reset to 0 rather than keeping an
            // old value.
            decimal balance = 0;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                if (dataTable.Columns.Contains("enable_balance"))
                {
                    // Only the first row is read, and the value is divided by 100: a raw 12345
                    // becomes 123.45.
                    balance = Convert.ToDecimal(dataTable.Rows[0]["enable_balance"]) / 100;
                }

                // Direction was saved by GetBalance. When the needed column is missing, MaxAmount
                // keeps its previous value.
                if (entrustbs == "1")
                {
                    if (dataTable.Columns.Contains("enable_buy"))
                    {
                        // The cast truncates toward zero: 150.9 becomes 150.
                        MaxAmount = (int)Convert.ToDecimal(dataTable.Rows[0]["enable_buy"]);
                    }
                }
                else
                {
                    if (dataTable.Columns.Contains("enable_sell"))
                    {
                        MaxAmount = (int)Convert.ToDecimal(dataTable.Rows[0]["enable_sell"]);
                    }
                }
            }

            // Set last, after MaxAmount, and always, even when the table had no rows.
            Fund = balance;

        }

        /// <summary>
        /// Reloads the trade accounts for the new market and preselects the first one, or none when
        /// the market has no accounts.
        /// </summary>
        protected void OnMarketIdChange(string value)
        {

            // Clears the outgoing collection before it is replaced, so any view still bound to it
            // shows no stale accounts.
            if (LstAccount != null)
            {
                LstAccount.Clear();
            }
            LstAccount = GlobalData.GetMarketTradeAccount(value);
            TradeAccountModel tmp = null;
            if (LstAccount == null || LstAccount.Count < 1)
            {
                tmp = null;
            }
            else
            {
                tmp = LstAccount[0];
            }

            // The selection is posted to the UI thread, so SelectAccount changes after this method
            // returns.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    SelectAccount = tmp;
                })
                );
        }

        public virtual void LoadPage()
        {

        }
        public virtual void Refresh()
        {
            this.RefreshCurrent();
        }

        public virtual void UnLoadPage()
        {

        }




        /// <summary>
        /// Forwards to the grid of the current tab; the holdings and asset tabs use different
        /// export methods on the same view model.
        /// </summary>
        public virtual bool Export2Excel(string file, out string result)
        {
            switch (dgIndex)
            {
                case 0:
                    return entrustDg.Export2Excel(file, out result);
                case 1:
                    return vmOrder.Export2Excel(file, out result);
                case 2:
                    return entrustDg.ExportAsset2Excel(file, out result);
                case 3:
                    return vmDeal.Export2Excel(file, out result);
                // An unknown tab reports failure with a fixed error text.
                default:
                    result = "未知错误";
                    return false;
            }
        }

        /// <summary>
        /// Same tab mapping as Export2Excel; an unknown tab returns the fixed error text instead of
        /// a description.
        /// </summary>
        public virtual string GetUseFor()
        {
            switch (dgIndex)
            {
                case 0:
                    return entrustDg.GetUseFor();
                case 1:
                    return vmOrder.GetUseFor();
                case 2:
                    return entrustDg.GetUseAssetFor();
                case 3:
                    return vmDeal.GetUseFor();
                default:
                    return "未知错误";
            }
        }

        /// <summary>
        /// Unlike Export2Excel, a child that has not been created yet yields false instead of a
        /// call on null.
        /// </summary>
        public virtual bool CanExport()
        {
            switch (dgIndex)
            {
                case 0:
                    if (entrustDg == null)
                    {
                        return false;
                    }
                    return entrustDg.CanExport();
                case 1:
                    if (vmOrder == null)
                    {
                        return false;
                    }
                    return vmOrder.CanExport();
                case 2:
                    if (entrustDg == null)
                    {
                        return false;
                    }
                    return entrustDg.CanExprotAsset();
                case 3:
                    if (vmDeal == null)
                    {
                        return false;
                    }
                    return vmDeal.CanExport();
                default:
                    return false;
            }
        }

        private bool _islatest = true;
        public void SetIsLatest(bool set)
        {
            _islatest = set;
        }

        public void Update()
        {
            StockCode = Database.QuoteStock?.ProdCode;
        }

        /// <summary>
        /// Paging is offered for every tab except the asset tab (2).
        /// </summary>
        public virtual bool CanGetMore()
        {
            if (dgIndex == 2)
                return false;
            return true;
        }

        /// <summary>
        /// The asset tab and children that have not been created yet do nothing.
        /// </summary>
        public void GetMore()
        {
            switch (dgIndex)
            {
                case 0:
                    if (entrustDg != null)
                    {
                        entrustDg.GetMore();
                    }
                    break;
                case 1:
                    if (vmOrder != null)
                    {
                        vmOrder.GetMore();
                    }
                    break;
                case 2:

                    break;
                case 3:
                    if (vmDeal != null)
                    {
                        vmDeal.GetMore();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// False for the asset tab, for unknown tabs, and while the child for the tab does not
        /// exist yet.
        /// </summary>
        public bool HasMore()
        {
            bool result = false;
            switch (dgIndex)
            {
                case 0:
                    if (entrustDg != null)
                    {
                        result = entrustDg.HasMore();
                    }
                    break;
                case 1:
                    if (vmOrder != null)
                    {
                        result = vmOrder.HasMore();
                    }
                    break;
                case 2:

                    break;
                case 3:
                    if (vmDeal != null)
                    {
                        result = vmDeal.HasMore();
                    }
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same rules as HasMore, but reports whether a page load is in progress.
        /// </summary>
        public bool IsMoreGetting()
        {
            bool result = false;
            switch (dgIndex)
            {
                case 0:
                    if (entrustDg != null)
                    {
                        result = entrustDg.IsMoreGetting();
                    }
                    break;
                case 1:
                    if (vmOrder != null)
                    {
                        result = vmOrder.IsMoreGetting();
                    }
                    break;
                case 2:

                    break;
                case 3:
                    if (vmDeal != null)
                    {
                        result = vmDeal.IsMoreGetting();
                    }
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// True when either the price or the amount is configured to clear after an order.
        /// </summary>
        public override bool IsClearData()
        {
            return HangSettings.IsClear || HangSettings.IsClearAmount;
        }

        public override void ClearData()
        {
            // A following price is kept, because the next snapshot would set it again anyway.
            if (HangSettings.IsClear && !isFollow)
            {
                Price = 0;
            }
            if (HangSettings.IsClearAmount)
            {
                Amount = 0;
            }
        }

        public override bool IsRefresh()
        {
            return HangSettings.IsRefresh;
        }

        public override bool IsShowMsg()
        {
            return HangSettings.SumbitEntrustInfo;
        }

        /// <summary>
        /// Picks the fail or success display text according to isOK.
        /// </summary>
        public override string GetResultStr()
        {
            if (!isOK)
            {
                return IniOperate.GetDisplaySetting("Buy", "EntrustFail", enumBizType.UserCenter);
            }
            else
            {
                return IniOperate.GetDisplaySetting("Buy", "EntrustOK", enumBizType.UserCenter);
            }
        }

        public override bool IsShowResult()
        {
            return HangSettings.DisplayResult;
        }


        /// <summary>
        /// Adds a second check after the base one: the code must have resolved to a security in
        /// curStock.
        /// </summary>
        public override bool CheckCode(ref string result)
        {
            if (base.CheckCode(ref result))
            {
                if (curStock == null)
                {
                    result = COM.XmlOperate.IniOperate.GetContentStr(CNResource.LstTipBase, "CodeNotExist");
                    return false;
                }
                return true;
            }
            return false;
        }

        public bool IsLatest
        {
            get { return _islatest; }
            set { _islatest = value; }
        }

        /// <summary>
        /// Created on first read from the shared factory; OnDgIndexChange does nothing until this
        /// has happened.
        /// </summary>
        public HangAssetAndHoldViewModel EntrustDg
        {
            get
            {
                if (entrustDg == null)
                {
                    entrustDg = HangAssetAndHoldViewModel.GetHoldVm();
                }
                return entrustDg;
            }
        }

        public TodayOrderViewModel VmOrder
        {
            get
            {
                if (vmOrder == null)
                {
                    vmOrder = TodayOrderViewModel.GetVm();
                }
                return vmOrder;
            }
        }

        public TodayDealViewModel VmDeal
        {
            get
            {
                if (vmDeal == null)
                {
                    vmDeal = TodayDealViewModel.GetVm();
                }
                return vmDeal;
            }
        }


        /// <summary>
        /// Assigning a different market reloads the account list and selection; the same value does
        /// nothing.
        /// </summary>
        public string MaketId
        {
            get { return marketId; }
            set
            {
                if (marketId != value)
                {
                    marketId = value;
                    OnMarketIdChange(value);
                }
            }
        }

        #region 重置 条目 价格等相关信息
        /// <summary>
        /// 代码框为空的时候重置界面
        /// </summary>
        protected void ResetUIWhenCodeEmpty()
        {
            // Cleared before SubHQ so the forced refresh sets the quote helper's stock to null.
            latestPrice = 0;
            curStock = null;
            SubHQ(true);
            LstTime = null;
            // Empties the quote panel with five levels rather than the configured count used in
            // UpdataTimeAndFive.
            FivePostionViewModel.GetInstance().UpdataUI(null, 5);
            StockName = string.Empty;
            MaxAmount = 0;
            // A price the user typed survives an empty code unless follow is on.
            if (IsFollow)
            {
                Price = 0;
            }
        }

        #endregion
        #region 下单行为（Dg双击,猜你想买,委卖序号）

        // 双击
        public void DgDoubleClick(object obj)
        {
            if (obj == null)
            {
                return;
            }
            // Double-click fills the order only when price linkage is enabled, and only for
            // holding rows.
            if (HangSettings.IsPriceLinkage)
            {
                HoldModel mode = obj as HoldModel;
                if (mode == null)
                {
                    return;
                }
                if (LstAccount != null)
                {
                    // Selects the account of the clicked holding if it exists in the current list;
                    // the selection is posted to the UI thread and so lands after the code and
                    // price below.
                    TradeAccountModel account = LstAccount.FirstOrDefault(a => a.TradeAccount == mode.TradeAccount);
                    if (account != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            SelectAccount = account;
                        })
                        );
                    }
                }
                // Set before Price so the price from the row is the last value written, on top of
                // anything the code change triggers.
                StockCode = mode.StockCode;
                // A "-" price means none is available and becomes 0.
                if (mode.CurrentPrice == "-")
                {
                    Price = 0;
                    return;
                }
                // Any text that does not parse as a decimal is logged and results in price 0.
                try
                {
                    Price = Convert.ToDecimal(mode.CurrentPrice);
                }
                catch (Exception ex)
                {
                    UcfContext.LogInfo(ex.Message);
                    Price = 0;
                }
            }
        }

        /// <summary>
        /// Fills either the price or the amount from a clicked cell; the amount is truncated to an
        /// integer, so 300.7 becomes 300.
        /// </summary>
        public void DealClick(EntrustParaType arg1, decimal arg2)
        {
            switch (arg1)
            {
                case EntrustParaType.Price:
                    Price = arg2;
                    break;
                case EntrustParaType.Amount:
                    Amount = (int)arg2;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 委卖快速录入命令
        /// </summary>
        private UserCommand quickPriceCmd;//委卖序号

        /// <summary>
        /// 委卖快速录入命令绑定
        /// </summary>
        public UserCommand QuickPriceCmd
        {
            get
            {
                if (quickPriceCmd == null)
                {
                    // Created on first use and reused afterwards, so bindings always get the same
                    // command instance.
                    quickPriceCmd = new UserCommand(QuickPrice);
                }
                return quickPriceCmd;
            }
        }

        /// <summary>
        /// 输入价格回调方法
        /// </summary>
        /// <param name="obj"></param>
        private void QuickPrice(object obj)
        {
            if (obj != null)
            {
                // decimal.Parse throws on text that is not a number, so callers must pass a
                // numeric value.
                Price = decimal.Parse(obj.ToString());
            }
        }

        #endregion
        #region Handle

        void IHandle<TransactionInfo>.MsgHandle(TransactionInfo value, string srcHandleID)
        {
            if (srcHandleID == "TransactionInfo")
            {
                return;
            }
        }

        private void updateTransactions(TransactionInfo value)
        {
        }

        #endregion

        public HangEntrustViewModel()
        {

        }
    }
}
