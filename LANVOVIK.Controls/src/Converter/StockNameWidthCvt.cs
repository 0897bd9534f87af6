/*
 * Passes the first multi-binding value through as a double and falls back to 40 when conversion
 * throws. ConvertBack wraps the value in a one-element array.
 */
using System;
using System.Windows.Data;

namespace LANVOVIK.Controls.Converter
{
    public class StockNameWidthCvt:IMultiValueConverter
    {
        internal static StockNameWidthCvt instance;

   
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                double val = System.Convert.ToDouble(values[0]);
                return val;
            }
            catch
            {
                // The fallback is a boxed int, not a double.
                return 40;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One element is returned whatever the number of targetTypes.
            return new object[] { value };
        }

        #endregion

        #region IMultiValueConverter Members


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
