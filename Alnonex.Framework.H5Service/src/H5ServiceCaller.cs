// The H5 quote client: the program's calls to the quote server, over one TCP link (H5Connection).
//
// Wire: each frame is a 4-byte big-endian length and that many bytes of UTF-8 JSON.
//   request  {"seq":n,"method":"<name>","params":{...}}                 n = 1, 2, 3 ... per link
//   reply    {"seq":n,"error_no":0,"error_info":"","data":<json>}        error_no != 0: refused
//   push     {"seq":0,"method":"push.<what>","data":<json>}
// A link must log in first; "server_info" alone may also come before login (GetServerInfo opens a
// link of its own). Objects below are written with their member names as JSON keys ("mic" may be
// null: the goods are then found by code alone).
//   login          {app_key, app_secret}        -> {server_name, markets:[mic, ...]}
//   license        {}                           -> {license}   (T2 licence text; refused = none)
//   finance_group  {mics:[mic, ...]}            -> [MarketInfo{FinanceMic, FinanceName,
//                                                   HQTypeGroup:[{HQTypeCode, HQTypeName}]}]
//   market_data    {hq_type_code:"MIC.HQTYPE"}  -> [SpotSecu{SecuCode, ProdName, HqTypeCode
//                                                   "MIC.HQTYPE", MarketMic, ChiSpellingGroup:[{chiSpelling}]}]
//   names          {}                           -> [{goods_code, goods_name}] of every goods
//   spot_quote     {prod_code, mic}             -> SpotData (ProdCode, last, ..., bidInfos and
//                                                   offerInfos [{Price, Amount}] best first, tradeStatus as a number)
//   ticks          {prod_code, mic, after, count} -> [Transaction{businessTime, hqPx, businessAmount,
//                                                   businessCount, businessDirection 0 buy/1 sell}]: the newest
//                                                   count ticks of the day later than after (HHMMSSmmm, 0 = all), oldest first
//   server_info    {}                           -> ServerInfo{SrvName, SrvTime HHmmss, FinanceGrp:[MarketInfo]}
//   msg_file       {mic, file_type, file_name, crc} -> {crc, content}: content is the file's text, null
//                                                   when crc is the file's own (unchanged); refused when there is no such file
//   kline          {prod_code, mic, period, start, end, count} -> [Kentity] oldest first: period is the
//                                                   Peroid number (1 1min, 2 5min, 3 15min, 4 30min, 5 60min, 6 day,
//                                                   7 week, 8 month, 9 year); start/end yyyyMMddHHmm, 0 = open;
//                                                   count = the newest n bars in the range, 0 = all
//   trend          {prod_code, mic, date}       -> [Trend] of one day in time order; date yyyyMMdd, 0 = today
//   subscribe      {prod_code, mic}             -> null; then pushes "push.spot" with the goods'
//                                                   SpotData each time its quote changes
//   unsubscribe    {prod_code, mic}             -> null
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Alnonex.Framework.H5Common;
using Alnonex.H5.SDK;
using Alnonex.Service.H5Sdk;
using Newtonsoft.Json.Linq;

namespace Alnonex.Framework.H5Service
{
    /// <summary>
    /// The program's calls to the quote server. Calls are synchronous unless said otherwise;
    /// events, pushes and async results come on the client's callback thread.
    /// </summary>
    public static class H5ServiceCaller
    {
        private const int ConnectTimeout = 5000;
        private const int RequestTimeout = 10000;
        private const int ReconnectTimes = 3;
        private const int ReconnectInterval = 2000;

        private static readonly object sync = new object();
        private static H5Connection connection;
        private static string loginAppKey;
        private static string loginAppSecret;
        private static string loginUrl;

        /// <summary>prod_code -> (mic, callbacks) of the goods whose pushes are asked for.</summary>
        private static readonly Dictionary<string, Tuple<string, List<Action<SpotData>>>> subscriptions =
            new Dictionary<string, Tuple<string, List<Action<SpotData>>>>();

        /// <summary>
        /// The server logged in to and its markets (one session; empty before login). The same list
        /// object is kept across logins.
        /// </summary>
        public static List<H5Session> Sessions { get; } = new List<H5Session>();

        #region login and link

        /// <summary>
        /// Connects to serverUrl ("host:port", "tcp://" allowed) and logs in with the app key and
        /// secret. True when logged in; then ServerNameInitComplate and OnConnectSuccess follow. An
        /// unreachable server raises OnConnectFail, a refused login OnH5ErrorData. A link that drops
        /// later is retried ReconnectTimes times before OnReConnectNtimesFail.
        /// </summary>
        public static bool H5LoginIn(string appkey, string appSecret, string serverUrl)
        {
            H5Connection old;
            lock (sync)
            {
                loginAppKey = appkey;
                loginAppSecret = appSecret;
                loginUrl = serverUrl;
                old = connection;
                connection = null;
            }
            old?.Dispose();
            QuoteService.connectStatic = false;
            return Login(true);
        }

