/*
 * Holds one historical order record as properties backed by private fields, and marks the record
 * as changed through the inherited isModified flag whenever any property is assigned. Every setter
 * sets the flag unconditionally, so writing back the value already stored still counts as a
 * modification. The status setter also recomputes IsCanWithdrawShow from IsCanWithdraw on each
 * assignment. With no access modifier, the class is internal to its assembly.
 */
using System;
using LANVOVIK.SpotSale.ViewModelBase;


namespace LANVOVIK.SpotSale.Pickup.Model
{
    /// <summary>
    /// ModelBase supplies the isModified flag that every setter writes, and no setter here ever
    /// sets it back to false.
    /// </summary>
    class HistoryOrderModel : ModelBase
    {
        /// <summary>
        /// The submission date is a DateTime, while the submission time is a free string with no
        /// parsing or format check.
        /// </summary>
        private DateTime entrustDate;
        private string entrustTime;
        private string prodCode;
        private string prodName;
        private decimal entrustPrice;
        private string entrustBs;
        private string entrustStatus;
        /// <summary>
        /// The order number is an int, unlike the contract number, which is kept as a string.
        /// </summary>
        private int entrustNo;
        private decimal entrustAmount;
        private decimal dealAmount;
        private string marketId;
        private string tradeAccount;
        private string contractNo;
        /// <summary>
        /// The five generic string slots get their meanings only from the doc comments on their
        /// properties, and the code handles all of them the same way.
        /// </summary>
        private string extraStr1;
        private string extraStr2;
        private string extraStr3;
        private string extraStr4;
        private string extraStr5;

        #region 属性

        /// <summary>
        /// 委托日期
        /// </summary>
        public DateTime EntrustDate
        {
            get { return this.entrustDate; }
            set
            {
                this.entrustDate = value;
                // This is set even when value equals the stored date, so no setter compares old
                // and new values before flagging a change.
                isModified = true;
            }
        }

        /// <summary>
        /// 申报时间
        /// </summary>
        public string EntrustTime
        {
            get { return this.entrustTime; }
            set
            {
                this.entrustTime = value;
                isModified = true;
            }
        }

        /// <summary>
        /// 证券代码
        /// </summary>
        public string ProdCode
        {
            get { return this.prodCode; }
            set
            {
                this.prodCode = value;

                isModified = true;
            }
        }

        /// <summary>
        /// 证券名称
        /// </summary>
        public string ProdName
        {
            get { return this.prodName; }
            set
            {
                this.prodName = value;
                isModified = true;
            }
        }

        /// <summary>
        /// 委托价格
        /// </summary>
        public decimal EntrustPrice
        {
            get { return this.entrustPrice; }
            set
            {
                this.entrustPrice = value;
                isModified = true;
            }
        }

        /// <summary>
        /// 买卖方向
        /// </summary>
        public string EntrustBs
        {
            get { return this.entrustBs; }
            set
            {
                this.entrustBs = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 委托状态
        /// </summary>
        public string EntrustStatus
        {
            get { return this.entrustStatus; }
            set
            {
                this.entrustStatus = value;
                isModified = true;
                // This runs after entrustStatus has been updated, so IsCanWithdraw is called with
                // the new status already in the field. Moving it above the assignment would call
                // it before the new status is stored. Other setters, including the amounts, do not
                // trigger this recomputation.
                IsCanWithdrawShow = IsCanWithdraw();
            }
        }
        /// <summary>
        /// 委托号
        /// </summary>
        public int EntrustNo
        {
            get { return this.entrustNo; }
            set
            {
                // There is no range check, so zero or negative order numbers are stored as given.
                this.entrustNo = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 委托金额
        /// </summary>
        public decimal EntrustAmount
        {
            get { return this.entrustAmount; }
            set
            {
                this.entrustAmount = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 成交金额
        /// </summary>
        public decimal DealAmount
        {
            get { return this.dealAmount; }
            set
            {
                // The amount is accepted without validation, and nothing here checks DealAmount
                // against EntrustAmount.
                this.dealAmount = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 交易市场
        /// </summary>
        public string MarketID
        {
            get { return this.marketId; }
            set
            {
                this.marketId = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 交易帐号
        /// </summary>
        public string TradeAccount
        {
            get { return this.tradeAccount; }
            set
            {
                this.tradeAccount = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo
        {
            get { return this.contractNo; }
            set
            {
                this.contractNo = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 融资标识
        /// </summary>
        public string ExtraStr1
        {
            get { return this.extraStr1; }
            set
            {
                this.extraStr1 = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 提货标识
        /// </summary>
        public string ExtraStr2
        {
            get { return this.extraStr2; }
            set
            {
                this.extraStr2 = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 交易单元
        /// </summary>
        public string ExtraStr3
        {
            get { return this.extraStr3; }
            set
            {
                this.extraStr3 = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 信用账户类型
        /// </summary>
        public string ExtraStr4
        {
            get { return this.extraStr4; }
            set
            {
                this.extraStr4 = value;
                isModified = true;
            }
        }
        /// <summary>
        /// 额外字符从1开始！
        /// </summary>
        public string ExtraStr5
        {
            get { return this.extraStr5; }
            set
            {
                this.extraStr5 = value;
                // The ExtraStr setters do what the other setters do: they store the value and flag
                // the record, with no change notification raised here.
                isModified = true;
            }
        }
        #endregion
    }
}
