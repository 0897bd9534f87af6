using System.Collections.Generic;
using System.Collections.ObjectModel;
using COM.Model;

namespace DB.Database
{
    /// <summary>
    /// The program's in-memory quote data: the goods shown in the quote screen, every goods, and the
    /// optional boards and lists of goods the user keeps.
    /// </summary>
    public static partial class Database
    {
        public static List<CCERStock> AllStockList = new List<CCERStock>();
        public static Dictionary<string, BoardXMLIn> OptionBoardList = new Dictionary<string, BoardXMLIn>();
        public static Dictionary<string, ObservableCollection<CCERStock>> OptionStockList = new Dictionary<string, ObservableCollection<CCERStock>>();
    }
}
