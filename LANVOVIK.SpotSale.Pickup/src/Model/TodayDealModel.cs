/*
 * Holds today's deals in two shapes: TodayDealModel, one settable row per deal for the grid, and
 * TodayDealSumModel, the totals, whose setters raise a change notice so a bound total updates when
 * it is set again. Nothing here sums the rows into the totals; whoever sets the totals does that.
 */
using LANVOVIK.SpotSale.ViewModelBase;
using System.Windows.Media;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// 当日成交: one deal of today (dgvSpotSaleNowDayDeal), its row coloured by the side.
    /// </summary>
    public class TodayDealModel : ModelBase
    {
        public string ProdCode { get; set; }
        public string ProdName { get; set; }
        public string oppUserId { get; set; }
        public string oppUserName { get; set; }
        public decimal DealPrice { get; set; }
        public decimal DealAmount { get; set; }
        public string EntrustBs { get; set; }
        public decimal DealMoney { get; set; }
        public decimal Farex { get; set; }
        public string DealTime { get; set; }
        /// <summary>
        /// The number and its text form are separate properties; nothing here keeps EntrustNo and
        /// StrEntrustNo, or DealNo and StrDealNo, in step.
        /// </summary>
        public int EntrustNo { get; set; }
        public int DealNo { get; set; }
        public string StrEntrustNo { get; set; }
        public string StrDealNo { get; set; }
        public string MarketID { get; set; }
        public string TradeAccount { get; set; }
        public string ContractNo { get; set; }
        public Brush RowForeground { get; set; }
        #region ExtraStr
        public string ExtraStr1 { get; set; }
        public string ExtraStr2 { get; set; }
        public string ExtraStr3 { get; set; }
        public string ExtraStr4 { get; set; }
        public string ExtraStr5 { get; set; }
        #endregion
    }

    /// <summary>
    /// 当日成交合计: the totals row of today's deals.
    /// </summary>
    public class TodayDealSumModel : HSUCF.WPF.Core.ViewModelBase
    {
        private decimal dealAmount;
        private decimal dealMoney;
        private decimal farex;

        public decimal DealAmount
        {
            get { return dealAmount; }
            set
            {
                // Only a changed value raises DealAmount's notice; decimal equality ignores scale,
                // so setting 1.00 after 1.0 raises nothing and keeps the stored 1.0.
                if (dealAmount != value)
                {
                    dealAmount = value;
                    // The string must match the property name, or bindings on DealAmount miss the
                    // update.
                    OnPropertyChanged("DealAmount");
                }
            }
        }

        public decimal DealMoney
        {
            get { return dealMoney; }
            set
            {
                if (dealMoney != value)
                {
                    dealMoney = value;
                    OnPropertyChanged("DealMoney");
                }
            }
        }

        public decimal Farex
        {
            get { return farex; }
            set
            {
                if (farex != value)
                {
                    farex = value;
                    OnPropertyChanged("Farex");
                }
            }
        }
    }
}
