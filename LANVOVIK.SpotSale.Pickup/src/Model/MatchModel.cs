/*
 * Carries one application row of the matching query as plain settable values; amounts are
 * decimals, while dates, status and the match numbers are text.
 */
using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// 配号: one row of the matching query (dgvSpotSalePeiHao), an application and its range of numbers.
    /// </summary>
    public class MatchModel : ModelBase
    {
        public string MarketID { get; set; }
        public string ApplyNo { get; set; }
        public string TradeAccount { get; set; }
        public string ProdCode { get; set; }
        public string ProdName { get; set; }
        public string ApplyDate { get; set; }
        public string ApplyStatus { get; set; }
        public decimal ApplyAmount { get; set; }
        public decimal ApplyMoney { get; set; }
        /// <summary>
        /// The first and last numbers of the range are kept as text, so leading zeros survive and
        /// the range is not counted or checked here.
        /// </summary>
        public string StartMatch { get; set; }
        public string EndMatch { get; set; }
        #region ExtraStr
        public string ExtraStr1 { get; set; }
        public string ExtraStr2 { get; set; }
        public string ExtraStr3 { get; set; }
        public string ExtraStr4 { get; set; }
        public string ExtraStr5 { get; set; }
        #endregion
    }
}
