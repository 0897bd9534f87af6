/*
 * Order-entry view model that adds trade-account selection and price and quantity step sizes, and
 * implements the input-check and focus interfaces that CheckInputCore uses. On submit, the
 * instance goes to SingleTradeCore.SendSingleEntrust as checker, focus setter and sender at once,
 * so the code and account checks, the confirmation and the sending all run against this one
 * object. The list and index properties are held by the base class through GetValue and SetValue.
 * SelectAccount, FocusAccount and the steps keep their own fields and raise PropertyChanged
 * themselves.
 */
namespace COM.TradeCore
{
    using LANVOVIK.SpotSale.CtrlContent;
    using COM.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    public class AsyncXHTYEntrustViewModel : AsyncExEntrustViewModel, IXHTYCheckInput, ICheckInput, IXHTYSetFocus, ISetTradeFocus
    {
        /// <summary>
        /// Both steps default to 1 until a caller sets them.
        /// </summary>
        private decimal stepPrice = decimal.One;
        private int stepAmount = 1;
        private bool focusAccount;
        private TradeAccountModel selectAccount;

        /// <summary>
        /// Overload resolution picks SendSingleEntrust(AsyncXHTYEntrustViewModel), which runs the
        /// code, price, amount and account checks before confirming. The base EntrustViewModel
        /// version goes straight to confirmation.
        /// </summary>
        protected override void SubmitTrade(object obj)
        {
            SingleTradeCore.SendSingleEntrust(this);
        }

        /// <summary>
        /// Called from the SelectAccount setter after the field is updated and before
        /// PropertyChanged, so an override sees the new account both in its parameter and in
        /// SelectAccount.
        /// </summary>
        protected virtual void OnSelectAccountChange(TradeAccountModel model)
        {
        }

        /// <summary>
        /// Pulsing true then false raises two notifications, letting a bound view move focus on the
        /// true edge. Leaving the flag false means the next call changes it again; otherwise the
        /// setter's equality check would raise nothing.
        /// </summary>
        public void SetTradeAccountFocus()
        {
            this.FocusAccount = true;
            this.FocusAccount = false;
        }

        /// <summary>
        /// Only a code exactly equal to string.Empty fails here; a null StockCode is not equal to
        /// it and passes. CheckPrice and CheckAmount are not overridden in this class, so the base
        /// versions that return false apply unless a subclass overrides them.
        /// </summary>
        public override bool CheckCode(ref string result)
        {
            if (string.Empty == base.StockCode)
            {
                result = result = XmlOperate.IniOperate.GetContentStr((IList<Tuple<string, string>>)CNResource.LstTipBase, "CodeNotInput");
                return false;
            }
            return true;
        }

        public virtual bool CheckTradeAccount(ref string result)
        {
            // A null selection means no account is chosen; the message is looked up by the key
            // "AccountNotExist".
            if (this.SelectAccount == null)
            {
                result = XmlOperate.IniOperate.GetContentStr((IList<Tuple<string, string>>)CNResource.LstTipBase, "AccountNotExist");
                return false;
            }
            return true;
        }

        public bool FocusAccount
        {
            get
            {
                return this.focusAccount;
            }
            set
            {
                if (this.focusAccount != value)
                {
                    this.focusAccount = value;
                    base.OnPropertyChanged("FocusAccount");
                }
            }
        }

        public List<TradeAccountModel> LstAccount
        {
            get
            {
                // The expression names this property for the base class, which holds the value;
                // this class keeps no field for it.
                return base.GetValue<List<TradeAccountModel>>(() => this.LstAccount);
            }
            set
            {
                base.SetValue<List<TradeAccountModel>>(() => this.LstAccount, value);
            }
        }

        /// <summary>
        /// SelectIndex and SelectedIndex are two separate stored values, each with its own key.
        /// </summary>
        public int SelectIndex
        {
            get
            {
                return base.GetValue<int>(() => this.SelectIndex);
            }
            set
            {
                base.SetValue<int>(() => this.SelectIndex, value);
            }
        }

        public List<TradeAccountModel> TradeAccountList
        {
            get
            {
                return base.GetValue<List<TradeAccountModel>>(() => this.TradeAccountList);
            }
            set
            {
                base.SetValue<List<TradeAccountModel>>(() => this.TradeAccountList, value);
            }
        }

        public List<AccountTypeModel> AccountTypeList
        {
            get
            {
                return base.GetValue<List<AccountTypeModel>>(() => this.AccountTypeList);
            }
            set
            {
                base.SetValue<List<AccountTypeModel>>(() => this.AccountTypeList, value);
            }
        }

        public int SelectedIndex
        {
            get
            {
                return base.GetValue<int>(() => this.SelectedIndex);
            }
            set
            {
                base.SetValue<int>(() => this.SelectedIndex, value);
            }
        }

        public TradeAccountModel SelectAccount
        {
            get
            {
                return this.selectAccount;
            }
            set
            {
                // Assigning the same account again does nothing, so OnSelectAccountChange runs
                // once per actual change.
                if (this.selectAccount != value)
                {
                    this.selectAccount = value;
                    this.OnSelectAccountChange(value);
                    base.OnPropertyChanged("SelectAccount");
                }
            }
        }

        public decimal StepPrice
        {
            get
            {
                return this.stepPrice;
            }
            set
            {
                if (this.stepPrice != value)
                {
                    this.stepPrice = value;
                    base.OnPropertyChanged("StepPrice");
                }
            }
        }

        public int StepAmount
        {
            get
            {
                return this.stepAmount;
            }
            set
            {
                if (this.stepAmount != value)
                {
                    this.stepAmount = value;
                    base.OnPropertyChanged("StepAmount");
                }
            }
        }
    }
}
