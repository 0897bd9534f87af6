namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// K线复权模式
    /// </summary>
    public enum Kmode
    {
        /// <summary>
        /// Zero, so original unadjusted candles are the default Kmode value.
        /// </summary>
        ENUM_CANDLE_ORIGINA = 0,//原始K线
        ENUM_CANDLE_FORWARD = 1,//前复权
        ENUM_CANDLE_BACKWARD = 2//后复权
    };
}
