using System.Collections.Generic;

namespace Alnonex.Framework.H5Service
{
    /// <summary>
    /// One H5 quote server the client is connected to, and the markets it serves.
    /// </summary>
    public class H5Session
    {
        public List<Market> Markets { get; set; } = new List<Market>();
    }

    public class Market
    {
        /// <summary>The market's code on the H5 server.</summary>
        public string Mic { get; set; }
    }
}
