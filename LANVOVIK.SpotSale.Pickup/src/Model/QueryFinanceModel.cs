/*
 * Carries one finance row as plain settable values; Date and Days stay text, and nothing here
 * converts or checks them.
 */
using LANVOVIK.SpotSale.ViewModelBase;

namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// 财务: one row of the finance query (dgvQueryFinance).
    /// </summary>
    public class QueryFinanceModel : ModelBase
    {
        public string Date { get; set; }
        public string Days { get; set; }
        public string MoneyType { get; set; }
        /// <summary>
        /// Rate is stored as set; no scaling to or from a percentage happens in this class.
        /// </summary>
        public decimal Rate { get; set; }
        public decimal Balance { get; set; }
        #region ExtraStr
        public string ExtraStr1 { get; set; }
        public string ExtraStr2 { get; set; }
        public string ExtraStr3 { get; set; }
        public string ExtraStr4 { get; set; }
        public string ExtraStr5 { get; set; }
        #endregion
    }
}
