/*
 * Drives an order-entry page for one product code: it loads the product's trading limits and the
 * accounts allowed to trade it, checks price and amount against those limits, shows a confirmation
 * text and submits the order. Setting a code (OnStockCodeChange) starts two asynchronous queries.
 * CallbackGoodInfo fills StepPrice, UpPrice, DownPrice, minAmount and StockName, and
 * CallbackGoodsAccount fills the account and account-type lists. CheckPrice, CheckAmount and
 * SubmitTrade later read those values. EntrustBS is the direction code that is passed to every
 * balance query and submit call. LoadPage and UnLoadPage attach and detach the quote handlers, so
 * each load must be paired with an unload.
 */
using LANVOVIK.Controls;
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.Controls.Converter;
using LANVOVIK.Controls.ViewModel;
using LANVOVIK.SpotSale.CtrlContent;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using HangSettings = COM.XmlOperate.TradeSettings;
using COM.Model;
using COM.T2;
using COM.TradeCore;
using COM.XmlOperate;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace EntrustAll.ViewModel
{
    /// <summary>
    /// State that is set by the T2 callbacks (minAmount, the price limits, the account lists) is
    /// only valid after the callbacks for the current code have run. Until then it holds the
    /// previous code's values or the reset defaults.
    /// </summary>
    internal class HangBuyViewModel : HangEntrustViewModel
    {
        /// <summary>
        /// Composite format template with placeholders {0} code, {1} name, {2} account, {3} price
        /// and {4} amount. It is rebuilt from page settings by the constructor and by GetMsg, and
        /// is empty when those settings are missing.
        /// </summary>
        private string strInfo;
        /// <summary>
        /// Direction code. "1" selects the first label text in the template, "2" turns on the
        /// step-multiple check in CheckPrice, and the value is forwarded unchanged to GetBalance
        /// and the hang submit call.
        /// </summary>
        public string EntrustBS = "";

        #region property
        /// <summary>
        /// Accounts offered for trading. CallbackGoodsAccount sets it to every enabled account
        /// whose user_code is not "1", while TradeAccountList keeps all enabled accounts.
        /// </summary>
        public List<TradeAccountModel> TradeAccount
        {
            get { return GetValue<List<TradeAccountModel>>(() => { return TradeAccount; }); }
            set { SetValue<List<TradeAccountModel>>(() => { return TradeAccount; }, value); }
        }
        #endregion

        #region Constructor
        public HangBuyViewModel()
        {
            // Registers this instance with GlobalData before anything else, including when the
            // settings lookup below returns null and the constructor exits early.
            GlobalData.RegesitorUpdateVm(this);

            List<Tuple<string, string>> result = IniOperate.GetPagePartList(enumBizType.Hang, "Buy");
            if (result == null)
            {
                this.strInfo = string.Empty;
                return;
            }

            // At construction EntrustBS still holds its "" initializer, so the else branch builds
            // the template. GetMsg rebuilds it later with whatever EntrustBS holds at that time.
            if (EntrustBS == "1")
            {
                this.strInfo = PriceHelper.LinkString("委托方向：买入", IniOperate.GetContentStr(result, "Code"), IniOperate.GetContentStr(result, "Name"),
                   IniOperate.GetContentStr(result, "Account"), IniOperate.GetContentStr(result, "Price"), IniOperate.GetContentStr(result, "Amount"), IniOperate.GetContentStr(result, "ConfirmEntrust"));
            }
            else
            {
                this.strInfo = PriceHelper.LinkString("委托方向：卖出", IniOperate.GetContentStr(result, "Code"), IniOperate.GetContentStr(result, "Name"),
                   IniOperate.GetContentStr(result, "Account"), IniOperate.GetContentStr(result, "Price"), IniOperate.GetContentStr(result, "Amount"), IniOperate.GetContentStr(result, "ConfirmEntrust"));
            }
        }
        #endregion

        #region method
        public void GetGoodsAccount()
        {
            // Clears the previous code's accounts before the asynchronous query, so stale accounts
            // are not offered while the query runs. TradeAccountList and TradeAccount briefly
            // share this one list instance.
            List<TradeAccountModel> list = new List<TradeAccountModel>();
            TradeAccountList = list;
            TradeAccount = list;
            List<AccountTypeModel> type = new List<AccountTypeModel>();
            AccountTypeList = type;
            // The result arrives in CallbackGoodsAccount, which appends to TradeAccountList and
            // replaces TradeAccount.
            T2Func.GetGoodsAccount(StockCode, CallbackGoodsAccount);
        }

        private void CallbackGoodsAccount(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // With a null or empty table no rows are added. TradeAccount ends up empty and
            // AccountTypeList stays the empty list set in GetGoodsAccount.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                List<AccountTypeModel> accountType = new List<AccountTypeModel>();
                foreach (DataRow row in dataTable.Rows)
                {
                    // Only rows with account_status "0" are used; any other status drops the row
                    // entirely, including its account type.
                    if (row["account_status"].ToString() != "0")
                    {
                        continue;
                    }

                    // user_code "9" and "14" both map to account type "0", and user_code "1" maps
                    // to type "1". Each type is added at most once no matter how many rows share
                    // it.
                    if (row["user_code"].ToString() == "9" || row["user_code"].ToString() == "14")
                    {
                        if (accountType.Count < 1)
                        {
                            AccountTypeModel model = new AccountTypeModel { TypeID = "0", TypeName = "一般账户" };
                            accountType.Add(model);
                        }
                        else
                        {
                            var typeModel = accountType.Find((AccountTypeModel a) => { return a.TypeID == "0"; });
                            if (typeModel == null)
                            {
                                AccountTypeModel model = new AccountTypeModel { TypeID = "0", TypeName = "一般账户" };
                                accountType.Add(model);
                            }
                        }
                    }
                    if (row["user_code"].ToString() == "1")
                    {
                        if (accountType.Count < 1)
                        {
                            AccountTypeModel model = new AccountTypeModel { TypeID = "1", TypeName = "借碳账户" };
                            accountType.Add(model);
                        }
                        else
                        {
                            var typeModel = accountType.Find((AccountTypeModel a) => { return a.TypeID == "1"; });
                            if (typeModel == null)
                            {
                                AccountTypeModel model = new AccountTypeModel { TypeID = "1", TypeName = "借碳账户" };
                                accountType.Add(model);
                            }
                        }
                    }

                    // Every enabled row becomes an account, whatever its user_code; the switch
                    // only chooses the display label, and unlisted codes show the bare trade
                    // account.
                    TradeAccountModel tmodel = new TradeAccountModel
                    {
                        UserID = row["user_id"].ToString(),
                        UserCode = row["user_code"].ToString(),
                        TradeAccount = row["trade_account"].ToString(),
                        Prop = row["account_property"].ToString(),
                        MarketID = row["market_id"].ToString(),
                        SettlementAccount = row["settlement_account"].ToString(),
                    };

                    switch (row["user_code"].ToString())
                    {
                        case "1":
                            tmodel.ShowAccount = "借碳配额账户(" + row["trade_account"].ToString() + ")";
                            break;
                        case "3":
                            tmodel.ShowAccount = "质押配额账户(" + row["trade_account"].ToString() + ")";
                            break;
                        case "4":
                            tmodel.ShowAccount = "质押CCER账户(" + row["trade_account"].ToString() + ")";
                            break;
                        case "9":
                            tmodel.ShowAccount = "CCER账户(" + row["trade_account"].ToString() + ")";
                            break;
                        case "14":
                            tmodel.ShowAccount = "配额账户(" + row["trade_account"].ToString() + ")";
                            break;
                        default:
                            tmodel.ShowAccount = row["trade_account"].ToString();
                            break;
                    }

                    TradeAccountList.Add(tmodel);
                }

                // Rebuilds the type list so type "0" always comes before type "1", whatever the
                // row order. For example, rows with user_code 1, 14 and 9 give accountType [1, 0],
                // and this produces [0, 1].
                if (accountType.Count > 0)
                {
                    AccountTypeList = accountType.FindAll((AccountTypeModel a) => { return a.TypeID == "0"; });
                    foreach (var item in accountType)
                    {
                        if (item.TypeID == "1")
                        {
                            AccountTypeList.Add(item);
                        }
                    }
                }
            }

            // Drops user_code "1" accounts from the offered list. For the rows 14, 1 and 9,
            // TradeAccount holds the 14 and 9 accounts while TradeAccountList holds all three.
            var tradeList = new List<TradeAccountModel>();
            foreach (var item in TradeAccountList)
            {
                if (item.UserCode != "1")
                {
                    tradeList.Add(item);
                }
            }
            TradeAccount = tradeList;
            // The selection is reset when TradeAccountList has entries, even if all of them were
            // user_code "1" and TradeAccount is empty.
            if (TradeAccountList.Count > 0)
            {
                SelectedIndex = 0;
                SelectIndex = 0;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure writes its message into result: the
        /// maximum (only when the setting is on), then non-positive, then the minimum. With
        /// minAmount at 0 after a failed goods query, any positive amount passes.
        /// </summary>
        public override bool CheckAmount(ref string result)
        {
            if (HangSettings.IsCheckMaxAmount)
            {
                if (Amount > MaxAmount)
                {
                    result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "AmountGTMax"), MaxAmount);
                    return false;
                }
            }

            if (Amount <= 0)
            {
                result = IniOperate.GetContentStr(CNResource.LstTipBase, "AmountLT0");
                return false;
            }

            if (Amount < minAmount)
            {
                result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "AmountLTMin"), Amount, minAmount);
                return false;
            }

            return true;
        }

        protected override void QuickAmount(object obj)
        {
            // obj must be a numeric string, otherwise Convert.ToInt32 throws. The value is a
            // divisor of MaxAmount, for example "2" with MaxAmount 1000 sets Amount to 500. A
            // divisor of 0 leaves Amount unchanged.
            int type = Convert.ToInt32(obj.ToString());
            if (type == 0)
            {
                return;
            }
            Amount = MaxAmount / type;
        }

        /// <summary>
        /// Non-positive prices are always refused. The band, best-sell and step checks run only
        /// when IsCheckPrice is on, and the first failure writes its message into result.
        /// </summary>
        public override bool CheckPrice(ref string result)
        {
            if (Price <= 0)
            {
                result = IniOperate.GetContentStr(CNResource.LstTipBase, "PriceLT0");
                return false;
            }

            if (HangSettings.IsCheckPrice)
            {
                if (Price > UpPrice || Price < DownPrice)
                {
                    result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "UpDownPriceNotRight"), DownPrice, UpPrice);
                    return false;
                }

                // When enabled, the price may not exceed the first sell price taken from the
                // shared five-level quote view model, for example a sell-one of 10.50 refuses
                // 10.51.
                if (GlobalData.IsTradeGetOnePrice)
                {
                    decimal dOrderPrice =  FivePostionViewModel.GetInstance().GetSellOnePrice();

                    if (Price > dOrderPrice)
                    {
                        result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "PriceGTSell1"), dOrderPrice);
                        return false;
                    }
                }
                // Step check for direction "2". With StepPrice 0.05, a price of 10.12 leaves 0.02
                // and is refused, while 10.10 passes. The reset paths set StepPrice to 1, not 0,
                // so the divisor stays nonzero there.
                if (EntrustBS == "2")
                {
                    if (Price % StepPrice != 0)
                    {
                        result = "出价金额必须是" + StepPrice + "的整数倍！";
                        return false;
                    }
                }
            }
            return true;
        }

		/// <summary>
		/// Submits synchronously on the calling thread and stores the outcome in the inherited isOK
		/// field. result receives the submit call's message and errorNo is not used.
		/// </summary>
		public override bool SendEntrust(out string result)
		{
            // IsNoName chooses the flag sent to the submit call: "2" when set, "1" otherwise.
            string isKJ = IsNoName ? "2" : "1";
            int errorNo;
            isOK = LANVOVIK.Trade.HangT2.T2Func.SubmitHangEntrust(SelectAccount.TradeAccount, StockCode, Amount, Price, EntrustBS, "1", isKJ, "", "", out result, out errorNo);
            // Runs whether or not the submit succeeded. It needs curStock to be non-null.
            RefreshTimeEntrust();
            return isOK;
		}
		#endregion
		#region Command Method
	    /// <summary>
	    /// Validates the form in order and stops at the first failure with a message box. Price and
	    /// amount failures also move focus to the failing field. It then confirms and submits on a
	    /// background task.
	    /// </summary>
	    private void SubmitTrade(object obj)
        {
            #region check
            if (StockCode == string.Empty)
            {
                string sr = IniOperate.GetDisplaySetting("TipBase", "CodeNotInput", enumBizType.Code);
                HsMessageBox.Show(Application.Current.MainWindow, sr, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }
            // curStock is set by OnStockCodeChange, so a typed code that has not resolved to a
            // stock is refused here.
            if (curStock == null)
            {
                string sr = IniOperate.GetDisplaySetting("TipBase", "CodeNotExist", enumBizType.Code);
                HsMessageBox.Show(Application.Current.MainWindow, sr, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }
            if (SelectAccount == null)
            {
                string sr = IniOperate.GetDisplaySetting("TipBase", "AccountNotExist", enumBizType.Code);
                HsMessageBox.Show(Application.Current.MainWindow, sr, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            // TradeAccountCheck returning true means the selected account may not trade this code,
            // and the order is refused.
            if (T2Operate.TradeAccountCheck(SelectAccount, StockCode))
            {
                HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("TipBase", "StockNotAllowed", enumBizType.Code), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            if (Price <= 0)
            {
                string sr = IniOperate.GetDisplaySetting("TipBase", "PriceLT0", enumBizType.Code);
                HsMessageBox.Show(Application.Current.MainWindow, sr, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                SetPriceFocus();
                return;
            }
            if (TradeSettings.IsCheckPrice)
            {
                if (DownPrice > Price || UpPrice < Price)
                {
                    string sr = string.Format(IniOperate.GetDisplaySetting("TipBase", "UpDownPriceNotRight", enumBizType.Code), DownPrice, UpPrice);
                    HsMessageBox.Show(Application.Current.MainWindow, sr, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                    SetPriceFocus();
                    return;
                }
            }
            // This step check runs for every direction, unlike the one in CheckPrice, which only
            // runs for EntrustBS "2".
            if (TradeSettings.IsCheckPrice)
            {
                if (Price % StepPrice != 0)
                {
                    HsMessageBox.Show(System.Windows.Application.Current.MainWindow, string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "priceNotTimes"), Price, StepPrice), LANVOVIKConfig.MsgInfo, System.Windows.MessageBoxButton.OK);
                    SetPriceFocus();
                    return;
                }
            }
            if (Amount <= 0)
            {
                string sr = IniOperate.GetDisplaySetting("TipBase", "AmountLT0", enumBizType.Code);
                HsMessageBox.Show(Application.Current.MainWindow, sr, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                SetAmountFocus();

                return;
            }
            if (Amount < minAmount)
            {
                string sr = IniOperate.GetDisplaySetting("TipBase", "AmountLTMin", enumBizType.Code);
                HsMessageBox.Show(Application.Current.MainWindow, string.Format(sr, Amount, minAmount), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                SetAmountFocus();

                return;
            }
            #endregion

            // Called for its side effect of rebuilding strInfo with the current EntrustBS; its
            // formatted return value is discarded.
            GetMsg();
            // Unlike GetMsg, this passes Price and Amount without N2 and N0 formatting.
            string info = string.Format(strInfo, StockCode, StockName, SelectAccount.TradeAccount, Price, Amount);

            // The confirmation dialog appears only when SumbitEntrustInfo is on; answering
            // anything but Yes cancels without submitting.
            if (TradeSettings.SumbitEntrustInfo && MessageBoxResult.Yes != HsMessageBox.Show(Application.Current.MainWindow, info, LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes))
            {
                return;
            }

            // The busy indicator stays on until the continuation below clears it, whether the
            // submit succeeded or failed.
            LoadingHelper.IsBusy = true;

            string result = string.Empty;
            bool isSuccess = false;

            // isSuccess and result are captured locals. The continuation reads them only after the
            // submit lambda has finished, so it sees their final values.
            Task.Factory.StartNew(() => { isSuccess = T2Func.SubmitEntrust(SelectAccount.TradeAccount, StockCode, Amount, Price, "0", "1", "1", out result); })
            .ContinueWith(t =>
            {
                LoadingHelper.IsBusy = false;

                string tmp;
                if (isSuccess)
                {
                    tmp = IniOperate.GetDisplaySetting("Buy", "EntrustOK", enumBizType.Code);
                }
                else
                {
                    tmp = IniOperate.GetDisplaySetting("Buy", "EntrustFail", enumBizType.Code);
                }

                if (TradeSettings.DisplayResult)
                {
                    // The continuation runs off the UI thread, so the message box is marshalled
                    // onto the dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        HsMessageBox.Show(Application.Current.MainWindow, tmp + "\r\n" + result, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                    });
                }
                // Price is kept when IsFollow is on, because following mode keeps it tied to the
                // latest price.
                if (TradeSettings.IsClear && IsFollow == false)
                {
                    Price = 0;
                }

                if (TradeSettings.IsClearAmount)
                {
                    this.Amount = 0;
                }

                if (TradeSettings.IsRefresh)
                {
                    Refresh();
                }
            });
        }
        #endregion
        #region 行情相关

        /// <summary>
        /// Handler for quote-stock changes. It copies the new product code into StockCode only when
        /// quote linking is on and the code is not locked; a null stock clears the code.
        /// </summary>
        protected void MsgHandle(Stock value, EventArgs args)
        {
            if (!HangSettings.IsLinkHq)
            {
                return;
            }
            if (LockCode)
            {
                return;
            }
            if (value == null)
            {
                StockCode = string.Empty;
            }
            else
            {
                StockCode = value.ProdCode;
            }
        }

        /// <summary>
        /// Rebuilds strInfo like the constructor does and returns the filled confirmation text.
        /// SelectAccount must be non-null, because its TradeAccount is read unconditionally.
        /// </summary>
        public override string GetMsg()
        {
            List<Tuple<string, string>> result = IniOperate.GetPagePartList(enumBizType.Hang, "Buy");
            if (result == null)
            {
                strInfo = string.Empty;
            }
            else if (EntrustBS == "1")
            {
                this.strInfo = PriceHelper.LinkString("委托方向：买入", IniOperate.GetContentStr(result, "Code"), IniOperate.GetContentStr(result, "Name"),
                    IniOperate.GetContentStr(result, "Account"), IniOperate.GetContentStr(result, "Price"), IniOperate.GetContentStr(result, "Amount"), IniOperate.GetContentStr(result, "ConfirmEntrust"));
            }
            else
            {
                this.strInfo = PriceHelper.LinkString("委托方向：卖出", IniOperate.GetContentStr(result, "Code"), IniOperate.GetContentStr(result, "Name"),
                    IniOperate.GetContentStr(result, "Account"), IniOperate.GetContentStr(result, "Price"), IniOperate.GetContentStr(result, "Amount"), IniOperate.GetContentStr(result, "ConfirmEntrust"));
            }


            // N0 gives group separators and no decimals, and N2 gives two decimals. In a culture
            // using comma grouping, Amount 12345 becomes "12,345" and Price 3.5 becomes "3.50".
            string am = string.Format("{0:N0}", Amount);
            string pr = string.Format("{0:N2}", Price);
            return string.Format(strInfo, StockCode, StockName, SelectAccount.TradeAccount, pr, am);
        }

        /// <summary>
        /// Runs OnMarketIdChange only on the first load until IsLatest is cleared. It then
        /// subscribes the handlers, primes the price from the current quote stock and refreshes the
        /// balance.
        /// </summary>
        public override void LoadPage()
        {
            if (!IsLatest)
            {
                OnMarketIdChange(MaketId);
                IsLatest = true;
            }
            latestPrice = HQForTradeHelper.Instance.GetLastPx();

            // Removing before adding keeps exactly one subscription of each handler, however many
            // times LoadPage runs without UnLoadPage.
            HQForTradeHelper.Instance.ReciveCurStock -= this.UpdatePirce;
            HQForTradeHelper.Instance.ReciveCurStock += this.UpdatePirce;
            DB.Database.Database.OnQuoteStockChangeEvent -= MsgHandle;
            DB.Database.Database.OnQuoteStockChangeEvent += MsgHandle;
            // With no current quote stock only the subscriptions and latestPrice are updated; the
            // price, five-level panel and balance refresh are skipped.
            if (DB.Database.Database.QuoteStock != null)
            {
                if (DB.Database.Database.QuoteStock.HqTypeCode != "")
                {
                    // Only the text before the first '.' of HqTypeCode is used as the market key,
                    // so a value of the form A.B looks up A in MicMarketNoDic.
                    string str = DB.Database.Database.QuoteStock.HqTypeCode.Split('.').First();
                    int marketNo = H5CommonData.MicMarketNoDic[str];
                    SpotData data = H5ServiceCaller.GetSpotQuoteOne(DB.Database.Database.QuoteStock.ProdCode, marketNo);
                    UpdatePirce(data, true);
                }
                OnDgIndexChange(DgIndex);
                // With linking on, the quote stock's code is pushed into this page. With it off,
                // the page keeps its own code and only resubscribes and resets the five-level
                // panel, initialising it when no code is set.
                if (HangSettings.IsLinkHq)
                {
                    MsgHandle(DB.Database.Database.QuoteStock, null);
                    OnStockCodeChange(DB.Database.Database.QuoteStock.ProdCode);
                }
                else
                {
                    SubHQ(true);
                    FivePostionViewModel.GetInstance().UpdataUI(null, 5);
                    if (string.IsNullOrEmpty(this.StockCode))
                    {
                        FivePostionViewModel.GetInstance().InitFivePostion(false);
                    }
                }
                // Following mode sets the price to the latest price read at the start of this
                // method.
                if (IsFollow)
                {
                    Price = latestPrice;
                }
                if (SelectAccount != null)
                {
                    GetBalance(this.StockCode, this.SelectAccount.TradeAccount, EntrustBS);
                }
            }
        }

        /// <summary>
        /// Detaches both handlers that LoadPage attached, so an unloaded page stops reacting to
        /// quote and stock changes.
        /// </summary>
        public override void UnLoadPage()
        {
            DB.Database.Database.OnQuoteStockChangeEvent -= MsgHandle;
            HQForTradeHelper.Instance.ReciveCurStock -= this.UpdatePirce;
        }

        /// <summary>
        /// Resubscribes quotes, reapplies DgIndex and reloads the balance, without reloading goods
        /// info or accounts.
        /// </summary>
        public override void RefreshCurrent()
        {
            SubHQ(true);
            OnDgIndexChange(DgIndex);
            if (SelectAccount != null)
            {
                GetBalance(this.StockCode, this.SelectAccount.TradeAccount, EntrustBS);
            }
        }
        /// <summary>
        /// 买入卖出专用刷新
        /// </summary>
        public  void RefreshTimeEntrust()
        {
           // Precondition: curStock must be non-null, because HqTypeCode is read without a check.
           // The market number comes from the text before the first '.' of its HqTypeCode.
           string str = curStock.HqTypeCode.Split('.').First();
            int marketNo = H5CommonData.MicMarketNoDic[str];

            SpotData data = H5ServiceCaller.GetSpotQuoteOne(StockCode, marketNo);
            // Fetches the latest ticks (backward direction, lot size from curStock, count 10)
            // before the price and the time and five-level views are updated from the same quote.
            H5ServiceCaller.SetLatestTick(data, SearchDirection.Backward, curStock.SharesPerHand, 10);
            UpdatePirce(data, true);
            UpdataTimeAndFive(data);
        }
        /// <summary>
        /// The new value is not used. A price change only triggers a balance reload, and only when
        /// both a code and an account are present.
        /// </summary>
        protected override void OnPriceChange(decimal value)
        {

            if (!string.IsNullOrEmpty(this.StockCode)&& SelectAccount != null)
            {
                GetBalance(this.StockCode, this.SelectAccount.TradeAccount, EntrustBS);
            }
        }

        /// <summary>
        /// Uses the new model rather than SelectAccount for the account, and a null model skips the
        /// reload.
        /// </summary>
        protected override void OnSelectAccountChange(TradeAccountModel model)
        {
            if (model != null)
            {
                GetBalance(this.StockCode, model.TradeAccount, EntrustBS);
            }

        }
        /// <summary>
        /// Resets the amount (and the price unless following), then queries the new code's balance,
        /// limits and accounts and re-resolves curStock. An empty code resets the UI and stops
        /// before any query.
        /// </summary>
        protected override void OnStockCodeChange(string code)
        {
            Amount = 0;
            if (!IsFollow)Price = 0;

            if (string.IsNullOrEmpty(code))
            {
                ResetUIWhenCodeEmpty();
                return;
            }

            if (SelectAccount != null)
            {
                GetBalance(code, SelectAccount.TradeAccount, EntrustBS);
            }
            // Default lot step until CallbackGoodInfo replaces it with exchange_unit_gpdx, which
            // itself falls back to 1.
            StepAmount = 1;
            GetGoodInfo(code);
            GetGoodsAccount();
            if (DB.Database.Database.QuoteStock == null)
            {
                curStock = MarketHelper.GetStock(code);
            }
            else
            {
                // Reuses the current quote stock when it already holds this code, otherwise looks
                // the code up. The result becomes the global quote stock, so other listeners see
                // the new code.
                curStock = (DB.Database.Database.QuoteStock.ProdCode == code) ? DB.Database.Database.QuoteStock : MarketHelper.GetStock(code);
                DB.Database.Database.QuoteStock = curStock;
            }
            SubHQ(true);
        }

        /// <summary>
        /// 最大委托数量回调
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void CallbackMaxEntrust(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // MaxAmount becomes 0 when the table is null or empty or lacks the enable_buy_h
            // column. The cast truncates, so 12.7 becomes 12.
            decimal num = 0;
            T2Helper.ChangeCMDDateTable(T2FuncCons.GetMaxEntrust, dataTable);
            if ((dataTable != null) && (dataTable.Rows.Count > 0) && dataTable.Columns.Contains("enable_buy_h"))
            {
                num = Convert.ToDecimal(dataTable.Rows[0]["enable_buy_h"]);
            }
            MaxAmount = (int)num;
        }

        /// <summary>
        /// 获取最大委托量
        /// </summary>
        /// <param name="code"></param>
        /// <param name="account"></param>
        private void GetMaxEntrust(string code, string account)
        {
            // The request is only attempted with a positive price and a non-empty account, and
            // otherwise MaxAmount keeps its previous value. If the request cannot be sent, the
            // cached table is cleared and MaxAmount becomes 0.
            if ((Price > 0) && (account != string.Empty) && (account != null) && !T2Func.GetMaxEntrust(account, code, Price, CallbackMaxEntrust, "10"))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.GetMaxEntrust, null);
                MaxAmount = 0;
            }

        }

        /// <summary>
        /// Minimum order amount from min_limit_amount. It is 0 whenever goods info is unavailable,
        /// which disables the minimum check.
        /// </summary>
        private decimal minAmount;
        /// <summary>
        /// The limits are filled asynchronously by CallbackGoodInfo. If the request cannot be sent,
        /// they are reset at once to the same defaults the callback uses, except that StockName is
        /// left as it is.
        /// </summary>
        private void GetGoodInfo(string code)
        {
            if (!T2Func.GetGoodsInfo(code, CallbackGoodInfo))
            {
                MaketId = string.Empty;
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCanApply, null);
                StepPrice = 1;
                UpPrice = 0;
                DownPrice = 0;
                minAmount = 0;
            }
        }

        private void CallbackGoodInfo(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // The table is cached before the empty check, so a null result also replaces the
            // cached table.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCanApply, dataTable);
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                MaketId = string.Empty;
                StepPrice = 1;
                UpPrice = 0;
                DownPrice = 0;
                minAmount = 0;
                StockName = string.Empty;
                return;
            }
            DataRow row = dataTable.Rows[0];
            StockName = FormatterHelper.GetColStringValue(dataTable, row, "goods_name");
            // Lot step from the row, defaulting to 1 when the column is missing.
            StepAmount = FormatterHelper.GetColIntValue(dataTable, row, "exchange_unit_gpdx", 1, true);

            MaketId = FormatterHelper.GetColStringValue(dataTable, row, "market_id");
            // The raw step is divided by 1000 and rounded to two decimals, so a raw 10 becomes
            // 0.01. FormatPrice then takes its decimal format from that step.
            StepPrice = Convert.ToDecimal(string.Format("{0:N2}", Convert.ToDecimal(row["price_step_gpdx"]) / 1000m));
            FormatPrice = PriceHelper.GetDecimalFormat(StepPrice);
            // The limit prices are divided by 100 and rounded to two decimals, so a raw 1234
            // becomes 12.34 for UpPrice or DownPrice.
            UpPrice = Convert.ToDecimal(string.Format("{0:N2}", Convert.ToDecimal(row["uplimited_price_gpdx"]) / 100m));
            DownPrice = Convert.ToDecimal(string.Format("{0:N2}", Convert.ToDecimal(row["downlimited_price_gpdx"]) / 100m));
            minAmount = FormatterHelper.GetColDecimalValue(dataTable, row, "min_limit_amount");

        }
        #endregion
    }
}
