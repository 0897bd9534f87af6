/*
 * Holds one row of the funds-flow (资金流水) grid: a deal's date and separate time text, product code
 * and name, direction, price, amount, money figures, market, and five spare strings. It stores
 * values only and inherits whatever ModelBase supplies.
 */
using LANVOVIK.SpotSale.ViewModelBase;
using System;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// 资金流水DataGrid的相关内容
    /// </summary>
    class FundsDetailModel : ModelBase
    {
        public DateTime DealDate { get; set; }
        public string DealTime { get; set; }    
        public string ProdCode { get; set; }
        public string ProdName { get; set; }
        public string EntrustBs { get; set; }
        public decimal DealPrice { get; set; }
        public decimal DealAmount { get; set; }
        public decimal DealMoney { get; set; }
        public decimal OccurMoney { get; set; }
        public decimal CurrentMoney { get; set; }
        public string MarketID { get; set; }
        #region ExtraStr
        /// <summary>
        /// Five open string slots with no fixed meaning in this class; whatever fills and reads
        /// them decides what they carry.
        /// </summary>
        public string ExtraStr1 { get; set; }
        public string ExtraStr2 { get; set; }
        public string ExtraStr3 { get; set; }
        public string ExtraStr4 { get; set; }
        public string ExtraStr5 { get; set; }
        #endregion
    }
}
