namespace COM.Model
{
    /// <summary>
    /// A trade part of the main window (EntrustAll's TradeMain) that LoadingHelper locks and unlocks together with
    /// the other registered parts.
    /// </summary>
    public interface ITradePartFunc
    {
        void Lock(string msg);

        void UnLockTrade();
    }
}
