using System;
using System.Globalization;
using System.Windows.Data;

namespace COM.XmlOperate.KeyValueCvt
{
    /// <summary>
    /// Shows a trade code as its text from the trade dictionary: the converter parameter names the
    /// dictionary entry (trade/KeyValues@Name), the bound value is the key.
    /// </summary>
    public class String2TradeValue : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return value;
            }
            return TradeKeyValues.GetDictionValue(parameter.ToString(), value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
