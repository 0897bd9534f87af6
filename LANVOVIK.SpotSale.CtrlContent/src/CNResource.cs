using System;
using System.Collections.Generic;
using COM.XmlOperate;

namespace LANVOVIK.SpotSale.CtrlContent
{
    /// <summary>
    /// The Chinese texts of the entry screens, from Config\sys\Resources\CNResource.ini, one section
    /// per list, read on first use. The screens look a text up with IniOperate.GetContentStr.
    /// </summary>
    public static partial class CNResource
    {
        public const string CNRESOURCE_PATH = @"Config\sys\Resources\CNResource.ini";

        private static List<Tuple<string, string>> lstTipBase;

        /// <summary>[TipBase]: the messages of the entry checks.</summary>
        public static List<Tuple<string, string>> LstTipBase
        {
            get
            {
                if (lstTipBase == null)
                {
                    lstTipBase = IniOperate.ReadSection(CNRESOURCE_PATH, "TipBase");
                }
                return lstTipBase;
            }
        }
    }
}
