using System;
using System.Collections.ObjectModel;
using System.Linq;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5SDK;
using COM.Model;

namespace LANVOVIK.Controls.BizHelper
{
    /// <summary>
    /// The quote pushes of the goods the trade screens are on: one goods at a time is subscribed on the H5
    /// link (SpotUtil), and each push of it is handed on through ReciveCurStock (not a first snapshot).
    /// </summary>
    public class HQForTradeHelper
    {
        private static readonly HQForTradeHelper instance = new HQForTradeHelper();

        private SpotData lastData;

        public static HQForTradeHelper Instance
        {
            get { return instance; }
        }

        public event Action<SpotData, bool> ReciveCurStock;

        public Stock CurStock { get; private set; }

        /// <summary>Leaves the goods followed so far and follows stock (none when null or without a code).</summary>
        public void SetCurrentStock(Stock stock)
        {
            if (CurStock != null && !string.IsNullOrEmpty(CurStock.ProdCode))
            {
                H5Sdk.Instance.SpotUtil.UnSubStockBatch(CurStock.ProdCode, MarketNo(CurStock));
            }
            CurStock = stock;
            lastData = null;
            if (stock != null && !string.IsNullOrEmpty(stock.ProdCode))
            {
                H5Sdk.Instance.SpotUtil.SubStockBatch(stock.ProdCode, MarketNo(stock), OnSpot);
            }
        }

        /// <summary>The last price of the goods followed: of its last push, else as the goods holds it.</summary>
        public decimal GetLastPx()
        {
            SpotData data = lastData;
            if (data != null)
            {
                return data.last == 0m ? data.preClose : data.last;
            }
            return CurStock == null ? 0m : CurStock.LastPx;
        }

        /// <summary>
        /// The side that made a tick (0 buy, 1 sell, as the ticks carry it): a price at or above the best ask
        /// before it was bought, at or below the best bid was sold; in between, above the bid now standing was
        /// bought.
        /// </summary>
        public int SetFlag(decimal last, decimal buy1, decimal sell1, decimal bid1)
        {
            if (sell1 > 0 && last >= sell1)
            {
                return 0;
            }
            if (buy1 > 0 && last <= buy1)
            {
                return 1;
            }
            return last > bid1 ? 0 : 1;
        }

        /// <summary>A tick goes first, as the tick lists keep the newest first.</summary>
        public void InsertTransaction(TransactionInfo tran, ObservableCollection<TransactionInfo> lstTime)
        {
            if (lstTime != null)
            {
                lstTime.Insert(0, tran);
            }
        }

        private void OnSpot(SpotData data)
        {
            Stock stock = CurStock;
            if (data == null || stock == null || data.ProdCode != stock.ProdCode)
            {
                return;
            }
            lastData = data;
            ReciveCurStock?.Invoke(data, false);
        }

        private static int MarketNo(Stock stock)
        {
            int marketNo;
            H5CommonData.MicMarketNoDic.TryGetValue((stock.HqTypeCode ?? string.Empty).Split('.').First(), out marketNo);
            return marketNo;
        }
    }
}
