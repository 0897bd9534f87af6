using System;

namespace LANVOVIK.Controls.BizHelper
{
    /// <summary>
    /// Helpers of the entry and order screens' texts.
    /// </summary>
    public static partial class PriceHelper
    {
        /// <summary>
        /// The lines of a confirmation text (the ini texts of a page, with their {0}.. places) joined one a line,
        /// ready for string.Format.
        /// </summary>
        public static string LinkString(params string[] lines)
        {
            return string.Join(Environment.NewLine, lines);
        }
    }
}
