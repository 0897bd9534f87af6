/*
 * Holds one account's fund figures as bindable properties: the accounting account, the currency,
 * the current, available, total and frozen amounts as decimals, a matching set of string
 * properties, and five spare strings. Every setter stores the value and then calls
 * OnPropertyChanged from the base ViewModelBase with the property's name, so bound views are
 * notified on each assignment. The decimal properties and their S-suffixed string twins share no
 * code. A caller that wants both kept in step must set both.
 */
using HSUCF.WPF.Core;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// The base is the ViewModelBase of HSUCF.WPF.Core, written out in full here. It supplies the
    /// OnPropertyChanged that every setter below calls.
    /// </summary>
    public class AssetModel : HSUCF.WPF.Core.ViewModelBase
    {
          /// <summary>
        /// 核算账户
        /// </summary>
        private string _CalcAccount;
        public string CalcAccount
        {
            get { return _CalcAccount; }
            // No equality check comes before the notify call, so assigning the same value again
            // still raises a change notification.
            set
            {
                _CalcAccount = value;
                // The literal must match the property name exactly; if the property is renamed
                // without changing this string, bindings to the new name get no notifications.
                OnPropertyChanged("CalcAccount");
            }
        }
        /// <summary>
        /// 币种
        /// </summary>
        private string _Currency;
        public string Currency
        {
            get { return _Currency; }
            set
            {
                _Currency = value;
                OnPropertyChanged("Currency");
            }
        }
        /// <summary>
        /// 余额
        /// </summary>
        private decimal _CurBalance;
        public decimal CurBalance
        {
            get { return _CurBalance; }
            set
            {
                // Assigning CurBalance leaves CurBalanceS untouched, because neither property
                // derives from the other; for example, after CurBalance = 1000.5 the CurBalanceS
                // property still returns null until a caller assigns it.
                _CurBalance = value;
                OnPropertyChanged("CurBalance");
            }
        }
        private decimal _AvailableFunds;
        /// <summary>
        /// 可用资金
        /// </summary>
        public decimal AvailableFunds
        {
            get { return _AvailableFunds; }
            set
            {
                _AvailableFunds = value;
                OnPropertyChanged("AvailableFunds");
            }
        }
        private decimal _TotalAsset;
        /// <summary>
        /// 总资产
        /// </summary>
        public decimal TotalAsset
        {
            get { return _TotalAsset; }
            set
            {
                _TotalAsset = value;
                OnPropertyChanged("TotalAsset");
            }
        }
        private decimal _FrozenBalance;
        /// <summary>
        /// 冰冻资金
        /// </summary>
        public decimal FrozenBalance
        {
            get { return _FrozenBalance; }
            set
            {
                _FrozenBalance = value;
                OnPropertyChanged("FrozenBalance");
            }
        }

        /// <summary>
        /// The backing fields of the string counterparts are declared further down the class; field
        /// order in C# has no effect here, so each getter still reads its own field.
        /// </summary>
        public string CurBalanceS
        {
            get { return _CurBalanceS; }
            set
            {
                _CurBalanceS = value;
                OnPropertyChanged("CurBalanceS");
            }
        }

        public string AvailableFundsS
        {
            get { return _AvailableFundsS; }
            set
            {
                _AvailableFundsS = value;
                OnPropertyChanged("AvailableFundsS");
            }
        }

        public string TotalAssetS
        {
            get { return _TotalAssetS; }
            set
            {
                _TotalAssetS = value;
                OnPropertyChanged("TotalAssetS");
            }
        }

        public string FrozenBalanceS
        {
            get { return _FrozenBalanceS; }
            set
            {
                _FrozenBalanceS = value;
                OnPropertyChanged("FrozenBalanceS");
            }
        }


        private string _ExtraStr1;

        /// <summary>
        /// ExtraStr1 to ExtraStr5 follow the same store-then-notify pattern and carry no logic or
        /// validation of their own.
        /// </summary>
        public string ExtraStr1
        {
            get { return _ExtraStr1; }
            set
            {
                _ExtraStr1 = value;
                OnPropertyChanged("ExtraStr1");
            }
        }

        private string _AvailableFundsS;

        private string _TotalAssetS;

        private string _FrozenBalanceS;

        private string _CurBalanceS;

        private string _ExtraStr2;

        public string ExtraStr2
        {
            get { return _ExtraStr2; }
            set
            {
                _ExtraStr2 = value;
                OnPropertyChanged("ExtraStr2");
            }
        }

        private string _ExtraStr3;

        public string ExtraStr3
        {
            get { return _ExtraStr3; }
            set
            {
                _ExtraStr3 = value;
                OnPropertyChanged("ExtraStr3");
            }
        }

        private string _ExtraStr4;

        public string ExtraStr4
        {
            get { return _ExtraStr4; }
            set
            {
                _ExtraStr4 = value;
                OnPropertyChanged("ExtraStr4");
            }
        }

        private string _ExtraStr5;

        public string ExtraStr5
        {
            get { return _ExtraStr5; }
            set
            {
                _ExtraStr5 = value;
                OnPropertyChanged("ExtraStr5");
            }
        }
    }
}
