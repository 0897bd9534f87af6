namespace Alnonex.Framework.H5Common
{
    public enum SubType
    {
        /// <summary>
        /// Implicit values 0 to 2, so Over is the default value.
        /// </summary>
        Over, //覆盖
        Add, //追加
        Cancel //取消
    }
}
