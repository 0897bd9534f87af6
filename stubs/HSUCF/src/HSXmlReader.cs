// Stand-in for the HSUCF XML reader (outside code): holds one document, loaded from a file or
// handed in, and selects its nodes by XPath.
using System.IO;
using System.Xml;

namespace HSUCF.Tools
{
    public class HSXmlReader
    {
        public XmlDocument Document { get; set; }

        public void Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            using (Stream stream = File.OpenRead(path))
            {
                doc.Load(stream);
            }
            Document = doc;
        }

        /// <summary>The index-th node the XPath selects, or null when there are fewer.</summary>
        public XmlNode GetXmlNode(string xpath, int index)
        {
            return Document.SelectNodes(xpath)[index];
        }

        public XmlNodeList GetXmlNodeList(string xpath)
        {
            return Document.SelectNodes(xpath);
        }
    }
}
