using System.Collections.ObjectModel;

namespace COM.Model
{
    public partial class BoardXMLIn
    {
        /// <summary>The goods of the board as quoted (DB.Database.Database.OptionBoardList).</summary>
        public ObservableCollection<CCERStock> StockList { get; set; } = new ObservableCollection<CCERStock>();
    }
}
