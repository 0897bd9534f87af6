using COM.XmlOperate;

namespace LANVOVIK
{
    /// <summary>
    /// The main menus that open a trade view in the main window's trade area.
    /// </summary>
    public enum eDataFlag
    {
        /// <summary>Continuous spot sale: SpotSaleMain.</summary>
        trade = Const.CONTINU_SALE,
        /// <summary>Continuous trade: ContinuousMain.</summary>
        eMOdeln = Const.CONTINU_SE,
        /// <summary>Listing (hang) trade: TradeMain; its entries are hang * 10 + n.</summary>
        hang = Const.TRADE_HANG
    }
}
