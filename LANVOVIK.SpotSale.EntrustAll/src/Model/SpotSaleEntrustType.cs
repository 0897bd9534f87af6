namespace LANVOVIK.SpotSale.EntrustAll.Model
{
    /// <summary>
    /// 委托查询类型
    /// </summary>
    public enum SpotSaleEntrustType
    {
        /// <summary>
        /// 买入报单
        /// </summary>
        Buy = 1,

        /// <summary>
        /// 卖出报单
        /// </summary>
        Sell = 2,
        /// <summary>
        /// 申购报单
        /// </summary>
        Apply = 4,
        /// <summary>
        /// 融资申
        /// </summary>
        Finance = 8
    }
}
