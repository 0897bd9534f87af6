using System.Windows.Media;

namespace COM.Model
{
    /// <summary>
    /// The quote colours (rise red, fall green, unchanged black) and the text helper the colour converters use.
    /// </summary>
    public static class StockExtension
    {
        public static Color UpColor = Colors.Red;
        public static Color DownColor = Colors.Green;
        public static Color EqualColor = Colors.Black;

        /// <summary>The text itself, or an empty string for null.</summary>
        public static string ToHSString(this string value)
        {
            return value ?? string.Empty;
        }
    }
}
