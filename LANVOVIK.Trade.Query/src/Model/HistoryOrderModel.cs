/*
 * Holds one order row as plain settable properties with no logic of its own; the row number and
 * withdraw flag come from ModelBase, whose IsCanWithdraw stays false because this class does not
 * override it.
 */
using System;
using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.Trade.Query.Model
{
    /// <summary>
    /// 挂牌历史委托: one order of the listing trade (HistoryOrderViewModel's grid "dgvHangHistoryOrder").
    /// </summary>
    public class HistoryOrderModel : ModelBase
    {
        public string OrderNo { get; set; }

        /// <summary>
        /// Only the date is typed as DateTime; OrderTime and RevokeTime stay strings, so they sort
        /// and compare as text.
        /// </summary>
        public DateTime OrderDate { get; set; }

        public string OrderTime { get; set; }

        public string RevokeTime { get; set; }

        public string StockCode { get; set; }

        public string StockName { get; set; }

        public string EntrustBs { get; set; }

        public decimal OrderPrice { get; set; }

        public decimal OrderAmount { get; set; }

        public decimal DealAmount { get; set; }

        public decimal RevokeAmount { get; set; }

        public string OrderStatus { get; set; }

        public string TradeAccount { get; set; }

        public string MarketID { get; set; }
    }
}
