namespace LANVOVIK.Trade.Query.Model
{
    /// <summary>
    /// 当日委托
    /// </summary>
    internal class HoldDetailModel
    {
        /// <summary>
        /// 客户订单编号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 交易所订单编号
        /// </summary>
        public string DealNo { get; set; }

        /// <summary>
        /// 交易日期
        /// </summary>
        public string DealDate { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        public string DealTime { get; set; }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string StockCode { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string StockName { get; set; }
        /// <summary>
        /// 交易价格
        /// </summary>
        public decimal DealPrice { get; set; }
        /// <summary>
        /// 交易量
        /// </summary>
        public decimal DealAmount { get; set; }
        /// <summary>
        /// 交易资金
        /// </summary>
        public decimal DealBalance { get; set; }
        /// <summary>
        /// 手续费
        /// </summary>
        public decimal Farex { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public string EntrustProp { get; set; }
    }
}
