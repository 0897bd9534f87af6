namespace COM.T2
{
    /// <summary>
    /// 返回字段
    /// </summary>
    public class T2RespField
    {
        /// <summary>
        /// 操作成功
        /// </summary>
        public const string Result = "result";
    }

}
