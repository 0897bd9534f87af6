using System.Collections.ObjectModel;
using COM.Model;
using LANVOVIK.Mkt.AnalyseStock.Model;

namespace LANVOVIK.Mkt.AnalyseStock.Command
{
    /// <summary>The commands of the quote area that the K-line view sends.</summary>
    public enum QuotationCommand
    {
        CheckLocalStockRes,
        AddHistryKLine
    }

    /// <summary>Runs the quote area's commands (registered as "QuotationExecute").</summary>
    public interface IExecuteCommand
    {
        void ExecuteCommand(QuotationCommand command, object parameter = null);
    }

    /// <summary>Whether the chart is the main system's; when not, showMsg is set and message tells why.</summary>
    public class CommonAnalyseFun
    {
        public static CommonAnalyseFun Instance { get; } = new CommonAnalyseFun();

        public bool showMsg;
        public string message = "";

        public CommonAnalyseFun IsMainSystem
        {
            get { return this; }
        }
    }

    /// <summary>The session keys and values of the K-line view.</summary>
    public static class spintrend
    {
        public const string DefLayoutMgrID = "DefLayoutMgrID";
        public const string KLineDrawChartFileExportVerify = "KLineDrawChartFileExportVerify";
        public const string PeroidName = "KLine";
    }

    /// <summary>The quote area's data: the goods it shows.</summary>
    public class MaketData
    {
        public Stock ActiveStock { get; set; }
    }

    public enum TradeType
    {
        Add,
        Del
    }

    /// <summary>The user's watchlist as the K-line view's button changes it (the watchlist of StockManager).</summary>
    public class AppConfigReader
    {
        private static ObservableCollection<CCERStock> Stocks => StockManager.GetInstance().OptionalViewModel.OptionalStocks;

        /// <summary>Adds or removes the goods; false when nothing changed.</summary>
        public bool MotifySelectStock(Stock stock, TradeType type)
        {
            CCERStock goods = stock as CCERStock;
            return type == TradeType.Add ? StockManager.GetInstance().OptionalViewModel.AddOptionalStock(goods) : Stocks.Remove(goods);
        }

        public bool IsSelectedStock(Stock stock)
        {
            return Stocks.Contains(stock as CCERStock);
        }
    }
}
