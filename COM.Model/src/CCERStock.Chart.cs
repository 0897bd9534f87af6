using Alnonex.Framework.H5Common;

namespace COM.Model
{
    /// <summary>A goods of the quote lists as the chart views show it: made from a goods, with its K-line period.</summary>
    public partial class CCERStock
    {
        public CCERStock()
        {
        }

        public CCERStock(Stock stock)
        {
            ProdCode = stock.ProdCode;
            ProdName = stock.ProdName;
            HqTypeCode = stock.HqTypeCode;
            SharesPerHand = stock.SharesPerHand;
        }

        public Peroid KLineType { get; set; } = Peroid.Peroid_Day;
    }
}
