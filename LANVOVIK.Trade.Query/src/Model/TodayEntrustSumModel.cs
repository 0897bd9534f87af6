/*
 * Holds the three totals of today's orders: the ordered, dealt and revoked amounts. Each total
 * raises a change notice only when a new value differs from the stored one, so setting a total to
 * the value it already has triggers no refresh.
 */
using HSUCF.WPF.Core;

namespace LANVOVIK.Trade.Query.Model
{
    /// <summary>
    /// The totals row of today's orders (TodayOrderViewModel.LstSummery[0]).
    /// </summary>
    public class TodayEntrustSumModel : ViewModelBase
    {
        private decimal orderAmount;

        private decimal dealAmount;

        private decimal revokeAmount;

        public decimal OrderAmount
        {
            set
            {
                // Decimal compares by value, so 100 and 100.00 count as equal here; the setter is
                // skipped, and the stored value keeps its old scale.
                if (orderAmount != value)
                {
                    orderAmount = value;
                    RaisePropertyChanged(() => this.OrderAmount);
                }
            }
            get { return orderAmount; }
        }

        public decimal DealAmount
        {
            set
            {
                if (dealAmount != value)
                {
                    dealAmount = value;
                    RaisePropertyChanged(() => this.DealAmount);
                }
            }
            get { return dealAmount; }
        }

        public decimal RevokeAmount
        {
            set
            {
                if (revokeAmount != value)
                {
                    revokeAmount = value;
                    RaisePropertyChanged(() => this.RevokeAmount);
                }
            }
            get { return revokeAmount; }
        }
    }
}
