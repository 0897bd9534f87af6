/*
 * Keeps today's deal totals, traded funds and traded amount, as bindable decimals whose setters
 * raise a change notification only when the value actually changes.
 */
using HSUCF.WPF.Core;

namespace LANVOVIK.Trade.Query.Model
{
    /// <summary>
    /// 今日成交汇总
    /// </summary>
    public class TodayDealSumModel : ViewModelBase
    {
        /// <summary>
        /// 交易资金
        /// </summary>
        private decimal dealBalance;

        /// <summary>
        /// 交易量
        /// </summary>
        private decimal dealAmount;

        /// <summary>
        /// 交易资金
        /// </summary>
        public decimal DealBalance
        {
            // The setter comes before the getter, which has no effect, and it follows the same
            // compare, assign, then notify order as the other properties.
            set
            {
                if (dealBalance != value)
                {
                    dealBalance = value;
                    RaisePropertyChanged(() => this.DealBalance);
                }
            }
            get { return dealBalance; }
        }

        /// <summary>
        /// 交易量
        /// </summary>
        public decimal DealAmount
        {
            set
            {
                // Reassigning an equal total, such as 0 over the default of 0, changes nothing and
                // raises no event.
                if (dealAmount != value)
                {
                    dealAmount = value;
                    RaisePropertyChanged(() => this.DealAmount);
                }
            }
            get { return dealAmount; }
        }
    }
}
