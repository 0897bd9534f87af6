/*
 * Drives a sell-order entry screen: it loads the selected goods' price limits, price step and
 * minimum amount, the user's goods accounts and the maximum sellable amount, validates amount and
 * price, and submits the sell entrust. Changing the stock code, price or account starts
 * asynchronous T2 queries whose callbacks fill the view-model properties; the price checks and the
 * confirmation message read those properties later. LoadPage subscribes to quote and last-price
 * events and UnLoadPage unsubscribes, so the two calls must stay paired. minAmount and the price
 * limits set by CallbackGoodInfo hold the state that CheckAmount and CheckPrice use.
 */
using System;
using System.Collections.Generic;
using System.Data;

using COM.Model;
using COM.XmlOperate;
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.Controls.Converter;
using LANVOVIK.Controls.ViewModel;
using LANVOVIK.SpotSale.CtrlContent;
using LANVOVIK.SpotSale.T2;
using HangSettings = COM.XmlOperate.TradeSettings;
using COM.T2;
using DB.Database;
using HSUCF.Communication;

namespace EntrustAll.ViewModel
{
    class HangSellViewModel : HangEntrustViewModel
    {
        public HangSellViewModel()
            : base()
        {
            // Registers this instance with GlobalData before any account data is set.
            GlobalData.RegesitorUpdateVm(this);
            if (this.LstAccount != null)
            {
                // The inherited list is emptied and then the LstAccount reference is replaced by
                // the shared global trade-account list.
                this.LstAccount.Clear();
            }
            this.LstAccount = GlobalData.LstTradeAccout;
           
            // Reads the "Sell" page text parts from the ini data; when none exist, strInfo stays
            // empty and GetMsg then formats an empty template.
            List<Tuple<string, string>> lstDic = IniOperate.GetPagePartList(enumBizType.T2, "Sell");
            if (lstDic == null)
            {
                this.strInfo = string.Empty;
                return;
            }
            // Joins seven labelled parts into the confirmation template that GetMsg later fills
            // with code, name, account, price and amount.
            this.strInfo = PriceHelper.LinkString(
                new string[] { 
						IniOperate.GetContentStr(lstDic, "Way"), 
						IniOperate.GetContentStr(lstDic, "Code"), 
						IniOperate.GetContentStr(lstDic, "Name"), 
						IniOperate.GetContentStr(lstDic, "Account"), 
						IniOperate.GetContentStr(lstDic, "Price"), 
						IniOperate.GetContentStr(lstDic, "Amount"), 
						IniOperate.GetContentStr(lstDic, "ConfirmEntrust")
				});
        }

        /// <summary>
        /// Template for the confirmation message, built once in the constructor.
        /// </summary>
        string strInfo = string.Empty;
        /// <summary>
        /// Minimum order amount from the goods-info query; 0 (the reset value) leaves only the
        /// greater-than-zero check active.
        /// </summary>
        decimal minAmount = 0;

        /// <summary>
        /// Accounts offered for selling: the accounts from the goods-account query minus those
        /// whose user code is "1".
        /// </summary>
        public List<TradeAccountModel> TradeAccount
        {
            get { return GetValue(() => this.TradeAccount); }
            set { SetValue(() => this.TradeAccount, value); }
        }

        /// <summary>
        /// Clears both account lists and the account-type list before the query, so stale accounts
        /// of the previous stock don't stay visible while the callback is pending.
        /// </summary>
        public void GetGoodsAccount()
        {
            List<TradeAccountModel> lstAccounts = new List<TradeAccountModel>();
            this.TradeAccountList = lstAccounts;
            this.TradeAccount = lstAccounts;

            List<AccountTypeModel> lstStock = new List<AccountTypeModel>();

            this.AccountTypeList = lstStock;

            T2Func.GetGoodsAccount(this.StockCode, CallbackGoodsAccount);
        }

