using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace COM.XmlOperate
{
    /// <summary>
    /// The screens' texts from ini files: a section is a list of (key, text) pairs, one "key=text" line
    /// each, in the order of the file.
    /// <code>[TipBase]
    /// CodeNotInput=...</code>
    /// </summary>
    public static partial class IniOperate
    {
        /// <summary>The text of the first pair with this key, or string.Empty.</summary>
        public static string GetContentStr(IList<Tuple<string, string>> lst, string key)
        {
            if (lst != null)
            {
                foreach (Tuple<string, string> item in lst)
                {
                    if (item.Item1 == key)
                    {
                        return item.Item2;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The pairs of one section of a UTF-8 ini file; empty when the file or the section is missing.
        /// Lines starting with ';' are comments.
        /// </summary>
        public static List<Tuple<string, string>> ReadSection(string path, string section)
        {
            List<Tuple<string, string>> lst = new List<Tuple<string, string>>();
            if (!File.Exists(path))
            {
                return lst;
            }
            bool inSection = false;
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = line.Substring(1, line.Length - 2).Trim() == section;
                    continue;
                }
                int eq = line.IndexOf('=');
                if (inSection && eq > 0)
                {
                    lst.Add(new Tuple<string, string>(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()));
                }
            }
            return lst;
        }
    }
}
