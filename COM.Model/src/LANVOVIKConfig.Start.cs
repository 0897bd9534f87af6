namespace COM.Model
{
    /// <summary>
    /// The settings the start (LANVOVIK) reads at the login: exe.config appSettings and SystemSettings.xml.
    /// </summary>
    public static partial class LANVOVIKConfig
    {
        /// <summary>0: the T2 licence from the local configuration; 1: from the H5 server, checked for expiry.</summary>
        public static int licenseFlag;
        public static string MsgError;
        public static string NotSelect;
        /// <summary>"0": the message center pushes are subscribed.</summary>
        public static string IsMC;
        public static bool UseBlock;
        public static bool GetT2Name;
        public static int FivePostionCount;
        /// <summary>Minutes between two T2 heartbeats.</summary>
        public static int HeartInterval;
        public static int H5ServerInterval;
        /// <summary>Seconds after which the login window clears its message.</summary>
        public static int LoginClearCount;
        public static int BatchTimeSpan;
        public static bool ShowFollow;
        public static bool PushSort;
        public static int SortSpan;
        public static bool ShowClientGuide;
        public static bool IsShowUpDown;
        public static bool IsShowLeftMenu;
        public static int PageSize;
        public static int MaxQueryAmount;
        public static bool IsEncrypt;
        public static string StrEncrypt;
        public static bool IsShowBlackCap;
        /// <summary>The update server; empty: no update check.</summary>
        public static string UpdateUrl = string.Empty;
        public static string H5ServerPath;
    }
}
