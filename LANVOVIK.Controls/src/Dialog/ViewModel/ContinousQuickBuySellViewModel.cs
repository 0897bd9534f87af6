/*
 * View model for a quick buy/sell dialog. The EntrustDirection setter feeds MarkOrTransfer. A code
 * change starts two asynchronous queries: available balance and maximum tradable quantity. Their
 * callbacks write rows into BalanceCollectionMgr and set ReportableQuantity, which also fills
 * InputVolume. SubmitTrade checks price and amount and asks for confirmation. It then starts a
 * worker thread that later refreshes entrusts, holdings, tabs and balance, and submits through the
 * named buy or sell operation control.
 */
using LANVOVIK.Controls.Services;
using LANVOVIK.Trade.HangCtrl.ViewModel;
using COM.Interface;
using COM.Model;
using COM.TradeCore;
using COM.TradeCore.CBTrade;
using COM.TradeCore.CBTrade.Balance;
using COM.TradeCore.CBTrade.CtrlNew.EntrustCtrl;
using COM.TradeCore.CBTrade.CtrlNew.HoldCtrl;
using COM.TradeCore.CBTrade.Maxbuy;
using COM.TradeCore.CBTrade.Model;
using HSUCF.Communication;
using HSUCF.Tools;
using HSUCF.WPF.Core;
using HSUCF.WPF.Controls;
using HSUCF.WPF.WebBrowser;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using Alnonex.Framework.H5Service.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using COM.QuotationDataBase.QdbAgent;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    /// <summary>
    /// 协议交易快速买卖对话框VM
    /// </summary>
    public class ContinousQuickBuySellViewModel : ContinousTradeViewModelBase, ITradeFunc
    {

        #region 构造函数


        /// <summary>
        /// Only the base constructor runs, so EntrustDirection stays null until a caller sets it.
        /// </summary>
        public ContinousQuickBuySellViewModel()
            : base()
        {

        }

        #endregion

        #region ITradeFunc接口实现

        public void LoadPage()
        {
            // LoadPage sets the subscription flag to 1 and UnLoadPage sets it back to 0; this
            // class only writes the flag.
            IsNeedSub = 1;

        }
        
        public void Refresh()
        {

        }

        public void UnLoadPage()
        {
            IsNeedSub = 0;
        }

        #endregion

        #region 属性

        private UserCommand submitCmd;
        public new UserCommand SubmitCmd { get { return submitCmd; } }

        /// <summary>
        /// Static field, so every instance of this dialog shares the same GoodsInfoQueryVM.
        /// </summary>
        private static GoodsInfoViewModel goodsInfoQueryViewModel;
        private static GoodsInfo goodsinfo;
        public GoodsInfoViewModel GoodsInfoQueryVM
        {
            get
            {
                return goodsInfoQueryViewModel;
            }
        }

        private string entrustDirection;        //委托方向
        public string EntrustDirection
        {
            get
            {
                return entrustDirection;
            }
            set
            {
                entrustDirection = value;
                // The value must not be null, because Equals is called on it. A direction equal to
                // BUYIN passes the buy mark and any other direction passes the sell mark.
                MarkOrTransfer = entrustDirection.Equals(EntrustDirectionConstanst.BUYIN)
                    ? TradeCodeConstant.Entrust_Direction_buy_Mark
                    : TradeCodeConstant.Entrust_Direction_sell_Mark;
            }
        }

        private string markOrTransfer;
        public string MarkOrTransfer
        {
            get
            {
                return markOrTransfer;
            }
            set
            {
                // Only the exact text "B" becomes the buy mark. Any other text, including null,
                // becomes the sell mark, and a change notification is raised every time, even when
                // the value is the same.
                if (value == "B")
                {
                    markOrTransfer = TradeCodeConstant.Entrust_Direction_buy_Mark;
                }
                else
                {
                    markOrTransfer = TradeCodeConstant.Entrust_Direction_sell_Mark;
                }

                OnPropertyChanged("MarkOrTransfer");
            }
        }

        private decimal amount;         //申报数量
        /// <summary>
        /// Raises no change notification. SubmitTrade checks it, and GetEnableAmount sends it as
        /// Count.
        /// </summary>
        public decimal Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
            }
        }

        private TradeAccountModel selectAccount;
        public TradeAccountModel SelectAccount
        {
            get
            {
                return selectAccount;
            }
            set
            {
                selectAccount = value;
            }
        }
        /// <summary>
        /// Backs TradeAccount. waitEntrustReturn reassigns it from its worker thread.
        /// </summary>
        private List<TradeAccountModel> qg;
        public List<TradeAccountModel> TradeAccount
        {
            get
            {
                return qg;
            }
            set
            {
                qg = value;
               
            }
        }
        public TabID CurrentTab { get; set; } //当前页码

        //委托及资金
        private decimal minimumExchangeAmount;      //最小交易量
        public decimal MinimumExchangeAmount
        {
            get
            {
                return minimumExchangeAmount;

            }
            set
            {
                minimumExchangeAmount = value;
            }
        }

        private decimal minimumSpread;      //最小数量变动
        public decimal MinimumSpread
        {
            get
            {
                return minimumSpread;
            }
            set
            {
                minimumSpread = value;
            }
        }

        private decimal canUseBalance;      //可用余额
        public decimal CanUseBalance
        {
            get
            {
                return canUseBalance;
            }
            set
            {
                canUseBalance = value;
            }
        }

        private int reportableQuantity;      //可报数量
        public int ReportableQuantity
        {
            get
            {
                return reportableQuantity;
            }
            set
            {
                reportableQuantity = value;
                // The quantity is mirrored into the volume input as text: 1000 gives "1000", and
                // the zero set on an empty or failed reply gives "0".
                InputVolume = value.ToString();
            }
        }

        #endregion

        #region 内部方法

        /// <summary>
        /// Both queries are sent before the base handler runs. Each one returns through its own
        /// callback, so their results can arrive in either order.
        /// </summary>
        protected override void OnCodeChange(string code)
        {
            GetBalance();
            GetEnableAmount();
            base.OnCodeChange(code);
        }
        /// <summary>
        /// 下单
        /// </summary>
        /// <param name="obj"></param>
        public void SubmitTrade(object obj)
        {
            // A zero or negative price or amount stops here with a message, and nothing is sent.
            if (Price <= 0 || Amount <= 0)
            {
                MessageBox.Show(PromptMessageConstant.PriceOrAmountInvalid, PromptMessageConstant.PromptMessage);
                return;
            }

            if (MessageBox.Show(PromptMessageConstant.ConfirmSubmitEntrust, PromptMessageConstant.PromptMessage, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            // The refresh thread starts before Submit is called, so its delays are counted from
            // the start of submission.
            HSUCF.WPF.Controls.ModalCtrl.ShowWait();
            waitEntrustReturn();

            // string.Compare returns nonzero when EntrustDirection is null, so a null direction
            // takes the sell branch.
            if (string.Compare(EntrustDirection, LANVOVIK.Trade.HangCtrl.ViewModel.EntrustDirectionConstanst.BUYIN) == 0)
            {
                // If no control is returned, nothing is submitted, but the track point below is
                // still recorded.
                CtrlContentLib.Ctrl.TradeCommonOperationCtrl buyCtrl = TradeCommonMethod.GetOperationCtrl("Open_Buy");
                if (buyCtrl != null)
                {
                    buyCtrl.Submit();
                }
                //交易埋点：协议交易：买入委托下单
                TradeTrackPoint.Record(102009);
            }
            else
            {
                CtrlContentLib.Ctrl.TradeCommonOperationCtrl sellCtrl = TradeCommonMethod.GetOperationCtrl("Open_Sell");
                if (sellCtrl != null)
                {
                    sellCtrl.Submit();
                }
                //交易埋点：协议交易：卖出委托下单
                TradeTrackPoint.Record(102010);
            }
        }

        /// <summary>
        /// 等待委托返回
        /// </summary>
        private void waitEntrustReturn()
        {
            // A new thread is a foreground thread by default, so it keeps running until its loop
            // ends even if the dialog closes. Every refresh below runs on this thread.
            new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                // After the first delay, entrusts and holdings are refreshed once without any
                // condition.
                System.Threading.Thread.Sleep(TradeCommonMethod.EntrustReturnDelay);

                //更新委托
                TradeCommonMethod.RefreshEntrust();

                //更新持仓
                TradeCommonMethod.RefreshHold();

                //延时更新委托与持仓

                for (int i = 0; i < TradeCommonMethod.OrderTranferTimes; i++)
                {
                    // The delay is multiplied by 1000, so 3 gives 3000 ms. With OrderTranferTimes
                    // 2, the passes run about 3 s and 6 s after the first refresh.
                    System.Threading.Thread.Sleep(TradeCommonMethod.OrderTranferDelay * 1000);
                    // When the flag is false, the loop still sleeps through every pass but
                    // refreshes nothing.
                    if (TradeCommonMethod.Delay2ndQuery)
                    {
                        TabRefreshHelper.RefreshTab(TabID.HoldSpot);
                        TabRefreshHelper.RefreshTab(TabID.HoldContract);
                        TabRefreshHelper.RefreshTab(TabID.EntrustSpot);
                        TabRefreshHelper.RefreshTab(TabID.EntrustContract);
                        TabRefreshHelper.RefreshTab(TabID.DealedSpot);
                        TabRefreshHelper.RefreshTab(TabID.Delegation);
                        TradeAccount = TradeCommonMethod.GetTradeAccount();
                        GetBalance();
                    }
                }

            })).Start();
        }



        #endregion

        #region 委托及资金

        /// <summary>
        /// 获取账户资金信息
        /// </summary>
        private void GetBalance()
        {
            // The wait indicator is closed either by CallbackBalance or by the not-found branch
            // below.
            HSUCF.WPF.Controls.ModalCtrl.ShowWait();

            // Needs at least one contact; the first one's EntNum decides whether a trade service
            // exists.
            if (QdbAgentClient.FindTradeService(LoginUserInfo.Instance.Contacts[0].EntNum) != null)
            {
                COM.TradeCore.CBTrade.BalanceRequest balanceRequest = new COM.TradeCore.CBTrade.BalanceRequest();
                // All account fields come from the selected hold account, and FundType and
                // Subsystem_ID are fixed values.
                balanceRequest.ContractId = TradeCommonMethod.SelectedHoldAccountInfo.ContractId;
                balanceRequest.Password = TradeCommonMethod.SelectedHoldAccountInfo.Password;
                balanceRequest.Password_type = TradeCodeConstant.Password_Type;
                balanceRequest.UserName = TradeCommonMethod.SelectedHoldAccountInfo.UserName;
                balanceRequest.FundAccount = TradeCommonMethod.SelectedHoldAccountInfo.FundAccount;
                balanceRequest.FundType = "1";
                balanceRequest.Subsystem_ID = "4";

                // The reply arrives through CallbackBalance.
                new COM.TradeCore.CBTrade.BalanceSubmitData().Submit(balanceRequest, TradeCommonMethod.TradeConnection, CallbackBalance);
            }
            else
            {
                HSUCF.WPF.Controls.ModalCtrl.CloseWait();
                MessageBox.Show(PromptMessageConstant.TradeServiceNotFound, PromptMessageConstant.PromptMessage);
            }
        }

        private void CallbackBalance(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // The wait indicator is closed first, so it closes on the error path, the empty path
            // and the success path alike.
            HSUCF.WPF.Controls.ModalCtrl.CloseWait();

            // A null table means the query failed. If ErrorNo matches RetCode_LoginSuccess, the
            // code and text are shown through the BalanceFailed format; otherwise only ErrorInfo
            // is shown.
            if (dataTable == null)
            {
                //查询资金出错：RetCode = {0}，RetMsg = {1}
                ModalCtrl.ShowError(TradeCodeConstant.RetCode_LoginSuccess == esbmsg.ErrorNo.ToString() ? string.Format(PromptMessageConstant.BalanceFailed, esbmsg.ErrorNo, esbmsg.ErrorInfo) : esbmsg.ErrorInfo);
                return;
            }


            //查询资金成功
            if (dataTable.Rows.Count == 0)
            {
                //没有资金数据
                return;
            }

            // Holds the row count; converting it to a string and back gives the same number.
            int i = Convert.ToInt32(dataTable.Rows.Count.ToString());

            string currentDeposit = dataTable.Rows[0][BalanceResponseConstant.CAN_USE_BALANCE].ToString();
            // Only row 0 feeds ForenoonBalance. If that text does not parse as a decimal, this
            // line throws before any row is stored.
            TradeCommonMethod.SelectedHoldAccountInfo.ForenoonBalance = Convert.ToDecimal(currentDeposit);

            for (int j = 0; j < i; j++)
            {
                // Each reply row is copied field by field, as strings, into a new row from
                // BalanceCollectionMgr. A three-row reply gives three UpdateBalance calls.
                DataRow current_Deposit = BalanceCollectionMgr.Instance.NewBalanceRow();

                //资金账户
                current_Deposit[SpotBalanceFieldKeyConstant.FundAccount] = dataTable.Rows[j][BalanceResponseConstant.FUND_ACCOUNT].ToString();
                //可用余额
                current_Deposit[SpotBalanceFieldKeyConstant.Current_Deposit] = dataTable.Rows[j][BalanceResponseConstant.CAN_USE_BALANCE].ToString();
                //买入数量
                current_Deposit[SpotBalanceFieldKeyConstant.BUY_QTY] = dataTable.Rows[j][BalanceResponseConstant.BUY_QTY].ToString();
                //卖出数量
                current_Deposit[SpotBalanceFieldKeyConstant.SELL_QTY] = dataTable.Rows[j][BalanceResponseConstant.SELL_QTY].ToString();
                //客户余额
                current_Deposit[SpotBalanceFieldKeyConstant.CLIENT_BALANCE] = dataTable.Rows[j][BalanceResponseConstant.CLIENT_BALANCE].ToString();

                // AcceptChanges marks the copied row as unchanged before it is handed to
                // UpdateBalance.
                current_Deposit.AcceptChanges();
                BalanceCollectionMgr.Instance.UpdateBalance(current_Deposit);
            }
        }

        /// <summary>
        /// 获取可交易数量
        /// </summary>
        public void GetEnableAmount()
        {
            // The same trade-service check as GetBalance, but no wait indicator is shown here.
            if (QdbAgentClient.FindTradeService(LoginUserInfo.Instance.Contacts[0].EntNum) != null)
            {
                COM.TradeCore.CBTrade.Maxbuy.MaxbuyRequest maxbuyRequest = new COM.TradeCore.CBTrade.Maxbuy.MaxbuyRequest();   //构造Maxbuy间交易请求消息
                // The user name comes from the login info, whereas GetBalance takes it from the
                // selected hold account.
                maxbuyRequest.UserName = LoginUserInfo.Instance.UserName;
                maxbuyRequest.ContractId = TradeCommonMethod.SelectedHoldAccountInfo.ContractId;
                maxbuyRequest.Password = TradeCommonMethod.SelectedHoldAccountInfo.Password;
                maxbuyRequest.Password_type = TradeCodeConstant.Password_Type;
                maxbuyRequest.Market = Market;
                maxbuyRequest.Stock_Code = StockCode;
                maxbuyRequest.Subsystem_Id = "4";

                // A buy direction sends EntrustBS.M; any other direction, including null, sends S.
                maxbuyRequest.Bs_Flag_B = string.Compare(EntrustDirection, EntrustDirectionConstanst.BUYIN) == 0 ? 
                    EntrustBS.M.ToString() : 
                    EntrustBS.S.ToString();
                // This format drops trailing zeros and allows up to nine decimals, so 12.50
                // becomes "12.5" and 100 becomes "100". It uses the current culture's decimal
                // separator.
                maxbuyRequest.Price = this.Price.ToString("0.#########");
                maxbuyRequest.Count = this.Amount.ToString("0.#########");
                maxbuyRequest.UseScale = "0";       

                // The reply arrives through CallbackMaxbuy, and it is calculated from the Price,
                // Amount and direction at the moment of sending.
                new COM.TradeCore.CBTrade.Maxbuy.MaxbuyProcessor().Submit(maxbuyRequest, TradeCommonMethod.TradeConnection, CallbackMaxbuy);
            }
            else
                MessageBox.Show(PromptMessageConstant.TradeServiceNotFound, PromptMessageConstant.PromptMessage);
        }

        private void CallbackMaxbuy(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Any non-null message is treated as an error, so a successful reply must arrive with
            // a null message. Only this path closes the wait indicator.
            if (esbmsg != null)
            {
                HSUCF.WPF.Controls.ModalCtrl.CloseWait();
                //查询交易量出错：RetCode = {0}, RetMsg = {1}
                ModalCtrl.ShowError(TradeCodeConstant.RetCode_LoginSuccess == esbmsg.ErrorNo.ToString() ? string.Format(PromptMessageConstant.GainEnableAmountFailed, esbmsg.ErrorNo, esbmsg.ErrorInfo) : esbmsg.ErrorInfo);
                return;
            }
            // No rows means a tradable quantity of zero, which also puts "0" in the volume input.
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                ReportableQuantity = 0;
                return;
            }
            // Only the first row is read.
            DataRow dataRow = dataTable.Rows[0];

            string dataString = dataRow[MaxbuyResponseConstant.Can_Bid_Amount].ToString();
            int dataValue = 0;
            // The can-bid amount is used as returned. For example, can-bid 1000 gives 1000. If it
            // fails to parse as an int, such as empty text or a decimal, the result is 0.
            if (int.TryParse(dataString, out dataValue))
            {
                this.ReportableQuantity = dataValue;
                return;
            }
            ReportableQuantity = 0;
        }

        /// <summary>
        /// Clears only the three input texts. Price, Amount and ReportableQuantity keep their
        /// values.
        /// </summary>
        public void resetInput()
        {
            this.InputCode = "";
            this.InputPrice = "";
            this.InputVolume = "";
        }
        #endregion
    }
}
