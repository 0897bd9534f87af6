using System.Collections.Generic;

namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// A market (finance group) of the quote server and its boards.
    /// </summary>
    public class MarketInfo
    {
        public string FinanceMic { get; set; }
        public string FinanceName { get; set; }
        public List<HQType> HQTypeGroup { get; set; }
    }

    /// <summary>
    /// A board of a market: code (the part after the market in "MIC.HQTYPE") and name.
    /// </summary>
    public class HQType
    {
        public string HQTypeCode { get; set; }
        public string HQTypeName { get; set; }
    }

    /// <summary>
    /// A goods of a board. HqTypeCode is "MIC.HQTYPE"; MarketMic is the FinanceMic of its market.
    /// </summary>
    public class SpotSecu
    {
        public string SecuCode { get; set; }
        public string ProdName { get; set; }
        public string HqTypeCode { get; set; }
        public string MarketMic { get; set; }
        public List<ChiSpelling> ChiSpellingGroup { get; set; } = new List<ChiSpelling>();
    }

    /// <summary>
    /// One pinyin initials spelling of a goods name.
    /// </summary>
    public class ChiSpelling
    {
        public string chiSpelling { get; set; }
    }
}
