/*
 * Describes one completed deal for display: the product, both parties and their trade accounts,
 * price, quantity, direction and money, several fee figures, date and time, the entrust and deal
 * numbers, market and contract, and five spare strings. Values are only stored; nothing here
 * computes one field from another, so DealMoney, the fees and DealDate are whatever the caller
 * assigns. The setters from oppUserId onward call OnPropertyChanged from ModelBase with their own
 * property name, so a bound row is notified when a value is assigned; ProdCode and ProdName store
 * their values without that call. The class has no access modifier, so it is internal to its
 * assembly.
 */
using System;
using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// ModelBase comes from the LANVOVIK.SpotSale.ViewModelBase namespace and supplies the
    /// OnPropertyChanged that the setters call.
    /// </summary>
    class HistoryDealModel : ModelBase
    {
        /// <summary>
        /// Unassigned fields keep their defaults: strings are null, decimals and ints are 0, and
        /// DealDate is DateTime.MinValue, so a newly built row shows these until it is populated.
        /// </summary>
        private string _ProdCode;
        private string _ProdName;
        private string _oppUserId;
        private string _oppUserName;
        private string _BuyerName;
        private string _BuyerId;
        private string _SellId;
        private string _BuyerTradeAccount;
        private string _SellerName;
        private string _SellerTradeAccount;
        private decimal _DealPrice;
        private decimal _DealAmount;
        private string _EntrustBs;
        private decimal _DealMoney;
        private decimal _Farex;
        private decimal _BusinessFare;
        private decimal _FarexBuy;
        private decimal _FarexSell;
        private DateTime _DealDate;
        private string _DealTime;
        private int _EntrustNo;
        private int _DealNo;
        private string _MarketID;
        private string _TradeAccount;
        private string _ContractNo;

        private string _ExtraStr1;

        /// <summary>
        /// 产品代码(String)
        /// </summary>
        public string ProdCode
        {
            get { return _ProdCode; }
            // This setter only stores the value; because it has no OnPropertyChanged call, no
            // notification is raised here when ProdCode changes after binding.
            set
            {
                _ProdCode = value;
            }
        }
        /// <summary>
        /// 产品名称(String)
        /// </summary>
        public string ProdName
        {
            get { return _ProdName; }
            // Same as ProdCode: the value is stored without a change notification, unlike every
            // setter from oppUserId onward.
            set
            {
                _ProdName = value;
            }
        }
        /// <summary>
        /// 交易对方(String)
        /// </summary>
        public string oppUserId
        {
            get { return _oppUserId; }
            // Notification fires on every assignment, even when the new value equals the old one,
            // because no comparison comes before it.
            set
            {
                _oppUserId = value;
                // The string passed must equal the property name; after a rename, a mismatch would
                // leave bindings to the property without updates.
                OnPropertyChanged("oppUserId");
            }
        }
        /// <summary>
        /// 交易对方名称(String)
        /// </summary>
        public string oppUserName
        {
            get { return _oppUserName; }
            set
            {
                _oppUserName = value;
                OnPropertyChanged("oppUserName");
            }
        }
        /// <summary>
        /// 买家会员名称(String)
        /// </summary>
        public string BuyerName
        {
            get { return _BuyerName; }
            set
            {
                _BuyerName = value;
                OnPropertyChanged("BuyerName");
            }
        }
        /// <summary>
        /// 买家会员代码(String)
        /// </summary>
        public string BuyerId
        {
            get { return _BuyerId; }
            set
            {
                _BuyerId = value;
                OnPropertyChanged("BuyerId");
            }
        }
        /// <summary>
        /// 卖家会员代码(String)
        /// </summary>
        public string SellId
        {
            get { return _SellId; }
            set
            {
                _SellId = value;
                OnPropertyChanged("SellId");
            }
        }
        /// <summary>
        /// 买家交易账户(String)
        /// </summary>
        public string BuyerTradeAccount
        {
            get { return _BuyerTradeAccount; }
            set
            {
                _BuyerTradeAccount = value;
                OnPropertyChanged("BuyerTradeAccount");
            }
        }
        /// <summary>
        /// 卖家会员名称(String)
        /// </summary>
        public string SellerName
        {
            get { return _SellerName; }
            set
            {
                _SellerName = value;
                OnPropertyChanged("SellerName");
            }
        }
        /// <summary>
        /// 卖家交易账户(String)
        /// </summary>
        public string SellerTradeAccount
        {
            get { return _SellerTradeAccount; }
            set
            {
                _SellerTradeAccount = value;
                OnPropertyChanged("SellerTradeAccount");
            }
        }
        /// <summary>
        /// 成交价格(Decimal)
        /// </summary>
        public decimal DealPrice
        {
            get { return _DealPrice; }
            set
            {
                // DealPrice, DealAmount and DealMoney are independent; setting a price of 12.5 and
                // an amount of 4 does not set DealMoney to 50, which keeps its previous value
                // until it is assigned.
                _DealPrice = value;
                OnPropertyChanged("DealPrice");
            }
        }
        /// <summary>
        /// 成交数量(Decimal)
        /// </summary>
        public decimal DealAmount
        {
            get { return _DealAmount; }
            set
            {
                _DealAmount = value;
                OnPropertyChanged("DealAmount");
            }
        }
        /// <summary>
        /// 买卖方向(String)
        /// </summary>
        public string EntrustBs
        {
            get { return _EntrustBs; }
            set
            {
                // The direction is kept as a plain string; no set of allowed values is enforced
                // here.
                _EntrustBs = value;
                OnPropertyChanged("EntrustBs");
            }
        }
        /// <summary>
        /// 成交金额(Decimal)
        /// </summary>
        public decimal DealMoney
        {
            get { return _DealMoney; }
            set
            {

                // No rounding or check happens here; the decimal is kept at whatever scale the
                // caller supplies.
                _DealMoney = value;
                OnPropertyChanged("DealMoney");
            }
        }
        /// <summary>
        /// 客户手续费(Decimal)
        /// </summary>
        public decimal Farex
        {
            get { return _Farex; }
            set
            {
                // Farex, BusinessFare, FarexBuy and FarexSell are four separate stored figures;
                // none is summed from the others or checked against them.
                _Farex = value;
                OnPropertyChanged("Farex");
            }
        }
        /// <summary>
        /// 公司手续费(Decimal)
        /// </summary>
        public decimal BusinessFare
        {
            get { return _BusinessFare; }
            set
            {
                _BusinessFare = value;
                OnPropertyChanged("BusinessFare");
            }
        }
        /// <summary>
        /// 买家手续费(Decimal)
        /// </summary>
        public decimal FarexBuy
        {
            get { return _FarexBuy; }
            set
            {
                _FarexBuy = value;
                OnPropertyChanged("FarexBuy");
            }
        }
        /// <summary>
        /// 卖家手续费(Decimal)
        /// </summary>
        public decimal FarexSell
        {
            get { return _FarexSell; }
            set
            {
                _FarexSell = value;
                OnPropertyChanged("FarexSell");
            }
        }
        /// <summary>
        /// 成交日期(DateTime)
        /// </summary>
        public DateTime DealDate
        {
            get { return _DealDate; }
            set
            {
                // DealDate holds a DateTime, while DealTime below is a separate string, so this
                // class does not keep the two consistent with each other.
                _DealDate = value;
                OnPropertyChanged("DealDate");
            }
        }
        /// <summary>
        /// 成交时间(String)
        /// </summary>
        public string DealTime
        {
            get { return _DealTime; }
            set
            {
                _DealTime = value;
                OnPropertyChanged("DealTime");
            }
        }
        /// <summary>
        /// 买方委托号(Int32)
        /// </summary>
        public int EntrustNo
        {
            // EntrustNo and DealNo are ints, so 0 is both the default and a possible assigned
            // value; the class cannot tell an unset number from a zero.
            get { return _EntrustNo; }
            set
            {
                _EntrustNo = value;
                OnPropertyChanged("EntrustNo");
            }
        }
        /// <summary>
        /// 成交编号(Int32)
        /// </summary>
        public int DealNo
        {
            // DealNo is stored apart from EntrustNo; nothing here links a deal to its entrust
            // number.
            get { return _DealNo; }
            set
            {
                _DealNo = value;
                OnPropertyChanged("DealNo");
            }
        }
        /// <summary>
        /// 市场ID(String)
        /// </summary>
        public string MarketID
        {
            // MarketID, TradeAccount and ContractNo are free strings with no format checks; null
            // or empty values are stored as given.
            get { return _MarketID; }
            set
            {
                _MarketID = value;
                OnPropertyChanged("MarketID");
            }
        }
        /// <summary>
        /// 交易账户(String)
        /// </summary>
        public string TradeAccount
        {
            get { return _TradeAccount; }
            set
            {
                _TradeAccount = value;
                OnPropertyChanged("TradeAccount");
            }
        }
        /// <summary>
        /// 合同号(String)
        /// </summary>
        public string ContractNo
        {
            get { return _ContractNo; }
            set
            {
                _ContractNo = value;
                OnPropertyChanged("ContractNo");
            }
        }
        /// <summary>
        /// 扩展标记1(String)
        /// </summary>
        public string ExtraStr1
        {
            get { return _ExtraStr1; }
            set
            {
                // The spare strings ExtraStr1 to ExtraStr5 all follow the store-then-notify
                // pattern, with no validation.
                _ExtraStr1 = value;
                OnPropertyChanged("ExtraStr1");
            }
        }

        /// <summary>
        /// A field declared without an access modifier is private by default, the same as the
        /// explicitly private fields above.
        /// </summary>
        string _ExtraStr2;
        /// <summary>
        /// 扩展标记2(String)
        /// </summary>
        public string ExtraStr2
        {
            get { return _ExtraStr2; }
            set
            {
                _ExtraStr2 = value;
                OnPropertyChanged("ExtraStr2");
            }
        }
        string _ExtraStr3;
        /// <summary>
        /// 扩展标记3(String)
        /// </summary>
        public string ExtraStr3
        {
            get { return _ExtraStr3; }
            set
            {
                _ExtraStr3 = value;
                OnPropertyChanged("ExtraStr3");
            }
        }
        string _ExtraStr4;
        /// <summary>
        /// 扩展标记4(String)
        /// </summary>
        public string ExtraStr4
        {
            get { return _ExtraStr4; }
            set
            {
                _ExtraStr4 = value;
                OnPropertyChanged("ExtraStr4");
            }
        }
        string _ExtraStr5;
        /// <summary>
        /// 扩展标记5(String)
        /// </summary>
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
