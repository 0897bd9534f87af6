using HSUCF.WPF.Core;

namespace EntrustAll.Model
{
    /// <summary>
    /// Holds one order's details for a cancel record. Only IsCheck raises change notification, so
    /// other properties changed after binding don't update the view.
    /// </summary>
    public class CancelModel : ViewModelBase
    {
        private bool isCheck = false;
        public bool IsCheck
        {
            get { return isCheck; }
            set
            {
                if (isCheck != value)
            {
                isCheck = value;
                OnPropertyChanged("IsCheck");
                }
            }
        }
        
        /// <summary>
        /// 上交所股东代码,从股份表中获取，非必要条件
        /// </summary>
        public string TradeAccount
        {
            get;
            set;
        }
        /// <summary>
        /// 撤单使用的原委托的委托编号
        /// </summary>
        public string OrderNo
        {
            get;
            set;
        }
        /// <summary>
        /// 上交所的委托编号
        /// </summary>
        public string EntrustNo
        {
            get;
            set;
        }
        //-买卖方向( 0:买, 1:卖 )
        /// <summary>
        ///[ string] 买卖方向
        /// </summary>
        public string EntrustBs
        {
            // EntrustBs and EntrustWay document different codes for buy and sell, so a value from
            // one can't be copied into the other.
            get;
            set;
        }
        //-委托时间
        /// <summary>
        ///[ string] 委托时间
        /// </summary>
        public string OrderTime
        {
            get;
            set;
        }

        /// <summary>
        ///[ string] 委托状态描述
        /// </summary>
        public string OrderStatus
        {
            get;
            set;
        }

        //-股票代码
        /// <summary>
        ///[ string] 股票代码
        /// </summary>
        public string StockCode
        {
            get;
            set;
        }

        /// <summary>
        ///[ string] 股票名称
        /// </summary>
        public string StockName
        {
            get;
            set;
        }

        /// <summary>
        ///[ decimal] 委托价格
        /// </summary>
        public decimal OrderPrice
        {
            get;
            set;
        }
        /// <summary>
        ///[ decimal] 委托数量
        /// </summary>
        public decimal OrderAmount
        {
            get;
            set;
        }
        /// <summary>
        /// 成交价格-二级返回值
        /// </summary>
        public decimal DealPrice
        {
            // Defaults to 0 when no deal value is filled in, so 0 can't tell a missing value apart
            // from an actual zero.
            get;
            set;
        }
        /// <summary>
        /// 成交数量-二级返回值
        /// </summary>
        public decimal DealAmount
        {
            get;
            set;
        }
        public string EntrustProp
        {
            get;
            set;
        }
        /// <summary>
        /// 委托属性定义(真实委托时有五种：买、卖、撤单、 新股申购、ETF 委托)
        ///  {EntrustBuy = "1", EntrustSell="2",EntrustCancel="3",EntrustIssue="4",EntrustETF="6" }
        /// </summary>
        public string EntrustWay
        {
            get;
            set;
        }

        public string MarketId
        {
            get;
            set;
        }


    }
}
