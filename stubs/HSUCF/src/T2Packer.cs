// Stand-in for the HSUCF T2 packer and unpacker (outside code). A packed body is a table in UTF-8
// JSON: {"columns":[..],"rows":[[..],..]}, every value a string; a cell that holds a table of its
// own (as the mail list's "items") is such an object again and is read back as its packed bytes.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HSUCF.Communication
{
    public enum T2PackerFieldType
    {
        String
    }

    public interface IT2Packer
    {
        void BeginPack();
        void AddField(string name, T2PackerFieldType type, int width, int scale);
        void AddValue(string value);
        void EndPack();
    }

    public class T2Packer : IT2Packer
    {
        internal List<string> Fields { get; } = new List<string>();
        internal List<object> Values { get; } = new List<object>();

        public void BeginPack()
        {
            Fields.Clear();
            Values.Clear();
        }

        public void AddField(string name, T2PackerFieldType type, int width, int scale) => Fields.Add(name);

        public void AddValue(string value) => Values.Add(value);

        public void EndPack()
        {
            if (Values.Count != Fields.Count)
                throw new T2Exception("packer holds " + Fields.Count + " fields and " + Values.Count + " values");
        }
    }

    public interface IT2UnPacker
    {
        bool IsEmpty { get; }
        bool IsEOF { get; }
        string GetStr(string name);
        void Next();
        DataTable ToDataTable();
    }

    public class T2UnPacker : IT2UnPacker
    {
        private readonly List<string> columns = new List<string>();
        private readonly JArray rows = new JArray();
        private int index;

        public T2UnPacker(byte[] body)
        {
            if (body == null || body.Length == 0)
                return;
            try
            {
                JObject table = JObject.Parse(Encoding.UTF8.GetString(body));
                columns = table["columns"]?.Select(c => (string)c).ToList() ?? columns;
                rows = table["rows"] as JArray ?? rows;
            }
            catch (JsonException ex)
            {
                throw new T2UnPackerException("not a packed body", ex);
            }
        }

        internal static byte[] Pack(JObject table) => Encoding.UTF8.GetBytes(table.ToString(Formatting.None));

        public bool IsEmpty => rows.Count == 0;

        public bool IsEOF => index >= rows.Count;

        public void Next() => index++;

        /// <summary>The named value of the current row; empty when the column or row is missing.</summary>
        public string GetStr(string name)
        {
            int col = columns.IndexOf(name);
            if (col < 0 || IsEOF)
                return string.Empty;
            JToken cell = rows[index][col];
            return cell is JObject ? cell.ToString(Formatting.None) : (string)cell ?? string.Empty;
        }

        /// <summary>All rows; a column holding tables holds their packed bytes.</summary>
        public DataTable ToDataTable()
        {
            DataTable dt = new DataTable();
            for (int c = 0; c < columns.Count; c++)
            {
                bool packed = rows.Any(r => r[c] is JObject);
                dt.Columns.Add(columns[c], packed ? typeof(object) : typeof(string));
            }
            foreach (JArray row in rows)
            {
                object[] values = new object[columns.Count];
                for (int c = 0; c < columns.Count; c++)
                {
                    JToken cell = row[c];
                    if (cell is JObject nested)
                        values[c] = Pack(nested);
                    else if (cell.Type == JTokenType.Null)
                        values[c] = DBNull.Value;
                    else
                        values[c] = (string)cell;
                }
                dt.Rows.Add(values);
            }
            return dt;
        }
    }
}
