using HSUCF.WPF.Core;

namespace LANVOVIK.Controls.Dialog.Model
{
    /// <summary>
    /// These are plain auto-properties and raise no change notification when set from code. Amounts
    /// default to zero, and IsCheck and IsEnable default to false, until filled.
    /// </summary>
    public class ReceiptModel: ViewModelBase
    {
        public bool IsCheck { get; set; }

        /// <summary>
        /// 仓单号
        /// </summary>
        public string ReceiptNo { get; set; }

        /// <summary>
        /// 总件数
        /// </summary>
        public decimal TotalItems { get; set; }

        /// <summary>
        /// 品种名称
        /// </summary>
        public string VarietyName { get; set; }

        /// <summary>
        /// 可用挂牌吨数
        /// </summary>
        public decimal ReciptPreWeight { get; set; }

        /// <summary>
        /// 可用自由质押吨数
        /// </summary>
        public decimal FreeWeight { get; set; }

        /// <summary>
        /// 仓单状态
        /// </summary>
        public string ReceiptStatus { get; set; }

        /// <summary>
        /// 账户性质
        /// </summary>
         public string AccountType { get; set; }
        
        /// <summary>
        /// 是否可写
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 出售数量
        /// </summary>
        public decimal SellAmount { get; set; }
    }
}
