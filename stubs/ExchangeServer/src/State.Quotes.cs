// Stand-in for the exchange's quote (H5) server (outside code): the parts of the state the quote
// side reads besides the markets, goods and boards. Prices are in hundredths (fen), as in State.cs.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ExchangeServer
{
    public partial class ExchangeData
    {
        /// <summary>The quote server's name, given at login and by server_info.</summary>
        public string H5ServerName { get; set; } = string.Empty;

        /// <summary>The app keys and secrets the quote server lets log in.</summary>
        public List<H5App> H5Apps { get; set; } = new List<H5App>();

        /// <summary>The deals made, oldest first (Exchange.Trade adds each one the trade side makes).</summary>
        public List<Deal> Deals { get; set; } = new List<Deal>();
    }

    public partial class Goods
    {
        /// <summary>The price the seed file gives: the close before the first deal the state holds.</summary>
        [JsonIgnore] public long SeedPrice { get; private set; }

        [OnDeserialized]
        private void KeepSeedPrice(StreamingContext context) => SeedPrice = Price;
    }

    public class H5App
    {
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
    }

    /// <summary>A deal: goods, price in hundredths, amount, the side that took it (0 a buyer, 1 a seller) and when.</summary>
    public class Deal
    {
        public string GoodsCode { get; set; }
        public long Price { get; set; }
        public long Amount { get; set; }
        public int Direction { get; set; }
        public DateTime Time { get; set; }
    }
}
