/*
 * Returns a brush in StockExtension.UpColor for every value whose text is non-empty, so the
 * value's content never changes the color. Null or empty text gives string.Empty instead of a
 * brush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using COM.Model;

namespace LANVOVIK.Controls.Converter
{
    /// <summary>
    ///     文 件 名:  PxBackgroundConverter.cs
    /// </summary>
    public class PxBackgroundConverter : IValueConverter
    {
        private static PxBackgroundConverter instance;

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return string.Empty;
            }

            SolidColorBrush br;
            // A new brush is built on each call and is not frozen, unlike the brushes from
            // SpotSellConvert.
            br = new SolidColorBrush(StockExtension.UpColor);
            return br;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
