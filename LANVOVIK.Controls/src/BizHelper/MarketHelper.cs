using COM.Model;

namespace LANVOVIK.Controls.BizHelper
{
    /// <summary>The goods of a code among all the goods the quote server listed (Database.AllStockList).</summary>
    public static class MarketHelper
    {
        /// <summary>The goods, or null when no listed goods has the code.</summary>
        public static CCERStock GetStock(string code)
        {
            return DB.Database.Database.AllStockList.Find(s => s != null && s.ProdCode == code);
        }
    }
}
