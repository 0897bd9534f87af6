/*
 * Holds one deal of the listing trade's history as plain auto-properties, with the row number and
 * withdraw flag taken from ModelBase. These properties raise no change notice, so a value set
 * after the row is bound is not shown; only Index and IsCanWithdrawShow notify. IsCanWithdraw is
 * not overridden, so it returns false for these rows.
 */
using System;
using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.Trade.Query.Model
{
    /// <summary>
    /// 挂牌历史成交: one deal of the listing trade (HistoryDealViewModel's grid "dgvHangHistoryDeal").
    /// </summary>
    public class HistoryDealModel : ModelBase
    {
        public string ProdCode { get; set; }

        public string ProdName { get; set; }

        public string oppUserId { get; set; }

        public string oppUserName { get; set; }

        public string BuyerId { get; set; }

        public string SellId { get; set; }

        public decimal DealPrice { get; set; }

        public decimal DealAmount { get; set; }

        public string EntrustBs { get; set; }

        public string EntrustProp { get; set; }

        public decimal DealMoney { get; set; }

        public decimal FarexCommission { get; set; }

        public decimal FarexTrade { get; set; }

        /// <summary>
        /// DealDate is a DateTime, while DealTime stays a string exactly as it is set.
        /// </summary>
        public DateTime DealDate { get; set; }

        public string DealTime { get; set; }

        public string EntrustNo { get; set; }

        public string DealNo { get; set; }

        public string MarketID { get; set; }

        public string TradeAccount { get; set; }

        public string ContractNo { get; set; }

        public string ExtraStr1 { get; set; }

        public string ExtraStr2 { get; set; }

        public string ExtraStr3 { get; set; }

        public string ExtraStr4 { get; set; }

        public string ExtraStr5 { get; set; }
    }
}
