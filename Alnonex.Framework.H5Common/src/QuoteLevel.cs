namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// 行情推送级别
    /// </summary>
    public enum QuoteLevel
    {
        /// <summary>
        /// 一档行情
        /// </summary>
        LevelOne = 1,
        /// <summary>
        /// 二档行情
        /// </summary>
        LevelTwo = 2,
    }
}
