// Stand-in for the exchange's trade server (outside code, no registry serves it): the trade state
// it keeps beside the users and goods of State.cs, seeded from ExchangeData.json: trade accounts,
// orders, deals, funds flow, deliveries, lottery, matching and finance records, transfers. Prices
// and money are in hundredths (fen), dates yyyyMMdd, times HHmmss.
using System.Collections.Generic;

namespace ExchangeServer
{
    public partial class ExchangeData
    {
        /// <summary>The fee each side of a deal pays, as a share of the deal's money.</summary>
        public decimal FeeRate { get; set; }
        public List<Order> Orders { get; set; } = new List<Order>();
        public List<Deal> Deals { get; set; } = new List<Deal>();
        public List<FundFlow> FundFlows { get; set; } = new List<FundFlow>();
        public List<Delivery> Deliveries { get; set; } = new List<Delivery>();
        public List<Lottery> Lotteries { get; set; } = new List<Lottery>();
        public List<MatchApply> Matches { get; set; } = new List<MatchApply>();
        public List<Finance> Finances { get; set; } = new List<Finance>();
        public List<Transfer> Transfers { get; set; } = new List<Transfer>();
    }

    public partial class User
    {
        public string FundAccount { get; set; }
        public List<TradeAccount> TradeAccounts { get; set; } = new List<TradeAccount>();
        /// <summary>What the goods held cost, in hundredths, by code (the seed's price when absent).</summary>
        public Dictionary<string, long> Costs { get; set; } = new Dictionary<string, long>();
    }

    public class TradeAccount
    {
        public string Account { get; set; }
        /// <summary>"9" CCER account, "14" allowance account, "1" borrowed allowance account.</summary>
        public string UserCode { get; set; }
        public string MarketId { get; set; }
        public string Property { get; set; }
        public string SettlementAccount { get; set; }
        /// <summary>"0" usable.</summary>
        public string Status { get; set; } = "0";
    }

    public static class OrderStatus
    {
        public const string Open = "2";
        public const string PartCancelled = "5";
        public const string Cancelled = "6";
        public const string PartFilled = "7";
        public const string Filled = "8";
        public const string Void = "9";
    }

    public class Order
    {
        public long EntrustNo { get; set; }
        /// <summary>"10" listing (hang) trade, "19" spot sale.</summary>
        public string BizType { get; set; }
        public string UserId { get; set; }
        public string TradeAccount { get; set; }
        public string GoodsCode { get; set; }
        /// <summary>"1" buy, "2" sell.</summary>
        public string EntrustBs { get; set; }
        public long Price { get; set; }
        public long Amount { get; set; }
        public long DealAmount { get; set; }
        public long RevokeAmount { get; set; }
        public string Status { get; set; } = OrderStatus.Open;
        public string EntrustProp { get; set; }
        public string EntrustWay { get; set; }
        /// <summary>"2" when the owner lists without a name.</summary>
        public string NoName { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public string RevokeTime { get; set; } = "0";

        public long Left => Amount - DealAmount - RevokeAmount;
        public bool IsOpen => Status == OrderStatus.Open || Status == OrderStatus.PartFilled;
    }

    public class Deal
    {
        public long DealNo { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public string GoodsCode { get; set; }
        public long Price { get; set; }
        public long Amount { get; set; }
        public long BuyEntrustNo { get; set; }
        public long SellEntrustNo { get; set; }
        public long BuyFare { get; set; }
        public long SellFare { get; set; }
        public long Money => Price * Amount;
    }

    public class FundFlow
    {
        public string UserId { get; set; }
        public string BizType { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public string GoodsCode { get; set; }
        public string EntrustBs { get; set; }
        public long Price { get; set; }
        public long Amount { get; set; }
        public long Money { get; set; }
        /// <summary>The change of the balance (negative when paid out), and the balance after it.</summary>
        public long Occur { get; set; }
        public long After { get; set; }
        public string Remark { get; set; }
    }

    public class Delivery
    {
        public string UserId { get; set; }
        public string BizType { get; set; }
        public string TradeAccount { get; set; }
        public string GoodsCode { get; set; }
        public string Date { get; set; }
        public long Amount { get; set; }
        public string Status { get; set; }
        public string Remark { get; set; }
    }

    public class Lottery
    {
        public string UserId { get; set; }
        public string TradeAccount { get; set; }
        public string GoodsCode { get; set; }
        public string ListDate { get; set; }
        public string TradeDate { get; set; }
        public long Price { get; set; }
        public long Amount { get; set; }
    }

    public class MatchApply
    {
        public string UserId { get; set; }
        public string ApplyNo { get; set; }
        public string TradeAccount { get; set; }
        public string GoodsCode { get; set; }
        public string ApplyDate { get; set; }
        public string Status { get; set; }
        public long Amount { get; set; }
        public long Money { get; set; }
        public string StartMatch { get; set; }
        public string EndMatch { get; set; }
    }

    public class Finance
    {
        public string UserId { get; set; }
        public string Date { get; set; }
        public int Days { get; set; }
        public string MoneyType { get; set; }
        public decimal Rate { get; set; }
        public long Balance { get; set; }
    }

    public class Transfer
    {
        public string UserId { get; set; }
        public string TradeAccount { get; set; }
        public string GoodsCode { get; set; }
        public string Date { get; set; }
        /// <summary>"0" waiting to be transferred; other values are done or refused.</summary>
        public string AllotStatus { get; set; }
        public long Amount { get; set; }
    }
}
