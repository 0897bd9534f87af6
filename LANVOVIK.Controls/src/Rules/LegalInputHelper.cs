/*
 * Static validators for numeric and IP text and for digit keys. The string checks match against
 * regular expressions kept in static fields, which the static constructor fills before any member
 * is first used. Null or empty text always fails.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace LANVOVIK.Controls.Rules
{
    public abstract class LegalInputHelper
    {
        static string regexNumber;
        static string regexIpPoint;
        static string regexIp;

        public static bool IsNumber(String number)
        {

            if (String.IsNullOrEmpty(number))
            {
                return false;
            }
            return Regex.IsMatch(number, regexNumber);
        }

        public static bool IsNumberKey(Key key)
        {
            // Top-row and numpad digits are accepted, using the contiguous D0–D9 and
            // NumPad0–NumPad9 ranges of the Key enum.
            return (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9);
        }

        public static bool IsIp(string ip)
        {
            if (String.IsNullOrEmpty(ip))
            {
                return false;
            }
            return Regex.IsMatch(ip, regexIp);
        }

        public static bool IsIpPoint(string ipPoint)
        {
            if (String.IsNullOrEmpty(ipPoint))
            {
                return false;
            }
            return Regex.IsMatch(ipPoint, regexIpPoint);
        }

        static LegalInputHelper()
        {
            // Unsigned decimals: up to 9 integer digits with no leading zero, up to 8 fraction
            // digits, or "0" alone. "12.5" and "0.25" pass; "01", "-3" and "1." fail.
            regexNumber = @"^((0\.\d{1,8})|[1-9]\d{0,8}|([1-9]\d{0,8}\.\d{1,8})|(0))$";

            // One to three digits followed by a dot, such as "192."; only the digit count is
            // checked, not the value.
            regexIpPoint = @"^\d{1,3}\.$";

            regexIp = @"^((25[0-5]|2[0-4]\d|[1]{1}\d{1}\d{1}|[1-9]{1}\d{1}|\d{1})($|(?!\.$)\.)){4}$";
        }
    }

}
