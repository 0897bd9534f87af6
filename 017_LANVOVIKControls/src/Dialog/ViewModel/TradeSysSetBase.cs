using HSUCF.WPF.Core;
using System.Windows.Input;
using COM;
using System.Windows.Threading;
using Alnonex.Framework.H5Common;
using COM.Interface;
using COM.Model;
using H5SDK.Connection;
using HSUCF.Tools;
namespace LANVOVIK.Controls.Dialog.ViewModel
{
    /// <summary>
    /// Abstract base for order-entry settings view models. Each derived dialog supplies its own
    /// saving, loading and validation through the four abstract hooks.
    /// </summary>
    public abstract class TradeSysSetBase : ViewModelBase
    {
        #region public method
        /// <summary>
        /// Both save hooks are abstract, so every derived class must implement each one, even if
        /// one of them does nothing.
        /// </summary>
        public abstract void SaveConfig();
        public abstract void SaveConfig2Xml();

        public abstract void ReadConfig();

        /// <summary>
        /// Validation hook returning a bool. The base never calls it, so whether it runs before the
        /// save hooks is up to the caller.
        /// </summary>
        public abstract bool CheckInput();
        #endregion

        #region ctor
        /// <summary>
        /// Protected, so only derived classes can construct it. It does no setup, so derived
        /// constructors have nothing to pass.
        /// </summary>
        protected TradeSysSetBase()
        {

        }
        #endregion

        #region public property
        public bool IsDelegetClearData { get { return true; } set { } }
        public bool IsClearAmount { get { return true; } set { } }
        public bool IsDelegetPrompt { get { return true; } set { } }
        public bool IsPriceLinkage { get { return true; } set { } }
        public bool IsLinkHq { get { return true; } set { } }
        public bool IsOrderPrompt { get { return true; } set { } }
        public bool IsRefresh { get { return true; } set { } }
        public bool IsCheckMax { get { return true; } set { } }
        public bool IsCheckPrice { get { return true; } set { } }
        public bool IsShowFivePostion { get { return true; } set { } }
        public bool IsShowTimePostion { get { return true; } set { } }
        public bool IsUseKeyboard { get { return true; } set { } }
        /// <summary>
        /// Key.None is the WPF value for no key. Each hotkey property reads as that value.
        /// </summary>
        public Key KeyBuy { get { return Key.None; } set { } }
        public Key KeySell { get { return Key.None; } set { } }
        public Key KeyCancel { get { return Key.None; } set { } }
        public Key KeyHold { get { return Key.None; } set { } }
        public Key KeyOrder { get { return Key.None; } set { } }
        public Key KeyDeal { get { return Key.None; } set { } }
        #endregion

        #region others
        private bool isClearPrice;
        private bool isClearAmount;
        private bool isDisplaySubmitInfo;
        private bool isPriceLinkage;
        private bool islinkHq;
        private bool isConfirmEntrust;
        private bool isRefresh;
        private bool isCheckMax;
        private bool isCheckPrice;
        private bool isShowFivePostion;
        private bool isShowTimePostion;
        private bool isUseKeyboard;
        private Key keyBuy;
        private Key keySell;
        private Key keyCancel;
        private Key keyHold;
        private Key keyOrder;
        private Key keyDeal; 
        #endregion
    }
}
