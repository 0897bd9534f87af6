using System.Collections.Generic;

namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// What a quote server tells of itself: name, time of day (HHmmss, 93005 is 09:30:05) and
    /// its markets. A failed query leaves all three unset.
    /// </summary>
    public class ServerInfo
    {
        public string SrvName { get; set; }
        public int SrvTime { get; set; }
        public List<MarketInfo> FinanceGrp { get; set; }
    }

    /// <summary>
    /// A file served by the quote server (block.xml ...). ErrorNo 0 with no OriginalData means the
    /// local copy (same CRC) is current.
    /// </summary>
    public class MsgFile
    {
        public int ErrorNo { get; set; }
        public byte[] OriginalData { get; set; }
        public uint CRC { get; set; }
    }
}
