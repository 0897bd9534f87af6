namespace COM.Model
{
    /// <summary>
    /// One item of a delist quote panel (DelistSetting.xml HangDelist/QuotePanel).
    /// </summary>
    public class HangConfig
    {
        public string Name { get; set; }
        public string Content { get; set; }
        public int Order { get; set; }
        public bool Visible { get; set; }
    }
}
