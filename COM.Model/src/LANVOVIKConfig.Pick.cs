namespace COM.Model
{
    public static partial class LANVOVIKConfig
    {
        /// <summary>Every level of the order book may be picked (摘), not only the best.</summary>
        public static bool PickFlag;
    }
}
