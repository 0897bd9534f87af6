using HSUCF.WPF.Core;

namespace LANVOVIK.Controls.Dialog.Model
{
    /// <summary>
    /// 添加摘牌请考克单数据绑定模型
    /// </summary>
    public class HangTradeModel : ViewModelBase
    {
        /// <summary>
        /// The pick's check and amount (DelistAmount) raise their change, as the pick window sets them
        /// from code; every other property is a plain auto-property that a bound view reads once.
        /// </summary>
        private bool isCheck;
        public bool IsCheck
        {
            get { return isCheck; }
            set { SetProperty(ref isCheck, value); }
        }

        /// <summary>
        /// 成交日期
        /// </summary>
        public string HangDate
        {
            get;
            set;
        }

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode
        {
            get;
            set;
        }

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName
        {
            get;
            set;
        }

        /// <summary>
        /// 交易商名称
        /// </summary>
        public string TargetName
        {
            get;
            set;
        }

        /// <summary>
        /// 交易商编号
        /// </summary>
        public string TargetId
        {
            get;
            set;
        }

        /// <summary>
        /// 挂牌量
        /// </summary>
        public decimal HangAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 挂牌价格
        /// </summary>
        public decimal HangPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 交易账户
        /// </summary>
        public string TradeAccount
        {
            get;
            set;
        }

        /// <summary>
        /// 用户账户
        /// </summary>
        public string UserAccount
        {
            get;
            set;
        }

        /// <summary>
        /// 用户编号
        /// </summary>
        public string UserId
        {
            get;
            set;
        }

        /// <summary>
        /// 市场编号
        /// </summary>
        public string MarketID
        {
            get;
            set;
        }

        /// <summary>
        /// 目标单号
        /// </summary>
        public string TargetOrderNo
        {
            get;
            set;
        }

        /// <summary>
        /// 委托库存id "标的证券id1,标的证券id2,"
        /// </summary>
        public string EntrustNoStr
        {
            get;
            set;
        }

        /// <summary>
        /// 摘牌量
        /// </summary>
        private decimal delistAmount;
        public decimal DelistAmount
        {
            // Defaults to zero until assigned. Nothing here checks it against HangAmount.
            get { return delistAmount; }
            set { SetProperty(ref delistAmount, value); }
        }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool Enable
        {
            // Defaults to false, so a newly created row starts disabled until this is set.
            get;
            set;
        }
    }
}
