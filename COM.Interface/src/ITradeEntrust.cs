using COM.Model;

namespace COM.Interface
{
    /// <summary>
    /// A trade screen that places and revokes the orders TradeHelper has confirmed (showing its own result message
    /// for a single order; a batch is reported by TradeHelper), and refreshes its lists after a batch.
    /// </summary>
    public interface ITradeEntrust
    {
        bool DoEntrust(EntrustInfoModel entrust, bool showMessage, out string errInfo);
        bool DoRevokeEntrust(EntrustInfoModel entrust, bool showMessage);
        void entrustRefresh();
        void revokeRefresh();
    }
}
