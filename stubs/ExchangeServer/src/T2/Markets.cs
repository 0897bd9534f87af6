// Stand-in for the exchange's trade (T2) server (outside code): markets, their trade times and
// status (from the server's clock), goods master data, and the market-status push.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ExchangeServer
{
    public partial class Exchange
    {
        public const int StatusClosed = 0;
        public const int StatusTrading = 1;
        public const int StatusBreak = 2;
        public const int StatusReady = 11;

        private readonly Dictionary<string, int> lastStatus = new Dictionary<string, int>();

        private void RegisterMarkets(Dictionary<string, int> configured)
        {
            functions[configured["GetMarketInfo"]] = MarketInfo;
            functions[configured["QueryGoodInfo"]] = GoodsInfo;
            functions[306719] = MarketStatus;
            functions[91030020] = TradeTimes;
            functions[300579] = DictValue;
            functions[84006014] = GoodsList;
            functions[84006015] = ProjectTypes;
            functions[84006016] = Regions;
            functions[84006017] = CcerGoods;
            functions[84006000] = GoodsStatus;
            functions[84006080] = GoodsAccount;
        }

        private Market MarketById(string marketId) => data.Markets.FirstOrDefault(m => m.MarketId == marketId) ?? throw new Refusal("市场不存在");

        private Goods GoodsByCode(string code) => data.Goods.FirstOrDefault(g => g.GoodsCode == code) ?? throw new Refusal("商品不存在");

        private static TimeSpan Time(string hhmm) => TimeSpan.ParseExact(hhmm, @"hh\:mm", CultureInfo.InvariantCulture);

        /// <summary>Trading inside a section, a break between sections, ready shortly before the first, else closed (and on other days).</summary>
        public int StatusAt(Market market, DateTime now)
        {
            if (!market.TradeDays.Contains((int)now.DayOfWeek) || market.Sections.Count == 0)
                return StatusClosed;
            TimeSpan time = now.TimeOfDay;
            TimeSpan open = market.Sections.Min(s => Time(s.Start));
            TimeSpan close = market.Sections.Max(s => Time(s.End));
            if (market.Sections.Any(s => Time(s.Start) <= time && time < Time(s.End)))
                return StatusTrading;
            if (open <= time && time < close)
                return StatusBreak;
            if (open - TimeSpan.FromMinutes(market.ReadyMinutes) <= time && time < open)
                return StatusReady;
            return StatusClosed;
        }

        private Table MarketStatus(T2Call call)
        {
            return new Table("market_id", "market_status").Add(call.Get("market_id"), StatusAt(MarketById(call.Get("market_id")), Clock()));
        }

        /// <summary>The market (every market for an empty market_id) with its status, and the date.</summary>
        private Table MarketInfo(T2Call call)
        {
            Table table = new Table("market_id", "market_name", "market_status", "sys_date");
            foreach (Market market in data.Markets.Where(m => call.Get("market_id") == string.Empty || m.MarketId == call.Get("market_id")))
                table.Add(market.MarketId, market.MarketName, StatusAt(market, Clock()), Clock().ToString("yyyyMMdd"));
            return table;
        }

        /// <summary>Hours without and minutes with a leading zero, as the program joins them (9 and 30 give 930).</summary>
        private Table TradeTimes(T2Call call)
        {
            Table table = new Table("gmt_start_hour", "gmt_start_minute", "gmt_end_hour", "gmt_end_minute");
            foreach (Section section in MarketById(call.Get("market_id")).Sections.OrderBy(s => Time(s.Start)))
            {
                TimeSpan start = Time(section.Start);
                TimeSpan end = Time(section.End);
                table.Add(start.Hours, start.Minutes.ToString("00"), end.Hours, end.Minutes.ToString("00"));
            }
            return table;
        }

        private Table DictValue(T2Call call)
        {
            Table table = new Table("dict_code", "dict_sub_value");
            if (data.Dicts.TryGetValue(call.Get("dictCode"), out string value))
                table.Add(call.Get("dictCode"), value);
            return table;
        }

        private Table GoodsList(T2Call call)
        {
            Table table = new Table("market_id", "goods_code", "goods_name", "market_date", "content");
            foreach (Goods goods in data.Goods.Where(g => g.MarketId == MarketById(call.Get("market_id")).MarketId))
                table.Add(goods.MarketId, goods.GoodsCode, goods.GoodsName, goods.MarketDate, goods.Content);
            return table;
        }

        private Table ProjectTypes(T2Call call)
        {
            Table table = new Table("ccer_sub_type");
            foreach (string type in data.ProjectTypes)
                table.Add(type);
            return table;
        }

        private Table Regions(T2Call call)
        {
            Table table = new Table("region_code", "region_name");
            foreach (Region region in data.Regions)
                table.Add(region.RegionCode, region.RegionName);
            return table;
        }

        /// <summary>Limit prices in hundredths.</summary>
        private Table CcerGoods(T2Call call)
        {
            Table table = new Table("goods_code", "region_code", "ccer_sub_type", "issued_year", "start_date", "end_date", "uplimited_price_gpdx", "downlimited_price_gpdx");
            foreach (Goods g in data.Goods.Where(g => g.MarketId == MarketById(call.Get("market_id")).MarketId))
                table.Add(g.GoodsCode, g.RegionCode, g.CcerSubType, g.IssuedYear, g.StartDate, g.EndDate, g.UpLimit, g.DownLimit);
            return table;
        }

        private Table GoodsStatus(T2Call call)
        {
            Goods goods = GoodsByCode(call.Get("goods_code"));
            return new Table("goods_code", "goods_status").Add(goods.GoodsCode, goods.Status);
        }

        /// <summary>The user's trade accounts for a goods (one row each), with the goods' trading data: prices and steps in hundredths, and what the user holds.</summary>
        private Table GoodsAccount(T2Call call)
        {
            Goods g = GoodsByCode(call.Get("goods_code"));
            User user = UserById(call.Get("trade_user_id")) ?? throw new Refusal("用户不存在");
            user.Holdings.TryGetValue(g.GoodsCode, out long held);
            Table table = new Table("goods_code", "goods_name", "market_id", "goods_status", "last_price", "price_step", "up_price", "down_price", "min_amount", "amount_step", "enable_amount",
                "user_id", "user_code", "trade_account", "account_property", "settlement_account", "account_status");
            foreach (TradeAccount a in user.TradeAccounts.Where(a => Fits(a, g)))
                table.Add(g.GoodsCode, g.GoodsName, g.MarketId, g.Status, g.Price, g.PriceStep, g.UpLimit, g.DownLimit, g.MinAmount, g.AmountStep, held,
                    user.UserId, a.UserCode, a.Account, a.Property, a.SettlementAccount, a.Status);
            return table;
        }

        private Table GoodsInfo(T2Call call)
        {
            Goods goods = GoodsByCode(call.Get("goods_code"));
            return new Table("goods_code", "goods_name", "goods_type", "goods_status").Add(goods.GoodsCode, goods.GoodsName, goods.GoodsType, goods.Status);
        }

        /// <summary>Runs on a timer: a market whose status changed is pushed as trade_mode to the subscribers.</summary>
        private void WatchMarkets()
        {
            List<Table> changed = new List<Table>();
            lock (sync)
            {
                foreach (Market market in data.Markets)
                {
                    int status = StatusAt(market, Clock());
                    if (lastStatus.TryGetValue(market.MarketId, out int last) && last != status)
                        changed.Add(new Table("market_id", "trade_mode").Add(market.MarketId, status));
                    lastStatus[market.MarketId] = status;
                }
            }
            foreach (Table table in changed)
                Push("exchange.uc.tradegoodsname.sync", table);
        }
    }
}
