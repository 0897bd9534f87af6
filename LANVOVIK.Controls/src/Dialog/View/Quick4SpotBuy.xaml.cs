/*
 * Drives a WPF dialog that prepares a listed spot buy: it fills the order form, loads the user's
 * goods and trade accounts, and fetches quote data, the buy limit and the fund balance for the
 * view model. The chain starts on Loaded, which asks for the goods accounts. That reply picks the
 * trade account and asks for the balance, and, if the preset stock's code differs from the form,
 * re-resolves the product and queries its quote. The quote reply checks the account and product
 * before asking for the buy limit, whose reply fills the default amount and then asks for the
 * balance. Service replies may arrive off the UI thread, so each callback marshals its work
 * through Dispatcher.Invoke. Price stepping shares tempPrice, priceStep and the bound fields.
 */
using HSUCF.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using COM.Model;
using HSUCF.Communication;
using COM.XmlOperate;
using COM.T2;
using DB.Database;
using LANVOVIK.Control.ShareData;
using LANVOVIK.Controls.Converter;
using LANVOVIK.Controls.Dialog.ViewModel;
using HSUCF.WPF.Controls.PromotedWindows;
using COM.Model.Cache;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
	/// Interaction logic for Quick4SpotBuy.xaml
	/// </summary>
	public partial class Quick4SpotBuy : HsWindow
    {
        #region 变量


        //买入最小单位
        private decimal minAmount;
        //非金属转换器
        private LANVOVIK.Controls.Converter.ConvertFormat cvtPrice = new ConvertFormat();
        //下限价
        private decimal downPrice;
        //上限价
        private decimal upPrice;
        //加减单位
        private decimal priceStep;

        //交易账户
        private List<TradeAccountModel> ListTradeAccout;

        /// <summary>
        /// Overridden with an empty body: the base handler is not invoked and e.Cancel is left
        /// unchanged, so the window still closes.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Builds only the form and title; this constructor does not hook Loaded, so no account or
        /// quote queries start from it.
        /// </summary>
        public Quick4SpotBuy()
        {
            InitializeComponent();
            this.Title = "挂牌买入";
            //初始化界面样式
            InitBuyContent();
        }
        #endregion

        #region 初始化界面
        /// <summary>
        /// Clears xmlGridBuy before adding the buy layout, so calling this again replaces the
        /// layout instead of stacking a second copy.
        /// </summary>
        private void InitBuyContent()
        {
            //面包屑头
            this.CloudWindow_Title.Text = "挂牌买入";
            //界面样式
            xmlGridBuy.Children.Clear();
            // BuyStyleTag.styleBuy is copied into a local because AddChildrenFace takes it by ref,
            // so any change made by that call stays in the local.
            BuyStyle style = BuyStyleTag.styleBuy;
            CtrlFace.AddChildrenFace(xmlGridBuy, ref style);
        }
        //查询按钮
        private void btnSubmit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The submit button goes through SelectEntrustInfo, which is defined outside this
            // file.
            SelectEntrustInfo();
        }

        #endregion
        #region 构造
        //记录当前股票，价格
        Stock tempStock;
        /// <summary>
        /// Running price that Up/Down and the bound clicks move by priceStep; it stays 0 unless the
        /// constructor receives a positive price.
        /// </summary>
        decimal tempPrice;

        /// <summary>
        /// The DataContext casts rely on the XAML setting a BuyViewModel during
        /// InitializeComponent, so InitializeComponent must run first. With a non-null stock, its
        /// identity fields are copied into coinEntty and the product code is upper-cased. The stock
        /// is also kept in tempStock for the account callback to compare against.
        /// </summary>
        public Quick4SpotBuy(Stock stock, decimal price)
        {
            InitializeComponent();

            this.Title = "挂牌买入";

            //初始化界面样式
            InitBuyContent();

            //如果参数不为空，则去行情信息
            if (stock != null)
            {

                //属性赋标的
                ((BuyViewModel)this.DataContext).coinEntty.Code = stock.Code;
                ((BuyViewModel)this.DataContext).coinEntty.Coin_ID = stock.Coin_ID;
                ((BuyViewModel)this.DataContext).coinEntty.Coin_Code = stock.Coin_Code;
                ((BuyViewModel)this.DataContext).coinEntty.Name = stock.Name;
                ((BuyViewModel)this.DataContext).coinEntty.Coin_Name = stock.Coin_Name;
                ((BuyViewModel)this.DataContext).coinEntty.Product_Code = stock.Product_Code.ToUpper();
                ((BuyViewModel)this.DataContext).coinEntty.Prod_Name = stock.Prod_Name;
                // The price bounds are kept only in these fields, which the stepping handlers use
                // as stop points; the quote reply later updates the view model's Downprice and
                // Upprice strings but not these fields.
                downPrice = stock.DownPrice;
                upPrice = stock.UpPrice;
                ((BuyViewModel)this.DataContext).coinEntty.Price_Step = stock.Price_Step;

                //根据币种保留小数位数
                cvtPrice.Type_Length = stock.Coin_ID;

                // Remembered so CallbackGoodsAccount can tell whether the form's code still
                // matches the preset stock and re-resolve it if not.
                tempStock = stock;
            }

            //记录当前价格
            if(price>0)
                tempPrice = price;

            // Account loading waits for Loaded so the bound controls exist before callbacks write
            // to the view model.
            this.Loaded += HsWindow_Loaded;
        }
        #endregion

        #region 查行情
        //查行情
        private void GetGoodInfo(string code)
        {
            // Sends an asynchronous quote query; the reply lands in CallbackGoodInfo and may
            // arrive on another thread.
            GoodsInfoManager.GetCBGoodsInfo(CallbackGoodInfo, code);
            
        }

        //查行情回调
        private void CallbackGoodInfo(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // A missing or empty quote clears tempStock and stops here, so no buy limit or balance
            // is requested and the form keeps its earlier values.
            if (dataTable == null)
            {
                tempStock = null;
                return;

            }
            //判断股票是否存在
            if (dataTable.Rows.Count == 0)
            {
                tempStock = null;
                return;
            }

            // Everything that touches the view model or shows a message runs on the UI thread;
            // each early return below only ends this lambda, and the buy-limit query is skipped.
            Dispatcher.Invoke(new Action(() => {
                ((BuyViewModel)this.DataContext).coinEntty.Name = dataTable.Rows[0]["NAME"].ToString();

                ((BuyViewModel)this.DataContext).coinEntty.Prod_Name = dataTable.Rows[0]["PRODUCT_NAME"].ToString();

                //加减单位
                priceStep = dataTable.Rows[0]["PRICESTEP"].ToString().ToDecimal();

                ((BuyViewModel)this.DataContext).coinEntty.Downprice = dataTable.Rows[0]["DOWNPRICE"].ToString();

                ((BuyViewModel)this.DataContext).coinEntty.Upprice = dataTable.Rows[0]["UPPRICE"].ToString();

                //根据币种保留小数位数
                cvtPrice.Type_Length = dataTable.Rows[0]["TYPE"].ToString();
                
                ((BuyViewModel)this.DataContext).balance = 0;
                ((BuyViewModel)this.DataContext).amount = 0;

                //判断商品账户是否支持交易
                var searchCondition = new Condition();
                // Looks in the cached goods accounts for the selected account whose StockBizFlag
                // starts with "1"; no matching entry means the account cannot trade.
                searchCondition.Where.Add(new Condition("StockAccount", ABCOperation.EQ, ((BuyViewModel)this.DataContext).goodsAccountModel.StockAccount,ABCLogicOperation.AND,false));
                searchCondition.Where.Add(new Condition("StockBizFlag", ABCOperation.LIKE,"1%"));
                var goodsAccoutList = CachedDictionaryManager.Default.GetData<GoodsAccountModel>(searchCondition);
                // The balance and amount were already reset to 0 above, so the form shows zeros
                // when this or a later check stops the flow.
                if (goodsAccoutList == null || goodsAccoutList.Count == 0)
                {
                    SystemMessageBox.Show("此账户暂不支持交易！！！", "提示：", System.Windows.MessageBoxButton.OK);
                    return;
                }
                //获取禁买状态
                var coinEntry = ((BuyViewModel)this.DataContext).coinEntty;
                // The status is read from the view model's coinEntty, not from the quote row;
                // statuses "3" to "6" are shown as suspended and block the buy.
                if (coinEntry.Status == "3" || coinEntry.Status == "4" || coinEntry.Status == "5" || coinEntry.Status == "6")
                {
                    SystemMessageBox.Show("该品种已停牌所以不能买入！！！", "提示：", System.Windows.MessageBoxButton.OK);
                    return;
                }
                //查询交易账户
                TradeAccountModel model = ((BuyViewModel)this.DataContext).tradeAccountModel;
                //交易账户
                TradeAccountModelTag.curTradeAccount = model;
                // Collects the trade account's quota and margin figures as decimals for the
                // business check; text fields go through ToDecimal.
                AssistModel buytModel = new AssistModel();
                buytModel.BizType = enumBizType.买入;
                //取消买成控制
                if (true)
                {
                    // A trade account in CLOSE or FREEZE status stops the flow before the business
                    // check runs.
                    if (model.Status == TradeAccount_Status.CLOSE.Key)
                    {
                        //股东未开仓
                        SystemMessageBox.Show("股东未开仓，暂不可买入！！！", "提示：", System.Windows.MessageBoxButton.OK);
                        return;
                    }
                    if (model.Status == TradeAccount_Status.FREEZE.Key)
                    {
                        //股东已冻结
                        SystemMessageBox.Show("股东已冻结，暂不可买入！！！", "提示：", System.Windows.MessageBoxButton.OK);
                        return;
                    }

                    buytModel.Allot_Amount = model.AllotAmt.ToDecimal();
                    buytModel.Allot_Hnum = model.AllotHnum.ToDecimal();
                    buytModel.Margin_Rate = model.MarginRate.ToDecimal();
                    buytModel.Margin_State = model.MarginState;
                    buytModel.Margin_Value = model.MarginValue.ToDecimal();
                    buytModel.Trade_Ctrl = model.TradeCtrl;
                    buytModel.Trade_Num = model.TradeNum.ToDecimal();
                    buytModel.Trade_Value = model.TradeValue.ToDecimal();
                    buytModel.Trading_Amount = model.TradingAmt.ToDecimal();
                    buytModel.Trading_Hnum = model.TradingHnum.ToDecimal();
                    buytModel.Uncleared_Amount = model.UnclearedAmt.ToDecimal();
                    buytModel.Un_Paid_Amount = model.UnPaidAmt.ToDecimal();

                    // Runs the shared buy check against the quote row; a false result returns
                    // silently, so any message has to come from DoCheck itself.
                    bool isBizTrue = TradeCoinBizHelper.DoCheck(dataTable.Rows[0], buytModel);
                    if (!isBizTrue)
                    {
                        return;
                    }
                }
                 ((BuyViewModel)this.DataContext).StockDeal = dataTable.Rows[0]["STOCKDEAL"].ToDecimal();
                //获取最大可买数量
                GetMaxBuy(code, ((BuyViewModel)this.DataContext).price, ((BuyViewModel)this.DataContext).goodsAccountModel.StockAccount);
            }));
           
        }

        //获取最大可买回调
        private void CallbackMaxbuy(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Runs on the UI thread and reads only row 0, so the reply is expected to hold at
            // least one row.
            Dispatcher.Invoke(new Action(() => {

                //可买数量

                decimal maxBuy = dataTable.Rows[0]["TOTALAMT"].ToDecimal();
                // AMOUNT is a second cap on the amount, distinct from TOTALAMT, which fills
                // curMaxBuy and drives the fraction buttons.
                decimal maxAmount = dataTable.Rows[0]["AMOUNT"].ToDecimal();

                ((BuyViewModel)this.DataContext).curMaxBuy = maxBuy;

                //持有量
                ((BuyViewModel)this.DataContext).holdAmount= dataTable.Rows[0]["SALA_AMOUNT"].ToDecimal();

                //最小购买单位
                minAmount = dataTable.Rows[0]["COIN_MINDEALAMT"].ToDecimal();

                // The default amount is the smaller of the minimum lot and the buy limit. Example:
                // maxBuy 50 with minAmount 10 gives NumFormat(10); maxBuy 3 with minAmount 10
                // gives NumFormat(3). A zero limit sets 0 and returns before the balance query.
                if (maxBuy == 0)
                {
                    ((BuyViewModel)this.DataContext).amount = 0;
                    return;
                }
                else if (maxBuy >= minAmount)
                {
                    ((BuyViewModel)this.DataContext).amount = ((BuyViewModel)this.DataContext).NumFormat(minAmount);
                }
                else
                {
                    ((BuyViewModel)this.DataContext).amount = ((BuyViewModel)this.DataContext).NumFormat(maxBuy);
                }
                // The AMOUNT cap is applied only when it is at least one minimum lot and below the
                // current amount. A cap under minAmount is ignored, and the default is kept.
                if (maxAmount < minAmount)
                {
                    //不操作
                }
                //如果最大买入量小于输入量
                else if (maxAmount < ((BuyViewModel)this.DataContext).amount)
                {
                    ((BuyViewModel)this.DataContext).amount = ((BuyViewModel)this.DataContext).NumFormat(maxAmount);
                }
                //查询余额
                GetBalance(((BuyViewModel)this.DataContext).goodsAccountModel.StockAccount);


            }));
        }
        //获取账户余额
        private void GetBalance(string account)
        {


            // Asynchronous fund query; CallbackEntrustInfo receives the reply.
            GoodsInfoManager.GetCBFund(CallbackEntrustInfo, account);


        }
        //获取账户余额回调
        private void CallbackEntrustInfo(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // The service reports failure through an ErrorInfo column instead of rows; the message
            // is shown on the UI thread and the balance keeps its last value.
            if (dataTable.Columns.Contains("ErrorInfo"))
            {
                //账户余额查询不到请重新选择账户查询
                Dispatcher.Invoke(new Action(() => {
                    SystemMessageBox.Show("账户余额查询不到请重新选择账户查询！", "提示：", System.Windows.MessageBoxButton.OK);
                }));
                
                return;
            }
            Dispatcher.Invoke(new Action(() => {
                // Only the first fund row is used, and a null BALANCE shows as 0.
                var list = ConvertHelper.ContentToDataCollection<FundEntity>(dataTable);

                ((BuyViewModel)this.DataContext).balance = list[0].BALANCE == null ? 0 : list[0].BALANCE.Value;
            }));
            
           
        }

        //Window加载事件
        private void HsWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The account query is started from a worker task so the Loaded handler returns at
            // once; its callback marshals back to the UI thread itself.
            Task.Factory.StartNew(() => { GetGoodsAccount(); });
        }

        //账户发生变化
        private void cmbAccount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            //查询交易账户
            TradeAccountModel model = ((BuyViewModel)this.DataContext).tradeAccountModel;
            //交易账户
            TradeAccountModelTag.curTradeAccount = model;
            // Runs the same CLOSE and FREEZE checks as the quote callback on the newly bound trade
            // account, so a blocked account stops before any limit or balance query.
            AssistModel buytModel = new AssistModel();
            buytModel.BizType = enumBizType.买入;
            //取消买成控制
            if (true)
            {
                if (model.Status == TradeAccount_Status.CLOSE.Key)
                {
                    //股东未开仓
                    SystemMessageBox.Show("股东未开仓，暂不可买入！！！");
                    return;
                }
                if (model.Status == TradeAccount_Status.FREEZE.Key)
                {
                    //股东已冻结
                    SystemMessageBox.Show("股东已冻结，暂不可买入！！！");
                    return;
                }

                buytModel.Allot_Amount = model.AllotAmt.ToDecimal();
                buytModel.Allot_Hnum = model.AllotHnum.ToDecimal();
                buytModel.Margin_Rate = model.MarginRate.ToDecimal();
                buytModel.Margin_State = model.MarginState;
                buytModel.Margin_Value = model.MarginValue.ToDecimal();
                buytModel.Trade_Ctrl = model.TradeCtrl;
                buytModel.Trade_Num = model.TradeNum.ToDecimal();
                buytModel.Trade_Value = model.TradeValue.ToDecimal();
                buytModel.Trading_Amount = model.TradingAmt.ToDecimal();
                buytModel.Trading_Hnum = model.TradingHnum.ToDecimal();
                buytModel.Uncleared_Amount = model.UnclearedAmt.ToDecimal();
                buytModel.Un_Paid_Amount = model.UnPaidAmt.ToDecimal();
            }
            //获取鼠标上一次选择
            if (((ComboBox)sender).SelectedItem == null)
                return;
            // ListTradeAccout is filled by CallbackTradeAccount; when it is empty, focus moves to
            // the account-type box instead of querying.
            if (ListTradeAccout == null || ListTradeAccout.Count == 0)
            {
                SystemMessageBox.Show("没有交易账户，不能买入！！！", "提示：", System.Windows.MessageBoxButton.OK);
                Dispatcher.Invoke(new Action(() => {
                    cmbAccountType.Focus();
                }));
                return;
            }
            //获取最大可买量
            var maxBuyCode = ((BuyViewModel)this.DataContext).coinEntty.Code;
            // Code and price are read on the UI thread before the task starts, so the worker never
            // touches the view model to get its arguments.
            var maxBuyPrice = ((BuyViewModel)this.DataContext).price;
            Task.Factory.StartNew(() => { GetMaxBuy(maxBuyCode, maxBuyPrice, model.Account); });
            //获取余额
            GetBalance(model.Account);
        }

        #region 鼠标滚轮加减
        //下限价变小
        private void txtDownPrice_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Stops once the shown price equals the lower bound at two decimals. Otherwise it
            // steps down from tempPrice, not from the shown price. Example: tempPrice 10.00,
            // priceStep 0.05, downPrice 9.95 gives price 9.95; the next click stops.
            if (downPrice.ToString("0.00") == ((BuyViewModel)this.DataContext).price.ToString("0.00"))
                return;
            ((BuyViewModel)this.DataContext).price = tempPrice - priceStep;
            // tempPrice is moved in step with the shown price so the next step starts from the new
            // value.
            tempPrice-= priceStep;
        }
        //上线价变大
        private void txtUpPrice_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //第二步判断这个涨停价是不是等于当前价格如果不相等就对涨停价相加
            if (upPrice.ToString("0.00") == ((BuyViewModel)this.DataContext).price.ToString("0.00"))
                return;
            ((BuyViewModel)this.DataContext).price = tempPrice + priceStep;
            tempPrice += priceStep;
        }
        #endregion
        #endregion

        #region 普通买入项按钮点击事件

        //全部按钮
        private void btnAll_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((BuyViewModel)this.DataContext).amount = ((BuyViewModel)this.DataContext).NumFormat(((BuyViewModel)this.DataContext).curMaxBuy);
        }
        //1/2按钮
        private void btn2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((BuyViewModel)this.DataContext).amount = ((BuyViewModel)this.DataContext).NumFormat(((BuyViewModel)this.DataContext).curMaxBuy / 2);

        }
        //1/3按钮
        private void btn3_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((BuyViewModel)this.DataContext).amount = ((BuyViewModel)this.DataContext).NumFormat(((BuyViewModel)this.DataContext).curMaxBuy / 3);
        }
        //1/4按钮
        private void btn4_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((BuyViewModel)this.DataContext).amount = ((BuyViewModel)this.DataContext).NumFormat(((BuyViewModel)this.DataContext).curMaxBuy / 4);
        }

        #region 键盘滚轮加减处理

        /// <summary>
        /// Enter queries the quote only for codes of six or more characters; Up and Down repeat the
        /// bound-limited price stepping of the bound-box clicks.
        /// </summary>
        private void TxtCode_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //回车
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                //如果代码小于6为停止查询
                if (((BuyViewModel)this.DataContext).coinEntty.Code.Length < 6)
                    return;
                //根据标的查行情
                GetGoodInfo(((BuyViewModel)this.DataContext).coinEntty.Code);
            }
            else if (e.Key == System.Windows.Input.Key.Down)
            {
                // Before a quote has arrived priceStep is 0, so these branches set the price to
                // tempPrice without moving it.
                if (downPrice.ToString("0.00") == ((BuyViewModel)this.DataContext).price.ToString("0.00"))
                    return;
                ((BuyViewModel)this.DataContext).price = tempPrice - priceStep;
                tempPrice -= priceStep;
            }
            else if (e.Key == System.Windows.Input.Key.Up)
            {
                //第二步判断这个涨停价是不是等于当前价格如果不相等就对涨停价相加
                if (upPrice.ToString("0.00") == ((BuyViewModel)this.DataContext).price.ToString("0.00"))
                    return;
                ((BuyViewModel)this.DataContext).price = tempPrice + priceStep;
                tempPrice += priceStep;
            }

        }

        #endregion

        #region 按品种改变股票代码回调方法
        /// <summary>
        /// Re-resolves the preset stock into a live product entry; it runs on the UI thread because
        /// it reads and writes the view model.
        /// </summary>
        private void changeStockCallBack()
        {
            Dispatcher.Invoke(new Action(delegate ()
            {
                // tempStock is taken and cleared first, so this runs once per preset and later
                // account callbacks do not repeat it.
                var stock = tempStock;
                tempStock = null;

                // Takes the first in-memory product with the same Coin_Code and Status "S"; when
                // none is found, coinEntty stays as it was and its current code is queried.
                var stockList = SHMDB.Search<CoinEntity>(t => t.Coin_Code == stock.Coin_Code && t.Status=="S", null);
                if (stockList!=null && stockList.Count > 0)
                {
                    ((BuyViewModel)this.DataContext).coinEntty = stockList[0];
                }
                GetGoodInfo(((BuyViewModel)this.DataContext).coinEntty.Code);
                
            }));
        }
        #endregion

        #region 查询账户
        //标的变化查询账户
        private void TxtCode_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

            //同时处理按钮状态，依品种填代码进行变化
            var searchCondition = new Condition();
            // An empty box does nothing; the stored code is trimmed, while the search conditions
            // use the raw text.
            if (!string.IsNullOrEmpty(this.txtCode.Text))
            {
                ((BuyViewModel)this.DataContext).code = this.txtCode.Text.Trim();

                // The text is matched exactly against six fields joined with OR, so a product
                // code, coin code or ID, code, barcode or name can each select the product.
                searchCondition.Where.Add(new Condition("Product", ABCOperation.EQ, this.txtCode.Text, ABCLogicOperation.OR, false));
                searchCondition.Where.Add(new Condition("Coin_Code", ABCOperation.EQ, this.txtCode.Text, ABCLogicOperation.OR, false));
                searchCondition.Where.Add(new Condition("Coin_ID", ABCOperation.EQ, this.txtCode.Text, ABCLogicOperation.OR, false));
                searchCondition.Where.Add(new Condition("Code", ABCOperation.EQ, this.txtCode.Text, ABCLogicOperation.OR, false));
                searchCondition.Where.Add(new Condition("BarCode", ABCOperation.EQ, this.txtCode.Text, ABCLogicOperation.OR, false));
                searchCondition.Where.Add(new Condition("Name", ABCOperation.EQ, this.txtCode.Text, ABCLogicOperation.OR, false));

                // Called from the TextChanged handler on the UI thread, so this runs inline. Text
                // starting with "~" skips the cache search and leaves tempStock as it was.
                Dispatcher.Invoke(new Action(() => { 
                if ((!string.IsNullOrWhiteSpace(this.txtCode.Text) && this.txtCode.Text.StartsWith("~")
                            || !string.IsNullOrWhiteSpace(((BuyViewModel)this.DataContext).code) && ((BuyViewModel)this.DataContext).code.StartsWith("~")))
                {

                }
                else
                {
                    //缓存搜索品种品类(一个或多个结果) 根据前端填写的条件进行查询
                    var listStock = Alnonex.HedgeApp.HedgeCore.Client.ZDViewModelParam.GetStockByCode(searchCondition);
                    // Only the first match is kept, as tempStock, for a later product switch; the
                    // quote below is queried with the typed code.
                    if (listStock != null && listStock.Count > 0)
                    {
                        tempStock = listStock[0];
                    }
                    }
                }));

                //根据标的查账户
                GetGoodInfo(((BuyViewModel)this.DataContext).code);
            }
        }
        #endregion
        #endregion

        #region 得到商品账户
        /// <summary>
        /// First step of the loading chain; CallbackGoodsAccount continues it when the account
        /// reply arrives.
        /// </summary>
        public void GetGoodsAccount()
        {
            GoodsInfoManager.GetGoodAccountInfo(CallbackGoodsAccount);
        }

        //获取商品账户回调
        private void CallbackGoodsAccount(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Each reply row becomes a goods account. Only the stock accounts "OT000000" and
            // "OTBASE" are labelled as ordinary accounts; all others are labelled as managed
            // accounts.
            var listGoodAccount = new List<GoodsAccountModel>();

            foreach (DataRow row in dataTable.Rows)
            {
                GoodsAccountModel model = new GoodsAccountModel();
                model.Name = row[UserKey.CST_ACCOUNT_NAME].ToString();
                model.StockAccount = row[UserKey.CST_STOCK_ACCOUNT].ToString();
                model.Branch_No = row[UserKey.CST_BRANCH_NO].ToString();
                model.Amount = row["AMOUNT"].ToString();
                model.Balance = row["BALANCE"].ToDecimal();
                model.StockCodes = row["HOLD_STOCK_CODE"].ToString();
                model.AssetProp = row["ASSET_PROP"].ToString();

                if (model.StockAccount == "OT000000" || model.StockAccount == "OTBASE")
                {
                    model.AccountType = "普通账号";
                }
                else
                {
                    model.AccountType = "资管账号";
                }

                listGoodAccount.Add(model);
            }

            // When the reply has no rows, no account is set and no balance is queried, but the
            // preset product check below still runs.
            Dispatcher.Invoke(new Action(() =>
            {
                if (listGoodAccount.Count > 0)
                {
                    ((BuyViewModel)this.DataContext).goodsAccount = listGoodAccount;
                    ((BuyViewModel)this.DataContext).goodsAccountModel = listGoodAccount[0];

                    //账户获取交易账户
                    //获取交易账户
                    var paCondition = new Condition();
                    // Trade accounts are read from the cache for the first goods account and the
                    // current product code, sorted by ST_Code then Account descending, so the
                    // first entry is the default choice.
                    paCondition.Where.Add(new Condition("Account", ABCOperation.EQ, ((BuyViewModel)this.DataContext).goodsAccountModel.StockAccount));
                    paCondition.Where.Add(new Condition("Prod_Code", ABCOperation.EQ, ((BuyViewModel)this.DataContext).coinEntty.Product_Code));
                    SortCondition sc = new SortCondition();
                    sc.Items.Add(new SortItem("ST_Code", SortMode.Descending));
                    sc.Items.Add(new SortItem("Account", SortMode.Descending));
                    var listTradeAccout = LANVOVIK.Control.Core.CachedDictionaryManager.Default.GetData<TradeAccountModel>(paCondition, sc);

                    //判断品种代码查不到的情况
                    if (listTradeAccout == null || listTradeAccout.Count == 0)
                    {
                        // Without a trade account the dialog cannot place an order, so it shows
                        // the message and closes.
                        SystemMessageBox.Show("品种代码或账户异常，查询交易账户失败！！！", "提示：", System.Windows.MessageBoxButton.OK);
                        Dispatcher.Invoke(new Action(() => { this.Close(); }));
                        return;
                    }
                    // Builds the buy-side display fields from the first '|' segment of TradeCtrl
                    // and TradeValue. An empty TradeNum counts as 0, and a null TradeNum also
                    // gives 0 through Convert.ToDecimal.
                    foreach (TradeAccountModel model in listTradeAccout)
                    {
                        //获取买入控制
                        string buyCtrl = model.TradeCtrl == null ? "" : model.TradeCtrl.Split('|')[0];
                        //获取买入量
                        decimal amount = model.TradeNum == "" ? 0 : Convert.ToDecimal(model.TradeNum);
                        //获取买入量状态
                        string buyValue = model.TradeValue == null ? "" : model.TradeValue.Split('|')[0];

                        //如果为股权控制
                        if (buyCtrl == "1")
                        {
                            // The remaining quota is TradeNum minus TradingAmt. Example: TradeNum
                            // "500" and TradingAmt "120" give "1#股权控制：380".
                            model.TradeCtrlTextBuy = "1#股权控制：" + (amount - model.TradingAmt.ToDecimal());
                        }
                        //如果为对手控制
                        else if (buyCtrl == "2")
                        {
                            model.TradeCtrlTextBuy = "2#对手控制：" + (amount - model.TradingAmt.ToDecimal());
                        }
                        else
                        {
                            model.TradeCtrlTextBuy = "#";
                        }


                        // Colour code: control "1" with value 1 to 3 and control "2" with value 1
                        // or 2 keep the value as the code; any other pairing shows "#".
                        if (buyValue == "0" && buyCtrl == "1")
                        {
                            model.IsShowColorBuy = "#";
                        }
                        else if (buyValue == "1" && buyCtrl == "1")
                        {
                            model.IsShowColorBuy = "1";
                        }
                        else if (buyValue == "2" && buyCtrl == "1")
                        {
                            model.IsShowColorBuy = "2";

                        }
                        else if (buyValue == "3" && buyCtrl == "1")
                        {
                            model.IsShowColorBuy = "3";
                        }
                        else if (buyValue == "0" && buyCtrl == "2")
                        {
                            model.IsShowColorBuy = "#";
                        }
                        else if (buyValue == "1" && buyCtrl == "2")
                        {
                            model.IsShowColorBuy = "1";
                        }
                        else if (buyValue == "2" && buyCtrl == "2")
                        {
                            model.IsShowColorBuy = "2";
                        }
                        else if (buyValue == "4" && buyCtrl == "2")
                        {
                            // For control "2", value "4" is shown with colour code "3".
                            model.IsShowColorBuy = "3";
                        }
                        else
                        {
                            model.IsShowColorBuy = "#";
                        }
                    }

                    ((BuyViewModel)this.DataContext).tradeAccountModel = listTradeAccout[0];

                    //获取交易账户回调
                    CallbackTradeAccount(listTradeAccout, dataTable);


                    //账户改变查询余额
                    GetBalance(((BuyViewModel)this.DataContext).goodsAccountModel.StockAccount);
                }
                // The preset stock is compared with the form's current code. A mismatch switches
                // the product on a worker task, and changeStockCallBack marshals back to the UI
                // thread.
                if (tempStock != null && ((BuyViewModel)this.DataContext).coinEntty.Code != tempStock.Code)
                {

                    // Starting from a task lets the current UI-thread callback finish before
                    // changeStockCallBack's dispatcher work runs.
                    Task.Factory.StartNew(() => { changeStockCallBack(); });

                }
            }));


        }

        #endregion

        #region 交易账户
        //切换账户到交易账户
        private void cmbAccountType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //获取鼠标上一次选择
            if (((HsComboBox)sender).SelectedItem == null)
                return;
            string selected = ((AccountTypeModel)((HsComboBox)sender).SelectedItem).Name;
            if (selected == "全部账户")
                return;
        }
        //加载账户信息，存放商品账户对应交易账户列表
        private void CallbackTradeAccount(List<TradeAccountModel> listTradeAccount, DataTable dataTable)
        {
            // The rebuilt list is what cmbAccount_SelectionChanged checks before querying the buy
            // limit.
            Dispatcher.Invoke(new Action(() =>
            {
                //每次初始化清空
                ListTradeAccout = new List<TradeAccountModel>();

                //根据商品账户过滤显示交易账户
                foreach (DataRow row in dataTable.Rows)
                {
                    // For each goods-account row, the first trade account whose Market equals that
                    // row's account name is added. Two rows with the same name add the same trade
                    // account twice.
                    foreach (TradeAccountModel model in listTradeAccount)
                    {
                        if (row[UserKey.CST_ACCOUNT_NAME].ToString() == model.Market)
                        {
                            ListTradeAccout.Add(model);
                            // When no market matches, the first trade account from the sorted
                            // cache list is selected; otherwise the first matched one is selected.
                            break;
                        }
                    }

                }

                //全部账户选择第一项
                //账户Model赋值
                if (ListTradeAccout.Count == 0)
                {
                    ((BuyViewModel)this.DataContext).tradeAccountModel = listTradeAccount[0];
                }
                else
                {
                    ((BuyViewModel)this.DataContext).tradeAccountModel = ListTradeAccout[0];
                }
            }));


        }
        #endregion


    }
}
