/*
 * Carries one lottery result row as plain settable values; the dates stay as the text they are set
 * to, and nothing here parses or checks them.
 */
using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// 中签情况: one row of the lottery query (dgvSpotSaleZhongQian); prices and money in yuan.
    /// </summary>
    public class LuckModel : ModelBase
    {
        public string MarketID { get; set; }
        public string TradeAccount { get; set; }
        public string ProdCode { get; set; }
        public string ProdName { get; set; }
        public string ListDate { get; set; }
        public string TradeDate { get; set; }
        /// <summary>
        /// Price, amount and balance are set independently; nothing here derives DealBalance from
        /// DealPrice and DealAmount.
        /// </summary>
        public decimal DealPrice { get; set; }
        public decimal DealAmount { get; set; }
        public decimal DealBalance { get; set; }
        #region ExtraStr
        public string ExtraStr1 { get; set; }
        public string ExtraStr2 { get; set; }
        public string ExtraStr3 { get; set; }
        public string ExtraStr4 { get; set; }
        public string ExtraStr5 { get; set; }
        #endregion
    }
}
