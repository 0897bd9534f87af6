namespace Alnonex.Framework.H5Common
{
    public enum SearchDirection
    {
        /// <summary>
        /// Starts at 1, so default(SearchDirection) is 0, no named direction.
        /// </summary>
        ENUM_FORWARD = 1, //向前查找
        ENUM_BACKWARD = 2, //向后查找
        /// <summary>
        /// Ticks later than the newest one a snapshot already holds (H5ServiceCaller.SetLatestTick).
        /// </summary>
        Later = 3,
        /// <summary>
        /// The newest ticks, counted back from the last one.
        /// </summary>
        Backward = 4
    }
}
