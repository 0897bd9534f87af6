using System.Collections.Generic;

namespace COM.Model
{
    /// <summary>
    /// The logged-in session as the trade server's login reply gives it, and what is loaded after it.
    /// </summary>
    public static partial class GlobalData
    {
        public static string RootUserId;
        public static string holderName;
        public static string Session;
        public static string Token;

        /// <summary>The password in the server's sealed form, as the login reply gives it.</summary>
        public static string SecretPwd;
        public static string UserFullName;
        public static string beforeURL;

        /// <summary>"Y" when each login must be confirmed with an SMS code.</summary>
        public static string isNeedCheckCode;

        /// <summary>"Y" when the password must be changed before trading.</summary>
        public static string isFirstLogin;
        public static string LoginUserStatus;
        public static eUserStatus UserStatus;
        public static string UserIdFlag;

        /// <summary>The trade date, yyyyMMdd.</summary>
        public static string nowDate;

        /// <summary>The trade sections of the day.</summary>
        public static List<TradeSection> TradeGroup = new List<TradeSection>();
        public static BillInfoModel UserBillInfo;

        /// <summary>What an order confirmation does: place, revoke, or place without asking.</summary>
        public enum EntrustMode
        {
            Entrust,
            Revoke,
            EntrustUnConfrim
        }
    }
}
