namespace Alnonex.Framework.H5Common
{
    //现货市场类型
    public enum SpotMarketType
    {
        SS = 1, //上交所
        SZ = 2 //深交所
    }

    //市场主类型
    public enum MarketMainType
    {
        Spot = 0,
        Future = 1
    }

    //市场类型
    public enum MarketType
    {
        /// <summary>
        /// SS and SZ equal SpotMarketType's 1 and 2; numbering skips 5, 6, 8.
        /// </summary>
        SS = 1, //上交所
        SZ = 2, //深交所
        SHFE = 3, //上期所
        CZCE = 4, //郑商所
        CFFE = 7, //中金所
        DCE = 9 //大商所
    }
}
