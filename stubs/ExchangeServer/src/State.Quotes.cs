// Stand-in for the exchange's quote (H5) server (outside code): the parts of the state the quote
// side reads besides the markets, goods, boards, orders and deals.
using System.Collections.Generic;

namespace ExchangeServer
{
    public partial class ExchangeData
    {
        /// <summary>The quote server's name, given at login and by server_info.</summary>
        public string H5ServerName { get; set; } = string.Empty;

        /// <summary>The app keys and secrets the quote server lets log in.</summary>
        public List<H5App> H5Apps { get; set; } = new List<H5App>();
    }

    public class H5App
    {
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
    }
}
