namespace Alnonex.Framework.H5Common
{
    //排序类型
    public enum SortType
    {
        /// <summary>
        /// Implicit values: Asc is 0 and the default; Desc is 1.
        /// </summary>
        Asc, //升序
        Desc //降序
    }
}
