using System;
using System.Globalization;

namespace LANVOVIK.Util
{
    /// <summary>
    /// Reads the quote server's numeric date times (a K-line bar's date_time, yyyyMMddHHmm, or a date, yyyyMMdd).
    /// </summary>
    public static class DateTimeExtensions
    {
        public static DateTime ToDateTime(this long value)
        {
            string text = value.ToString();
            return DateTime.ParseExact(text, text.Length == 8 ? "yyyyMMdd" : "yyyyMMddHHmm", CultureInfo.InvariantCulture);
        }
    }
}
