using System.Collections.Generic;

namespace COM.Model
{
    /// <summary>
    /// The state of the logged-in session and the settings read at start, shared by every part.
    /// </summary>
    public static partial class GlobalData
    {
        public static string UserId;
        private static string account;

        /// <summary>The logged-in account; a change is told to AccountChanged (the main window).</summary>
        public static string Account
        {
            get { return account; }
            set
            {
                bool changed = account != value;
                account = value;
                if (changed)
                {
                    AccountChanged?.Invoke(value);
                }
            }
        }

        public static event System.Action<string> AccountChanged;

        /// <summary>"1" when the user is a middleman.</summary>
        public static string MiddleMan;

        /// <summary>Cleared when the spot-sale menus have no visible finance menu (ID 18).</summary>
        public static bool HasFinance = true;

        /// <summary>The spot-sale button hot keys, by button name (btnBuy, btnSell, btnRevoke ...).</summary>
        public static Dictionary<string, HotKeyModel> BtnHotKey = new Dictionary<string, HotKeyModel>();

        /// <summary>Heights of the trade panel, as created in TradePanelHeightSettings.xml.</summary>
        public static double TradePanelHeight = 180;
        public static double TradePanelHeightGP = 280;

        /// <summary>From SystemSettings.xml: IsGetOnePrice, CanNoName, ShowZiXun.</summary>
        public static bool IsTradeGetOnePrice;
        public static bool CanNoName;
        public static bool ShowZiXun;
    }
}
