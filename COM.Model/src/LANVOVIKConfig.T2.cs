namespace COM.Model
{
    public static partial class LANVOVIKConfig
    {
        /// <summary>Texts shown when the trade server is not connected, or sends an empty reply.</summary>
        public static string T2Disconnect = "交易服务器未连接";
        public static string T2ReturnNull = "交易服务器无返回数据";
    }
}
