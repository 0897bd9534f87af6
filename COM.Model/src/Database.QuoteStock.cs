using System;
using COM.Model;

namespace DB.Database
{
    public static partial class Database
    {
        private static CCERStock quoteStock;

        /// <summary>Raised with the new goods when the quote screen's goods changes (the pages that follow it: trade, delivery).</summary>
        public static event Action<Stock, EventArgs> OnQuoteStockChangeEvent;

        /// <summary>The goods shown in the quote screen.</summary>
        public static CCERStock QuoteStock
        {
            get { return quoteStock; }
            set
            {
                if (!ReferenceEquals(quoteStock, value))
                {
                    quoteStock = value;
                    OnQuoteStockChangeEvent?.Invoke(value, EventArgs.Empty);
                }
            }
        }
    }
}
