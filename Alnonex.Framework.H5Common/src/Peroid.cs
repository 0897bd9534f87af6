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

        // The names the chart views use: the same periods under their names (the number is the
        // H5 wire value), plus the views' own that the quote server has no bars for.
        Peroid_Minute1 = ENUM_PEROID_1MIN, PERIOD_MIN = ENUM_PEROID_1MIN,
        Peroid_Minute5 = ENUM_PEROID_5MIN, PERIOD_MIN5 = ENUM_PEROID_5MIN,
        Peroid_Minute15 = ENUM_PEROID_15MIN, PERIOD_MIN15 = ENUM_PEROID_15MIN,
        Peroid_Minute30 = ENUM_PEROID_30MIN, PERIOD_MIN30 = ENUM_PEROID_30MIN,
        Peroid_Minute60 = ENUM_PEROID_60MIN, PERIOD_HOUR = ENUM_PEROID_60MIN,
        Peroid_Day = ENUM_PEROID_DAY, PERIOD_DAY = ENUM_PEROID_DAY,
        Peroid_Week = ENUM_PEROID_WEEK, PERIOD_WEEK = ENUM_PEROID_WEEK,
        Peroid_Month = ENUM_PEROID_MONTH, PERIOD_MONTH = ENUM_PEROID_MONTH,
        PERIOD_NONE = 0, //无周期
        PERIOD_5DAYS = 10, //5日
        PERIOD_BYS = 11, //逐笔
        Peroid_IntraDay = 12, //分时
    }
}
