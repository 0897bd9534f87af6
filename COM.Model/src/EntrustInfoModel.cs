namespace COM.Model
{
    /// <summary>
    /// An order to place or revoke; EntrustDirection "1" buys, "2" sells.
    /// </summary>
    public class EntrustInfoModel
    {
        public string EntrustDirection { get; set; }
        public string TradeAccount { get; set; }
        public string ProdCode { get; set; }
        public string ProdName { get; set; }
        public decimal EntrustPrice { get; set; }
        public decimal EntrustAmount { get; set; }
        public string EntrustPreNo { get; set; }
        public string EntrustNo { get; set; }
    }
}
