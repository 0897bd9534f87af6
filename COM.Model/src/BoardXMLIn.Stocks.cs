using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace COM.Model
{
    public partial class BoardXMLIn
    {
        /// <summary>The goods of the board as quoted (DB.Database.Database.OptionBoardList); the login fills it from
        /// the server's board goods (a list of StockXMLIn).</summary>
        public BoardStockList StockList { get; set; } = new BoardStockList();
    }

    /// <summary>
    /// A board's goods. Made from the login's list of board goods (code and quote type), each a goods that
    /// H5SDK.Connection's OptionalStockRemapper points at the live quote.
    /// </summary>
    public class BoardStockList : ObservableCollection<CCERStock>
    {
        public static implicit operator BoardStockList(List<StockXMLIn> stocks)
        {
            BoardStockList list = new BoardStockList();
            if (stocks != null)
            {
                foreach (StockXMLIn stock in stocks)
                {
                    list.Add(new CCERStock { ProdCode = stock.ProdCode, HqTypeCode = stock.HqTypeCode });
                }
            }
            return list;
        }
    }
}
