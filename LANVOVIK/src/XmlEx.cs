/*
 * Extension methods that read an XML attribute's value, giving 0 or "" when the attribute is
 * missing.
 */
using System.Xml;

namespace LANVOVIK {
    public static class XmlEx {
        public static int XmlValueToInt(this XmlAttribute attribute) {
            if (attribute == null) return 0;
            int config = 0;
            // Text that is not a number, such as "abc", also gives 0.
            int.TryParse(attribute.Value, out config);
            return config;
        }

        public static string XmlValueToString(this XmlAttribute attribute) {
            if (attribute == null) return "";
            return attribute.Value;
        }
    }
}
