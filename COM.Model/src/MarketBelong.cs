namespace COM.Model
{
    /// <summary>
    /// Which menu a market's goods open under (SystemMenu.xml system/Menu).
    /// </summary>
    public class MarketBelong
    {
        public string Name { get; set; }
        public int MenuID { get; set; }
        public string MarketCode { get; set; }
    }
}
