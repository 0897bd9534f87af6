
namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// 急速改单model
    /// </summary>
    class ChangeOrderModel
    {
        /// <summary>
        /// 账户
        /// </summary>
        public string Account { get; set; }
        /// <summary>
        /// 产品代码
        /// </summary>
        public string StockCode { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 委托方向
        /// </summary>
        public string EntrustBs { get; set; }
        /// <summary>
        /// 委托方式
        /// </summary>
        public string EntrustMode { get; set; }
    }
}
