/*
 * Converts an AreaMode value and an integer parameter into a boolean for WPF bindings. The result
 * is true only when the mode covers the area that the parameter selects. Any input that is not an
 * AreaMode gives false, and ConvertBack does nothing, so bindings using it are one-way.
 */
using LANVOVIK.Controls.Model;
using System;
using System.Windows;
using System.Windows.Data;

namespace LANVOVIK.Controls.Converter
{
    public class AreaConverter : IValueConverter
    {
        private static AreaConverter instance;

        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is AreaMode))
                return false;
            AreaMode mode = (AreaMode)value;
            // The parameter must be a boxed int, where 0 selects the upper area and 1 the lower; a
            // string or null parameter throws on unboxing. For example, UpDown with 1 gives true
            // and Up with 1 gives false; any other number gives false.
            if ((int)parameter == 0)//上
            {
                if (mode == AreaMode.Up || mode == AreaMode.UpDown)
                    return true;
            }
            else if ((int)parameter == 1)//下
            {
                if (mode == AreaMode.Down || mode == AreaMode.UpDown)
                    return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
