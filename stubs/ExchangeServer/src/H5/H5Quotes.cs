// Stand-in for the exchange's quote (H5) server (outside code): login, markets and their boards
// (a market is a finance group, its system boards holding its goods are its boards "MIC.PLATE"),
// goods lists, the block file, and the snapshot of a goods computed from the goods, the deals of
// the trade side's Quote (its deals and open orders). Each change of a goods' book (BookChanged)
// pushes its snapshot to the links subscribed to it. Snapshot prices are in price units
// (hundredths / 100).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    public partial class Exchange
    {
        /// <summary>Pushes the goods' snapshot to the H5 links subscribed to it.</summary>
        private void QuoteChanged(string goodsCode)
        {
            JObject frame;
            List<Connection> targets;
            lock (sync)
            {
                frame = new JObject { ["seq"] = 0, ["method"] = "push.spot", ["data"] = Spot(GoodsByCode(goodsCode)) };
                targets = h5Links.Where(link => link.Subscriptions.ContainsKey(goodsCode)).ToList();
            }
            foreach (Connection link in targets)
                link.Send(frame);
        }

        private JToken H5Login(Connection link, JObject parameters)
        {
            if (!data.H5Apps.Any(a => a.AppKey == (string)parameters["app_key"] && a.AppSecret == (string)parameters["app_secret"]))
                throw new Refusal("appkey或appsecret错误");
            if (h5Links.Count == 0)
            {
                BookChanged -= QuoteChanged;
                BookChanged += QuoteChanged;
            }
            h5Links.Add(link);
            return new JObject { ["server_name"] = data.H5ServerName, ["markets"] = new JArray(data.Markets.Select(m => m.MarketId)) };
        }

        private JToken H5ServerInfo()
        {
            return new JObject
            {
                ["SrvName"] = data.H5ServerName,
                ["SrvTime"] = int.Parse(Clock().ToString("HHmmss")),
                ["FinanceGrp"] = new JArray(data.Markets.Select(FinanceGroupOf))
            };
        }

        private JToken FinanceGroup(JObject parameters)
        {
            List<string> mics = parameters["mics"]?.Select(m => (string)m).ToList() ?? new List<string>();
            return new JArray(data.Markets.Where(m => mics.Contains(m.MarketId)).Select(FinanceGroupOf));
        }

        /// <summary>The system boards holding goods of the market, in their order.</summary>
        private IEnumerable<Board> BoardsOf(Market market)
        {
            return data.SysBoards.Where(b => b.Goods.Any(bg => data.Goods.Any(g => g.GoodsCode == bg.GoodsCode && g.MarketId == market.MarketId))).OrderBy(b => b.SortNo);
        }

        private JObject FinanceGroupOf(Market market)
        {
            return new JObject
            {
                ["FinanceMic"] = market.MarketId,
                ["FinanceName"] = market.MarketName,
                ["HQTypeGroup"] = new JArray(BoardsOf(market).Select(b => new JObject { ["HQTypeCode"] = b.PlateCode, ["HQTypeName"] = b.PlateName }))
            };
        }

        /// <summary>The goods of the board "MIC.PLATE" that belong to the market MIC.</summary>
        private IEnumerable<Goods> BoardGoods(Market market, Board board)
        {
            return board.Goods.OrderBy(bg => bg.SortNo).Select(bg => data.Goods.FirstOrDefault(g => g.GoodsCode == bg.GoodsCode && g.MarketId == market.MarketId)).Where(g => g != null);
        }

        private JToken MarketData(string hqTypeCode)
        {
            string[] parts = (hqTypeCode ?? string.Empty).Split(new[] { '.' }, 2);
            Market market = MarketById(parts[0]);
            Board board = parts.Length < 2 ? null : data.SysBoards.FirstOrDefault(b => b.PlateCode == parts[1]);
            if (board == null)
                throw new Refusal("板块不存在");
            return new JArray(BoardGoods(market, board).Select(g => new JObject
            {
                ["SecuCode"] = g.GoodsCode,
                ["ProdName"] = g.GoodsName,
                ["HqTypeCode"] = market.MarketId + "." + board.PlateCode,
                ["MarketMic"] = market.MarketId,
                ["ChiSpellingGroup"] = new JArray(new JObject { ["chiSpelling"] = Initials(g.GoodsName) })
            }));
        }

        private JToken GoodsNames()
        {
            return new JArray(data.Goods.Select(g => new JObject { ["goods_code"] = g.GoodsCode, ["goods_name"] = g.GoodsName }));
        }

        /// <summary>The goods of prod_code, in the market mic when one is given.</summary>
        private Goods QuotedGoods(JObject parameters)
        {
            Goods goods = GoodsByCode((string)parameters["prod_code"]);
            string mic = (string)parameters["mic"];
            if (!string.IsNullOrEmpty(mic) && goods.MarketId != mic)
                throw new Refusal("商品不存在");
            return goods;
        }

        /// <summary>The close before the day: the last deal of an earlier day, else the seed's price.</summary>
        private long PreClose(Goods goods, DateTime day)
        {
            string date = day.ToString("yyyyMMdd");
            Deal last = data.Deals.Where(d => d.GoodsCode == goods.GoodsCode && string.CompareOrdinal(d.Date, date) < 0).OrderBy(d => d.DealNo).LastOrDefault();
            return last?.Price ?? goods.Price;
        }

        private List<Deal> DealsOn(Goods goods, DateTime day)
        {
            string date = day.ToString("yyyyMMdd");
            return data.Deals.Where(d => d.GoodsCode == goods.GoodsCode && d.Date == date).OrderBy(d => d.DealNo).ToList();
        }

        private static DateTime DealTime(Deal deal) => DateTime.ParseExact(deal.Date + deal.Time.PadLeft(6, '0'), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>0 when the buyer took the deal (its order came last), 1 when the seller did.</summary>
        private static int Direction(Deal deal) => deal.BuyEntrustNo > deal.SellEntrustNo ? 0 : 1;

        private static decimal Yuan(long fen) => fen / 100m;

        private JObject Spot(Goods goods)
        {
            DateTime now = Clock();
            Market market = MarketById(goods.MarketId);
            GoodsQuote quote = Quote(goods.GoodsCode);
            List<Deal> deals = quote.Deals;
            long preClose = PreClose(goods, now);
            long last = quote.LastPrice;
            long vol = quote.Volume;
            decimal turnover = Yuan(quote.Turnover);
            int status = StatusAt(market, now);
            long tolBuy = quote.Bids.Sum(b => b.Amount);
            long tolSell = quote.Asks.Sum(o => o.Amount);

            // Minutes traded so far today, and the average volume a minute of the five days before.
            int mins = market.TradeDays.Contains((int)now.DayOfWeek) ? MinuteLabels(market).Count(t => t <= Hhmm(now)) : 0;
            List<Bar> before = DayBars(goods, market, now.Date.AddDays(-1), 5);
            decimal perMinute = before.Count == 0 ? 0 : before.Average(b => (decimal)b.Volume) / MinuteLabels(market).Count;

            JObject spot = new JObject
            {
                ["ProdCode"] = goods.GoodsCode,
                ["last"] = Yuan(last),
                ["open"] = Yuan(quote.Open),
                ["high"] = Yuan(quote.High),
                ["low"] = Yuan(quote.Low),
                ["preClose"] = Yuan(preClose),
                ["close"] = deals.Count > 0 && status == StatusClosed && Hhmm(now) >= MinuteLabels(market).LastOrDefault() ? Yuan(last) : 0m,
                ["wavg"] = vol > 0 ? Math.Round(turnover / vol, 2) : 0m,
                ["SettleMent"] = vol > 0 ? Math.Round(turnover / vol, 2) : Yuan(preClose),
                ["PrevSettle"] = Yuan(preClose),
                ["uppx"] = Yuan(goods.UpLimit),
                ["downpx"] = Yuan(goods.DownLimit),
                ["chg"] = Yuan(last - preClose),
                // Percentages scaled by 100, as the client reads them.
                ["chgPct"] = preClose == 0 ? 0m : Math.Round((last - preClose) * 10000m / preClose, 0),
                ["amplitude"] = preClose == 0 || deals.Count == 0 ? 0m : Math.Round((quote.High - quote.Low) * 10000m / preClose, 0),
                ["orderPct"] = tolBuy + tolSell == 0 ? 0m : Math.Round((tolBuy - tolSell) * 10000m / (tolBuy + tolSell), 0),
                ["orderDiff"] = tolBuy - tolSell,
                ["vol"] = vol,
                ["outvol"] = deals.Where(d => Direction(d) == 0).Sum(d => d.Amount),
                ["invol"] = deals.Where(d => Direction(d) == 1).Sum(d => d.Amount),
                ["turnover"] = turnover,
                ["lastVol"] = quote.LastAmount,
                ["tolBuyAmount"] = tolBuy,
                ["tolSellAmount"] = tolSell,
                ["volRatio"] = perMinute == 0 || mins == 0 ? 0m : Math.Round(vol / (decimal)mins / perMinute, 2),
                ["sharesPerHand"] = 1,
                ["mins"] = mins,
                ["tradeStatus"] = goods.Status != "1" ? 5 : status == StatusTrading ? 3 : status == StatusBreak ? 6 : status == StatusReady ? 1 : 8,
                ["dataTimeStamp"] = int.Parse(now.ToString("HHmmssfff")),
                ["bidInfos"] = new JArray(quote.Bids.Select(b => new JObject { ["Price"] = Yuan(b.Price), ["Amount"] = b.Amount })),
                ["offerInfos"] = new JArray(quote.Asks.Select(o => new JObject { ["Price"] = Yuan(o.Price), ["Amount"] = o.Amount }))
            };
            return spot;
        }

        /// <summary>The block file: one root block per system board of the market, its goods as members.</summary>
        private string BlockXml()
        {
            XElement root = new XElement("root");
            foreach (Market market in data.Markets)
            {
                foreach (Board board in BoardsOf(market))
                {
                    root.Add(new XElement("block",
                        new XAttribute("label", board.PlateName), new XAttribute("level", 0), new XAttribute("pcode", string.Empty),
                        new XAttribute("blockcode", board.PlateCode), new XAttribute("market", market.MarketId),
                        BoardGoods(market, board).Select(g => new XElement("mem", new XAttribute("code", g.GoodsCode), new XAttribute("market", market.MarketId), new XAttribute("mktype", board.PlateCode)))));
                }
            }
            return new XDocument(new XDeclaration("1.0", "gbk", null), root).Declaration + Environment.NewLine + root;
        }

        private JToken MsgFile(string fileName, int fileType, uint crc)
        {
            if (fileType != 0 || fileName != "block.xml")
                throw new Refusal("文件不存在");
            string content = BlockXml();
            uint own = Crc32(Encoding.UTF8.GetBytes(content));
            return new JObject { ["crc"] = own, ["content"] = crc == own ? null : content };
        }

        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        // The first GB2312 code of the level-1 characters of each initial (they are ordered by pinyin).
        private static readonly int[] InitialStarts = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA };
        private const string InitialLetters = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>The pinyin initials of a name ("四川林业" gives "SCLY"); letters and digits stay, upper case.</summary>
        private static string Initials(string name)
        {
            Encoding gb = Encoding.GetEncoding(936);
            StringBuilder initials = new StringBuilder();
            foreach (char c in name ?? string.Empty)
            {
                if (c < 128)
                {
                    if (char.IsLetterOrDigit(c))
                        initials.Append(char.ToUpperInvariant(c));
                    continue;
                }
                byte[] bytes = gb.GetBytes(c.ToString());
                int code = bytes.Length == 2 ? bytes[0] << 8 | bytes[1] : 0;
                for (int i = 0; i < InitialLetters.Length; i++)
                {
                    if (code >= InitialStarts[i] && code < InitialStarts[i + 1])
                        initials.Append(InitialLetters[i]);
                }
            }
            return initials.ToString();
        }
    }
}
