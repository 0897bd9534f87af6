/*
 * Converts a bound value to an int, using -1 for null or for anything Convert.ToInt32 rejects.
 * ConvertBack returns a double.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LANVOVIK.Controls.Converter
{
    public class RowToIndexConv : IValueConverter
    {
        internal static RowToIndexConv instance;
        #region IValueConverter
        public object Convert(object value, Type targetType,
                           object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return -1;
            int ret = -1;
            try
            {
                // Doubles are rounded to the nearest even integer, so 2.5 gives 2 and 3.5 gives 4.
                // "7" gives 7, while "abc" or an overflowing value gives -1.
                ret = System.Convert.ToInt32(value);
            }
            catch (Exception e)
            {
                return -1;
            }
            return ret;

        }

        public object ConvertBack(object value, Type targetType,
                          object parameter, System.Globalization.CultureInfo culture)
        {
            // The result is a double, so -1 comes back as -1.0.
            return System.Convert.ToDouble(value);
        }
        #endregion

    }
}
