/*
 * Appends a percent sign to the numeric form of the bound value for display. Null gives null, and
 * ConvertBack returns null.
 */
using COM.Model;
using System;
using System.Windows;
using System.Windows.Data;

namespace LANVOVIK.Controls.Converter
{
    public class PercentageConvert : IValueConverter
    {
        private static PercentageConvert instance;

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
           
            if (value == null)
                return null;
            decimal cen = 0;
            // TryParse uses the current culture, not the culture argument. Unparsable text leaves
            // cen at 0, so "abc" shows "0%" while "12.5" shows "12.5%".
            decimal.TryParse(value.ToString(), out cen);
            return cen + "%";
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
