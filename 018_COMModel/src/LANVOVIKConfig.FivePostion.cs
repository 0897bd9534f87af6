namespace COM.Model
{
    public static partial class LANVOVIKConfig
    {
        /// <summary>The levels of the order book shown (App.config DelistGear, read at login).</summary>
        public static int FivePostionCount = 5;
    }
}
