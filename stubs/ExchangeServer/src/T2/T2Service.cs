// Stand-in for the exchange's trade (T2) server (outside code): the T2 listener's frames.
// {"seq":n,"func":id,"keys":[..],"values":[..]} runs the function registered for id and is
// answered with {"seq":n,"error_no":0,"error_info":"","columns":[..],"rows":[[..]]}, or with the
// error number and text of a Refusal. {"seq":n,"subscribe":topic,"filter":{..}} and
// {"seq":n,"unsubscribe":topic} manage the link's pushes {"seq":0,"topic":..,"columns","rows"}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using COM.XmlOperate;
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    /// <summary>A reply or push table; values are written as strings, a Table value as a nested table.</summary>
    public class Table
    {
        public Table(params string[] columns)
        {
            Columns = columns;
        }

        public string[] Columns { get; }
        public List<object[]> Rows { get; } = new List<object[]>();

        public Table Add(params object[] values)
        {
            Rows.Add(values);
            return this;
        }

        public string Value(object[] row, string column)
        {
            int index = Array.IndexOf(Columns, column);
            return index < 0 ? null : Convert.ToString(row[index], CultureInfo.InvariantCulture);
        }

        public JObject ToJson()
        {
            return new JObject
            {
                ["columns"] = new JArray(Columns),
                ["rows"] = new JArray(Rows.Select(row => new JArray(row.Select(v => v is Table nested ? (JToken)nested.ToJson() : Convert.ToString(v, CultureInfo.InvariantCulture)))))
            };
        }
    }

    /// <summary>One T2 request: its values by key.</summary>
    internal class T2Call
    {
        private readonly List<string> keys;
        private readonly List<string> values;

        public T2Call(Connection link, JObject frame)
        {
            Link = link;
            keys = frame["keys"]?.Select(k => (string)k).ToList() ?? new List<string>();
            values = frame["values"]?.Select(v => (string)v).ToList() ?? new List<string>();
        }

        public Connection Link { get; }

        public string Get(string key)
        {
            int index = keys.IndexOf(key);
            return index < 0 || index >= values.Count ? string.Empty : values[index] ?? string.Empty;
        }

        public int GetInt(string key, int fallback) => int.TryParse(Get(key), out int n) ? n : fallback;
    }

    public partial class Exchange
    {
        private readonly Dictionary<int, Func<T2Call, Table>> functions = new Dictionary<int, Func<T2Call, Table>>();
        private readonly List<Connection> t2Links = new List<Connection>();

        /// <summary>The functions by id: the numbers the program writes, and the ids its Function.xml gives by name.</summary>
        private void RegisterT2()
        {
            Dictionary<string, int> configured = ConfiguredFunctions();
            RegisterAccounts(configured);
            RegisterBoards(configured);
            RegisterMarkets(configured);
            RegisterTrade(configured);
        }

        /// <summary>The function ids by name from the program's Function.xml (copied beside the server), read as the program reads it.</summary>
        private static Dictionary<string, int> ConfiguredFunctions()
        {
            string path = Path.Combine(Folder, "Config", "sys", "DataConfig", "Function.xml");
            XmlDocument doc = DESCryptoService.GetDocument(path) ?? throw new InvalidOperationException("cannot read " + path);
            Dictionary<string, int> ids = new Dictionary<string, int>();
            foreach (XmlElement function in doc.DocumentElement.GetElementsByTagName("FunctionID"))
                ids[function.GetAttribute("Name")] = int.Parse(function.GetAttribute("Value"), CultureInfo.InvariantCulture);
            return ids;
        }

        private JObject HandleT2Frame(Connection link, JObject frame)
        {
            try
            {
                lock (sync)
                {
                    if (frame["subscribe"] != null)
                        link.Subscriptions[(string)frame["subscribe"]] = frame["filter"] as JObject ?? new JObject();
                    else if (frame["unsubscribe"] != null)
                        link.Subscriptions.Remove((string)frame["unsubscribe"]);
                    else
                        return Ok(Function((int?)frame["func"] ?? 0)(new T2Call(link, frame)).ToJson());
                    return Ok(new JObject());
                }
            }
            catch (Refusal refusal)
            {
                return new JObject { ["error_no"] = refusal.ErrorNo, ["error_info"] = refusal.Message };
            }
        }

        private Func<T2Call, Table> Function(int id)
        {
            return functions.TryGetValue(id, out Func<T2Call, Table> function) ? function : throw new Refusal("unknown function " + id);
        }

        private static JObject Ok(JObject body)
        {
            body.AddFirst(new JProperty("error_info", string.Empty));
            body.AddFirst(new JProperty("error_no", 0));
            return body;
        }

        private void T2LinkChanged(Connection link, bool open)
        {
            lock (sync)
            {
                if (open)
                {
                    t2Links.Add(link);
                    return;
                }
                t2Links.Remove(link);
                foreach (Session session in sessions.Values.Where(s => s.Link == link))
                    session.Link = null;
            }
        }

        /// <summary>Pushes the table on the topic to the links (or <paramref name="only"/>) subscribed with a filter its rows meet.</summary>
        private void Push(string topic, Table table, Connection only = null)
        {
            JObject frame = table.ToJson();
            frame.AddFirst(new JProperty("topic", topic));
            frame.AddFirst(new JProperty("seq", 0));
            List<Connection> targets;
            lock (sync)
            {
                targets = t2Links.Where(link => (only == null || link == only)
                    && link.Subscriptions.TryGetValue(topic, out JObject filter)
                    && filter.Properties().All(p => table.Rows.Any(row => table.Value(row, p.Name) == (string)p.Value))).ToList();
            }
            foreach (Connection link in targets)
                link.Send(frame);
        }

        /// <summary>A reply row of the board and registration functions: error_no "0" and no text, or the refusal.</summary>
        private static Table Status(string errorInfo = null, params (string Column, object Value)[] extra)
        {
            Table table = new Table(new[] { "error_no", "error_info" }.Concat(extra.Select(e => e.Column)).ToArray());
            return table.Add(new object[] { errorInfo == null ? "0" : "-1", errorInfo ?? string.Empty }.Concat(extra.Select(e => e.Value)).ToArray());
        }
    }
}
