using System.Collections.Generic;

namespace COM.Model
{
    /// <summary>
    /// The user's trade accounts, and the view models that take the quote screen's goods when asked.
    /// </summary>
    public static partial class GlobalData
    {
        public static List<TradeAccountModel> LstTradeAccout = new List<TradeAccountModel>();

        private static readonly List<object> updateVms = new List<object>();

        /// <summary>The accounts of one market, a new list each call (callers clear and refill theirs).</summary>
        public static List<TradeAccountModel> GetMarketTradeAccount(string marketId)
        {
            return LstTradeAccout.FindAll(a => a.MarketID == marketId);
        }

        public static void RegesitorUpdateVm(object vm)
        {
            lock (updateVms)
            {
                if (!updateVms.Contains(vm))
                {
                    updateVms.Add(vm);
                }
            }
        }
    }
}
