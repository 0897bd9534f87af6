using System;
using HSUCF.WPF.Core;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// 提货按代码统计模型
    /// </summary>
    public class GatherCodeOpModel
    {
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; }

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; }

        /// <summary>
        /// 买卖方向
        /// </summary>
        public string EntrustBs { get; set; }

        /// <summary>
        /// 委托方式
        /// </summary>
        public string EntrustWay { get; set; }

        /// <summary>
        /// 委托金额
        /// </summary>
        public decimal EntrustAmount { get; set; }

        /// <summary>
        /// 成交金额
        /// </summary>
        public decimal DealAmount { get; set; }

        /// <summary>
        /// 成交余额
        /// </summary>
        public decimal DealBalance { get; set; }

        /// <summary>
        /// 均价余额
        /// </summary>
        public decimal AvgBalance { get; set; }

        /// <summary>
        /// 费用
        /// </summary>
        public decimal Farex { get; set; }

    }

    /// <summary>
    /// Adds DealDate so the per-code totals can also be grouped by deal date. Neither class raises
    /// change notifications, so WPF bindings will not show values changed after binding.
    /// </summary>
    public class GatherOpDateModel : GatherCodeOpModel
    {
        /// <summary>
        /// 成交日期
        /// </summary>
        public DateTime DealDate { get; set; }
    }
}
