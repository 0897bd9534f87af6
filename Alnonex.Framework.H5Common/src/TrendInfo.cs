using System;

namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// A point of the time chart: the minute's time, its quote (Last: the minute's last price) and
    /// the server's record of the minute (average price, volume, turnover).
    /// </summary>
    public class TrendInfo
    {
        public TrendInfo(DateTime time, Trend minute)
        {
            Time = time;
            Minute = minute;
            Quotation = new Quotation { Last = minute.hq_px };
        }

        public DateTime Time { get; }
        public Trend Minute { get; }
        public Quotation Quotation { get; }
    }

    /// <summary>The quote at a point of the time chart.</summary>
    public class Quotation
    {
        public decimal Last { get; set; }
    }
}
