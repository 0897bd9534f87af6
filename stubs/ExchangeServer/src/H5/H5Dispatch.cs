// Stand-in for the exchange's quote (H5) server (outside code): the methods of the H5 listener.
// A frame {"seq":n,"method":"..","params":{..}} is answered with {"seq":n,"error_no":0,
// "error_info":"","data":<what this returns>}; a Refusal becomes the error number and text.
// A link logs in first (login, by an app key and secret of the data file); server_info may come
// before. license always refuses. Pushes: {"seq":0,"method":"push.spot","data":<spot>}.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    public partial class Exchange
    {
        /// <summary>The H5 links that logged in.</summary>
        private readonly HashSet<Connection> h5Links = new HashSet<Connection>();

        private JToken HandleH5(Connection link, string method, JObject parameters)
        {
            lock (sync)
            {
                switch (method)
                {
                    case "server_info":
                        return H5ServerInfo();
                    case "login":
                        return H5Login(link, parameters);
                    case "license":
                        throw new Refusal("无授权文件");
                }
                if (!h5Links.Contains(link))
                    throw new Refusal("未登录");
                switch (method)
                {
                    case "finance_group":
                        return FinanceGroup(parameters);
                    case "market_data":
                        return MarketData((string)parameters["hq_type_code"]);
                    case "names":
                        return GoodsNames();
                    case "spot_quote":
                        return Spot(QuotedGoods(parameters));
                    case "ticks":
                        return Ticks(QuotedGoods(parameters), (int?)parameters["after"] ?? 0, (int?)parameters["count"] ?? 0);
                    case "kline":
                        return KLine(QuotedGoods(parameters), (int?)parameters["period"] ?? 0, (long?)parameters["start"] ?? 0, (long?)parameters["end"] ?? 0, (int?)parameters["count"] ?? 0);
                    case "trend":
                        return Trend(QuotedGoods(parameters), (long?)parameters["date"] ?? 0);
                    case "msg_file":
                        return MsgFile((string)parameters["file_name"], (int?)parameters["file_type"] ?? 0, (uint?)parameters["crc"] ?? 0);
                    case "subscribe":
                        link.Subscriptions[QuotedGoods(parameters).GoodsCode] = parameters;
                        return JValue.CreateNull();
                    case "unsubscribe":
                        link.Subscriptions.Remove((string)parameters["prod_code"] ?? string.Empty);
                        return JValue.CreateNull();
                }
                throw new Refusal("unknown method: " + method);
            }
        }

        private void H5LinkChanged(Connection link, bool open)
        {
            if (!open)
            {
                lock (sync)
                    h5Links.Remove(link);
            }
        }
    }
}
