namespace COM.XmlOperate
{
    public static partial class XmlGlobal
    {
        /// <summary>Set once the quote init (SdkConnection.GetMarketList) loaded every market and board.</summary>
        public static bool H5InitSuccess;
    }
}
