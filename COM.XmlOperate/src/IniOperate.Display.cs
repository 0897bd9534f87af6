using System;
using System.Collections.Generic;

namespace COM.XmlOperate
{
    /// <summary>The business whose screen texts are asked for: each has its own ini file.</summary>
    public enum enumBizType
    {
        Common,
        Fund,
        Trade,
        Query,
        ttyt,
        // EntrustAll's listing screens
        NoChange,
        configXml,
        Spec,
        ChageCode,
        Hang,
        Code,
        T2,
        Spot,
        UserCenter,
        委托,
        // LANVOVIK.Trade.MainViewModel's delivery and transfer pages
        HangSpot
    }

    public static partial class IniOperate
    {
        /// <summary>The ini file of a business: Config\sys\Display\&lt;bizType&gt;.ini.</summary>
        public static string GetDisplayPath(enumBizType bizType)
        {
            return @"Config\sys\Display\" + bizType + ".ini";
        }

        /// <summary>The (key, text) pairs of one page (section) of a business's texts.</summary>
        public static List<Tuple<string, string>> GetPagePartList(enumBizType bizType, string page)
        {
            return ReadSection(GetDisplayPath(bizType), page);
        }

        /// <summary>The text of a key in a page (section) of a business's texts, or string.Empty.</summary>
        public static string GetDisplaySetting(string page, string key, enumBizType bizType)
        {
            return GetContentStr(GetPagePartList(bizType, page), key);
        }
    }
}
