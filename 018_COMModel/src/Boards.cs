namespace COM.Model
{
    /// <summary>
    /// A group of system boards.
    /// </summary>
    public class BoardGroupXMLIn
    {
    }

    /// <summary>
    /// A system or optional (user) board.
    /// </summary>
    public partial class BoardXMLIn
    {
    }

    /// <summary>
    /// A goods in a board: its code and quote type code (market.type).
    /// </summary>
    public class StockXMLIn
    {
        public string ProdCode { get; set; }
        public string HqTypeCode { get; set; }
    }
}
