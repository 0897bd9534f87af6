// Stand-in for the exchange's trade server (outside code): the trade queries, read back from the
// trade state for the user of the request (user_id). Keys that narrow a query when given: biz_type
// ("10" listing, "19" spot sale), goods_code, entrust_bs, entrust_status, start_date and end_date
// (yyyyMMdd or yyyy-MM-dd, both ends included); position (rows to skip) and request_num (rows at
// most) page the answer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExchangeServer
{
    public partial class Exchange
    {
        private static IEnumerable<T> Slice<T>(IEnumerable<T> rows, T2Call call)
        {
            int size = call.GetInt("request_num", 0);
            rows = rows.Skip(Math.Max(0, call.GetInt("position", 0)));
            return size > 0 ? rows.Take(size) : rows;
        }

        private static bool Given(T2Call call, string key, string value) => call.Get(key) == string.Empty || call.Get(key) == value;

        private static bool InDays(T2Call call, string date)
        {
            string start = call.Get("start_date").Replace("-", string.Empty);
            string end = call.Get("end_date").Replace("-", string.Empty);
            return (start == string.Empty || string.CompareOrdinal(date, start) >= 0) && (end == string.Empty || string.CompareOrdinal(date, end) <= 0);
        }

        private long LastPrice(string code) => data.Deals.Where(d => d.GoodsCode == code).Select(d => d.Price).DefaultIfEmpty(GoodsByCode(code).Price).Last();

        private string AccountFor(User user, Goods goods) => user.TradeAccounts.FirstOrDefault(a => Fits(a, goods))?.Account ?? string.Empty;

        private Table Funds(T2Call call)
        {
            User user = Caller(call);
            long frozen = FrozenMoney(user);
            long value = user.Holdings.Sum(h => h.Value * LastPrice(h.Key));
            return new Table("fund_account", "money_type", "current_balance", "enable_balance", "frozen_balance", "market_value", "asset_balance")
                .Add(user.FundAccount ?? user.UserId, "人民币", user.Balance, user.Balance - frozen, frozen, value, user.Balance + value);
        }

        /// <summary>Goods held, by code; the cost price is what they cost over the amount, the float rate in percent.</summary>
        private Table Holdings(T2Call call)
        {
            User user = Caller(call);
            Table table = new Table("goods_code", "goods_name", "goods_type", "variety_type", "market_id", "trade_account", "current_amount", "enable_amount", "frozen_amount",
                "cost_price", "last_price", "market_value", "income_balance", "float_rate", "resold_not_sell_amount", "resold_not_sell_frozen_amount");
            foreach (string code in Slice(user.Holdings.Where(h => h.Value > 0).Select(h => h.Key).OrderBy(c => c, StringComparer.Ordinal), call))
            {
                Goods g = GoodsByCode(code);
                long held = Held(user, code);
                long frozen = FrozenGoods(user, code);
                long cost = Cost(user, code);
                long value = held * LastPrice(code);
                table.Add(code, g.GoodsName, g.GoodsType, g.CcerSubType, g.MarketId, AccountFor(user, g), held, held - frozen, frozen,
                    (long)Math.Round((decimal)cost / held), LastPrice(code), value, value - cost, cost > 0 ? Math.Round((value - cost) * 100m / cost, 2) : 0, 0, 0);
            }
            return table;
        }

        private IEnumerable<Order> OrdersOf(T2Call call)
        {
            User user = Caller(call);
            return data.Orders.Where(o => o.UserId == user.UserId && Given(call, "biz_type", o.BizType) && Given(call, "goods_code", o.GoodsCode) && Given(call, "entrust_bs", o.EntrustBs)
                && Given(call, "entrust_status", o.Status)).OrderBy(o => o.EntrustNo);
        }

        private Table OrderTable(IEnumerable<Order> orders)
        {
            Table table = new Table("entrust_no", "entrust_date", "entrust_time", "goods_code", "goods_name", "market_id", "trade_account", "entrust_bs", "entrust_price", "entrust_amount",
                "business_amount", "business_price", "withdraw_amount", "entrust_status", "entrust_prop", "entrust_way", "frozen_balance", "withdraw_time", "biz_type");
            foreach (Order o in orders)
            {
                Goods g = GoodsByCode(o.GoodsCode);
                List<Deal> deals = data.Deals.Where(d => d.BuyEntrustNo == o.EntrustNo || d.SellEntrustNo == o.EntrustNo).ToList();
                long frozen = o.IsOpen && o.EntrustBs == "1" ? o.Left * o.Price + Fee(o.Left * o.Price) : 0;
                table.Add(o.EntrustNo, o.Date, o.Time, o.GoodsCode, g.GoodsName, g.MarketId, o.TradeAccount, o.EntrustBs, o.Price, o.Amount,
                    o.DealAmount, deals.Count > 0 ? deals.Sum(d => d.Money) / deals.Sum(d => d.Amount) : 0, o.RevokeAmount, o.Status, o.EntrustProp, o.EntrustWay, frozen, o.RevokeTime, o.BizType);
            }
            return table;
        }

        private Table TodayOrders(T2Call call) => OrderTable(Slice(OrdersOf(call).Where(o => o.Date == Today), call));

        private Table CancellableOrders(T2Call call) => OrderTable(Slice(OrdersOf(call).Where(o => o.IsOpen), call));

        /// <summary>
        /// The listing hall: every user's open listings of a goods on one side (entrust_bs), best price
        /// first (the lowest sell, the highest buy), then the oldest; the amount is what is left, the
        /// owner's name is hidden when it listed without a name.
        /// </summary>
        private Table HangList(T2Call call)
        {
            Caller(call);
            bool sells = call.Get("entrust_bs") == "2";
            IEnumerable<Order> open = data.Orders.Where(o => o.IsOpen && o.BizType == "10" && Given(call, "goods_code", o.GoodsCode) && Given(call, "entrust_bs", o.EntrustBs));
            Table table = new Table("entrust_no", "entrust_date", "entrust_time", "goods_code", "goods_name", "market_id", "trade_account", "user_id", "user_name", "entrust_bs",
                "entrust_price", "entrust_amount", "no_name");
            foreach (Order o in Slice((sells ? open.OrderBy(o => o.Price) : open.OrderByDescending(o => o.Price)).ThenBy(o => o.EntrustNo), call))
                table.Add(o.EntrustNo, o.Date, o.Time, o.GoodsCode, GoodsByCode(o.GoodsCode).GoodsName, GoodsByCode(o.GoodsCode).MarketId, o.TradeAccount, o.UserId,
                    o.NoName == "2" ? "匿名" : UserById(o.UserId).ShortName, o.EntrustBs, o.Price, o.Left, o.NoName);
            return table;
        }

        private Table HistoryOrders(T2Call call) => OrderTable(Slice(OrdersOf(call).Where(o => InDays(call, o.Date)), call));

        private Order OrderByNo(long entrustNo) => data.Orders.First(o => o.EntrustNo == entrustNo);

        /// <summary>The user's side of each deal with the order it dealt against, in deal order.</summary>
        private IEnumerable<Tuple<Deal, Order, Order>> DealsOf(T2Call call)
        {
            User user = Caller(call);
            foreach (Deal deal in data.Deals.OrderBy(d => d.DealNo))
            {
                Order buy = OrderByNo(deal.BuyEntrustNo);
                Order sell = OrderByNo(deal.SellEntrustNo);
                foreach (Order mine in new[] { buy, sell }.Where(o => o.UserId == user.UserId && Given(call, "biz_type", o.BizType)
                    && Given(call, "goods_code", o.GoodsCode) && Given(call, "entrust_bs", o.EntrustBs)))
                    yield return Tuple.Create(deal, mine, mine == buy ? sell : buy);
            }
        }

        /// <summary>A deal as one side sees it; the other side's name is hidden when it listed without a name.</summary>
        private Table DealTable(IEnumerable<Tuple<Deal, Order, Order>> deals)
        {
            Table table = new Table("deal_no", "deal_date", "business_time", "goods_code", "goods_name", "market_id", "trade_account", "entrust_no", "entrust_bs", "business_price",
                "business_amount", "business_balance", "fare", "opp_user_id", "opp_user_name", "opp_trade_account", "buyer_id", "seller_id", "entrust_prop", "entrust_way",
                "deal_status", "user_account", "biz_type");
            foreach (Tuple<Deal, Order, Order> item in deals)
            {
                Deal d = item.Item1;
                Order mine = item.Item2;
                Order other = item.Item3;
                User opp = UserById(other.UserId);
                bool buy = mine.EntrustBs == "1";
                table.Add(d.DealNo, d.Date, d.Time, d.GoodsCode, GoodsByCode(d.GoodsCode).GoodsName, GoodsByCode(d.GoodsCode).MarketId, mine.TradeAccount, mine.EntrustNo, mine.EntrustBs,
                    d.Price, d.Amount, d.Money, buy ? d.BuyFare : d.SellFare, opp.UserId, other.NoName == "2" ? "匿名" : opp.ShortName, other.TradeAccount,
                    buy ? mine.UserId : opp.UserId, buy ? opp.UserId : mine.UserId, mine.EntrustProp, mine.EntrustWay, "0", UserById(mine.UserId).Account, mine.BizType);
            }
            return table;
        }

        private Table TodayDeals(T2Call call) => DealTable(Slice(DealsOf(call).Where(t => t.Item1.Date == Today), call));

        private Table HistoryDeals(T2Call call) => DealTable(Slice(DealsOf(call).Where(t => InDays(call, t.Item1.Date)), call));

        /// <summary>Money in and out of the user's funds: each deal's side (money and fee) and the seeded transfers.</summary>
        private Table FundsFlow(T2Call call)
        {
            User user = Caller(call);
            Table table = new Table("occur_date", "occur_time", "goods_code", "goods_name", "market_id", "entrust_bs", "business_price", "business_amount", "business_balance",
                "occur_balance", "post_balance", "remark");
            foreach (FundFlow f in Slice(data.FundFlows.Where(f => f.UserId == user.UserId && (string.IsNullOrEmpty(f.BizType) || Given(call, "biz_type", f.BizType))
                && Given(call, "goods_code", f.GoodsCode) && InDays(call, f.Date)), call))
            {
                Goods g = data.Goods.FirstOrDefault(x => x.GoodsCode == f.GoodsCode);
                table.Add(f.Date, f.Time, f.GoodsCode, g?.GoodsName, g?.MarketId, f.EntrustBs, f.Price, f.Amount, f.Money, f.Occur, f.After, f.Remark);
            }
            return table;
        }

        private Table Deliveries(T2Call call)
        {
            User user = Caller(call);
            Table table = new Table("market_id", "trade_account", "goods_code", "goods_name", "delivery_date", "delivery_amount", "delivery_status", "remark");
            foreach (Delivery d in Slice(data.Deliveries.Where(d => d.UserId == user.UserId && Given(call, "biz_type", d.BizType) && Given(call, "goods_code", d.GoodsCode) && InDays(call, d.Date)), call))
                table.Add(GoodsByCode(d.GoodsCode).MarketId, d.TradeAccount, d.GoodsCode, GoodsByCode(d.GoodsCode).GoodsName, d.Date, d.Amount, d.Status, d.Remark);
            return table;
        }

        private Table Lotteries(T2Call call)
        {
            User user = Caller(call);
            Table table = new Table("market_id", "trade_account", "goods_code", "goods_name", "list_date", "trade_date", "business_price", "business_amount", "business_balance");
            foreach (Lottery l in data.Lotteries.Where(l => l.UserId == user.UserId && InDays(call, l.TradeDate)))
                table.Add(GoodsByCode(l.GoodsCode).MarketId, l.TradeAccount, l.GoodsCode, GoodsByCode(l.GoodsCode).GoodsName, l.ListDate, l.TradeDate, l.Price, l.Amount, l.Price * l.Amount);
            return table;
        }

        private Table Matches(T2Call call)
        {
            User user = Caller(call);
            Table table = new Table("market_id", "apply_no", "trade_account", "goods_code", "goods_name", "apply_date", "apply_status", "apply_amount", "apply_balance", "start_match_no", "end_match_no");
            foreach (MatchApply m in data.Matches.Where(m => m.UserId == user.UserId && InDays(call, m.ApplyDate)))
                table.Add(GoodsByCode(m.GoodsCode).MarketId, m.ApplyNo, m.TradeAccount, m.GoodsCode, GoodsByCode(m.GoodsCode).GoodsName, m.ApplyDate, m.Status, m.Amount, m.Money, m.StartMatch, m.EndMatch);
            return table;
        }

        private Table Finances(T2Call call)
        {
            User user = Caller(call);
            Table table = new Table("finance_date", "finance_days", "money_type", "rate", "balance");
            foreach (Finance f in data.Finances.Where(f => f.UserId == user.UserId && InDays(call, f.Date)))
                table.Add(f.Date, f.Days, f.MoneyType, f.Rate, f.Balance);
            return table;
        }

        private Table TransferTable(IEnumerable<Transfer> transfers)
        {
            Table table = new Table("trade_account", "market_id", "goods_code", "goods_name", "transfer_date", "allot_status", "amount");
            foreach (Transfer t in transfers)
                table.Add(t.TradeAccount, GoodsByCode(t.GoodsCode).MarketId, t.GoodsCode, GoodsByCode(t.GoodsCode).GoodsName, t.Date, t.AllotStatus, t.Amount);
            return table;
        }

        private Table PendingTransfers(T2Call call) => TransferTable(Slice(data.Transfers.Where(t => t.UserId == Caller(call).UserId && t.AllotStatus == "0"), call));

        private Table HistoryTransfers(T2Call call) => TransferTable(Slice(data.Transfers.Where(t => t.UserId == Caller(call).UserId && InDays(call, t.Date)), call));
    }
}
