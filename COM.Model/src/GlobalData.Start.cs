using System.Collections.Generic;
using System.Windows;

namespace COM.Model
{
    /// <summary>
    /// The state the login window keeps for the main window.
    /// </summary>
    public static partial class GlobalData
    {
        /// <summary>The main window has been opened (a later login shows it again).</summary>
        public static bool IsOpenOptional;
        /// <summary>The trader pays fees (T2 validUserIsPayFees): the listing menus 22876/22877/22878 are his.</summary>
        public static bool IsPayFees;
        public static bool IsShowT2Cmd;
        /// <summary>The market status from the server (T2 306719).</summary>
        public static int marketStatus;
        /// <summary>The ids of the system menus put first in the menu list.</summary>
        public static List<int> MenuIdList = new List<int>();
        /// <summary>The skin dictionary applied last, and its colour dictionary.</summary>
        public static ResourceDictionary G_OldSkinDict { get { return (ResourceDictionary)oldSkinDict; } set { oldSkinDict = value; } }
        public static ResourceDictionary G_OldColorStyleDict { get { return (ResourceDictionary)oldColorStyleDict; } set { oldColorStyleDict = value; } }

        // Kept as object: a field of a WPF type would stop GlobalData from loading where WPF is absent (the tests).
        private static object oldSkinDict;
        private static object oldColorStyleDict;

        /// <summary>
        /// Starts the hot-key table empty: XMLOperate fills it from the user's settings, adding each key
        /// once.
        /// </summary>
        public static void InitKeys()
        {
            BtnHotKey.Clear();
        }
    }
}
