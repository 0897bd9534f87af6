/*
 * Holds one shared left and top window coordinate in static fields, readable and writable by any
 * code without creating an instance.
 */
namespace LANVOVIK.Controls.Dialog.View
{
    public abstract class SpotSalePostion
    {
        /// <summary>
        /// Both coordinates start at -1 and keep the last assigned value, shared process-wide
        /// because they are static.
        /// </summary>
        private static double winLeft = -1;
        private static double winTop = -1;
        public static double WinLeft
        {
            get
            {
                return winLeft;
            }
            set
            {
                winLeft = value;
            }
        }

        public static double WinTop
        {
            get
            {
                return winTop;
            }
            set
            {
                winTop = value;
            }
        }
    }
}
