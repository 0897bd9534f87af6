namespace COM.Model
{
    /// <summary>
    /// The program's fixed settings and message captions.
    /// </summary>
    public static partial class LANVOVIKConfig
    {
        public static string MsgInfo = "提示";
    }
}
