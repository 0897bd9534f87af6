using System.Collections.Generic;
using System.Xml;

namespace COM.XmlOperate
{
    /// <summary>
    /// The texts the screens show, from DisplayMain.xml: each Display element under a path holds one
    /// text, its Key and its Value.
    /// <code>&lt;MainDisplay&gt;&lt;LoginWnd&gt;&lt;Display Key="LoginFail" Value="..."/&gt;</code>
    /// </summary>
    public static class XMLForTxtHelper
    {
        private static XmlDocument mainDoc;

        /// <summary>
        /// (Re)reads DisplayMain.xml into memory; the getters read it on first use otherwise.
        /// </summary>
        public static void SaveMainTxt()
        {
            mainDoc = DESCryptoService.GetDocument(Const.SYSTEM_DISPLAYMAIN_PATH);
        }

        /// <summary>The spot-sale screens take their texts from the same display document (and CNResource.ini on
        /// first use): loads it again, as the login does before the spot-sale screens open.</summary>
        public static void SaveSpotSaleTxt()
        {
            SaveMainTxt();
        }

        /// <summary>The text with this key under the path, or string.Empty.</summary>
        public static string GetMainContent(string xpath, string key)
        {
            string text;
            return GetMainDictionary(xpath).TryGetValue(key, out text) ? text : string.Empty;
        }

        /// <summary>Every text under the path, by key; the first of a repeated key wins.</summary>
        public static Dictionary<string, string> GetMainDictionary(string xpath)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            if (mainDoc == null)
            {
                SaveMainTxt();
            }
            if (mainDoc == null)
            {
                return texts;
            }
            foreach (XmlNode node in mainDoc.SelectNodes(xpath))
            {
                string key = node.Attributes["Key"]?.Value;
                if (key != null && !texts.ContainsKey(key))
                {
                    texts.Add(key, node.Attributes["Value"]?.Value ?? string.Empty);
                }
            }
            return texts;
        }
    }
}
