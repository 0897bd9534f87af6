/*
 * Joins a security name (values[0]) and code (values[1]) from a two-value multi-binding into a
 * single label. The code loses its first two characters, and the parameter decides which part
 * comes first. A wrong value count, a null code or any exception while building the label gives
 * null. A null name becomes an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LANVOVIK.Controls.Converter
{
  public  class MergeStockNameCodeCvt:IMultiValueConverter
    {
        private static MergeStockNameCodeCvt instance;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 2)
                return null;

            try
            {
                string code, name;
                if (values[0] != null)
                    name = values[0].ToString();
                else
                    name = string.Empty;

                if (values[1] != null)
                    code = values[1].ToString();
                else
                    return null;

                string secu_code, secu_abbr, result;

                // For example, "AB1234" becomes "1234". A code shorter than two characters throws,
                // and the catch below then returns null.
                secu_code = code.Substring(2);
                secu_abbr = name;
                // Convert.ToBoolean maps true or "True" to code-first and null to name-first; a
                // string it can't parse throws and ends in null. With name "X", code "AB123" and
                // parameter true, the result is "123-X".
                if (System.Convert.ToBoolean(parameter))
                    result = secu_code + "-" + secu_abbr;
                else
                    result = secu_abbr + "-" + secu_code;
                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #region IMultiValueConverter 成员


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
