namespace COM.Model
{
    /// <summary>
    /// A notice of the exchange.
    /// </summary>
    public class NewsInfo
    {
        public long Id { get; set; }
        public string NoticeCode { get; set; }
        public string NoticeTitle { get; set; }
        public string NoticeContent { get; set; }
        public string NoticeType { get; set; }
        public string NoticeStatus { get; set; }
        public string MarketId { get; set; }
        public string CreateOperator { get; set; }
        public string GmtCreate { get; set; }
        public string GmtModify { get; set; }
        public string UserId { get; set; }
    }
}
