using System;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;

namespace Alnonex.Framework.H5SDK
{
    /// <summary>
    /// The quote client's push side.
    /// </summary>
    public class H5Sdk
    {
        public static H5Sdk Instance { get; } = new H5Sdk();

        public SpotUtil SpotUtil { get; } = new SpotUtil();
    }

    /// <summary>
    /// Pushed snapshots of goods: callback gets each SpotData the server pushes for the goods, on
    /// the client's callback thread, until UnSubStockBatch. Goods are named as in
    /// H5ServiceCaller.GetSpotQuoteOne: code and market number.
    /// </summary>
    public class SpotUtil
    {
        public void SubStockBatch(string prodCode, int marketNo, Action<SpotData> callback)
        {
            H5CommonData.MarketNoMicDic.TryGetValue(marketNo, out string mic);
            H5ServiceCaller.Subscribe(prodCode, mic, callback);
        }

        public void UnSubStockBatch(string prodCode, int marketNo)
        {
            H5ServiceCaller.Unsubscribe(prodCode);
        }
    }
}
