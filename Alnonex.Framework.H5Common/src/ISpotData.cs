using System.Collections.Generic;

namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// Spot-market fields added on top of IQuoteData and ISimpleQuoteData, so an implementer must
    /// satisfy all three contracts. Transactions is a settable list and may be assigned null.
    /// </summary>
    public interface ISpotData : IQuoteData, ISimpleQuoteData
    {
        #region 现货业务字段

        /// <summary>
        /// Every quantity, price and ratio below is decimal, so share counts and money stay exact
        /// base-10 values rather than floating point.
        /// </summary>
        decimal lastVol { get; set; }

        /// <summary>
        /// 成交总量
        /// </summary>
        decimal vol { get; set; }
        /// <summary>
        /// 内盘成交量
        /// </summary>
        decimal invol { get; set; }
        /// <summary>
        /// 外盘成交量
        /// </summary>
        decimal outvol { get; set; }

        /// <summary>
        /// 买入价
        /// </summary>
        decimal buypx { get; set; }
        /// <summary>
        /// 卖出价
        /// </summary>
        decimal sellpx { get; set; }
        /// <summary>
        /// 买入量量
        /// </summary>
        decimal buysize { get; set; }
        /// <summary>
        /// 卖出量
        /// </summary>
        decimal sellsize { get; set; }
        /// <summary>
        /// 成交列表
        /// </summary>
        List<Transaction> Transactions { get; set; }

        /// <summary>
        /// 流通股本
        /// </summary>
        decimal circulationShares { get; set; }

        /// <summary>
        /// 总股本
        /// </summary>
        decimal totalShares { get; set; }

        /// <summary>
        /// 总市值
        /// </summary>
        decimal marketValue { get; set; }

        /// <summary>
        /// 流通市值
        /// </summary>
        decimal circulationValue { get; set; }

        /// <summary>
        /// 换手率
        /// </summary>
        decimal turnoverRatio { get; set; }
        /// <summary>
        /// 市盈率
        /// </summary>
        decimal pe { get; set; }
        /// <summary>
        /// 市净率
        /// </summary>
        decimal dynPb { get; set; }
        #endregion
    }
}
