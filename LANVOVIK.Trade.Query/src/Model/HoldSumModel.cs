/*
 * Holds position totals (held and sellable quantity, cost price, market value and floating profit
 * and loss) as bindable decimals, unlike the plain auto-properties on the per-row models. Each
 * setter writes its backing field and then raises a change notification through the base class,
 * but only when the new value differs. A view bound to these totals therefore refreshes only on
 * real changes. The five properties are independent and none is derived from another, so whatever
 * fills them must set each one.
 */
using HSUCF.WPF.Core;

namespace LANVOVIK.Trade.Query.Model
{
    /// <summary>
    /// 持仓统计
    /// </summary>
    public class HoldSumModel : ViewModelBase
    {
        /// <summary>
        /// 持仓数量
        /// </summary>
        private decimal initAmount;

        /// <summary>
        /// 可售数量
        /// </summary>
        private decimal enableSellAmount;

        /// <summary>
        /// 成本价
        /// </summary>
        private decimal costPrice;

        /// <summary>
        /// 市值
        /// </summary>
        private decimal marketValue;

        /// <summary>
        /// 浮动盈亏
        /// </summary>
        private decimal floatValue;

        /// <summary>
        /// 持仓数量
        /// </summary>
        public decimal InitAmount
        {
            get { return initAmount; }
            set
            {
                // Decimal equality ignores trailing zeros, so setting 5.00 while 5.0 is stored
                // counts as no change: the field keeps 5.0 and no notification is raised.
                if (initAmount != value)
                {
                    initAmount = value;
                    // The field is assigned before notifying so that handlers reading InitAmount
                    // see the new value.
                    RaisePropertyChanged(() => this.InitAmount);
                }
            }
        }

        /// <summary>
        /// 可售数量
        /// </summary>
        public decimal EnableSellAmount
        {
            get { return enableSellAmount; }
            set
            {
                if (enableSellAmount != value)
                {
                    enableSellAmount = value;
                    RaisePropertyChanged(() => this.EnableSellAmount);
                }
            }
        }

        /// <summary>
        /// 成本价
        /// </summary>
        public decimal CostPrice
        {
            get
            {
                return costPrice;
            }
            set
            {
                if (costPrice != value)
                {
                    costPrice = value;
                    RaisePropertyChanged(() => this.CostPrice);
                }
            }
        }

        /// <summary>
        /// 市值
        /// </summary>
        public decimal MarketValue
        {
            get { return marketValue; }
            set
            {
                if (marketValue != value)
                {
                    marketValue = value;
                    RaisePropertyChanged(() => this.MarketValue);
                }
            }
        }

        /// <summary>
        /// 浮动盈亏
        /// </summary>
        public decimal FloatValue
        {
            get
            {
                return floatValue;
            }
            set
            {
                // A negative total is stored and announced like any other value, since no sign or
                // range check is made here.
                if (floatValue != value)
                {
                    floatValue = value;
                    RaisePropertyChanged(() => this.FloatValue);
                }
            }
        }
    }
}
