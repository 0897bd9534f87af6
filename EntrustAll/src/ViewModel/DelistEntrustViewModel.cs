using System;
using System.Linq;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using COM.Interface;
using COM.Model;
using DB.Database;
using HSUCF.WPF.Core;
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.Controls.ViewModel;
using LANVOVIK.Trade.Query.ViewModel;

namespace EntrustAll.ViewModel
{
    /// <summary>
    /// The delist pages' view model (PgDelistBuy, PgDelistSell): the quote screen's goods (Database.QuoteStock),
    /// followed while the page is shown, its five levels on the shared panel (a buy page lists the asks it picks
    /// from, a sell page the bids), and today's orders.
    /// </summary>
    public class DelistEntrustViewModel : ViewModelBase, ITradeFunc
    {
        private readonly bool isBuy;
        private Stock curStock;

        public DelistEntrustViewModel(bool isBuy)
        {
            this.isBuy = isBuy;
        }

        public Stock CurStock
        {
            get { return curStock; }
            private set
            {
                curStock = value;
                OnPropertyChanged("CurStock");
            }
        }

        public TodayOrderViewModel VmOrder
        {
            get { return TodayOrderViewModel.GetVm(); }
        }

        public void LoadPage()
        {
            Database.OnQuoteStockChangeEvent -= OnQuoteStockChange;
            Database.OnQuoteStockChangeEvent += OnQuoteStockChange;
            HQForTradeHelper.Instance.ReciveCurStock -= OnSpot;
            HQForTradeHelper.Instance.ReciveCurStock += OnSpot;
            Refresh();
        }

        public void UnLoadPage()
        {
            Database.OnQuoteStockChangeEvent -= OnQuoteStockChange;
            HQForTradeHelper.Instance.ReciveCurStock -= OnSpot;
        }

        public void Refresh()
        {
            SetStock(Database.QuoteStock);
            VmOrder.Refresh();
        }

        private void OnQuoteStockChange(Stock stock, EventArgs e)
        {
            SetStock(stock);
        }

        /// <summary>Follows stock and shows its levels from its snapshot (empty levels without one).</summary>
        private void SetStock(Stock stock)
        {
            CurStock = stock;
            HQForTradeHelper.Instance.SetCurrentStock(stock);
            SpotData data = null;
            if (stock != null && !string.IsNullOrEmpty(stock.ProdCode))
            {
                int marketNo;
                H5CommonData.MicMarketNoDic.TryGetValue((stock.HqTypeCode ?? string.Empty).Split('.').First(), out marketNo);
                data = H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, marketNo);
            }
            OnSpot(data, true);
        }

        private void OnSpot(SpotData data, bool isFirst)
        {
            if (isBuy)
            {
                FivePostionViewModel.GetInstance().UpdataBuyUI(data, LANVOVIKConfig.FivePostionCount);
            }
            else
            {
                FivePostionViewModel.GetInstance().UpdataSellUI(data, LANVOVIKConfig.FivePostionCount);
            }
        }
    }
}
