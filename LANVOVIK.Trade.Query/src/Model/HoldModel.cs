using System.Windows.Media;
using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.Trade.Query.Model
{
    /// <summary>
    /// 查询持仓
    /// </summary>
    public class HoldModel : ModelBase
    {
        /// <summary>
        /// 行前景
        /// </summary>
        private Brush rowForeground;

        /// <summary>
        /// 行前景
        /// </summary>
        public System.Windows.Media.Brush RowForeground
        {
            // Only this property notifies; the others are plain auto-properties, so changing them
            // on a row already on screen raises no change from this class.
            get { return rowForeground; }
            set
            {
                // Brush is a reference type and this compares references: a different brush
                // instance of the same colour still notifies, while reassigning the same instance
                // does not.
                if (rowForeground != value)
                {
                    // Stored before notifying so the handler reads the new brush.
                    rowForeground = value;
                    RaisePropertyChanged(() => this.RowForeground);
                }
            }
        }

        /// <summary>
        /// 交易账户
        /// </summary>
        public string TradeAccount { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public string StockType { get; set; }

        /// <summary>
        /// 商品代码
        /// </summary>
        public string StockCode { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string StockName { get; set; }

        /// <summary>
        /// 持仓数量
        /// </summary>
        public decimal InitAmount { get; set; }

        /// <summary>
        /// 可售数量
        /// </summary>
        public decimal EnableSellAmount { get; set; }

        /// <summary>
        /// 冻结
        /// </summary>
        public decimal FrozenAmount { get; set; }

        /// <summary>
        /// 未售数量
        /// </summary>
        public decimal NotSellAmount { get; set; }

        /// <summary>
        /// 成本价
        /// </summary>
        public decimal CostPrice { get; set; }

        /// <summary>
        /// 当前价
        /// </summary>
        public string CurrentPrice { get; set; }

        /// <summary>
        /// 市值
        /// </summary>
        public decimal MarketValue { get; set; }

        /// <summary>
        /// 浮动盈亏
        /// </summary>
        public decimal FloatValue { get; set; }

        /// <summary>
        /// 浮动比例（收益）
        /// </summary>
        public decimal FloatRate { get; set; }

        /// <summary>
        /// 股东代码
        /// </summary>
        public string ShareholderCode { get; set; }

        /// <summary>
        /// 合约中将标准单位而可以交收的数量
        /// </summary>
        public decimal EnableDeliveAmount { get; set; }

        /// <summary>
        /// 市场ID
        /// </summary>
        public string MarketId { get; set; }

    }
}
