namespace COM.Model
{
    /// <summary>
    /// A trade part of the main window (003's TradeMain) that LoadingHelper locks and unlocks together with
    /// the other registered parts.
    /// </summary>
    public interface ITradePartFunc
    {
        void Lock(string msg);

        void UnLockTrade();
    }
}
