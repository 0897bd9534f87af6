using System;

namespace DB.Database
{
    public static partial class Database
    {
        /// <summary>The main window's current menu id (LANVOVIKConfig's menu ids, or a web menu's).</summary>
        public static int CurMainMenuID;

        /// <summary>The K-line period the charts show (H5 period number).</summary>
        public static int KlinePeroid = 6;

        /// <summary>Raised with a menu id when a view asks the main window to open that menu.</summary>
        public static event Action<int> MainLeftMenuChangeEvent;

    }
}
