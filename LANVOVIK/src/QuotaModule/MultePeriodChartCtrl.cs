/*
 * Shows one goods' code and name as a title and keeps it on the quote screen's goods.
 * AddObjectListData adds the control to ObjectListData and hooks Database's goods-change event.
 * Each change then passes through UpdateMultePeriodStock, until CancelEvent unhooks it.
 */
using System.Windows.Controls;
using COM.Model;
using DB.Database;
using COM.Interface;

namespace H5SDK.QuotaModule.View
{
    /// <summary>
    /// The multi-period charts (plugin 1005): one goods in several K-line periods; follows the quote screen's goods.
    /// </summary>
    public class MultePeriodChartCtrl : UserControl, RegistEventIF
    {
        private readonly TextBlock title = new TextBlock();

        public Stock CurrentStock { get; private set; }

        public MultePeriodChartCtrl()
        {
            this.Content = title;
        }

        public void AddObjectListData()
        {
            ObjectListData.RegistEventList.Add(this);
            RegistEvent();
        }

        public void UpdateMultePeriodStock(Stock stock)
        {
            CurrentStock = stock;
            // A null goods empties the title, and CurrentStock keeps the null.
            title.Text = stock == null ? string.Empty : stock.ProdCode + " " + stock.ProdName;
        }

        public void RegistEvent()
        {
            Database.OnQuoteStockChangeEvent += OnQuoteStockChange;
        }

        public void CancelEvent()
        {
            Database.OnQuoteStockChangeEvent -= OnQuoteStockChange;
        }

        private void OnQuoteStockChange(Stock stock, System.EventArgs e)
        {
            UpdateMultePeriodStock(stock);
        }
    }
}
