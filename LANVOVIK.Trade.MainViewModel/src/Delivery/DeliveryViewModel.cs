using LANVOVIK.Trade.Query.ViewModel;

namespace LANVOVIK.SpotSale.Delivery.View
{
    /// <summary>
    /// 交割: the listing trade's holdings that can be delivered, read by the holdings query
    /// (HangAssetAndHoldViewModel, T2 QueryHold).
    /// </summary>
    public class DeliveryViewModel
    {
        public HangAssetAndHoldViewModel Hold
        {
            get { return HangAssetAndHoldViewModel.GetHoldVm(); }
        }
    }
}
