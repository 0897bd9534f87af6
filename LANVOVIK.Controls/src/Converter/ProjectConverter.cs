/*
 * Maps a bound project number to one of two text labels, with zero meaning a non-project item.
 */
using Alnonex.Framework.H5Common;
using System;
using System.Windows.Data;

namespace LANVOVIK.Controls.Converter
{
    public class ProjectConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 判断是否为"项目编号"
            int projectId = value as int? ?? 0;
            // Null, zero and any value that is not a boxed int all reach this branch as 0; a boxed
            // long 5 gives the non-project label.
            if (projectId == 0)
                return "非项目商品";
            else
                return "项目商品";
        }

        /// <summary>
        /// Returns the label string as-is, not a project number.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
