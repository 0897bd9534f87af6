namespace COM.Model.TradeModel
{
    /// <summary>
    /// A pre-order of the listing trade, kept per user in UserAccount.xml until it is submitted.
    /// </summary>
    public partial class HangPreBuyModel
    {
        public bool IsNoName { get; set; }
        public string StockCode { get; set; }
        public string StockName { get; set; }
        public string TradeAccount { get; set; }
        public int OrderAmount { get; set; }
        public decimal OrderPrice { get; set; }
        public string JqNoInfo { get; set; }
        public string JqNumInfo { get; set; }
        public string MarkOrTransfer { get; set; }
    }
}
