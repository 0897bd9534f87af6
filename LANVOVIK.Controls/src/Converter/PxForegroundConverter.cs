/*
 * Produces a color for a two-value multi-binding only when values[0] is non-null and values[1]
 * matches PublicSpotControl.PX_T_T as text, ignoring case. The color comes from the application
 * resource named by the parameter; otherwise the result is null.
 */
using LANVOVIK.SpotSale.CtrlContent;
using COM.T2;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
namespace LANVOVIK.Controls.Converter
{
    /// <summary>
    /// 文 件 名:  PxForegroundConverter.cs
    /// </summary>
    public class PxForegroundConverter : IMultiValueConverter
    {
        private static PxForegroundConverter instance;

        #region IMultiValueConverter Members


        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The array is indexed without a length check, so fewer than two values throws.
            // values[0] acts only as a gate; its content is not used.
            if (values[0] == null)
                return null;
            if (values[1] == null)
                return null;
            if (!string.Equals(values[1].ToString(), PublicSpotControl.PX_T_T.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            // FindResource throws if the key is missing. The cast needs the resource to be a
            // SolidColorBrush, and a null parameter throws.
            SolidColorBrush r = (SolidColorBrush)Application.Current.FindResource(parameter.ToString());
            return r.ConvertToColor();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
