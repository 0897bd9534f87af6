namespace COM.Interface
{
    /// <summary>
    /// A trade page's view model as the trade panel (EntrustAll's TradeMain) drives it: loaded when its page is shown,
    /// unloaded when it is left or hidden, refreshed by the panel's refresh.
    /// </summary>
    public interface ITradeFunc
    {
        void LoadPage();

        void UnLoadPage();

        void Refresh();
    }
}
