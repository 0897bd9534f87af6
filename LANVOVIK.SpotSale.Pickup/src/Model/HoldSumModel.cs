/*
 * Holds summary balance figures (current, usable, frozen and net profit or loss) as bindable
 * properties on the HSUCF view-model base. Each setter stores a new value and raises a change
 * notification only when it differs from the stored one, so assigning an equal value leaves
 * listeners untouched.
 */
using HSUCF.WPF.Core;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// The base is named in full because, inside this namespace, a bare ViewModelBase resolves to
    /// the LANVOVIK.SpotSale.ViewModelBase namespace and not this class.
    /// </summary>
    public class HoldSumModel : HSUCF.WPF.Core.ViewModelBase
    {
        private decimal curAmount;
        private decimal canUseAmount;
        private decimal freezeAmount;
        private decimal incomeBalance;
        private static HoldSumModel instance = null;

        #region 属性

        /// <summary>
        /// 当前余额
        /// </summary>
        public decimal CurAmount
        {
            get
            {
                return curAmount;
            }
            set
            {
                // decimal != compares numeric value, not scale. With 1.0 stored, assigning 1.00
                // counts as equal, so the field keeps its old scale and no notification is raised.
                if (curAmount != value)
                {
                    curAmount = value;

                    // The name is passed as a literal string. If the property is renamed and this
                    // string is not, the notification will name a property that no longer exists.
                    OnPropertyChanged("CurAmount");
                }
            }
        }

        /// <summary>
        /// 可用余额
        /// </summary>
        public decimal CanUseAmount
        {
            get
            {
                return canUseAmount;
            }
            set
            {
                if (canUseAmount != value)
                {
                    canUseAmount = value;

                    OnPropertyChanged("CanUseAmount");
                }
            }
        }

        /// <summary>
        /// 冻结余额
        /// </summary>
        public decimal FreezeAmount
        {
            get
            {
                return freezeAmount;
            }
            set
            {
                if (freezeAmount != value)
                {
                    freezeAmount = value;

                    OnPropertyChanged("FreezeAmount");
                }
            }
        }

        /// <summary>
        /// 净盈亏
        /// </summary>
        public decimal IncomeBalance
        {
            get
            {
                return incomeBalance;
            }
            set
            {
                // Negative values pass straight through, so a net loss is stored and announced
                // like any other change.
                if (incomeBalance != value)
                {
                    incomeBalance = value;

                    OnPropertyChanged("IncomeBalance");
                }
            }
        }

        #endregion
    }
}
