using System.Collections.Generic;

namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// The market numbers the client's requests use, both ways (MarketMic.xml plus the markets
    /// registered at start).
    /// </summary>
    public static class H5CommonData
    {
        public static Dictionary<string, int> MicMarketNoDic = new Dictionary<string, int>();
        public static Dictionary<int, string> MarketNoMicDic = new Dictionary<int, string>();
    }
}
