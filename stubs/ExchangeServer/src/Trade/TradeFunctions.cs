// Stand-in for the exchange's trade server (outside code): the trade functions of the program's
// T2Func (ids by name from its Function.xml, and the one it writes as a number). Entry and revoke
// are answered with the order, or refused with the reason; the trade's rules are in Book.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ExchangeServer
{
    public partial class Exchange
    {
        private void RegisterTrade(Dictionary<string, int> configured)
        {
            lastEntrustNo = data.Orders.Select(o => o.EntrustNo).DefaultIfEmpty().Max();
            lastDealNo = data.Deals.Select(d => d.DealNo).DefaultIfEmpty().Max();
            functions[configured["HangTrade"]] = HangEntrust;
            functions[configured["SubmitEntrust"]] = SpotEntrust;
            functions[configured["SubmitCancel"]] = RevokeOrder;
            functions[configured["SubmitApplyCancel"]] = RevokeOrder;
            functions[configured["QueryInfo"]] = Maxima;
            functions[configured["GetMaxEntrust"]] = Maxima;
            functions[configured["QueryCanApply"]] = TradeRules;
            functions[configured["QueryAsset"]] = Funds;
            functions[configured["QueryHold"]] = Holdings;
            functions[configured["QueryTodayOrder"]] = TodayOrders;
            functions[configured["QueryCancelOrder"]] = CancellableOrders;
            functions[configured["QueryHangList"]] = HangList;
            functions[configured["QueryHistoryOrder"]] = HistoryOrders;
            functions[configured["QueryTodayDeal"]] = TodayDeals;
            functions[configured["QueryHistoryDeal"]] = HistoryDeals;
            functions[configured["QueryFundsDetail"]] = FundsFlow;
            functions[configured["QueryDelivery"]] = Deliveries;
            functions[configured["QueryLuck"]] = Lotteries;
            functions[configured["QueryMatch"]] = Matches;
            functions[configured["QueryFinance"]] = Finances;
            functions[configured["QueryTransfer"]] = PendingTransfers;
            functions[315433] = HistoryTransfers;
        }

        private static long Long(T2Call call, string key) => long.TryParse(call.Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out long n) ? n : 0;

        private User Caller(T2Call call) => UserById(call.Get("user_id")) ?? throw new Refusal("用户不存在");

        /// <summary>The trade account of the request and its owner (the caller, when the request names one).</summary>
        private TradeAccount AccountOf(T2Call call, out User owner)
        {
            string name = call.Get("trade_account");
            owner = data.Users.FirstOrDefault(u => u.TradeAccounts.Any(a => a.Account == name));
            TradeAccount account = owner?.TradeAccounts.First(a => a.Account == name);
            if (account == null || (call.Get("user_id") != string.Empty && owner.UserId != call.Get("user_id")))
                throw new Refusal("交易账户不存在");
            if (account.Status != "0")
                throw new Refusal("交易账户不可用");
            return account;
        }

        /// <summary>CCER goods (type "2") trade on CCER accounts, allowance goods on the allowance accounts; both in the goods' market.</summary>
        private static bool Fits(TradeAccount account, Goods goods)
        {
            return account.MarketId == goods.MarketId && (goods.GoodsType == "2" ? new[] { "9", "4" } : new[] { "14", "1", "3" }).Contains(account.UserCode);
        }

        private Order NewOrder(T2Call call, string bizType)
        {
            TradeAccount account = AccountOf(call, out User owner);
            if (!Fits(account, GoodsByCode(call.Get("goods_code"))))
                throw new Refusal("该交易账户不能交易此商品");
            return new Order
            {
                BizType = bizType, UserId = owner.UserId, TradeAccount = account.Account, GoodsCode = call.Get("goods_code"), EntrustBs = call.Get("entrust_bs"),
                Price = Long(call, "entrust_price"), Amount = Long(call, "entrust_amount"), EntrustProp = call.Get("entrust_prop"), EntrustWay = call.Get("entrust_way"), NoName = call.Get("no_name")
            };
        }

        private static Table Entrusted(Order order) => new Table("entrust_no", "entrust_status", "business_amount").Add(order.EntrustNo, order.Status, order.DealAmount);

        /// <summary>A listing (hang) order; with target_entrust_no, a pick of that listed order at its price.</summary>
        private Table HangEntrust(T2Call call)
        {
            Order order = NewOrder(call, "10");
            Order target = null;
            if (call.Get("target_entrust_no") != string.Empty)
            {
                target = data.Orders.FirstOrDefault(o => o.EntrustNo == Long(call, "target_entrust_no") && o.IsOpen && o.GoodsCode == order.GoodsCode && o.EntrustBs != order.EntrustBs);
                if (target == null || target.UserId == order.UserId)
                    throw new Refusal("挂牌委托不存在或已成交");
                if (order.Amount > target.Left)
                    throw new Refusal("摘牌数量超过挂牌剩余数量");
                order.Price = target.Price;
            }
            return Entrusted(Place(order, target));
        }

        private Table SpotEntrust(T2Call call) => Entrusted(Place(NewOrder(call, "19"), null));

        private Table RevokeOrder(T2Call call)
        {
            TradeAccount account = AccountOf(call, out _);
            Order order = data.Orders.FirstOrDefault(o => o.EntrustNo == Long(call, "entrust_no") && o.TradeAccount == account.Account) ?? throw new Refusal("委托不存在");
            return Entrusted(Revoke(order));
        }

        /// <summary>
        /// What the user can do in a goods at a price: the free money, and the most it can buy (money and fee
        /// within the free money, in whole trade units) and sell (the free goods), under both names the program reads.
        /// </summary>
        private Table Maxima(T2Call call)
        {
            User user = Caller(call);
            Goods goods = GoodsByCode(call.Get("goods_code"));
            long price = Long(call, "entrust_price");
            long money = user.Balance - FrozenMoney(user);
            long step = Math.Max(1, goods.AmountStep);
            long buy = price > 0 ? (long)(money / (price * (1 + data.FeeRate))) / step * step : 0;
            while (buy > 0 && buy * price + Fee(buy * price) > money)
                buy -= step;
            long sell = Held(user, goods.GoodsCode) - FrozenGoods(user, goods.GoodsCode);
            return new Table("enable_balance", "enable_buy", "enable_sell", "enable_buy_h", "enable_sell_h").Add(money, buy, sell, buy, sell);
        }

        /// <summary>The goods' trade rules: price step in thousandths, limit prices in hundredths, least amount and trade unit.</summary>
        private Table TradeRules(T2Call call)
        {
            Goods g = GoodsByCode(call.Get("goods_code"));
            return new Table("goods_code", "goods_name", "market_id", "price_step_gpdx", "uplimited_price_gpdx", "downlimited_price_gpdx", "min_limit_amount", "exchange_unit_gpdx")
                .Add(g.GoodsCode, g.GoodsName, g.MarketId, g.PriceStep * 10, g.UpLimit, g.DownLimit, g.MinAmount, g.AmountStep);
        }
    }
}
