/*
 * Holds named key/value tables in one static flat list, filled from the KeyValues elements of an
 * XML document and through Add2Ex, and answers lookups by table name and key. Loading appends
 * without clearing, so loading the same file twice duplicates entries. Because GetDictionValue
 * takes the first match, entries added earlier win over later ones with the same name and key.
 */
using HSUCF.Tools;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Xml;

namespace COM.XmlOperate
{
    /// <summary>
    /// key=>value xpath: trade/KeyValues
    /// </summary>
    public class TradeKeyValueModel
    {
        public string Name
        {
            get;
            set;
        }
        public string Key
        {
            get;
            set;
        }
        public string Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// xpath:trade/KeyValues
    /// </summary>
    public class TradeKeyValues
    {
        /// <summary>
        /// Shared by all callers for the life of the process; nothing removes entries.
        /// </summary>
        private static List<TradeKeyValueModel> listTradeKeyValues = new List<TradeKeyValueModel>();

        public static void Add2Ex(TradeKeyValueModel model)
        {
            listTradeKeyValues.Add(model);
        }

        /// <summary>
        /// 从xml加载键值对
        /// </summary>
        /// <param name="xmlPath"></param>
        public static void LoadTradeKeyValuesFromXml(string xmlPath)
        {
            HSXmlReader resourceHelper = new HSXmlReader();
            XmlDocument xmldoc = DESCryptoService.GetDocument(xmlPath);
            if (xmldoc == null)
            {
                return;
            }
            resourceHelper.Document = xmldoc;
            XmlNodeList nodeGrids = resourceHelper.GetXmlNodeList("trade/KeyValues");
            foreach (XmlNode item in nodeGrids)
            {
                // Every KeyValues element needs a Name attribute, and every child node needs Key
                // and Value attributes. A missing one throws out of this method, leaving the
                // entries added so far in the list.
                string name = item.Attributes["Name"].Value;
                foreach (XmlNode xNodeItem in item.ChildNodes)
                {
                    TradeKeyValueModel model = new TradeKeyValueModel();
                    model.Name = name;
                    model.Key = xNodeItem.Attributes["Key"].Value;
                    model.Value = xNodeItem.Attributes["Value"].Value;
                    listTradeKeyValues.Add(model);
                }
            }
        }

        public static string GetDictionValue(string name, string key)
        {
            // Linear search over the whole list; an unknown name or key gives an empty string
            // rather than null.
            TradeKeyValueModel model = (from t in listTradeKeyValues
                                        where t.Name == name && t.Key == key
                                        select t).FirstOrDefault();
            string retVal = string.Empty;
            if (model != null)
            {
                retVal = model.Value;
            }
            return retVal;
        }
    }
}
