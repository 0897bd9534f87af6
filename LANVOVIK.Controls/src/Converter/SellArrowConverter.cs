/*
 * Ignores its input and always returns the marker "●", so any bound value shows as that character;
 * ConvertBack returns null.
 */
using System;
using System.Windows.Data;

namespace LANVOVIK.Controls.Converter
{
    public class SellArrowConverter : IValueConverter
    {
        private static SellArrowConverter instance;

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return "●";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
