namespace COM.Model
{
    /// <summary>
    /// A goods as the K-line view names it: by code and name, its market (the market part of its
    /// board "MIC.HQTYPE"), its group and a tag the view sets.
    /// </summary>
    public partial class Stock
    {
        public Stock()
        {
        }

        public Stock(string code, string name)
        {
            ProdCode = code;
            ProdName = name;
        }

        public string MarketCode => HqTypeCode?.Split('.')[0];

        /// <summary>The market the goods belongs to: its own.</summary>
        public string GenusMarketCode => MarketCode;

        public int GrpNo { get; set; }

        public object Tag { get; set; }
    }
}
