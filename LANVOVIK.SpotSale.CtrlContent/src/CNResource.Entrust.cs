/*
 * Adds the [EntrustBase] list to CNResource, read from the same ini file as the other lists.
 */
using System;
using System.Collections.Generic;
using COM.XmlOperate;

namespace LANVOVIK.SpotSale.CtrlContent
{
    public static partial class CNResource
    {
        private static List<Tuple<string, string>> lstEntrustBase;

        /// <summary>[EntrustBase]: the entry pages' common texts (quick amount buttons, grid tabs, anonymous).</summary>
        public static List<Tuple<string, string>> LstEntrustBase
        {
            get
            {
                // Read on the first get and kept after that; a null result is not kept, so the
                // next get reads the file again.
                if (lstEntrustBase == null)
                {
                    lstEntrustBase = IniOperate.ReadSection(CNRESOURCE_PATH, "EntrustBase");
                }
                return lstEntrustBase;
            }
        }
    }
}
