using System.Collections.Generic;

namespace COM.Model
{
    /// <summary>
    /// What the goods list of the quote server and the trade server's goods and CCER tables give of
    /// a goods (SdkConnection.GetMarketList): its place on its board, market, listing, pinyin
    /// initials, project type and region (codes and names), period, limit prices and information.
    /// </summary>
    public partial class CCERStock
    {
        public int Order { get; set; }
        public string MarketName { get; set; }
        public string Issue_Date { get; set; }
        public List<string> FirstPinyin { get; set; } = new List<string>();
        public string ProjectType { get; set; }
        public string ProjectTypeName { get; set; }
        public string AreaCode { get; set; }
        public string AreaName { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string IssuedYear { get; set; }
        public decimal UpPrice4List { get; set; }
        public decimal DownPrice4List { get; set; }
        public string ZixunContent { get; set; }
    }
}
