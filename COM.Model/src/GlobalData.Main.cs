namespace COM.Model
{
    /// <summary>
    /// The main window's state shared with the views it opens.
    /// </summary>
    public static partial class GlobalData
    {
        /// <summary>The quote (H5) link is up; set by the main window's connection events.</summary>
        public static bool IsH5Connect;

        /// <summary>The last chosen menu is a listing (hang) trade menu.</summary>
        public static bool IsListingTrade;

        /// <summary>The screen is locked (heartbeat failure, auto-lock, the lock button).</summary>
        public static bool IsLock;

        /// <summary>A text box has the keys: the quote area's keyboard wizard does not open.</summary>
        public static bool IsStopHandleKeyboardWizard;

        /// <summary>The smallest height of the trade row under the quotes.</summary>
        public static double TradeGridRowMinHeight = 30;

        /// <summary>The reason shown on the lock screen.</summary>
        public static string WndLockData = string.Empty;
    }
}
