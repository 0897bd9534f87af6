namespace LANVOVIK.SpotSale.Delivery.View
{
    /// <summary>
    /// 转让: the holdings that can be transferred to the mall, the same holdings as the delivery's.
    /// </summary>
    public class Deliver2Shop : DeliveryViewModel
    {
    }
}
