using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using COM.Model;
using DB.Database;
using COM.Interface;

namespace H5SDK.QuotaModule.View
{
    /// <summary>
    /// The multi-goods charts (plugin 1004): the quote screen's goods and the next ones of its market, as many as
    /// PicCount, each a time chart (IsTimeChart) or K-line of the period set.
    /// </summary>
    public class MulteChartControl : UserControl, RegistEventIF
    {
        private readonly ItemsControl charts = new ItemsControl();

        public bool IsTimeChart { get; set; }
        public AnalyseMultePic PicCount { get; set; } = AnalyseMultePic._double;
        public int Peroid { get; private set; }

        public MulteChartControl()
        {
            this.Content = charts;
        }

        public void AddObjectListData()
        {
            ObjectListData.RegistEventList.Add(this);
            RegistEvent();
        }

        public void ChangeAnalysePicType(AnalyseMultePic picCount)
        {
            PicCount = picCount;
            UpdateStocks();
        }

        public void SetPeroid(int peroid)
        {
            Peroid = peroid;
        }

        /// <summary>The goods shown: the quote screen's goods and those after it in the list of all goods.</summary>
        public void UpdateStocks()
        {
            List<CCERStock> all = Database.AllStockList;
            int start = Database.QuoteStock == null ? 0 : System.Math.Max(0, all.FindIndex(s => s.ProdCode == Database.QuoteStock.ProdCode));
            charts.ItemsSource = all.Skip(start).Take((int)PicCount).Select(s => string.Format("{0} {1} {2}", s.ProdCode, s.ProdName, IsTimeChart ? "分时" : "K线")).ToList();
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
            UpdateStocks();
        }
    }
}
