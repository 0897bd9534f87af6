/*
 * Base view model for a single order: it holds code, name, price, amount and focus flags, and
 * implements checking, sending and focus with overridable defaults. The StockCode, Price, Amount
 * and HoldAmount setters call virtual On…Change hooks, so subclasses can recompute dependent
 * values. SubmitTradeCmd calls SubmitTrade, which by default hands the instance to
 * SingleTradeCore's ISendEntrust overload: confirm, then send on a background task. Whether to
 * confirm, show results, clear or refresh is read from XmlOperate.TradeSettings on each call, so a
 * settings change applies to the next order.
 */
using HSUCF.WPF.Core;
using COM.Model;
using System.Windows;
using HSUCF.WPF.Controls;

namespace COM.TradeCore
{
    public class EntrustViewModel : ViewModelBase, ICheckInput, ISendEntrust, ISetTradeFocus
    {
        private string strCodeError;
        private bool focusCode;
        private bool focusAmount;
        private bool focusPrice;
        private string stockCode;
        private string stockName;
        private decimal price;
        private string formatPrice;
        private int amount;
        private int holdAmount;

        #region 属性
        /// <summary>
        /// 错误代码提示
        /// </summary>
        public string StrCodeError
        {
            get { return this.strCodeError; }
            // Unlike the other properties, this setter raises no PropertyChanged.
            set { this.strCodeError = value; }
        }
        /// <summary>
        /// 证券代码获取焦点
        /// </summary>
        public bool FocusCode
        {
            get { return this.focusCode; }
            // The focus flags are meant to be pulsed by SetCodeFocus, SetAmountFocus and
            // SetPriceFocus rather than set and left true.
            set
            {
                if (this.focusCode != value)
                {
                    this.focusCode = value;
                    this.OnPropertyChanged("FocusCode");
                }
            }
        }
        /// <summary>
        /// 数量获取焦点
        /// </summary>
        public bool FocusAmount
        {
            get { return this.focusAmount; }
            set
            {
                if (this.focusAmount != value)
                {
                    this.focusAmount = value;
                    this.OnPropertyChanged("FocusAmount");
                }
            }
        }
        /// <summary>
        /// 价格获取焦点
        /// </summary>
        public bool FocusPrice
        {
            get { return this.focusPrice; }
            set
            {
                if (this.focusPrice != value)
                {
                    this.focusPrice = value;
                    this.OnPropertyChanged("FocusPrice");
                }
            }
        }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode
        {
            get
            {
                return this.stockCode;
            }
            set
            {
                if (this.stockCode != value)
                {
                    this.stockCode = value;
                    // The hook runs only when the code actually changes, but "StockCode" is raised
                    // on every assignment. Re-entering the same code therefore still refreshes
                    // bindings without re-running OnStockCodeChange.
                    this.OnStockCodeChange(value);
                }
                this.OnPropertyChanged("StockCode");
            }
        }
        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName
        {
            get
            {
                return this.stockName;
            }
            set
            {
                if (this.stockName != value)
                {
                    this.stockName = value;
                    this.OnPropertyChanged("StockName");
                }
            }
        }
        /// <summary>
        /// 申报价格
        /// </summary>
        public decimal Price
        {
            get { return this.price; }
            set
            {
                if (this.price != value)
                {
                    this.price = value;
                    // The hook runs before the notification, so anything it sets is already in
                    // place when bound controls react to "Price".
                    this.OnPriceChange(value);
                    this.OnPropertyChanged("Price");
                }
            }
        }
        /// <summary>
        /// 格式化的申报价格
        /// </summary>
        public string FormatPrice
        {
            get
            {
                return this.formatPrice;
            }
            set
            {
                if (this.formatPrice == value)
                {
                    return;
                }
                this.formatPrice = value;
                this.OnPropertyChanged("FormatPrice");
            }
        }
        /// <summary>
        /// 申报数量
        /// </summary>
        public int Amount
        {
            get { return this.amount; }
            set
            {
                if (this.amount != value)
                {
                    this.amount = value;
                    this.OnAmountChange(value);
                    this.OnPropertyChanged("Amount");
                }
            }
        }
        /// <summary>
        /// 可用数量
        /// </summary>
        public int HoldAmount
        {
            get { return this.holdAmount; }
            set
            {
                if (this.holdAmount != value)
                {
                    this.holdAmount = value;
                    // Re-runs the amount hook with the unchanged amount, so a subclass can recheck
                    // it against the new holding. Example: Amount stays 300 while HoldAmount goes
                    // from 500 to 200, and OnAmountChange(300) runs again.
                    this.OnAmountChange(this.amount);
                    this.OnPropertyChanged("HoldAmount");
                }
            }
        }
        /// <summary>
        /// 委托命令
        /// </summary>
        private UserCommand submitTradeCmd = null;
        /// <summary>
        /// 委托命令
        /// </summary>
        public UserCommand SubmitTradeCmd
        {
            get
            {
                if (this.submitTradeCmd == null)
                {
                    // Created on first read and reused, so bindings keep one command instance.
                    this.submitTradeCmd = new UserCommand(SubmitTrade);
                }
                return this.submitTradeCmd;
            }
        }
        #endregion

