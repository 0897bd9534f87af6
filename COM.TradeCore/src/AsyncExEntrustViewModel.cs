/*
 * Extends the single-order view model with a price range, available fund and maximum buy and sell
 * quantities, and adds a quick-quantity command that sets the order amount to a fraction of
 * MaxAmount. Fund, MaxAmount and MaxSellAmount raise PropertyChanged when their value changes,
 * while UpPrice and DownPrice only store the value. QuickAmount reads MaxAmount at the moment it
 * runs, so MaxAmount must be filled in first for the quick buttons to give a useful amount.
 */
namespace COM.TradeCore
{
    using System;

    public class AsyncExEntrustViewModel : EntrustViewModel
    {
        private decimal upprice;
        private decimal downPrice;
        private decimal fund;
        private int maxAmount;
        private int maxSellAmount;
        /// <summary>
        /// Built on first read of QuickAmountCmd, so each instance keeps one command bound to its
        /// own QuickAmount.
        /// </summary>
        private COM.Model.UserCommand quickAmountCmd = null;
        /// <summary>
        /// Sets Amount to MaxAmount divided by the parameter (1 all, 2 half, ...); 0 changes nothing.
        /// The parameter's text must be a whole number: Convert.ToInt32 throws FormatException
        /// otherwise, and a null parameter throws on ToString.
        /// </summary>
        protected virtual void QuickAmount(object obj)
        {
            int num = Convert.ToInt32(obj.ToString());
            if (num == 0)
            {
                return;
            }
            // Integer division truncates: MaxAmount 1001 with parameter "2" gives 500, and with
            // "3" gives 333. The Amount setter calls OnAmountChange and raises "Amount" only when
            // the result differs from the current amount.
            this.Amount = this.MaxAmount / num;
        }

        public COM.Model.UserCommand QuickAmountCmd
        {
            get
            {
                if (this.quickAmountCmd == null)
                {
                    this.quickAmountCmd = new COM.Model.UserCommand(new Action<object>(this.QuickAmount));
                }
                return this.quickAmountCmd;
            }
        }

        public decimal UpPrice
        {
            get
            {
                return this.upprice;
            }
            set
            {
                if (this.upprice != value)
                {
                    this.upprice = value;
                }
            }
        }

        public decimal DownPrice
        {
            get
            {
                return this.downPrice;
            }
            set
            {
                if (this.downPrice != value)
                {
                    this.downPrice = value;
                }
            }
        }

        public decimal Fund
        {
            get
            {
                return this.fund;
            }
            set
            {
                if (this.fund != value)
                {
                    this.fund = value;
                    base.OnPropertyChanged("Fund");
                }
            }
        }

        /// <summary>
        /// QuickAmount divides this value, so a change here alters what the next quick-quantity
        /// command produces.
        /// </summary>
        public int MaxAmount
        {
            get
            {
                return this.maxAmount;
            }
            set
            {
                if (this.maxAmount != value)
                {
                    this.maxAmount = value;
                    base.OnPropertyChanged("MaxAmount");
                }
            }
        }

        public int MaxSellAmount
        {
            get
            {
                return this.maxSellAmount;
            }
            set
            {
                if (this.maxSellAmount != value)
                {
                    this.maxSellAmount = value;
                    base.OnPropertyChanged("MaxSellAmount");
                }
            }
        }
    }
}