        private static bool Login(bool reportFailure)
        {
            string appkey, appSecret, url;
            lock (sync)
            {
                appkey = loginAppKey;
                appSecret = loginAppSecret;
                url = loginUrl;
            }
            H5Connection link = null;
            JObject reply;
            try
            {
                ParseAddress(url, out string host, out ushort port);
                link = H5Connection.Open(host, port, ConnectTimeout);
                link.Pushed += OnPushed;
                link.Lost += OnLost;
                reply = link.Send("login", new { app_key = appkey, app_secret = appSecret }, RequestTimeout);
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is TimeoutException || ex is FormatException)
            {
                link?.Dispose();
                if (reportFailure)
                {
                    QuoteService.RaiseConnectFail();
                }
                return false;
            }
            if (ErrorNo(reply) != 0)
            {
                link.Dispose();
                QuoteService.RaiseH5ErrorData(reply.Value<string>("error_info"));
                return false;
            }

            JToken data = reply["data"];
            H5Session session = new H5Session();
            foreach (JToken mic in (data?["markets"] as JArray) ?? new JArray())
            {
                session.Markets.Add(new Market { Mic = (string)mic });
            }
            H5Connection replaced;
            List<string[]> resubscribe;
            lock (sync)
            {
                replaced = connection;
                connection = link;
                Sessions.Clear();
                Sessions.Add(session);
                resubscribe = subscriptions.Select(s => new[] { s.Key, s.Value.Item1 }).ToList();
            }
            replaced?.Dispose();
            QuoteService.connectStatic = true;
            foreach (string[] goods in resubscribe)
            {
                TrySend(link, "subscribe", new { prod_code = goods[0], mic = goods[1] });
            }
            QuoteService.RaiseConnectSuccess(data?.Value<string>("server_name"));
            return true;
        }

        private static void ParseAddress(string url, out string host, out ushort port)
        {
            string address = (url ?? "").Trim();
            if (address.StartsWith("tcp://", StringComparison.OrdinalIgnoreCase))
            {
                address = address.Substring("tcp://".Length);
            }
            int colon = address.LastIndexOf(':');
            if (colon <= 0 || !ushort.TryParse(address.Substring(colon + 1).TrimEnd('/'), out port))
            {
                throw new FormatException("H5 server address \"" + url + "\" is not host:port");
            }
            host = address.Substring(0, colon);
        }

        private static void OnLost(H5Connection link)
        {
            lock (sync)
            {
                if (link != connection)
                {
                    return;
                }
                connection = null;
            }
            QuoteService.connectStatic = false;
            QuoteService.RaiseConnectFail();
            new Thread(Reconnect) { IsBackground = true, Name = "H5 reconnect" }.Start();
        }

        private static void Reconnect()
        {
            for (int i = 0; i < ReconnectTimes; i++)
            {
                Thread.Sleep(ReconnectInterval);
                lock (sync)
                {
                    if (connection != null)
                    {
                        return;
                    }
                }
                if (Login(false))
                {
                    return;
                }
            }
            QuoteService.RaiseReConnectNtimesFail();
        }

        /// <summary>
        /// The address of the server logged in to; false (and empty values) when not connected.
        /// connectType is the link's kind, "tcp".
        /// </summary>
        public static bool GetServerIpAndPort(out string ip, out ushort port, out string connectType)
        {
            H5Connection link;
            lock (sync)
            {
                link = connection;
            }
            if (link == null || !link.Connected)
            {
                ip = "";
                port = 0;
                connectType = "";
                return false;
            }
            ip = link.Host;
            port = link.Port;
            connectType = "tcp";
            return true;
        }

        private static H5Connection Link()
        {
            lock (sync)
            {
                return connection ?? throw new IOException("H5 quote server not connected");
            }
        }

        private static int ErrorNo(JObject reply)
        {
            return reply.Value<int?>("error_no") ?? 0;
        }

        /// <summary>Sends a request on the logged-in link; throws when it fails or is refused.</summary>
        private static JToken Call(string method, object parameters)
        {
            JObject reply = Link().Send(method, parameters, RequestTimeout);
            if (ErrorNo(reply) != 0)
            {
                throw new InvalidOperationException("H5 " + method + " refused (" + ErrorNo(reply) + "): " + reply.Value<string>("error_info"));
            }
            return reply["data"];
        }

