namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// K线周期
    /// </summary>
    public enum Peroid
    {
        /// <summary>
        /// Ordered 1 to 9, shortest to longest; default(Peroid) is 0, which names no period.
        /// </summary>
        ENUM_PEROID_1MIN = 1, //1分钟K线
        ENUM_PEROID_5MIN = 2, //5分钟K线
        ENUM_PEROID_15MIN = 3, //15分钟K线
        ENUM_PEROID_30MIN = 4, //30分钟K线
        ENUM_PEROID_60MIN = 5, //60分钟K线
        ENUM_PEROID_DAY = 6, //日线
        ENUM_PEROID_WEEK = 7, //周线
        ENUM_PEROID_MONTH = 8, //月线
        ENUM_PEROID_YEAR = 9, //年线
    }
}