        #region 虚方法


        protected virtual void OnStockCodeChange(string code)
        {

        }

        protected virtual void OnPriceChange(decimal value)
        {

        }

        /// <summary>
        /// The parameter is decimal; the int Amount is widened implicitly at each call.
        /// </summary>
        protected virtual void OnAmountChange(decimal value)
        {

        }

        /// <summary>
        /// Runs no Check methods; AsyncXHTYEntrustViewModel overrides this to route through the
        /// checked overload.
        /// </summary>
        protected virtual void SubmitTrade(object obj)
        {
            SingleTradeCore.SendSingleEntrust(this);
        }

        public virtual bool IsShowMsg()
        {
            return XmlOperate.TradeSettings.SumbitEntrustInfo;
        }


        public virtual string GetMsg()
        {
            return string.Empty;
        }

        public virtual bool SendEntrust(out string result)
        {
            // With the default, a non-empty result is appended when results are shown. Example:
            // GetResultStr "" gives the message "\r\nvirtual" in the ISendEntrust overload.
            result = "virtual";
            return false;
        }


        public virtual bool IsShowResult()
        {
            return XmlOperate.TradeSettings.DisplayResult;
        }


        /// <summary>
        /// True if either setting is on; ClearData then resets only the fields whose setting is on.
        /// </summary>
        public virtual bool IsClearData()
        {
            return XmlOperate.TradeSettings.IsClear || (XmlOperate.TradeSettings.IsClearAmount);
        }


        /// <summary>
        /// SingleTradeCore calls this from its background task, so these setters and their hooks
        /// run off the UI thread. Setting 0 fires OnPriceChange or OnAmountChange only if the value
        /// was not already 0.
        /// </summary>
        public virtual void ClearData()
        {
            if (XmlOperate.TradeSettings.IsClear)
            {
                this.Price = 0;
            }
            if (XmlOperate.TradeSettings.IsClearAmount)
            {
                this.Amount = 0;
            }
        }


        public virtual bool IsRefresh()
        {
            return XmlOperate.TradeSettings.IsRefresh;
        }


        public virtual void RefreshCurrent()
        {

        }



        /// <summary>
        /// All three defaults fail, so CheckInputCore stops at CheckCode, leaves the result text
        /// unchanged and focuses the code field.
        /// </summary>
        public virtual bool CheckCode(ref string result)
        {
            return false;
        }

        public virtual bool CheckPrice(ref string result)
        {
            return false;
        }

        public virtual bool CheckAmount(ref string result)
        {
            return false;
        }
        #endregion

        #region ISetTradeFocus MemBers

        /// <summary>
        /// Setting true then false raises two notifications so the view can move focus. The reset
        /// lets the next call notify again, since the setter ignores an unchanged value.
        /// </summary>
        public void SetCodeFocus()
        {
            this.FocusCode = true;
            this.FocusCode = false;
        }

        public void SetAmountFocus()
        {
            this.FocusAmount = true;
            this.FocusAmount = false;
        }

        public void SetPriceFocus()
        {
            this.FocusPrice = true;
            this.FocusPrice = false;
        }

        #endregion

        public virtual void SetBusy(bool isBusy)
        {
            // A single global flag: SingleTradeCore sets it true before starting the send task and
            // false in that task's finally block.
            COM.Model.LoadingHelper.IsBusy = isBusy;
        }

        #region ISendEntrust Members


        public virtual string GetResultStr()
        {
            return string.Empty;
        }



        #endregion
    }
}