        private static bool TrySend(H5Connection link, string method, object parameters)
        {
            try
            {
                return ErrorNo(link.Send(method, parameters, RequestTimeout)) == 0;
            }
            catch (Exception ex) when (ex is IOException || ex is TimeoutException)
            {
                return false;
            }
        }

        private static string MicOf(int marketNo)
        {
            return H5CommonData.MarketNoMicDic.TryGetValue(marketNo, out string mic) ? mic : null;
        }

        #endregion

        #region queries

        /// <summary>The T2 licence the quote server hands out; "" when it gives none.</summary>
        public static string GetLicenseFile()
        {
            try
            {
                return Call("license", null)?.Value<string>("license") ?? "";
            }
            catch (Exception ex) when (ex is IOException || ex is TimeoutException || ex is InvalidOperationException)
            {
                return "";
            }
        }

        /// <summary>The markets of the given MICs with their boards; throws when the server fails.</summary>
        public static List<MarketInfo> GetFinanceGroup(List<string> serverMics)
        {
            return Call("finance_group", new { mics = serverMics }).ToObject<List<MarketInfo>>();
        }

        /// <summary>The goods of one board ("MIC.HQTYPE"); throws when the server fails.</summary>
        public static List<SpotSecu> GetMarketDataList(string hqTypeCode)
        {
            return Call("market_data", new { hq_type_code = hqTypeCode }).ToObject<List<SpotSecu>>();
        }

