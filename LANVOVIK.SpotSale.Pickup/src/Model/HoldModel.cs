/*
 * Carries one holding as plain settable values for the hold grid; it computes and checks nothing,
 * so the code that fills it sets every amount, price and the row colour.
 */
using LANVOVIK.SpotSale.ViewModelBase;
using System.Windows.Media;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// 持仓: one goods held (dgvSpotSaleHold), its row coloured by the floating profit.
    /// </summary>
    public class HoldModel : ModelBase
    {
        public string ProdCode { get; set; }
        public string ProdName { get; set; }
        public string ProdType { get; set; }
        public decimal CurAmount { get; set; }
        public decimal CanUseAmount { get; set; }
        public decimal FreezeAmount { get; set; }
        public decimal IncomeBalance { get; set; }
        public decimal LastPrice { get; set; }
        public string MarketId { get; set; }
        public string TradeAccount { get; set; }
        public string ContractNo { get; set; }
        /// <summary>
        /// Set by whoever builds the row; an auto-property raises no change notice, so a later
        /// change here is not signalled to a bound grid.
        /// </summary>
        public Brush RowForeground { get; set; }
        #region ExtraStr
        public string ExtraStr1 { get; set; }
        public string ExtraStr2 { get; set; }
        public string ExtraStr3 { get; set; }
        public string ExtraStr4 { get; set; }
        public string ExtraStr5 { get; set; }
        #endregion
    }
}
