using System.Windows;

namespace LANVOVIK.Controls.BizHelper
{
    /// <summary>The entry screens' price format and panel switches.</summary>
    public static partial class PriceHelper
    {
        /// <summary>The number format of prices of a price step: as many decimals as the step has ("N2" for 0.05, "N0" for 1).</summary>
        public static string GetDecimalFormat(decimal step)
        {
            int decimals = 0;
            for (decimal value = step; decimals < 8 && value != decimal.Truncate(value); value *= 10)
            {
                decimals++;
            }
            return "N" + decimals;
        }

        /// <summary>Shows or hides (collapses) a panel.</summary>
        public static void ShowHide(UIElement element, bool show)
        {
            element.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
