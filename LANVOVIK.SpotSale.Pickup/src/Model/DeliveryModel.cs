using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// 交收记录: one row of the delivery query (dgvSpotSaleDelivery); the date as the grid shows it.
    /// </summary>
    public class DeliveryModel : ModelBase
    {
        public string MarketID { get; set; }
        public string TradeAccount { get; set; }
        public string ProdCode { get; set; }
        public string DeliveyDate { get; set; }
        public decimal DeliveryAmount { get; set; }
        public string DeliveryStatus { get; set; }
        public string Remarks { get; set; }
        #region ExtraStr
        public string ExtraStr1 { get; set; }
        public string ExtraStr2 { get; set; }
        public string ExtraStr3 { get; set; }
        public string ExtraStr4 { get; set; }
        public string ExtraStr5 { get; set; }
        #endregion
    }
}