        /// <summary>
        /// Builds the account list and account types from the rows returned by the goods-account
        /// query. Rows whose account_status is not "0" are skipped entirely. An empty or null table
        /// still runs the tail of the method, which leaves TradeAccount empty.
        /// </summary>
        private void CallbackGoodsAccount(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                List<AccountTypeModel> lstType = new List<AccountTypeModel>();
                foreach (DataRow item in dataTable.Rows)
                {
                    if (item["account_status"].ToString() == "0")
                    {
                        //取市场交易类型
                        if (item["user_code"].ToString() == "9" || item["user_code"].ToString() == "14")
                        {
                            // Each type is added at most once: the Count check and the Find check
                            // both guard against a duplicate type "0" when several user code 9 or
                            // 14 rows arrive.
                            if (lstType.Count < 1)
                            {
                                AccountTypeModel atModel = new AccountTypeModel()
                                {
                                    TypeID = "0",
                                    TypeName = "一般账户"
                                };

                                lstType.Add(atModel);
                            }
                            else
                            {
                                if (lstType.Find(delegate(AccountTypeModel a) { return a.TypeID == "0"; }) == null)
                                {
                                    AccountTypeModel atModel = new AccountTypeModel()
                                    {
                                        TypeID = "0",
                                        TypeName = "一般账户"
                                    };

                                    lstType.Add(atModel);
                                }
                            }
                        }
                        //取碳账户及借碳账户交易类型
                        if ((item["user_code"].ToString() == "1"))
                        {
                            if (lstType.Count < 1)
                            {
                                AccountTypeModel atModel = new AccountTypeModel()
                                {
                                    TypeID = "1",
                                    TypeName = "借碳账户"
                                };

                                lstType.Add(atModel);
                            }
                            else
                            {

                                if (lstType.Find(delegate(AccountTypeModel a) { return a.TypeID == "1"; }) == null)
                                {
                                    AccountTypeModel atModel = new AccountTypeModel()
                                    {
                                        TypeID = "1",
                                        TypeName = "借碳账户"
                                    };

                                    lstType.Add(atModel);
                                }
                            }
                        }

                        //碳市场账户信息

                        TradeAccountModel taModel = new TradeAccountModel()
                        {
                            UserID = item["user_id"].ToString(),
                            UserCode = item["user_code"].ToString(),
                            TradeAccount = item["trade_account"].ToString(),
                            Prop = item["account_property"].ToString(),
                            MarketID = item["market_id"].ToString(),
                            SettlementAccount = item["settlement_account"].ToString()
                        };

                        // The display label wraps the trade account in a type name chosen by user
                        // code; unknown codes show the bare account number.
                        switch (item["user_code"].ToString())
                        {
                            case "1":
                                taModel.ShowAccount = "借碳配额账户(" + item["trade_account"].ToString() + ")";
                                break;
                            case "3":
                                taModel.ShowAccount = "质押配额账户(" + item["trade_account"].ToString() + ")";
                                break;
                            case "4":
                                taModel.ShowAccount = "质押CCER账户(" + item["trade_account"].ToString() + ")";
                                break;
                            case "9":
                                taModel.ShowAccount = "CCER账户(" + item["trade_account"].ToString() + ")";
                                break;
                            case "14":
                                taModel.ShowAccount = "配额账户(" + item["trade_account"].ToString() + ")";
                                break;
                            default:
                                taModel.ShowAccount = item["trade_account"].ToString();
                                break;
                        }
                        
                        this.TradeAccountList.Add(taModel);
                    }
                }

                // Reorders the types so "0" comes before "1" whatever the row order; for rows with
                // user codes 1 then 14, lstType is [1, 0] and AccountTypeList becomes [0, 1].
                if (lstType.Count > 0)
                {
                    this.AccountTypeList = lstType.FindAll(delegate(AccountTypeModel a) { return a.TypeID == "0"; });
                    foreach (AccountTypeModel item in lstType)
                    {
                        if (item.TypeID == "1")
                        {
                            this.AccountTypeList.Add(item);
                        }
                    }
                }
            }

            List<TradeAccountModel> lstAccounts = new List<TradeAccountModel>();

            // Accounts with user code "1" stay in TradeAccountList but are left out of
            // TradeAccount.
            foreach (TradeAccountModel item in this.TradeAccountList)
            {
                if (item.UserCode != "1")
                {
                    lstAccounts.Add(item);
                }
            }
            this.TradeAccount = lstAccounts;



            // Selects the first account only when at least one active account was returned.
            if (this.TradeAccountList.Count > 0)
            {
                this.SelectedIndex = 0;
                this.SelectIndex = 0;
            }
        }

