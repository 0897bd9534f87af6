/*
 * Static helpers that choose a text brush from the sign of a number: positive gives UpColor,
 * negative gives DownColor, and zero gives EqualColor. String2Foreground first maps placeholder or
 * non-numeric text to EqualColor. Every brush is frozen before it is returned, which makes it
 * unmodifiable and usable from threads other than the one that created it.
 */
using System;
using COM.Model;
using System.Windows;
using System.Windows.Media;

namespace LANVOVIK.Controls.Converter
{
    public class SpotSellConvert
    {
        /// <summary>
        /// 将指定的数字转换为相应的颜色画刷
        /// </summary>
        public static Brush Int2Foreground(int input)
        {
            // Starting from EqualColor means zero keeps the neutral color without its own branch.
            var br = new SolidColorBrush(StockExtension.EqualColor);
            if (input > 0) //红
            {
                br = new SolidColorBrush(StockExtension.UpColor);
            }
            else if (input < 0) //绿
            {
                br = new SolidColorBrush(StockExtension.DownColor);
            }
            br.Freeze();
            return br;
        }

        public static Brush String2Foreground(string input)
        {
            decimal testAbnormal;
            // The placeholders "--", "-", "" and "N/A", plus any text decimal.TryParse rejects,
            // all get the neutral brush, so the Convert.ToDecimal calls below receive only
            // parsable text.
            if (input.ToHSString().Equals("--", StringComparison.OrdinalIgnoreCase)
                || input.ToHSString().Equals("-", StringComparison.OrdinalIgnoreCase)
                || input.ToHSString().Equals("", StringComparison.OrdinalIgnoreCase)
                || input.ToHSString().Equals("N/A", StringComparison.OrdinalIgnoreCase)
                || (!decimal.TryParse(input, out testAbnormal)))
            {
                var br1 = new SolidColorBrush(StockExtension.EqualColor);
                br1.Freeze();
                return br1;
            }
            var br = new SolidColorBrush(StockExtension.EqualColor);
            // Convert.ToDecimal parses with the same current culture as TryParse. For example,
            // "-0.5" gives DownColor and "0.00" gives EqualColor.
            if (Convert.ToDecimal(input) > 0) //红
            {
                br = new SolidColorBrush(StockExtension.UpColor);
            }
            else if (Convert.ToDecimal(input) < 0) //绿
            {
                br = new SolidColorBrush(StockExtension.DownColor);
            }
            br.Freeze();
            return br;
        }

        /// <summary>
        /// This decimal overload shares its name with the int version; an int argument still picks
        /// the int overload, and the logic is the same.
        /// </summary>
        public static Brush Int2Foreground(decimal input)
        {
            var br = new SolidColorBrush(StockExtension.EqualColor);
            if (input > 0) //红
            {
                br = new SolidColorBrush(StockExtension.UpColor);
            }
            else if (input < 0) //绿
            {
                br = new SolidColorBrush(StockExtension.DownColor);
            }
            br.Freeze();
            return br;
        }
    }
}
