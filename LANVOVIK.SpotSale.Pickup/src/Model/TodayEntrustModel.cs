/*
 * Holds today's orders as settable grid rows (TodayEntrustModel) and their totals
 * (TodayEntrustSumModel), whose setters raise a change notice only when a value changes.
 * ChangeOrderWnd reads one row: it shows the open amount and copies the account, goods, side and
 * way into the amend request.
 */
using LANVOVIK.SpotSale.ViewModelBase;
using System.Windows.Media;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// 当日委托: one order of today (dgvSpotSaleQueryOrder), the row a cancel or amend starts from.
    /// </summary>
    public class TodayEntrustModel : ModelBase
    {
        public string EntrustTime { get; set; }
        public int EntrustNo { get; set; }
        /// <summary>
        /// Text form of EntrustNo, set separately; nothing here keeps the two in step.
        /// </summary>
        public string StrEntrustNo { get; set; }
        public string ProdCode { get; set; }
        public string ProdName { get; set; }
        /// <summary>
        /// ChangeOrderWnd shows "1" as 买入 and any other value as 卖出.
        /// </summary>
        public string EntrustBs { get; set; }
        public string EntrustWay { get; set; }
        public decimal EntrustPrice { get; set; }
        public decimal EntrustAmount { get; set; }
        /// <summary>
        /// The open amount ChangeOrderWnd offers is EntrustAmount - DealAmount - RevokeAmount: 1000
        /// ordered, 300 dealt and 200 revoked show 500.
        /// </summary>
        public decimal DealAmount { get; set; }
        public decimal RevokeAmount { get; set; }
        public string EntrustStatus { get; set; }
        public string TradeAccount { get; set; }
        public string MarketID { get; set; }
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
    /// 当日委托合计: the totals row of today's orders.
    /// </summary>
    public class TodayEntrustSumModel : HSUCF.WPF.Core.ViewModelBase
    {
        private decimal entrustAmount;
        private decimal dealAmount;
        private decimal revokeAmount;

        public decimal EntrustAmount
        {
            get { return entrustAmount; }
            set
            {
                // Equal values raise no notice; decimal equality ignores scale, so setting 5.0
                // after 5 changes nothing.
                if (entrustAmount != value)
                {
                    entrustAmount = value;
                    OnPropertyChanged("EntrustAmount");
                }
            }
        }

        public decimal DealAmount
        {
            get { return dealAmount; }
            set
            {
                if (dealAmount != value)
                {
                    dealAmount = value;
                    OnPropertyChanged("DealAmount");
                }
            }
        }

        public decimal RevokeAmount
        {
            get { return revokeAmount; }
            set
            {
                if (revokeAmount != value)
                {
                    revokeAmount = value;
                    OnPropertyChanged("RevokeAmount");
                }
            }
        }
    }
}
