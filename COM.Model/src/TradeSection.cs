namespace COM.Model
{
    /// <summary>
    /// A trade section of the day: open and close as hhmm (930) and as minutes since midnight (570).
    /// </summary>
    public class TradeSection
    {
        public int OpenTime { get; set; }
        public int CloseTime { get; set; }
        public int OpenMin { get; set; }
        public int CloseMin { get; set; }
    }
}
