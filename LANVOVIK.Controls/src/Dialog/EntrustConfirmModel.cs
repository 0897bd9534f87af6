/*
 * Holds the details of one order entry for a confirmation dialog: account, product, direction,
 * way, price, amount, info and number. Each is a read-write property that is filled in after
 * construction and read back, and every setter only stores the value in its field.
 */
using H5SDK.Connection;
using System;
using System.ComponentModel;

namespace LANVOVIK.Controls.Dialog
{
    public class EntrustConfirmModel : HSUCF.WPF.Core.ViewModelBase
    {
        /// <summary>
        /// Backing field for EntrustGuid, which reads and writes it with no extra logic.
        /// </summary>
        private string entrustguid;

        /// <summary>
        /// 交易账号
        /// </summary>
        [Description("交易账号")]
        public string TradeAccount { get; set; }
        public int Index { get; set; }
        public string EntrustGuid
        {
            get { return entrustguid; }
            set { entrustguid = value; }
        }
        public string MarketID { get; set; }
        /// <summary>
        /// The setters below assign their field without raising any change notification, so a value
        /// changed after a view has read it is not announced by these properties.
        /// </summary>
        private string prodCode;
        private string entrustDirection;
        private string prodName;
        private string entrustWay;
        /// <summary>
        /// Price and amount are decimal, so they are zero, not null, when never set.
        /// </summary>
        private decimal entrustPrice;
        private decimal entrustAmount;
        private string entrustInfo;
        private string entrustNo;

        public string ProdCode
        {
            set
            {
                prodCode = value;
            }
            get
            {
                return prodCode;
            }
        }
        public string EntrustDirection
        {
            set
            {
                entrustDirection = value;
            }
            get
            {
                return entrustDirection;
            }
        }
        public string ProdName
        {
            set
            {
                prodName = value;
            }
            get
            {
                return prodName;
            }
        }
        public string EntrustWay
        {
            set
            {
                entrustWay = value;
            }
            get
            {
                return entrustWay;
            }
        }

        public decimal EntrustPrice
        {
            set
            {
                entrustPrice = value;
            }
            get
            {
                return entrustPrice;
            }
        }
        public decimal EntrustAmount
        {
            set
            {
                entrustAmount = value;
            }
            get
            {
                return entrustAmount;
            }
        }
        public string EntrustInfo
        {
            set
            {
                entrustInfo = value;
            }
            get
            {
                return entrustInfo;
            }
        }
        public string EntrustNo
        {
            set
            {
                entrustNo = value;
            }
            get
            {
                return entrustNo;
            }
        }
        /// <summary>
        /// Leaves every string null and both decimals zero, so callers must set the properties
        /// afterwards.
        /// </summary>
        public EntrustConfirmModel()
        {

        }
    }
}
