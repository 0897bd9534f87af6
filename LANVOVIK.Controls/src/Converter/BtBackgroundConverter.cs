/*
 * Turns a bound trade-type string into one of two relative image paths, and returns any value from
 * ConvertBack unchanged.
 */
using System;
using System.Windows.Data;

namespace LANVOVIK.Controls.Converter
{
    public class BtBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-string value becomes empty here, so it takes the second path instead
            // of throwing.
            string tradeType = value as string ?? "";
            object obj = tradeType == "摘牌考克" ? "../../DefIm/Res/heimask_cangdan.png": "../../DefIm/Res/honmask_huotong.png";
            return obj;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
