/*
 * Cuts the bound value's text down to Length characters for display. A null value or a Length of 0
 * returns null instead of the value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace LANVOVIK.Controls.Converter
{
    /// <summary>
    /// 控制文本输入长度
    /// </summary>
    public class MaxLength : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// 最大长度
        /// </summary>
        private int _MaxLength;
        public int Length
        {
            get { return _MaxLength; }
            set { _MaxLength = value; }
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value == null || _MaxLength == 0)
            {
                return null;
            }

            string obj = value.ToString();
            // With Length 5, "ABCDEFG" becomes "ABCDE". A value that is short enough is returned
            // as the original object, not as its string. A negative Length makes Remove throw.
            if (obj.Length > _MaxLength)
            {
                obj = obj.Remove(_MaxLength);
                return obj;
            }
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