        /// <summary>The current snapshot of one goods, its market given by number; null when none.</summary>
        public static SpotData GetSpotQuoteOne(string prodCode, int marketNo)
        {
            try
            {
                return Call("spot_quote", new { prod_code = prodCode, mic = MicOf(marketNo) })?.ToObject<SpotData>();
            }
            catch (Exception ex) when (ex is IOException || ex is TimeoutException || ex is InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Fills spot.Transactions with the goods' ticks, amounts in hands of sharesPerHand. Later
        /// appends the ticks after the newest one it holds; Backward (or any other direction)
        /// puts in the newest count ticks. On failure the snapshot stays as it was.
        /// </summary>
        public static void SetLatestTick(SpotData spot, SearchDirection direction, decimal sharesPerHand, int count = 10)
        {
            if (spot == null)
            {
                return;
            }
            bool later = direction == SearchDirection.Later && spot.Transactions != null && spot.Transactions.Count > 0;
            int after = later ? spot.Transactions[spot.Transactions.Count - 1].businessTime : 0;
            List<Transaction> ticks;
            try
            {
                ticks = Call("ticks", new { prod_code = spot.ProdCode, mic = (string)null, after, count }).ToObject<List<Transaction>>() ?? new List<Transaction>();
            }
            catch (Exception ex) when (ex is IOException || ex is TimeoutException || ex is InvalidOperationException)
            {
                return;
            }
            if (sharesPerHand > 0)
            {
                foreach (Transaction tick in ticks)
                {
                    tick.businessAmount /= sharesPerHand;
                }
            }
            if (later)
            {
                spot.Transactions.AddRange(ticks);
            }
            else
            {
                spot.Transactions = ticks;
            }
        }

        /// <summary>
        /// Asks the server at ip:port (a link of its own, timeout in ms) for its name, time and
        /// markets; an empty ServerInfo when it cannot.
        /// </summary>
        public static ServerInfo GetServerInfo(string ip, string port, int timeout)
        {
            try
            {
                using (H5Connection link = H5Connection.Open(ip, ushort.Parse(port), timeout))
                {
                    JObject reply = link.Send("server_info", null, timeout);
                    if (ErrorNo(reply) == 0 && reply["data"] != null)
                    {
                        return reply["data"].ToObject<ServerInfo>();
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is TimeoutException || ex is FormatException || ex is OverflowException)
            {
            }
            return new ServerInfo();
        }

        /// <summary>
        /// A file the server keeps for the market mic. crc is that of the local copy (0: none);
        /// when it matches, the reply has no data. The text is encoded in charset. sendTimeout
        /// bounds the wait for the link, timeout the wait for the reply (ms). ErrorNo is the
        /// server's refusal; a link failure throws.
        /// </summary>
        public static MsgFile GetMsgFile(string mic, uint fileType, string fileName, int sendTimeout, uint crc, int timeout, string charset)
        {
            JObject reply = Link().Send("msg_file", new { mic, file_type = fileType, file_name = fileName, crc }, timeout, sendTimeout);
            MsgFile file = new MsgFile { ErrorNo = ErrorNo(reply) };
            JToken data = reply["data"];
            if (file.ErrorNo == 0 && data != null && data.Type == JTokenType.Object)
            {
                file.CRC = data.Value<uint?>("crc") ?? 0;
                string content = data.Value<string>("content");
                if (content != null)
                {
                    file.OriginalData = Encoding.GetEncoding(charset).GetBytes(content);
                }
            }
            return file;
        }

        /// <summary>The full names of the server's goods as goods_code, goods_name; null on failure.</summary>
        internal static DataTable GetGoodsNames()
        {
            JArray rows;
            try
            {
                rows = Call("names", null) as JArray;
            }
            catch (Exception ex) when (ex is IOException || ex is TimeoutException || ex is InvalidOperationException)
            {
                return null;
            }
            DataTable table = new DataTable("names");
            table.Columns.Add("goods_code", typeof(string));
            table.Columns.Add("goods_name", typeof(string));
            foreach (JToken row in rows ?? new JArray())
            {
                table.Rows.Add(row.Value<string>("goods_code"), row.Value<string>("goods_name"));
            }
            return table;
        }

        #endregion

        #region K-line and time chart

        /// <summary>The newest count bars (0: all) of a goods for a period; throws when the server fails.</summary>
        public static KLine GetKLine(string prodCode, int marketNo, Peroid period, int count)
        {
            return RequestKLine(prodCode, MicOf(marketNo), period, 0, 0, count);
        }

        internal static KLine RequestKLine(string prodCode, string mic, Peroid period, long start, long end, int count)
        {
            List<Kentity> bars = Call("kline", new { prod_code = prodCode, mic, period = (int)period, start, end, count }).ToObject<List<Kentity>>();
            KLine kline = new KLine(prodCode) { KentityList = bars };
            if (bars.Count > 0)
            {
                kline.m_StartTime = bars[0].date_time;
                kline.m_EndTime = bars[bars.Count - 1].date_time;
            }
            return kline;
        }

        /// <summary>The minutes of one day (yyyyMMdd, 0: today) of a goods; throws when the server fails.</summary>
        public static List<Trend> GetTrend(string prodCode, int marketNo, uint date)
        {
            return RequestTrend(prodCode, MicOf(marketNo), date);
        }

        internal static List<Trend> RequestTrend(string prodCode, string mic, uint date)
        {
            return Call("trend", new { prod_code = prodCode, mic, date }).ToObject<List<Trend>>();
        }

        #endregion

        #region pushes

        /// <summary>
        /// Adds a callback for the pushed snapshots of a goods; the first one for a code asks the
        /// server. Kept across reconnects. Throws when the server refuses the goods.
        /// </summary>
        internal static void Subscribe(string prodCode, string mic, Action<SpotData> callback)
        {
            bool first;
            H5Connection link;
            lock (sync)
            {
                first = !subscriptions.TryGetValue(prodCode, out var entry);
                if (first)
                {
                    entry = Tuple.Create(mic, new List<Action<SpotData>>());
                    subscriptions[prodCode] = entry;
                }
                entry.Item2.Add(callback);
                link = connection;
            }
            if (first && link != null)
            {
                JObject reply;
                try
                {
                    reply = link.Send("subscribe", new { prod_code = prodCode, mic }, RequestTimeout);
                }
                catch (Exception ex) when (ex is IOException || ex is TimeoutException)
                {
                    return;
                }
                if (ErrorNo(reply) != 0)
                {
                    lock (sync)
                    {
                        subscriptions.Remove(prodCode);
                    }
                    throw new InvalidOperationException("H5 subscribe refused (" + ErrorNo(reply) + "): " + reply.Value<string>("error_info"));
                }
            }
        }

        /// <summary>Drops every callback of a goods and stops its pushes.</summary>
        internal static void Unsubscribe(string prodCode)
        {
            Tuple<string, List<Action<SpotData>>> entry;
            H5Connection link;
            lock (sync)
            {
                if (!subscriptions.TryGetValue(prodCode, out entry))
                {
                    return;
                }
                subscriptions.Remove(prodCode);
                link = connection;
            }
            if (link != null)
            {
                TrySend(link, "unsubscribe", new { prod_code = prodCode, mic = entry.Item1 });
            }
        }

        private static void OnPushed(string method, JToken data)
        {
            if (method != "push.spot" || data == null || data.Type != JTokenType.Object)
            {
                return;
            }
            SpotData spot = data.ToObject<SpotData>();
            List<Action<SpotData>> callbacks;
            lock (sync)
            {
                if (spot.ProdCode == null || !subscriptions.TryGetValue(spot.ProdCode, out var entry))
                {
                    return;
                }
                callbacks = entry.Item2.ToList();
            }
            foreach (Action<SpotData> callback in callbacks)
            {
                callback(spot);
            }
        }

        #endregion
    }
}
