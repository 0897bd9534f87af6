using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;

namespace Alnonex.Framework.H5Sdk
{
    /// <summary>
    /// How exported bars are written: SELF_INT, the only kind the program asks for (prices and turnover
    /// in yuan, as the time-line export writes them).
    /// </summary>
    public enum SelfType
    {
        SELF_INT
    }

    /// <summary>
    /// Exports of quote data to text files, one tab-separated row a line under a header row.
    /// </summary>
    public static class RequestFileHelper
    {
        /// <summary>
        /// Writes the bars of a goods for a period from startTime to endTime (yyyyMMddHHmm as text)
        /// to path. 0 when written, -1 when the bars or the file could not be had.
        /// </summary>
        public static int RequestExportToFile(string path, string prodCode, Peroid period, string startTime, string endTime, SelfType selfType)
        {
            try
            {
                KLine kline = H5ServiceCaller.RequestKLine(prodCode, null, period, long.Parse(startTime), long.Parse(endTime), 0);
                List<string> lines = new List<string> { "date_time\topen\thigh\tlow\tclose\tamount\tbalance" };
                lines.AddRange(kline.KentityList.Select(k => string.Join("\t", k.date_time, k.new_px / 1000m, k.high_px / 1000m, k.low_px / 1000m, k.close_px / 1000m, k.business_amount, k.business_balance / 100m)));
                File.WriteAllLines(path, lines, Encoding.UTF8);
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Export of the day's time chart of a goods.
    /// </summary>
    public static class RealTime
    {
        /// <summary>
        /// Writes today's minutes of a goods (board "MIC.HQTYPE") to path. 0 when written, -1 when
        /// the minutes or the file could not be had.
        /// </summary>
        public static int RequestExportsDaaFile(string prodCode, string hqTypeCode, string path)
        {
            try
            {
                List<Trend> minutes = H5ServiceCaller.RequestTrend(prodCode, hqTypeCode?.Split('.')[0], 0);
                List<string> lines = new List<string> { "time\tprice\tavg_price\tamount\tbalance" };
                lines.AddRange(minutes.Select(t => string.Join("\t", t.min_time.ToString("0000"), t.hq_px, t.wavg_px, t.business_amount, t.business_balance)));
                File.WriteAllLines(path, lines, Encoding.UTF8);
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
