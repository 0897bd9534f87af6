/*
 * Abstract base for trade-settings dialog view models. It stores on/off options and six keyboard
 * shortcut keys in private backing fields. Loading, validating and persisting these values is left
 * to derived classes through four abstract methods. Each property getter and setter here only
 * reads or writes its own field, with no checks or other side effects. Any rules on the values
 * therefore live in the derived overrides.
 */
using HSUCF.WPF.Core;
using System.Windows.Input;
using COM;
using System.Windows.Threading;
using COM.Layout;
using Alnonex.Framework.H5Common;
using COM.Interface;
using COM.Model;
using H5SDK.Connection;
using HSUCF.Tools;
namespace LANVOVIK.Controls.Dialog.ViewModel
{
    public abstract class TradeSysSetBase : ViewModelBase
    {
        #region public method
        /// <summary>
        /// Derived classes decide where and how the current property values are stored.
        /// SaveConfig2Xml is a separate abstract entry point, so every subclass must supply both
        /// save methods.
        /// </summary>
        public abstract void SaveConfig();
        public abstract void SaveConfig2Xml();

        public abstract void ReadConfig();

        /// <summary>
        /// Returns whether the current values are acceptable; the rule itself is defined only by
        /// each subclass.
        /// </summary>
        public abstract bool CheckInput();
        #endregion

        #region ctor
        /// <summary>
        /// The body is empty, so every flag starts false and every key starts at Key.None, the
        /// default value of the Key enumeration, until something assigns them.
        /// </summary>
        protected TradeSysSetBase()
        {

        }
        #endregion

        #region public property
        /// <summary>
        /// Several property names differ from their fields: this one reads and writes isClearPrice,
        /// IsDelegetPrompt uses isDisplaySubmitInfo, and IsOrderPrompt uses isConfirmEntrust.
        /// </summary>
        public bool IsDelegetClearData { get { return isClearPrice; } set { isClearPrice = value; } }
        public bool IsClearAmount { get { return isClearAmount; } set { isClearAmount = value; } }
        public bool IsDelegetPrompt { get { return isDisplaySubmitInfo; } set { isDisplaySubmitInfo = value; } }
        public bool IsPriceLinkage { get { return isPriceLinkage; } set { isPriceLinkage = value; } }
        public bool IsLinkHq { get { return islinkHq; } set { islinkHq = value; } }
        public bool IsOrderPrompt { get { return isConfirmEntrust; } set { isConfirmEntrust = value; } }
        public bool IsRefresh { get { return isRefresh; } set { isRefresh = value; } }
        public bool IsCheckMax { get { return isCheckMax; } set { isCheckMax = value; } }
        public bool IsCheckPrice { get { return isCheckPrice; } set { isCheckPrice = value; } }
        public bool IsShowFivePostion { get { return isShowFivePostion; } set { isShowFivePostion = value; } }
        public bool IsShowTimePostion { get { return isShowTimePostion; } set { isShowTimePostion = value; } }
        public bool IsUseKeyboard { get { return isUseKeyboard; } set { isUseKeyboard = value; } }
        /// <summary>
        /// Each shortcut is a single System.Windows.Input.Key value, which holds no modifier keys
        /// such as Ctrl or Shift.
        /// </summary>
        public Key KeyBuy { get { return keyBuy; } set { keyBuy = value; } }
        public Key KeySell { get { return keySell; } set { keySell = value; } }
        public Key KeyCancel { get { return keyCancel; } set { keyCancel = value; } }
        public Key KeyHold { get { return keyHold; } set { keyHold = value; } }
        public Key KeyOrder { get { return keyOrder; } set { keyOrder = value; } }
        public Key KeyDeal { get { return keyDeal; } set { keyDeal = value; } }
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
