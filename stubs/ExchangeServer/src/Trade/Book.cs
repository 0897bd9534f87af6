// Stand-in for the exchange's trade server (outside code): the order book. A listing (hang) order
// or a spot-sale order is kept open until it is filled or revoked; a new order deals with the open
// orders of other users on the other side at a crossing price (the best price first, then the
// oldest, at the open order's price); a pick deals with the one listed order it names. Each deal
// moves money (and each side's fee) and goods between the two users, writes their funds flow and
// pushes each its deal notice.
// Quote(code) is what the quote side reads: last price and volume, the deals and the five levels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExchangeServer
{
    /// <summary>One price level of the open orders: the amount left and the number of orders.</summary>
    public class QuoteLevel
    {
        public long Price { get; set; }
        public long Amount { get; set; }
        public int Count { get; set; }
    }

    /// <summary>A goods' quote from the trade state; prices and money in hundredths.</summary>
    public class GoodsQuote
    {
        public string GoodsCode { get; set; }
        /// <summary>The goods' reference price (the seed's price).</summary>
        public long BasePrice { get; set; }
        /// <summary>The last deal's price and amount (the reference price and 0 before any deal).</summary>
        public long LastPrice { get; set; }
        public long LastAmount { get; set; }
        /// <summary>Today's amount and money dealt, and the first, highest and lowest price (0 with no deal today).</summary>
        public long Volume { get; set; }
        public long Turnover { get; set; }
        public long Open { get; set; }
        public long High { get; set; }
        public long Low { get; set; }
        /// <summary>Buy levels from the highest price, sell levels from the lowest.</summary>
        public List<QuoteLevel> Bids { get; set; } = new List<QuoteLevel>();
        public List<QuoteLevel> Asks { get; set; } = new List<QuoteLevel>();
        /// <summary>Today's deals, oldest first.</summary>
        public List<Deal> Deals { get; set; } = new List<Deal>();
    }

    public partial class Exchange
    {
        private long lastEntrustNo;
        private long lastDealNo;

        /// <summary>Raised with the goods code after an order, deal or revoke changed its book (inside the server's lock).</summary>
        public event Action<string> BookChanged;

        private string Today => Clock().ToString("yyyyMMdd");

        private string Now => Clock().ToString("HHmmss");

        /// <summary>The quote of a goods from the open orders and the deals.</summary>
        public GoodsQuote Quote(string goodsCode, int levels = 5)
        {
            lock (sync)
            {
                Goods goods = GoodsByCode(goodsCode);
                List<Deal> deals = data.Deals.Where(d => d.GoodsCode == goodsCode).OrderBy(d => d.DealNo).ToList();
                List<Deal> today = deals.Where(d => d.Date == Today).ToList();
                List<Order> open = data.Orders.Where(o => o.GoodsCode == goodsCode && o.IsOpen).ToList();
                return new GoodsQuote
                {
                    GoodsCode = goodsCode,
                    BasePrice = goods.Price,
                    LastPrice = deals.Count > 0 ? deals.Last().Price : goods.Price,
                    LastAmount = deals.Count > 0 ? deals.Last().Amount : 0,
                    Volume = today.Sum(d => d.Amount),
                    Turnover = today.Sum(d => d.Money),
                    Open = today.Count > 0 ? today[0].Price : 0,
                    High = today.Count > 0 ? today.Max(d => d.Price) : 0,
                    Low = today.Count > 0 ? today.Min(d => d.Price) : 0,
                    Bids = Levels(open.Where(o => o.EntrustBs == "1").OrderByDescending(o => o.Price), levels),
                    Asks = Levels(open.Where(o => o.EntrustBs == "2").OrderBy(o => o.Price), levels),
                    Deals = today
                };
            }
        }

        private static List<QuoteLevel> Levels(IEnumerable<Order> orders, int levels)
        {
            return orders.GroupBy(o => o.Price)
                .Select(g => new QuoteLevel { Price = g.Key, Amount = g.Sum(o => o.Left), Count = g.Count() })
                .Take(levels).ToList();
        }

        private long Fee(long money) => (long)Math.Round(money * data.FeeRate, MidpointRounding.AwayFromZero);

        /// <summary>What the user's open buy orders hold back: their money and fees.</summary>
        private long FrozenMoney(User user)
        {
            return data.Orders.Where(o => o.UserId == user.UserId && o.IsOpen && o.EntrustBs == "1").Sum(o => o.Left * o.Price + Fee(o.Left * o.Price));
        }

        private long FrozenGoods(User user, string code)
        {
            return data.Orders.Where(o => o.UserId == user.UserId && o.IsOpen && o.EntrustBs == "2" && o.GoodsCode == code).Sum(o => o.Left);
        }

        private static long Held(User user, string code) => user.Holdings.TryGetValue(code, out long held) ? held : 0;

        private long Cost(User user, string code) => user.Costs.TryGetValue(code, out long cost) ? cost : Held(user, code) * GoodsByCode(code).Price;

        /// <summary>
        /// Checks the order against the goods, the account and what the user can pay or deliver, stores it
        /// and deals it: with <paramref name="target"/> (a pick) against that order only, else against every
        /// crossing order.
        /// </summary>
        private Order Place(Order order, Order target)
        {
            User user = UserById(order.UserId);
            Goods goods = GoodsByCode(order.GoodsCode);
            if (goods.Status != "1")
                throw new Refusal("商品已停止交易");
            if (order.EntrustBs != "1" && order.EntrustBs != "2")
                throw new Refusal("委托方向不正确");
            if (order.Price <= 0 || order.Price < goods.DownLimit || order.Price > goods.UpLimit)
                throw new Refusal("委托价格超出涨跌停范围");
            if (goods.PriceStep > 0 && order.Price % goods.PriceStep != 0)
                throw new Refusal("委托价格不是最小变动价位的整数倍");
            if (order.Amount <= 0 || (target == null && order.Amount < goods.MinAmount))
                throw new Refusal("委托数量低于最小委托数量");
            if (target == null && goods.AmountStep > 0 && order.Amount % goods.AmountStep != 0)
                throw new Refusal("委托数量不是交易单位的整数倍");
            if (order.EntrustBs == "1" && user.Balance - FrozenMoney(user) < order.Amount * order.Price + Fee(order.Amount * order.Price))
                throw new Refusal("可用资金不足");
            if (order.EntrustBs == "2" && Held(user, order.GoodsCode) - FrozenGoods(user, order.GoodsCode) < order.Amount)
                throw new Refusal("可用数量不足");

            order.EntrustNo = ++lastEntrustNo;
            order.Date = Today;
            order.Time = Now;
            data.Orders.Add(order);
            bool buy = order.EntrustBs == "1";
            IEnumerable<Order> others = data.Orders.Where(o => o.IsOpen && o.GoodsCode == order.GoodsCode && o.EntrustBs != order.EntrustBs && o.UserId != order.UserId
                && (target != null ? o == target : buy ? o.Price <= order.Price : o.Price >= order.Price));
            foreach (Order other in (buy ? others.OrderBy(o => o.Price) : others.OrderByDescending(o => o.Price)).ThenBy(o => o.EntrustNo).ToList())
            {
                if (order.Left == 0)
                    break;
                MakeDeal(buy ? order : other, buy ? other : order, other.Price, Math.Min(order.Left, other.Left));
            }
            BookChanged?.Invoke(order.GoodsCode);
            return order;
        }

        private void MakeDeal(Order buy, Order sell, long price, long amount)
        {
            Deal deal = new Deal { DealNo = ++lastDealNo, Date = Today, Time = Now, GoodsCode = buy.GoodsCode, Price = price, Amount = amount, BuyEntrustNo = buy.EntrustNo, SellEntrustNo = sell.EntrustNo };
            deal.BuyFare = Fee(deal.Money);
            deal.SellFare = Fee(deal.Money);
            data.Deals.Add(deal);
            User buyer = UserById(buy.UserId);
            User seller = UserById(sell.UserId);

            long bought = Held(buyer, deal.GoodsCode);
            buyer.Costs[deal.GoodsCode] = Cost(buyer, deal.GoodsCode) + deal.Money + deal.BuyFare;
            buyer.Holdings[deal.GoodsCode] = bought + amount;
            long held = Held(seller, deal.GoodsCode);
            long cost = Cost(seller, deal.GoodsCode);
            seller.Costs[deal.GoodsCode] = cost - cost * amount / held;
            seller.Holdings[deal.GoodsCode] = held - amount;

            buyer.Balance -= deal.Money + deal.BuyFare;
            seller.Balance += deal.Money - deal.SellFare;
            foreach (Order order in new[] { buy, sell })
            {
                order.DealAmount += amount;
                order.Status = order.Left == 0 ? OrderStatus.Filled : OrderStatus.PartFilled;
                User user = order == buy ? buyer : seller;
                long occur = order == buy ? -(deal.Money + deal.BuyFare) : deal.Money - deal.SellFare;
                data.FundFlows.Add(new FundFlow
                {
                    UserId = user.UserId, BizType = order.BizType, Date = deal.Date, Time = deal.Time, GoodsCode = deal.GoodsCode, EntrustBs = order.EntrustBs,
                    Price = price, Amount = amount, Money = deal.Money, Occur = occur, After = user.Balance, Remark = order == buy ? "买入成交" : "卖出成交"
                });
                // The deal notice to the side's user (the client's deal push, filtered by user_id).
                Push("exchange.uft.report.fs.match", new Table("user_id", "goods_code", "goods_name", "entrust_no", "business_price", "business_amount", "trade_account", "business_time")
                    .Add(user.UserId, deal.GoodsCode, GoodsByCode(deal.GoodsCode).GoodsName, order.EntrustNo, price, amount, order.TradeAccount, deal.Time));
            }
        }

        /// <summary>Revokes what is left of an open order; a filled, revoked or void order is refused.</summary>
        private Order Revoke(Order order)
        {
            if (!order.IsOpen)
                throw new Refusal("当前委托状态不能撤单");
            order.RevokeAmount = order.Left;
            order.Status = order.DealAmount > 0 ? OrderStatus.PartCancelled : OrderStatus.Cancelled;
            order.RevokeTime = Now;
            BookChanged?.Invoke(order.GoodsCode);
            return order;
        }
    }
}
