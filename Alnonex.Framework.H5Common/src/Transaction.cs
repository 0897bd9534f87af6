namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// One trade of the tick list: time, price, amount, count and direction (0 buy, 1 sell).
    /// </summary>
    public class Transaction
    {
        public int businessTime { get; set; }
        public decimal hqPx { get; set; }
        public decimal businessAmount { get; set; }
        public int businessCount { get; set; }
        public int businessDirection { get; set; }
    }
}
