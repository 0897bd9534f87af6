// Stand-in for the HSUCF XML reader (outside code): an XmlDocument loaded from a file (or
// handed in), searched by XPath.
using System.Xml;

namespace HSUCF.Tools
{
    public class HSXmlReader
    {
        public XmlDocument Document { get; set; } = new XmlDocument();

        public void Load(string path)
        {
            var document = new XmlDocument();
            document.Load(path);
            Document = document;
        }

        public void Save(string path)
        {
            Document.Save(path);
        }

        /// <summary>The index-th node (from 0) that the XPath selects, or null.</summary>
        public XmlNode GetXmlNode(string xpath, int index)
        {
            XmlNodeList nodes = Document.SelectNodes(xpath);
            return nodes != null && index >= 0 && index < nodes.Count ? nodes[index] : null;
        }

        public XmlNodeList GetXmlNodeList(string xpath)
        {
            return Document.SelectNodes(xpath);
        }
    }
}
