namespace COM.Model
{
    /// <summary>A key of the quote area handed to its views: the market it is about and its value.</summary>
    public partial class MarketKey
    {
        public string MarketCode { get; set; }
        public string Value { get; set; }
    }
}
