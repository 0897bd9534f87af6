using System.Collections.Generic;

namespace Alnonex.H5.SDK
{
    /// <summary>
    /// A quote server the client is logged in to, with the markets it serves (its login reply).
    /// </summary>
    public class H5Session
    {
        public List<Market> Markets { get; set; } = new List<Market>();
    }

    /// <summary>
    /// A market of a quote server, by its MIC.
    /// </summary>
    public class Market
    {
        public string Mic { get; set; }
    }

    /// <summary>
    /// How the quote link goes out: directly or through a proxy.
    /// </summary>
    public enum SDKProxyType
    {
        NoProxy,
        Http,
        Socks4,
        Socks5
    }
}
