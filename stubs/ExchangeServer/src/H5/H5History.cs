// Stand-in for the exchange's quote (H5) server (outside code): ticks, K-line bars and the time
// chart of a goods. A day from the first deal the state holds on is made of its deals. The days
// before (from the goods' listing date) have no deals in the state: they are built from the seed
// price, which closes the last of them, walking back a day at a time by a change drawn from the
// goods and the date, with every minute of a day drawn the same way from its open to its close.
// So the same seed gives the same history every time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    public partial class Exchange
    {
        /// <summary>A bar: its time (yyyyMMddHHmm), prices in hundredths, volume and turnover (hundredths × amount).</summary>
        private class Bar
        {
            public long Time;
            public long Open, High, Low, Close, Volume, Balance;

            public static Bar Of(long time, IList<Bar> parts)
            {
                return new Bar
                {
                    Time = time,
                    Open = parts[0].Open,
                    High = parts.Max(p => p.High),
                    Low = parts.Min(p => p.Low),
                    Close = parts[parts.Count - 1].Close,
                    Volume = parts.Sum(p => p.Volume),
                    Balance = parts.Sum(p => p.Balance)
                };
            }
        }

        /// <summary>The built closes (and the close of the day before) of a goods' days before its first deal, by date.</summary>
        private readonly Dictionary<string, (DateTime Anchor, Dictionary<DateTime, (long Before, long Close)> Closes)> builtCloses = new Dictionary<string, (DateTime, Dictionary<DateTime, (long, long)>)>();
        private readonly Dictionary<(string, DateTime), Bar> builtDays = new Dictionary<(string, DateTime), Bar>();

        private static int Hhmm(DateTime time) => time.Hour * 100 + time.Minute;

        /// <summary>A draw from the goods, the date and a salt: the same arguments give the same numbers.</summary>
        private static Random Draw(Goods goods, DateTime date, int salt)
        {
            int hash = 17;
            foreach (char c in goods.GoodsCode + date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + salt)
                hash = unchecked(hash * 31 + c);
            return new Random(hash);
        }

        /// <summary>The trading minutes of a day, each by its end (HHmm): 09:30-11:30 gives 931 ... 1130.</summary>
        private static List<int> MinuteLabels(Market market)
        {
            List<int> labels = new List<int>();
            foreach (Section section in market.Sections.OrderBy(s => Time(s.Start)))
            {
                for (TimeSpan t = Time(section.Start) + TimeSpan.FromMinutes(1); t <= Time(section.End); t += TimeSpan.FromMinutes(1))
                    labels.Add(t.Hours * 100 + t.Minutes);
            }
            return labels;
        }

        /// <summary>The minute a deal falls in: the first minute label at or after its time.</summary>
        private static int MinuteOf(List<int> labels, DateTime time)
        {
            int hhmm = Hhmm(time.AddSeconds(59.999));
            int label = labels.FirstOrDefault(l => l >= hhmm);
            return label != 0 ? label : labels.Last();
        }

        private static long Stamp(DateTime date, int hhmm) => long.Parse(date.ToString("yyyyMMdd", CultureInfo.InvariantCulture)) * 10000 + hhmm;

        private bool IsTradeDay(Market market, DateTime date) => market.TradeDays.Contains((int)date.DayOfWeek);

        private static DateTime Listed(Goods goods, DateTime fallback)
        {
            return DateTime.TryParseExact(goods.MarketDate, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime listed) ? listed : fallback;
        }

        /// <summary>The first day with a deal of the goods, or today when there is none.</summary>
        private DateTime FirstDealDay(Goods goods)
        {
            Deal first = data.Deals.Where(d => d.GoodsCode == goods.GoodsCode).OrderBy(d => d.Date).FirstOrDefault();
            return first == null || DealTime(first).Date > Clock().Date ? Clock().Date : DealTime(first).Date;
        }

        /// <summary>The built closes: the seed price on the last trade day before the first deal, and back from it to the listing.</summary>
        private Dictionary<DateTime, (long Before, long Close)> BuiltCloses(Goods goods, Market market)
        {
            DateTime end = FirstDealDay(goods);
            if (builtCloses.TryGetValue(goods.GoodsCode, out var built) && built.Anchor == end)
                return built.Closes;
            List<DateTime> days = new List<DateTime>();
            for (DateTime day = Listed(goods, end.AddYears(-1)); day < end; day = day.AddDays(1))
            {
                if (IsTradeDay(market, day))
                    days.Add(day);
            }
            Dictionary<DateTime, (long, long)> closes = new Dictionary<DateTime, (long, long)>();
            long step = Math.Max(1, goods.PriceStep);
            long close = goods.Price;
            for (int k = days.Count - 1; k >= 0; k--)
            {
                double change = (Draw(goods, days[k], 1).NextDouble() - 0.5) * 0.04;
                long before = Math.Max(10 * step, (long)Math.Round(close / (1 + change) / step) * step);
                closes[days[k]] = (before, close);
                close = before;
            }
            builtCloses[goods.GoodsCode] = (end, closes);
            return closes;
        }

        /// <summary>The minute bars of a day: its deals per minute, or the built minutes of a day before the first deal; none on other days.</summary>
        private List<Bar> MinuteBars(Goods goods, Market market, DateTime date)
        {
            List<int> labels = MinuteLabels(market);
            if (date >= FirstDealDay(goods))
            {
                return DealsOn(goods, date).GroupBy(d => MinuteOf(labels, DealTime(d)))
                    .Select(m => new Bar
                    {
                        Time = Stamp(date, m.Key),
                        Open = m.First().Price,
                        High = m.Max(d => d.Price),
                        Low = m.Min(d => d.Price),
                        Close = m.Last().Price,
                        Volume = m.Sum(d => d.Amount),
                        Balance = m.Sum(d => d.Price * d.Amount)
                    }).ToList();
            }
            if (!BuiltCloses(goods, market).TryGetValue(date, out var built) || labels.Count == 0)
                return new List<Bar>();
            long dayClose = built.Close;
            long step = Math.Max(1, goods.PriceStep);
            Random draw = Draw(goods, date, 2);
            double open = built.Before * (1 + (draw.NextDouble() - 0.5) * 0.01);
            // A walk from the open, bent so that it ends on the close.
            int n = labels.Count;
            double[] walk = new double[n + 1];
            for (int i = 1; i <= n; i++)
                walk[i] = walk[i - 1] + (draw.NextDouble() - 0.5) * open * 0.002;
            long Price(int i) => Math.Max(step, (long)Math.Round((open + (dayClose - open) * i / n + walk[i] - walk[n] * i / n) / step) * step);
            List<Bar> bars = new List<Bar>();
            for (int i = 1; i <= n; i++)
            {
                long o = Price(i - 1), c = Price(i);
                long volume = Math.Max(1, goods.AmountStep) * draw.Next(1, 6);
                bars.Add(new Bar
                {
                    Time = Stamp(date, labels[i - 1]),
                    Open = o,
                    Close = c,
                    High = Math.Max(o, c) + step * draw.Next(0, 2),
                    Low = Math.Max(step, Math.Min(o, c) - step * draw.Next(0, 2)),
                    Volume = volume,
                    Balance = c * volume
                });
            }
            return bars;
        }

        /// <summary>The day bar of a date (time yyyyMMdd0000), or null when the goods did not trade that day.</summary>
        private Bar DayBar(Goods goods, Market market, DateTime date)
        {
            bool built = date < FirstDealDay(goods);
            if (built && builtDays.TryGetValue((goods.GoodsCode, date), out Bar kept))
                return kept;
            List<Bar> minutes = MinuteBars(goods, market, date);
            Bar day = minutes.Count == 0 ? null : Bar.Of(Stamp(date, 0), minutes);
            if (built)
                builtDays[(goods.GoodsCode, date)] = day;
            return day;
        }

        /// <summary>The day bars up to the date, newest last: at most count of them (0: all since the listing).</summary>
        private List<Bar> DayBars(Goods goods, Market market, DateTime last, int count, DateTime? first = null)
        {
            List<Bar> bars = new List<Bar>();
            DateTime listed = Listed(goods, FirstDealDay(goods).AddYears(-1));
            for (DateTime day = last.Date; day >= listed && day >= (first ?? listed) && (count == 0 || bars.Count < count); day = day.AddDays(-1))
            {
                Bar bar = IsTradeDay(market, day) ? DayBar(goods, market, day) : null;
                if (bar != null)
                    bars.Add(bar);
            }
            bars.Reverse();
            return bars;
        }

        private static DateTime DateOf(long stamp, DateTime open)
        {
            return stamp <= 0 ? open : DateTime.ParseExact((stamp / 10000).ToString(CultureInfo.InvariantCulture), "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The bars of a period (1 1min, 2 5min, 3 15min, 4 30min, 5 60min, 6 day, 7 week, 8 month,
        /// 9 year) from start to end (yyyyMMddHHmm, 0 open), the newest count of them (0 all), oldest first.
        /// </summary>
        private JToken KLine(Goods goods, int period, long start, long end, int count)
        {
            int[] minutes = { 0, 1, 5, 15, 30, 60 };
            if (period < 1 || period > 9)
                throw new Refusal("周期错误");
            Market market = MarketById(goods.MarketId);
            DateTime today = Clock().Date;
            DateTime from = DateOf(start, DateTime.MinValue);
            DateTime to = DateOf(end, today);
            long startStamp = start <= 0 ? 0 : start;
            long endStamp = end <= 0 ? long.MaxValue : end;
            List<Bar> bars = new List<Bar>();
            if (period <= 5)
            {
                List<int> labels = MinuteLabels(market);
                int size = minutes[period];
                List<List<Bar>> days = new List<List<Bar>>();
                int found = 0;
                foreach (Bar day in Enumerable.Reverse(DayBars(goods, market, to, 0, from)))
                {
                    DateTime date = DateOf(day.Time, today);
                    List<Bar> dayBars = MinuteBars(goods, market, date)
                        .GroupBy(m => labels.IndexOf((int)(m.Time % 10000)) / size)
                        .Select(g => Bar.Of(Stamp(date, labels[Math.Min(labels.Count - 1, (g.Key + 1) * size - 1)]), g.ToList()))
                        .Where(b => b.Time >= startStamp && b.Time <= endStamp).ToList();
                    days.Add(dayBars);
                    found += dayBars.Count;
                    if (count > 0 && found >= count)
                        break;
                }
                days.Reverse();
                bars = days.SelectMany(d => d).ToList();
            }
            else
            {
                List<Bar> daysBars = DayBars(goods, market, to, period == 6 ? count : 0, from);
                Func<Bar, long> key = period == 6 ? (Func<Bar, long>)(b => b.Time)
                    : period == 7 ? (b => DateOf(b.Time, today).AddDays(-(((int)DateOf(b.Time, today).DayOfWeek + 6) % 7)).Ticks)
                    : period == 8 ? (b => b.Time / 1000000)
                    : (Func<Bar, long>)(b => b.Time / 100000000);
                // A week, month or year bar carries the date of its last day.
                bars = daysBars.GroupBy(key).Select(g => Bar.Of(g.Last().Time, g.ToList())).ToList();
            }
            if (count > 0 && bars.Count > count)
                bars = bars.Skip(bars.Count - count).ToList();
            JArray reply = new JArray();
            long previous = bars.Count > 0 ? bars[0].Open : 0;
            foreach (Bar bar in bars)
            {
                reply.Add(new JObject
                {
                    ["date_time"] = bar.Time,
                    ["new_px"] = bar.Open * 10,
                    ["high_px"] = bar.High * 10,
                    ["low_px"] = bar.Low * 10,
                    ["close_px"] = bar.Close * 10,
                    ["business_amount"] = bar.Volume,
                    ["business_balance"] = bar.Balance,
                    ["PCR"] = previous == 0 ? 0m : Math.Round((bar.Close - previous) * 100m / previous, 2),
                    ["priceChange"] = Yuan(bar.Close - previous)
                });
                previous = bar.Close;
            }
            return reply;
        }

        /// <summary>The minutes of a day (yyyyMMdd, 0 today): today up to the current minute, which a deal may have begun.</summary>
        private JToken Trend(Goods goods, long date)
        {
            Market market = MarketById(goods.MarketId);
            DateTime now = Clock();
            DateTime day = date <= 0 ? now.Date : DateTime.ParseExact(date.ToString(CultureInfo.InvariantCulture), "yyyyMMdd", CultureInfo.InvariantCulture);
            JArray reply = new JArray();
            if (!IsTradeDay(market, day) || day > now.Date || day < Listed(goods, DateTime.MinValue))
                return reply;
            Dictionary<int, Bar> byMinute = MinuteBars(goods, market, day).ToDictionary(b => (int)(b.Time % 10000));
            long price = day >= FirstDealDay(goods) ? PreClose(goods, day) : 0;
            long volume = 0, balance = 0;
            foreach (int label in MinuteLabels(market).Where(l => day < now.Date || l <= Hhmm(now.AddSeconds(59.999))))
            {
                byMinute.TryGetValue(label, out Bar bar);
                price = bar?.Close ?? price;
                volume += bar?.Volume ?? 0;
                balance += bar?.Balance ?? 0;
                reply.Add(new JObject
                {
                    ["min_time"] = label,
                    ["hq_px"] = Yuan(price),
                    ["wavg_px"] = volume == 0 ? Yuan(price) : Math.Round(balance / 100m / volume, 2),
                    ["business_amount"] = bar?.Volume ?? 0,
                    ["business_balance"] = Yuan(bar?.Balance ?? 0)
                });
            }
            return reply;
        }

        /// <summary>The day's deals after the time after (HHMMSSmmm, 0 all), the newest count (0 all), oldest first.</summary>
        private JToken Ticks(Goods goods, int after, int count)
        {
            List<Deal> deals = DealsOn(goods, Clock()).Where(d => int.Parse(d.Time) * 1000 > after).ToList();
            if (count > 0 && deals.Count > count)
                deals = deals.Skip(deals.Count - count).ToList();
            return new JArray(deals.Select(d => new JObject
            {
                ["businessTime"] = int.Parse(d.Time) * 1000,
                ["hqPx"] = Yuan(d.Price),
                ["businessAmount"] = d.Amount,
                ["businessCount"] = 1,
                ["businessDirection"] = Direction(d)
            }));
        }
    }
}
