/*
 * Holds the fixed string codes for dictionary entries: on/off and yes/no flags, block type codes,
 * textual booleans, devtools state and buy/sell entrust types.
 */
namespace COM.Const
{
    /// <summary>
    /// 常量指类值不变的量,存放在这里集中管理哈
    /// </summary>
    public class DictEntryConstants
    {
        /// <summary>
        /// Switch, yes/no and devtools values all reuse "1" and "0", so a stored value alone does
        /// not tell which of these pairs it belongs to.
        /// </summary>
        public const string SWITCH_STATUS_ON = "1";
        public const string SWITCH_STATUS_OFF = "0";
        public const string YES = "1";
        public const string NO = "0";
        public const string BLOCK_TYPE_SYSTEMGROUP = "SG";
        public const string BLOCK_TYPE_CUSTOMIZEGROUP = "CG";
        public const string BLOCK_TYPE_SYSTEM = "SS";
        public const string BLOCK_TYPE_CUSTOMIZE = "CS";
        public const string TRUE = "true";
        public const string FALSE = "false";

        public const string DEVTOOLS_OPEN = "1";
        public const string DEVTOOLS_CLOSE = "0";
        /// <summary>
        /// 委托类型-买
        /// </summary>
        public const string ENTRUST_BUY = "1";
        /// <summary>
        /// 委托类型-卖
        /// </summary>
        public const string ENTRUST_SELL = "2";
    }
}
