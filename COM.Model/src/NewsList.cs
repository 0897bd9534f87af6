namespace COM.Model
{
    /// <summary>
    /// A row of a notice or mail list: the notice as the main window's ticker lists it (T2 notice
    /// list), and the title, time, number and read flag ("0" unread, "1" read) the message center shows,
    /// with the mail itself (NewsInfo) where the list carries it.
    /// </summary>
    public class NewsList
    {
        public long Id { get; set; }
        public string MarketId { get; set; }
        public string NoticeCode { get; set; }
        public string NoticeTitle { get; set; }
        public string NoticeType { get; set; }
        public string NoticeStatus { get; set; }
        public string GmtModify { get; set; }

        public string Read { get; set; }
        public string LetterTitle { get; set; }
        public string time { get; set; }
        public string InfoNo { get; set; }
        public NewsInfo NewsInfo { get; set; }
    }
}