        /// <summary>
        /// Checks run in order (not positive, below minimum, above maximum) and the first failure
        /// sets the message. With Amount 50 and minAmount 100 the AmountLTMin text is formatted
        /// with 50 and 100.
        /// </summary>
        public override bool CheckAmount(ref string result)
        {
            if (this.Amount <= 0)
            {
                result = IniOperate.GetContentStr(CNResource.LstTipBase, "AmountLT0");
                return false;
            }
            if (this.Amount < this.minAmount)
            {
                result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "AmountLTMin"), this.Amount, this.minAmount);
                return false;
            }
            // The maximum check applies only when the setting is on; MaxAmount comes from
            // CallbackMaxEntrust.
            if(TradeSettings.IsCheckMaxAmount)
            if (Amount > MaxAmount)
            {
                result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "AmountGTMax"), MaxAmount);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The price must be positive; with price checking on it must also lie within DownPrice to
        /// UpPrice inclusive and, when IsTradeGetOnePrice is set, must not be below the best bid
        /// from the five-position view.
        /// </summary>
        public override bool CheckPrice(ref string result)
        {
            if (this.Price <= 0)
            {
                result = IniOperate.GetContentStr(CNResource.LstTipBase, "PriceLT0");
                return false;
            }
            if (TradeSettings.IsCheckPrice)
            {
                if (Price > UpPrice || Price < DownPrice)
                {
                    result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "UpDownPriceNotRight"), DownPrice, UpPrice);

                    return false;
                }
                if (GlobalData.IsTradeGetOnePrice)
                {
                    decimal buyPrice = FivePostionViewModel.GetInstance().GetBuyOnePrice();
                    if (this.Price < buyPrice)
                    {
                        result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "PriceLTBuy1"), buyPrice);
                        return false;
                    }
                } 
            }
            return true;
        }

        /// <summary>
        /// The entrust type is "2" for an anonymous order and "1" otherwise; the entrust number
        /// returned by the submit call is not kept. SelectAccount must be set before calling.
        /// </summary>
        public override bool SendEntrust(out string result)
        {
            string type = this.IsNoName ? "2" : "1";

            int iEntrustNo;
            isOK = LANVOVIK.Trade.HangT2.T2Func.SubmitHangEntrust(this.SelectAccount.TradeAccount, this.StockCode, this.Amount, this.Price, "2", "1", type, string.Empty, string.Empty, out result,out iEntrustNo);
            return isOK;
        }

        public override string GetMsg()
        {
            // Placeholders {0} to {4} in strInfo map to code, name, account, price and amount;
            // SelectAccount must be non-null here.
            return string.Format(this.strInfo, this.StockCode, this.StockName, this.SelectAccount.TradeAccount, this.Price, this.Amount);

        }

        /// <summary>
        /// Refreshes market data and balances for the current stock, then subscribes to quote
        /// changes and last-price updates. Calling it twice without UnLoadPage adds the handlers
        /// twice.
        /// </summary>
        public override void LoadPage()
        {
            if (!IsLatest)
            {
                this.OnMarketIdChange(this.MaketId);
            }
            latestPrice = HQForTradeHelper.Instance.GetLastPx();
            OnDgIndexChange(this.DgIndex);
            // In linked-quote mode the current quoted stock is pushed through MsgHandle as if a
            // quote change had arrived; otherwise the five-position display is cleared when no
            // code is set.
            if (HangSettings.IsLinkHq)
            {
                MsgHandle(Database.QuoteStock, null);
            }
            else
            {
                if (string.IsNullOrEmpty(this.StockCode))
                {
                    FivePostionViewModel.GetInstance().UpdataUI(null, 5);
                    FivePostionViewModel.GetInstance().InitFivePostion(true);
                }
                this.SubHQ(true);
            }
            // Follow mode copies the last price read above into Price.
            if (this.IsFollow)
            {
                this.Price = latestPrice;
            }
            if (this.SelectAccount != null)
            {
                this.GetBalance(this.StockCode, this.SelectAccount.TradeAccount, "2");
                this.GetMaxEntrust(this.StockCode, this.SelectAccount.TradeAccount);
            }
            Database.OnQuoteStockChangeEvent += MsgHandle;
            HQForTradeHelper.Instance.ReciveCurStock += UpdatePirce;
        }

        /// <summary>
        /// Detaches the same handlers LoadPage attached.
        /// </summary>
        public override void UnLoadPage()
        {
            Database.OnQuoteStockChangeEvent -= MsgHandle;
            HQForTradeHelper.Instance.ReciveCurStock -= UpdatePirce;
        }

        /// <summary>
        /// Re-requests quotes with false, refreshes the current grid, then reloads balance and max
        /// amount when an account is selected.
        /// </summary>
        public override void RefreshCurrent()
        {
            SubHQ(false);
            OnDgIndexChange(DgIndex);
            if (SelectAccount != null)
            {
                GetBalance(StockCode, SelectAccount.TradeAccount, "2");

                GetMaxEntrust(StockCode, SelectAccount.TradeAccount);
            }
        }

        /// <summary>
        /// The maximum sellable amount depends on price, so each price change requeries it.
        /// </summary>
        protected override void OnPriceChange(decimal value)
        {
            if (!string.IsNullOrEmpty(this.StockCode) && this.SelectAccount != null)
            {
                this.GetMaxEntrust(this.StockCode, this.SelectAccount.TradeAccount);
            }
        }

        /// <summary>
        /// A newly selected account reloads both its max amount and its balance.
        /// </summary>
        protected override void OnSelectAccountChange(TradeAccountModel model)
        {
            if (model != null)
            {
                this.GetMaxEntrust(this.StockCode, model.TradeAccount);
                this.GetBalance(this.StockCode, model.TradeAccount, "2");
            }
        }

        /// <summary>
        /// Amount is always reset; Price is reset only outside follow mode. Because this happens
        /// first, the GetMaxEntrust call below uses the reset price (0) unless follow mode is on.
        /// </summary>
        protected override void OnStockCodeChange(string code)
        {
            this.Amount = 0;
            if (!IsFollow)
            {
                this.Price = 0;
            }
            if (string.IsNullOrEmpty(code))
            {
                ResetUIWhenCodeEmpty();
                return;
            }
            if (this.SelectAccount != null)
            {
                this.GetMaxEntrust(code, this.SelectAccount.TradeAccount);
                this.GetBalance(code, this.SelectAccount.TradeAccount, "2");
            }
            this.GetGoodInfo(code);
            this.GetGoodsAccount();

            // Reuses the quoted stock only when its code matches; otherwise the stock is looked up
            // by code.
            if (Database.QuoteStock == null)
            {
                this.curStock = MarketHelper.GetStock(code);
            }
            else
            {
                this.curStock = Database.QuoteStock.ProdCode == code ? Database.QuoteStock : MarketHelper.GetStock(code);
            }
            this.SubHQ(true);

        }

        /// <summary>
        /// Copies the quoted stock's code into StockCode unless quote linking is off or the code is
        /// locked; a null stock clears the code.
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
                this.StockCode = string.Empty;
                return;
            }
            this.StockCode = value.ProdCode;
        }

        /// <summary>
        /// Nothing is sent when account is empty. When the request isn't started, the cached
        /// max-entrust table is cleared and MaxAmount drops to 0 so the maximum check can't use an
        /// old value.
        /// </summary>
        private void GetMaxEntrust(string code, string account)
        {

            if (!string.IsNullOrEmpty(account) && !T2Func.GetMaxEntrust(account, code, this.Price, CallbackMaxEntrust, "10"))
            {
                T2Helper.ChangeCMDDateTable(T2FuncCons.GetMaxEntrust, null);
                this.MaxAmount = 0;
            }
        }

        /// <summary>
        /// Caches the returned table and reads enable_sell_h from the first row; a missing column
        /// or empty table gives 0. The int cast truncates, so 123.9 becomes 123.
        /// </summary>
        private void CallbackMaxEntrust(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            decimal result = 0;

            T2Helper.ChangeCMDDateTable(T2FuncCons.GetMaxEntrust, dataTable);
            if (dataTable != null && dataTable.Rows.Count > 0 && dataTable.Columns.Contains("enable_sell_h"))
            {
                result = Convert.ToDecimal(dataTable.Rows[0]["enable_sell_h"]);
            }
            this.MaxAmount = (int)result;
        }

        /// <summary>
        /// When the goods-info request isn't started, the market, limits and minimum fall back to
        /// the same defaults as an empty reply, except StockName.
        /// </summary>
        private void GetGoodInfo(string code)
        {
            if (!T2Func.GetGoodsInfo(code, CallbackGoodInfo))
            {
                this.MaketId = string.Empty;
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCanApply, null);
                this.StepPrice = 1;
                this.UpPrice = 0;
                this.DownPrice = 0;
                this.minAmount = 0;

            }
        }
        /// <summary>
        /// Fills name, amount step, market, price step, price limits and minimum from the first
        /// row. An empty reply resets the same fields as GetGoodInfo and clears StockName, while
        /// StepAmount and FormatPrice keep their old values.
        /// </summary>
        private void CallbackGoodInfo(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCanApply, dataTable);

            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                this.MaketId = string.Empty;
                this.StepPrice = 1;
                this.UpPrice = 0;
                this.DownPrice = 0;
                this.minAmount = 0;
                this.StockName = string.Empty;
                return;
            }
            DataRow dr = dataTable.Rows[0];
            this.StockName = FormatterHelper.GetColStringValue(dataTable, dr, "goods_name");
            this.StepAmount = FormatterHelper.GetColIntValue(dataTable, dr, "exchange_unit_gpdx", 1, true);
            this.MaketId = FormatterHelper.GetColStringValue(dataTable, dr, "market_id");
            // The raw price step is divided by 1000 and rounded to two decimals through N2 text; a
            // raw value of 10 gives 0.01.
            this.StepPrice = Convert.ToDecimal(string.Format("{0:N2}", Convert.ToDecimal(dr["price_step_gpdx"]) / 1000));
            this.FormatPrice = PriceHelper.GetDecimalFormat(this.StepPrice);
            // Limit prices are divided by 100, so a raw 2550 gives an UpPrice of 25.50; CheckPrice
            // compares against these values.
            this.UpPrice = Convert.ToDecimal(string.Format("{0:N2}", Convert.ToDecimal(dr["uplimited_price_gpdx"]) / 100));
            this.DownPrice = Convert.ToDecimal(string.Format("{0:N2}", Convert.ToDecimal(dr["downlimited_price_gpdx"]) / 100));
            this.minAmount = FormatterHelper.GetColDecimalValue(dataTable, dr, "min_limit_amount");
        }
    }
}
