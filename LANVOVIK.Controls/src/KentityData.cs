/*
 * Holds one display row of K-line data: a preformatted date string, four prices, two business
 * figures and the change values. Each property only reads and writes its own private field, with
 * no checks and no change notification, so a value changed after binding is not pushed to the
 * view.
 */
namespace LANVOVIK.Controls
{
   public class KentityData
    {
        private string dateTime_Value;

        private decimal openPx_Value;

        private decimal highPx_Value;

        private decimal lowPx_Value;

        private decimal closePx_Value;

        private decimal businessAmount_Value;

        private long businessBalance_Value;

        private decimal priceChangeRate_Value;

        private decimal priceChange_Value;

        /// <summary>
        /// The date is stored as text already formatted by the producer, not as a DateTime.
        /// </summary>
        public string dateTime { get { return this.dateTime_Value; } set { this.dateTime_Value = value; } }
        public decimal openPx { get { return this.openPx_Value; } set { this.openPx_Value = value; } }
        public decimal highPx { get { return this.highPx_Value; } set { this.highPx_Value = value; } }
        public decimal lowPx { get { return this.lowPx_Value; } set { this.lowPx_Value = value; } }
        public decimal closePx { get { return this.closePx_Value; } set { this.closePx_Value = value; } }
        public decimal businessAmount { get { return this.businessAmount_Value; } set { this.businessAmount_Value = value; } }

        /// <summary>
        /// businessBalance is a whole number, unlike the decimal fields around it.
        /// </summary>
        public long businessBalance { get { return this.businessBalance_Value; } set { this.businessBalance_Value = value; } }

        public decimal priceChangeRate { get { return this.priceChangeRate_Value; } set { this.priceChangeRate_Value = value; } }

        public decimal priceChange { get { return this.priceChange_Value; } set { this.priceChange_Value = value; } }
    }
}
