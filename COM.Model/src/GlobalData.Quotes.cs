using System.Collections.Generic;

namespace COM.Model
{
    public static partial class GlobalData
    {
        /// <summary>Code lists by name: "CCERArea" (regions), "CCERProject" (project types).</summary>
        public static Dictionary<string, List<CodeName>> AllCDList = new Dictionary<string, List<CodeName>>();

        /// <summary>The goods of the trade server with their CCER details, read at quote init.</summary>
        public static List<CCERStock> T2StockInfoList = new List<CCERStock>();
    }
}
