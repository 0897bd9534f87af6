/*
 * Holds one of today's deals for the listing trade's grid. Only RowForeground and ModelBase's
 * Index and IsCanWithdrawShow raise change notices. The rest are plain auto-properties, so a later
 * change to them is not shown in the grid.
 */
using System.Windows.Media;
using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.Trade.Query.Model
{
    /// <summary>
    /// 挂牌当日成交: one deal of today (TodayDealViewModel's grid "dgvHangDeal"), coloured by its side.
    /// </summary>
    public class TodayDealModel : ModelBase
    {
        private Brush rowForeground;

        public Brush RowForeground
        {
            get { return rowForeground; }
            set
            {
                // The check compares brush references, so the same brush set again raises no
                // notice, but a new brush of the same colour still raises one.
                if (rowForeground != value)
                {
                    rowForeground = value;
                    RaisePropertyChanged(() => this.RowForeground);
                }
            }
        }

        public string OrderNo { get; set; }

        public string DealNo { get; set; }

        public string DealTime { get; set; }

        public string DealStatus { get; set; }

        public string StockCode { get; set; }

        public string StockName { get; set; }

        public decimal DealPrice { get; set; }

        public decimal DealAmount { get; set; }

        /// <summary>
        /// The pairs DealBalance and DealBalanceS, and BusinessFare and BusinessFareS, are stored
        /// separately; nothing here ties the string to the number, so whoever fills the row has to
        /// set both.
        /// </summary>
        public decimal DealBalance { get; set; }

        public string DealBalanceS { get; set; }

        public decimal BusinessFare { get; set; }

        public string BusinessFareS { get; set; }

        public decimal FarexCommission { get; set; }

        public decimal FarexTrade { get; set; }

        public decimal IncomeBalance { get; set; }

        public string EntrustProp { get; set; }

        public string EntrustWay { get; set; }

        public string TradeAccount { get; set; }

        public string UserAccount { get; set; }

        public string TargetName { get; set; }

        public string TargetAccount { get; set; }

        public string OppUserId { get; set; }

        public string OppUserName { get; set; }

        public string OppUserAccount { get; set; }

        public string MarketID { get; set; }
    }
}
