/*
 * Turns a numeric value into a star-sized GridLength of one third of it minus 0.01. A null value
 * gives Auto, and ConvertBack returns the value unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LANVOVIK.Controls.Converter
{
    public class QuotePanelColumnWidth:IValueConverter
    {
        private static QuotePanelColumnWidth instance;

        #region IValueConverter Members

        public object Convert(object value,  Type targetType, object parameter,  System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return System.Windows.GridLength.Auto;
            double width = System.Convert.ToDouble(value) / 3 - 0.01;
            return new System.Windows.GridLength(width, System.Windows.GridUnitType.Star);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
        {
            return value;
        }

        #endregion
    }
}
