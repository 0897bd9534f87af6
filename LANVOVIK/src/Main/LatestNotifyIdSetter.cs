using System.Xml;
using HSUCF.Tools;

namespace LANVOVIK
{
    /// <summary>
    /// Keeps the id of the last system notice shown in the settings (SystemSetting/LatestNotifyId), so the
    /// main window does not show it again.
    /// </summary>
    public static class LatestNotifyIdSetter
    {
        public static void Set(HSXmlReader reader, string notifyId)
        {
            XmlNode setting = reader.Document.SelectSingleNode("SystemSetting");
            if (setting == null)
            {
                return;
            }
            XmlNode node = setting.SelectSingleNode("LatestNotifyId");
            if (node == null)
            {
                node = setting.AppendChild(reader.Document.CreateElement("LatestNotifyId"));
            }
            node.InnerText = notifyId;
        }
    }
}
