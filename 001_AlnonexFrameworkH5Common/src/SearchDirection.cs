namespace Alnonex.Framework.H5Common
{
    public enum SearchDirection
    {
        /// <summary>
        /// Starts at 1, so default(SearchDirection) is 0, no named direction.
        /// </summary>
        ENUM_FORWARD = 1, //向前查找
        ENUM_BACKWARD = 2 //向后查找
    }
}
