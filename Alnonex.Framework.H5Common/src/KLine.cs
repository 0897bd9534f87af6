using System.Collections.Generic;

namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// The K-line bars of a goods for one period, oldest first; m_StartTime and m_EndTime are the
    /// times of the first and last bar.
    /// </summary>
    public class KLine
    {
        public KLine(string prodCode)
        {
            ProdCode = prodCode;
        }

        public string ProdCode { get; set; }
        public List<Kentity> KentityList { get; set; } = new List<Kentity>();
        public long m_StartTime;
        public long m_EndTime;

        public int Count => KentityList.Count;
    }

    /// <summary>
    /// One K-line bar. date_time is yyyyMMddHHmm; prices are in thousandths (new_px is the open);
    /// business_amount is the volume, business_balance the turnover in hundredths; PCR is the
    /// change against the bar before in percent, priceChange the same in price units.
    /// </summary>
    public partial class Kentity
    {
        public long date_time { get; set; }
        public long new_px { get; set; }
        public long high_px { get; set; }
        public long low_px { get; set; }
        public long close_px { get; set; }
        public long business_amount { get; set; }
        public long business_balance { get; set; }
        public decimal PCR { get; set; }
        public decimal priceChange { get; set; }
    }

    /// <summary>
    /// One minute of the time chart: min_time is HHmm, hq_px the last price of the minute,
    /// wavg_px the day's average price so far, business_amount and business_balance the minute's
    /// volume and turnover.
    /// </summary>
    public class Trend
    {
        public int min_time { get; set; }
        public decimal hq_px { get; set; }
        public decimal wavg_px { get; set; }
        public decimal business_amount { get; set; }
        public decimal business_balance { get; set; }
    }
}
