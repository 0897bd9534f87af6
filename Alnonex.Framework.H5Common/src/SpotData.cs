using System.Collections.Generic;
using System.Linq;

namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// One snapshot of a goods from the H5 quote server, as a reply (GetSpotQuoteOne) or a push.
    /// Prices are in price units; amplitude, orderPct, chgPct and turnoverRatio come scaled by 100;
    /// dataTimeStamp is HHMMSSmmm (93015123 is 9:30:15.123).
    /// </summary>
    public class SpotData
    {
        public string ProdCode { get; set; }

        public decimal last { get; set; }
        public decimal open { get; set; }
        public decimal high { get; set; }
        public decimal low { get; set; }
        public decimal preClose { get; set; }
        public decimal close { get; set; }
        public decimal wavg { get; set; }
        public decimal SettleMent { get; set; }
        public decimal PrevSettle { get; set; }
        public decimal uppx { get; set; }
        public decimal downpx { get; set; }
        public decimal chg { get; set; }

        public decimal amplitude { get; set; }
        public decimal orderPct { get; set; }
        public decimal chgPct { get; set; }
        public decimal turnoverRatio { get; set; }

        /// <summary>
        /// 成交总量, 内盘, 外盘, 成交额, 现量
        /// </summary>
        public decimal vol { get; set; }
        public decimal invol { get; set; }
        public decimal outvol { get; set; }
        public decimal turnover { get; set; }
        public decimal lastVol { get; set; }
        public decimal Amount { get; set; }
        public decimal AmountDelta { get; set; }
        public decimal tolBuyAmount { get; set; }
        public decimal tolSellAmount { get; set; }

        public int riseCount { get; set; }
        public int fallCount { get; set; }
        public int memberCount { get; set; }

        public decimal pe { get; set; }
        public decimal dynPb { get; set; }
        public decimal volRatio { get; set; }
        public decimal orderDiff { get; set; }
        public decimal marketValue { get; set; }
        public decimal circulationValue { get; set; }
        public decimal circulationShares { get; set; }
        public decimal totalShares { get; set; }

        public int sharesPerHand { get; set; }
        /// <summary>
        /// 交易分钟数
        /// </summary>
        public int mins { get; set; }
        public TradeStatus tradeStatus { get; set; }
        public int dataTimeStamp { get; set; }

        /// <summary>
        /// 买档 / 卖档, best level first
        /// </summary>
        public List<BidOfferInfo> bidInfos { get; set; }
        public List<BidOfferInfo> offerInfos { get; set; }

        /// <summary>
        /// 成交明细, oldest first; null until ticks are asked for (H5ServiceCaller.SetLatestTick)
        /// </summary>
        public List<Transaction> Transactions { get; set; }

        /// <summary>
        /// A copy that shares no list or level with this snapshot.
        /// </summary>
        public SpotData DeepClone()
        {
            SpotData copy = (SpotData)MemberwiseClone();
            copy.bidInfos = bidInfos?.Select(b => new BidOfferInfo { Price = b.Price, Amount = b.Amount }).ToList();
            copy.offerInfos = offerInfos?.Select(b => new BidOfferInfo { Price = b.Price, Amount = b.Amount }).ToList();
            copy.Transactions = Transactions?.Select(t => new Transaction
            {
                businessTime = t.businessTime,
                hqPx = t.hqPx,
                businessAmount = t.businessAmount,
                businessCount = t.businessCount,
                businessDirection = t.businessDirection
            }).ToList();
            return copy;
        }
    }

    /// <summary>
    /// One level of the order book: price and amount.
    /// </summary>
    public class BidOfferInfo
    {
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
    }
}
