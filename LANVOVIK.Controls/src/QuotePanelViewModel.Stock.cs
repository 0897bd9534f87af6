using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using COM.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LANVOVIK.Controls
{
    /// <summary>
    /// The quote panel's goods: taking a new goods, its five levels from a snapshot, and its market number.
    /// </summary>
    public partial class QuotePanelViewModel
    {
        /// <summary>
        /// Shows a new goods: its rows start blank, then show its snapshot, and its pushes are asked for.
        /// </summary>
        private void InitialStockData(CCERStock stock)
        {
            this.CurStock = stock;
            if (stock == null)
                return;
            this.UpdateQuotepanel();
            SpotData data = H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, MarketNo(stock));
            if (data != null)
                this.UpdateData(data, true);
            this.SubScribeStockList(new List<Stock> { stock });
        }

        /// <summary>
        /// Five buy and five sell rows, best first, from the snapshot's levels: price and amount, "--" where the
        /// book has fewer levels (the snapshot carries no order count).
        /// </summary>
        private void InitSellBuyList(SpotData data)
        {
            SetFiveData(this.BuyList, data.bidInfos);
            SetFiveData(this.SellList, data.offerInfos);
        }

        private static void SetFiveData(ObservableCollection<EntrustInfo> fiveData, List<BidOfferInfo> levels)
        {
            for (int index = 0; index < fiveData.Count; index++)
            {
                BidOfferInfo level = levels != null && index < levels.Count ? levels[index] : null;
                fiveData[index].LimitPirce = level == null ? "--" : level.Price.ToString();
                fiveData[index].Amount = level == null ? "--" : level.Amount.ToString();
            }
        }

        /// <summary>
        /// The market number the quote client names a goods by: that of the market before the dot of its HqTypeCode.
        /// </summary>
        private static int MarketNo(Stock stock)
        {
            int marketNo;
            H5CommonData.MicMarketNoDic.TryGetValue((stock.HqTypeCode ?? string.Empty).Split('.').First(), out marketNo);
            return marketNo;
        }
    }
}
