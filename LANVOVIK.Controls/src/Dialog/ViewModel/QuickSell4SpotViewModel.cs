/*
 * Runs a quick-sell entrust dialog for spot goods. Entering a stock code resets the form and
 * starts a chain of asynchronous queries: goods info first, then the account-level minimum deal
 * amount, then the maximum sellable volume, with each callback starting the next query. Results
 * build up in the shared queryInfo record and set FormatPrice, EnableAmount, StepAmount and
 * CanOrderVol, which the validation overrides then read. A price change or the quick-amount
 * command re-runs only the maximum-volume query. Submission checks account, goods, price and
 * StepAmount before passing an entrust request to AsyncT2CommentJQ, and query failures are shown
 * through displayErrorMsg.
 */
using COM.Model;
using LANVOVIK.Controls.ViewModel;
using HSUCF.WPF.Core;
using HSUCF.WPF.Controls;
using HSUCF.Communication;
using System.Collections.ObjectModel;
using System.Windows;
using System.Data;
using COM.XmlOperate;
using System.Windows.Controls;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    public class QuickSell4SpotViewModel: AsyncXHTYEntrustViewModel
    {
        #region Fields and Constructor
        Window win;
        private string formatPrice;
        /// <summary>
        /// Public backing field for StepAmount; writing it directly bypasses SetProperty, so no
        /// change notification is raised.
        /// </summary>
        public int stepAmount = 0;
        private UserCommand quickPriceCmd;
        private UserCommand queryReceiptCmd;
        private string marketId = string.Empty;
        private decimal minAmount = 0;
        private string jqNoInfo;
        private string jqNumInfo;
        public QuickSell4SpotViewModel(Window owner)
        {
            //变量申明
            win = owner;
            // Binds the command objects to their handlers once, so the QuickPriceCmd and
            // QueryReceiptCmd getters always return these same instances.
            quickPriceCmd = new UserCommand(QuickPrice);
            queryReceiptCmd = new UserCommand(QueryReceipt);
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// 查询交收
        /// </summary>
        /// <param name="obj"></param>
        private void QueryReceipt(object obj)
        {
        }
        /// <summary>
        /// 挂牌价
        /// </summary>
        /// <param name="obj"></param>
        private void QuickPrice(object obj)
        {
            // Any exception while reading the listed price is swallowed, and PriceValue keeps
            // whatever it last held.
            try
            {
                if (queryInfo != null && queryInfo.MarketPrice > 0)
                {
                    PriceValue = (decimal)queryInfo.MarketPrice;
                }
                else
                {
                    // With no positive listed price the price is cleared to 0, which the price
                    // check in SendT2EntrustMsg rejects.
                    PriceValue = 0m;
                }
            }
            catch
            { }
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Checks run in a fixed order and the first failure sets result: a zero minimum blocks
        /// every order, then an empty amount, then the minimum, then the ceiling. For example, with
        /// MinDealAmount 5 and Amount 3 the result is the minimum message for 5; with Amount 8 and
        /// CanOrderVol 6 the ceiling message is used. The price argument is not consulted.
        /// </summary>
        protected override bool CheckAmount(decimal price, ref string result)
        {
            result = string.Empty;
            if (queryInfo.MinDealAmount == 0)
            {
                result = "该商品最低认购数量为0,不能委托。";
                return false;
            }
            if (Amount == 0)
            {
                result = "请输入委托数量。";
                return false;
            }
            else if (Amount < queryInfo.MinDealAmount)
            {
                result = "最低认购数量为" + queryInfo.MinDealAmount.ToString() + "手。";
                return false;
            }
            // CanOrderVol comes from CallbackMaxEmtrust, so this cap reflects the most recent
            // maximum-volume reply.
            if (this.Amount > CanOrderVol)
            {
                this.Focus("text_Amount");
                result = "委托数量超过最大可买数量";
                return false;
            }
            return true;
        }
        protected override bool IsShow()
        {
            // The dialog's visibility follows ZoneInfoChangeFlag on the login window, read as
            // BaseTradeDataParam.
            BaseTradeDataParam sendParam = HSUCF.WPF.Core.ApplicationProperty.LoginWindow as BaseTradeDataParam;
            return sendParam.ZoneInfoChangeFlag;
        }
        protected override void QuickAmount(object obj)
        {
            // The base handler runs first, then the sellable maximum is re-queried at the current
            // PriceValue; GetMaxEntrust itself also returns early when that price is not positive.
            base.QuickAmount(obj);
            if (obj == null || selectAccount == null || queryInfo == null || queryInfo.TradeCode == null)
            {
                return;
            }
            else
            {
                GetMaxEntrust(queryInfo.TradeCode, PriceValue);
            }
        }
        protected override bool SendT2EntrustMsg(out string result)
        {
            result = string.Empty;
            if (selectAccount == null)
            {
                result = "资金账户为空！";
                return false;
            }
            if (queryInfo == null)
            {
                result = "商品代码为空！";
                return false;
            }
            if (PriceValue <= 0)
            {
                result = "委托价为空！";
                return false;
            }
            // The quantity sent below is StepAmount, so it must be positive even if Amount has
            // been validated separately.
            if (StepAmount <= 0)
            {
                result = "委托数量输入有误！";
                return false;
            }
            // The front-end converted code takes precedence and is used untrimmed; otherwise the
            // trimmed ProductCode is used; if both are null an empty code is sent.
            string strProductCode = string.Empty;
            if (queryInfo.ProductChangeCode != null)
            {
                // 确认：前置变换后商品代码
                strProductCode = queryInfo.ProductChangeCode;
            }
            else if (queryInfo.ProductCode != null)
            {
                // 确认：市场委托代码
                strProductCode = queryInfo.ProductCode.Trim();
            }
            // Returns true as soon as the request is handed off; the outcome of the call is not
            // checked here.
            this.AsyncT2CommentJQ(strProductCode, StepAmount.ToString(), PriceValue.ToString());
            return true;
        }
        protected override void OnStockCodeChange(string code)
        {
            // Refreshes from the current StockCode property.
            this.reflashData(this.StockCode);
        }
        #endregion
        #region Private Methods
        // 根据股票代码获取报价单位
        public void reflashData(string code)
        {
            // A blank code leaves the form as it is; otherwise every goods-dependent value is
            // cleared before the new lookup starts.
            if (string.IsNullOrWhiteSpace(code))
                return;
            this.StepAmount = 0;
            this.MarketPrice = null;
            this.BankPrice = null;
            this.EnableAmount = false;
            // Clearing queryInfo makes the account and max-volume callbacks drop their results
            // until a new goods record arrives.
            queryInfo = null;
            this.GetGoodsInfo(this.StockCode.Trim());
            this.tbPwd.Clear();
            this.displayErrorMsg.Clear();
        }
        protected void GetGoodsInfo(string code)
        {
            //定义委托信息集合
            AccountBusinessInfoCollection req = new AccountBusinessInfoCollection();
            AccountBusinessInfoModel model = new AccountBusinessInfoModel();

            // With no account selected, the request falls back to an empty account type and fund
            // and the Shanghai exchange.
            model.AccountTypeCode = (selectAccount == null) ? "" : selectAccount.AccountType.ToString();
            model.BusinessTypeValue = BusitessEnum.SellOnStock;
            model.ExchangeTypeValue = (selectAccount == null) ? ExchangeType.Shanghai : selectAccount.ExchangeType;
            model.FundAccount = (selectAccount == null) ? "" : selectAccount.Fund;
            model.TradeCode = code;
            req.Add(model);

            // The handler is looked up by business type, and the reply goes to CallbackGoodsInfo,
            // which continues the chain.
            ComConnectionManager.GetSingleton().DicGetBusinessInfo[BusitessEnum.SellOnStock](req, this.CallbackGoodsInfo);
        }
        private void CallbackGoodsInfo(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Any ErrorNo header value counts as a failure, whatever its content.
            if (esbmsg.MessageHeader[EnumMsgHeader.ErrorNo] != null)
            {
                string strMessage = "查询商品信息失败，原因：" + esbmsg.MessageHeader[EnumMsgHeader.ErrorMsg];
                this.displayErrorMsg.Set(strMessage);
            }
            else
            {
                ObservableCollection<AccountBusinessInfoModel> lstModel = ComConvert.ToAccountBusinessInfoCollection(dataTable);
                if (lstModel.Count > 0)
                {
                    // Only the first returned row is used.
                    queryInfo = lstModel[0];
                    FormatPrice = CommonFun.GetFormatPrice(queryInfo.DecimalDigit);
                    // Amount entry is enabled only when the goods have a nonzero market price.
                    EnableAmount = !(queryInfo.MarketPrice == 0);
                    // The next query uses FundBuyId, not the stock code.
                    this.GetGoodsAccount(queryInfo.FundBuyId.Trim());
                }
                else
                {
                    this.displayErrorMsg.Set("当前证券找不到价格信息！");
                }
            }
        }

        public void GetGoodsAccount(string code)
        {
            //定义委托信息集合
            AccountBusinessInfoCollection req = new AccountBusinessInfoCollection();
            AccountBusinessInfoModel model = new AccountBusinessInfoModel();

            model.AccountTypeCode = (selectAccount == null) ? "" : selectAccount.AccountType.ToString();
            model.BusinessTypeValue = BusitessEnum.SellOnStock;
            model.ExchangeTypeValue = (selectAccount == null) ? ExchangeType.Shanghai : selectAccount.ExchangeType;
            model.FundAccount = (selectAccount == null) ? "" : selectAccount.Fund;
            model.TradeCode = code;
            req.Add(model);

            // This query goes through the SellOnCommon handler, even though the request's business
            // type is SellOnStock.
            ComConnectionManager.GetSingleton().DicGetBusinessInfo[BusitessEnum.SellOnCommon](req, this.CallbackGoodsAccount);
        }
        private void CallbackGoodsAccount(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            if (esbmsg.MessageHeader[EnumMsgHeader.ErrorNo] != null)
            {
                string strMessage = "查询账户信息失败，原因：" + esbmsg.MessageHeader[EnumMsgHeader.ErrorMsg];
                this.displayErrorMsg.Set(strMessage);
            }
            else
            {
                // queryInfo may have been reset by reflashData while the request was pending; in
                // that case the reply is dropped.
                if (queryInfo == null)
                {
                    return;
                }
                ObservableCollection<AccountBusinessInfoModel> lstModel = ComConvert.ToAccountBusinessInfoCollection(dataTable);
                if (lstModel.Count > 0)
                {
                    queryInfo.MinDealAmount = lstModel[0].MinDealAmount;
                    queryInfo.UnditTrade = lstModel[0].UnditTrade;
                    // The minimum becomes the default order step, cast to int, so any fractional
                    // part is dropped.
                    StepAmount = (int)queryInfo.MinDealAmount;
                }
                else
                {
                    this.displayErrorMsg.Set("当前账户类型，其股票买入最低委托数量未找到！");
                }
                // Runs even when no rows came back, so the sellable maximum is still refreshed.
                GetMaxEntrust(queryInfo.TradeCode, PriceValue);
            }
        }
        /// <summary>
        /// 选择资金账户
        /// </summary>
        /// <param name="model"></param>
        protected override void OnSelectAccountChange(TradeAccountModel model)
        {
            // Switching accounts clears the code and prices so that stale goods data is not
            // reused. The base hook is called directly with the cleared code.
            if (selectAccount != null)
            {
                StockCode = null;
                MarketPrice = null;
                BankPrice = null;
                base.OnStockCodeChange(StockCode);
            }
        }
        // 获取最大委托量
        public void GetMaxEntrust(string code, decimal price)
        {
            // All three must be present; with no code, a non-positive price or no account, no
            // query is sent and CanOrderVol keeps its last value.
            if (string.IsNullOrWhiteSpace(code) || price <= 0M || selectAccount == null)
                return;
            AccountBusinessInfoCollection req = new AccountBusinessInfoCollection();
            AccountBusinessInfoModel model = new AccountBusinessInfoModel();
            // The account type is always sent as "A" here, unlike the other requests, which use
            // the selected account's type.
            model.AccountTypeCode = "A";
            model.BusinessTypeValue = BusitessEnum.SellOnStock;
            model.ExchangeTypeValue = selectAccount.ExchangeType;
            model.FundAccount = selectAccount.Fund;
            model.TradeCode = code;
            // The request price comes from the Price property; the price argument is used only in
            // the guard above.
            model.TradePrice = (decimal)Price;
            model.TraderAccount = selectAccount.TradeAccount;
            // ComId is the seat id that CallbackEntrustInfo stores on the selected account.
            model.TraderAccountId = selectAccount.ComId;
            req.Add(model);

            ComConnectionManager.GetSingleton().DicGetBusinessInfo[BusitessEnum.SellOnCommon](req, this.CallbackMaxEmtrust);
        }
        private void CallbackMaxEmtrust(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            if (esbmsg.MessageHeader[EnumMsgHeader.ErrorNo] != null)
            {
                string strMessage = "查询最大可委托出售量信息失败，原因：" + esbmsg.MessageHeader[EnumMsgHeader.ErrorMsg];

                if (Loger.IsDebugEnabled)
                {
                    Loger.Debug(this.GetType().ToString() + ": " + strMessage);
                }

                this.displayErrorMsg.Set(strMessage);
            }
            else
            {
                // Results are ignored while no goods record is loaded.
                if (queryInfo != null)
                {
                    ObservableCollection<AccountBusinessInfoModel> lstModel = ComConvert.ToAccountBusinessInfoCollection(dataTable);
                    if (lstModel.Count > 0)
                    {
                        queryInfo.MaxDealAmount = (int)lstModel[0].MaxDealAmount;
                        // The same truncated maximum is stored on the goods record and as the
                        // CanOrderVol ceiling used by CheckAmount.
                        this.CanOrderVol = (int)lstModel[0].MaxDealAmount;
                    }
                    else
                    {
                        this.displayErrorMsg.Set("当前品种未找到可委托数量信息！");
                    }
                }
            }
        }
        protected void GetFund(TradeAccountModel model)
        {
            //定义委托信息集合
            AccountBusinessInfoCollection req = new AccountBusinessInfoCollection();
            AccountBusinessInfoModel model1 = new AccountBusinessInfoModel();

            model1.AccountTypeCode = model.AccountType.ToString();
            model1.FundAccount = model.Fund;
            req.Add(model1);

            // The reply is handled by CallbackEntrustInfo, which looks for the seat id.
            ComConnectionManager.GetSingleton().DicGetBusinessInfo[BusitessEnum.SellEntrustDetailSearch](req, this.CallbackEntrustInfo);
        }
        private void CallbackEntrustInfo(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            if (esbmsg.MessageHeader[EnumMsgHeader.ErrorNo] != null)
            {
                string strMessage = "查询证券账户信息失败，原因：" + esbmsg.MessageHeader[EnumMsgHeader.ErrorMsg];

                if (Loger.IsDebugEnabled)
                {
                    Loger.Debug(this.GetType().ToString() + ": " + strMessage);
                }

                this.displayErrorMsg.Set(strMessage);
            }
            else
            {
                AccountBusinessInfoModel model = null;
                ObservableCollection<AccountBusinessInfoModel> lstModel = ComConvert.ToAccountBusinessInfoCollection(dataTable);

                if (lstModel.Count > 0)
                {
                    // The loop keeps overwriting model, so if several rows have entrust way
                    // WTFS_GH, the last one is used.
                    foreach (AccountBusinessInfoModel _model in lstModel)
                    {
                        if (_model.TraderAccountIdTypeValue == HsEntrustWayEnum.WTFS_GH)
                        {
                            model = _model;
                        }
                    }
                }
                // Nothing is written when no account is selected, and then no message is shown
                // even if no matching row was found.
                if (selectAccount != null)
                {
                    if (model == null)
                    {
                        this.displayErrorMsg.Set("当前资金账户找不到对应的席位代码！");
                    }
                    else
                    {
                        // Stores the seat id for later use as TraderAccountId in GetMaxEntrust.
                        selectAccount.ComId = model.TraderAccountId;
                    }
                }
            }
        }
        protected override void OnPriceChange(decimal value)
        {
            if (string.IsNullOrWhiteSpace(StockCode) || queryInfo == null)
            {
                return;
            }
            // Each price edit re-queries the sellable maximum at the new value; non-positive
            // prices are filtered inside GetMaxEntrust.
            this.GetMaxEntrust(queryInfo.TradeCode, value);
        }
        #endregion
        #region Properties
        public string FormatPrice
        {
            get { return this.formatPrice; }
            set { SetProperty<string>(ref this.formatPrice, value, "FormatPrice"); }
        }
        /// <summary>
        /// 挂牌价+按钮可用
        /// </summary>
        public Visibility VisBtn
        {
            // Backed by visBtn, which is declared in a base class.
            get { return this.visBtn; }
            set { SetProperty<Visibility>(ref this.visBtn, value, "VisBtn"); }
        }
        public int StepAmount
        {
            get { return this.stepAmount; }
            set { SetProperty<int>(ref this.stepAmount, value, "StepAmount"); }
        }        
        /// <summary>
        /// 输入框是否可用
        /// </summary>
        public new bool EnableAmount
        {
            get { return this.enableAmount; }
            set { SetProperty<bool>(ref this.enableAmount, value, "EnableAmount"); }
        }
        public UserCommand QuickPriceCmd
        {
            get { return quickPriceCmd; }
        }
        public UserCommand QueryReceiptCmd
        {
            get { return queryReceiptCmd; }
        }

        /// <summary>
        /// 市场代码名称
        /// </summary>
        /// <remarks>根据选择的市场，控制选择的资金账号</remarks>
        public string MaketId
        {
            get { return this.marketId; }
            set 
            {
                // OnMarketIdChange runs only when SetProperty reports that the value actually
                // changed.
                if (SetProperty(ref this.marketId, value, "MaketId"))
                {
                    this.OnMarketIdChange(value);
                }
            }
        }
        #endregion
        private void OnMarketIdChange(string value)
        {
            
        }
    }
}
