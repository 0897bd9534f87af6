using System.Collections.Generic;

namespace COM.Model
{
    /// <summary>
    /// A group of system boards.
    /// </summary>
    public class BoardGroupXMLIn
    {
        public string BoardGroupId { get; set; }
        public string BoardGroupCode { get; set; }
        public string BoardGroupName { get; set; }
        public List<string> BoardIdList { get; set; } = new List<string>();
        public string BoardType { get; set; }
    }

    /// <summary>
    /// A system or optional (user) board.
    /// </summary>
    public partial class BoardXMLIn
    {
        public string BoardId { get; set; }
        public string BoardCode { get; set; }
        public string BoardName { get; set; }
        public string BoardType { get; set; }
        public int BoardSort { get; set; }
        public string HqTypeCode { get; set; }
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
