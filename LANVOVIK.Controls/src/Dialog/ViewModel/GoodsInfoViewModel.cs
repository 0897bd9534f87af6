using H5SDK.Connection;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    /// <summary>
    /// The goods of the trade server (GlobalData.T2StockInfoList with their CCER details), refreshed at login.
    /// </summary>
    public class GoodsInfoViewModel
    {
        private static readonly GoodsInfoViewModel goodsInfoVm = new GoodsInfoViewModel();

        public static GoodsInfoViewModel GetGoodsInfoVm()
        {
            return goodsInfoVm;
        }

        public void RefreshGoodsInfo()
        {
            SdkConnection.Instance.GetQueryStockInfo();
            SdkConnection.Instance.GetQueryCCERStockInfo();
        }
    }
}
