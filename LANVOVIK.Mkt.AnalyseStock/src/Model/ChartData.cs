using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;

namespace LANVOVIK.Mkt.AnalyseStock.Model
{
    /// <summary>
    /// The quote server's data of the two charts: the K-line bars of a goods and the minutes of its
    /// time chart. A goods is named by its code and its board ("MIC.HQTYPE"), as the quote lists hold it.
    /// </summary>
    public static class ChartData
    {
        private static int MarketNo(string hqTypeCode)
        {
            return H5CommonData.MicMarketNoDic[hqTypeCode.Split('.').First()];
        }

        /// <summary>The newest count bars (0: all) of the period, oldest first.</summary>
        public static KLine GetKLine(Peroid period, string prodCode, string hqTypeCode, int count)
        {
            return H5ServiceCaller.GetKLine(prodCode, MarketNo(hqTypeCode), period, count);
        }

        /// <summary>The points of the time chart of a day, in time order: each minute at its time.</summary>
        public static List<TrendInfo> GetTrend(string prodCode, string hqTypeCode, DateTime date)
        {
            uint day = uint.Parse(date.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            return H5ServiceCaller.GetTrend(prodCode, MarketNo(hqTypeCode), day)
                .Select(m => new TrendInfo(date.Date.AddHours(m.min_time / 100).AddMinutes(m.min_time % 100), m)).ToList();
        }
    }
}
