namespace COM.Model
{
    /// <summary>
    /// One row of a goods' tick list: time (HHMMSSmmm), price, amount, count, direction (0 buy, 1
    /// sell) and its text, and the price move against the row above it (1 up, -1 down, 0 none).
    /// </summary>
    public class TransactionInfo
    {
        public int BusinessTime { get; set; }
        public decimal HqPrice { get; set; }
        public decimal BusinessAmount { get; set; }
        public decimal BusinessCount { get; set; }
        public int BusinessDirection { get; set; }
        public string BusinessDictStr { get; set; }
        public int PriceChgFlag { get; set; }
    }
}
