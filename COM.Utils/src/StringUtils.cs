/*
 * Small string helpers: two-part splitting, int and decimal parsing with fallback defaults, and
 * Base64 encoding under a caller-chosen Encoding.
 */
using System;
using System.Text;

namespace COM.Utils
{
    public static class StringUtils
    {

        /// <summary>
        /// 从头开始第一个指定的指定字符分割字符串
        /// </summary>
        /// <param name="str4split"></param>
        /// <param name="firstChar"></param>
        /// <returns></returns>
        public static string[] SplitFromFirstChar(string str4split, char firstChar)
        {
            string[] strResult = null;

            // Null or empty input is returned as is in slot 0, so slot 0 may be null.
            if (string.IsNullOrEmpty(str4split))
            {
                strResult = new string[2];
                strResult[0] = str4split;
                strResult[1] = string.Empty;
                return strResult;
            }

            int indexChar = str4split.IndexOf(firstChar);

            // The test is > 0, not >= 0, so a separator at position 0 does not split. "=abc" gives
            // ["=abc", ""], the same as when the character is absent.
            if (indexChar > 0)
            {
                strResult = new string[2];
                strResult[0] = str4split.Substring(0, indexChar);
                strResult[1] = str4split.Substring(indexChar + 1);
            }
            else
            {
                strResult = new string[2];
                strResult[0] = str4split;
                strResult[1] = string.Empty;
            }

            return strResult;
        }

        /// <summary>
        /// 转换字符为int类型
        /// </summary>
        /// <param name="str4split"></param>
        /// <param name="defaultvalue"></param>
        /// <returns></returns>
        public static int ConvertString2Int(string str4split, int defaultvalue = -1)
        {
            int intResult = defaultvalue;
            int intTemp;
            // Any text that int.TryParse rejects under the current culture, such as "12a" or null,
            // leaves the default. With no argument the default is -1.
            if (int.TryParse(str4split, out intTemp))
            {
                intResult = intTemp;
            }
            return intResult;
        }
        
        /// <summary>
        /// Base64Encode
        /// </summary>
        /// <param name="encodeType">编码类型</param>
        /// <param name="source">源字符串</param>
        /// <returns></returns>
        public static string Base64Encode(Encoding encodeType, string source)
        {
            string encode = string.Empty;
            // GetBytes runs outside the try, so an exception from it reaches the caller. Only a
            // failure in ToBase64String falls back to the source text.
            byte[] bytes = encodeType.GetBytes(source);
            try
            {
                encode = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode = source;
            }

            return encode;
        }

        public static decimal SafeConvertString2Decimal(string strInput, decimal defaultValue = 0)
        {
            decimal result = defaultValue;
            try
            {
                // TryParse writes 0 into result when it fails, so the ternary puts defaultValue
                // back. For example, "abc" with a default of 5 returns 5, not 0.
                result = decimal.TryParse(strInput, out result) ? result : defaultValue;
            }
            catch
            {
            }
            return result;
        }

    }
}
