/*
 * Shared separators, market query codes, spellings of true, date format patterns and carbon
 * trading configuration keys used across the program.
 */
namespace COM.Const
{
    public class CommonConstants
    {
        public const string DOT = ".";
        /// <summary>
        /// Char form of DOT, for calls that take a single char rather than a string.
        /// </summary>
        public const char DOT_CHAR = '.';
        public const string STR_OTH = "OTH";
        public const string COMMA = ",";
        //全部市场query code
        public const string MARKET_ALL = "ALLMARKET";
        public const string ALL = "ALL";
        //bool 类型 TRUE
        public const string TRUE_UPPER = "TRUE";
        public const string TRUE_LOWER = "true";
        public const string DATEFORMAT_YYYYMM = "yyyyMM";
        public const string DATEFORMAT_YYYY = "yyyy";
        // 碳交易 配置 KEY
        public const string CCER_AREA = "CCERArea";
        public const string CCER_PROJECT = "CCERProject";
    }
}
