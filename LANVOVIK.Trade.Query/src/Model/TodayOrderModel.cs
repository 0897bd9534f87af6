/*
 * Holds one of today's orders for the listing trade's grid. RowForeground notifies the grid when a
 * different brush is set, while the rest are plain properties filled as the row is built.
 * IsCanWithdraw is left as ModelBase has it, so it returns false for these rows.
 */
using System.Windows.Media;
using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.Trade.Query.Model
{
    /// <summary>
    /// 挂牌当日委托: one order of today (TodayOrderViewModel's grid "dgvHangOrder"), coloured by its side.
    /// EntrustNO is the number a revoke sends.
    /// </summary>
    public class TodayOrderModel : ModelBase
    {
        private Brush rowForeground;

        public Brush RowForeground
        {
            get { return rowForeground; }
            set
            {
                if (rowForeground != value)
                {
                    rowForeground = value;
                    RaisePropertyChanged(() => this.RowForeground);
                }
            }
        }

        public string EntrustNO { get; set; }

        public string OrderNo { get; set; }

        public string OrderTime { get; set; }

        public string WithdrawTime { get; set; }

        public string OrderStatus { get; set; }

        public string EntrustBs { get; set; }

        public string EntrustProp { get; set; }

        public string EntrustWay { get; set; }

        public string StockCode { get; set; }

        public string StockName { get; set; }

        public decimal OrderPrice { get; set; }

        public decimal OrderAmount { get; set; }

        /// <summary>
        /// OrderAmount, DealAmount and RevokeAmount are stored as given; nothing here checks that
        /// the dealt plus revoked amount stays within the order.
        /// </summary>
        public decimal DealAmount { get; set; }

        public decimal RevokeAmount { get; set; }

        public decimal FrozenBalance { get; set; }

        public string TradeAccount { get; set; }

        public string MarketId { get; set; }
    }
}
