using COM.XmlOperate;

namespace LANVOVIK
{
    /// <summary>
    /// The main menu ids by the names the trade button uses (this version's ids, COM.XmlOperate.Const).
    /// </summary>
    public static class BaseConst
    {
        public enum MainMenuID
        {
            /// <summary>The spot-sale view.</summary>
            AG_BUY = Const.CONTINU_SALE,
            /// <summary>The listing trade view (and its entries HANGQING * 10 + n).</summary>
            HANGQING = Const.TRADE_HANG,
            /// <summary>The listing trade's pages: buy, sell, revoke, settings (the view's sub form is the last digit).</summary>
            GB_HANGQING = Const.TRADE_HANG_BUY,
            GB_XIUXIANGU = Const.TRADE_HANG_SELL,
            GB_WEITUOCHAXUN = Const.TRADE_HANG_REVOKE,
            GB_CHENGJIAOCHAXUN = Const.TRADE_HANG_SET,
            /// <summary>Browse quotes only: never back to a trade view.</summary>
            YINAI = Const.BROWSE_QUOTE
        }
    }
}
