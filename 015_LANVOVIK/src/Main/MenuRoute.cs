using System.Collections.Generic;
using COM.Model;

namespace LANVOVIK
{
    /// <summary>The views the main window's menu router (MainWnd.MainMenuChanged) opens.</summary>
    public enum MenuView
    {
        /// <summary>Not opened: a web menu without its page.</summary>
        None,
        /// <summary>SpotSaleMain, with the quote grid.</summary>
        SpotSale,
        /// <summary>ContinuousMain, with the quote grid.</summary>
        Continuous,
        /// <summary>The quote grid alone, with quick buy and sell.</summary>
        SpotQuote,
        /// <summary>The listing trade's TradeMain (a listing entry opens its page).</summary>
        TradeHang,
        /// <summary>The quote grid, once it has loaded.</summary>
        QuoteGrid,
        /// <summary>The menu's web page.</summary>
        WebPage
    }

    /// <summary>
    /// The menu router's choice: which view a menu id opens, and the menu of an id in the user's menus.
    /// </summary>
    public static class MenuRoute
    {
        /// <summary>The menu of the id among the groups and their entries, or null.</summary>
        public static MenuInfo Find(IEnumerable<MenuInfo> menus, int id)
        {
            foreach (var item in menus)
            {
                if (id == item.ID)
                {
                    return item;
                }
                foreach (var children in item.Children)
                {
                    if (id == children.ID)
                    {
                        return children;
                    }
                }
            }
            return null;
        }

        public static MenuView ViewOf(int id, MenuInfo menu)
        {
            //添加H5菜单点击URL是空的情况，不允许菜单打开
            if (null != menu && menu.FuncType != FuncType.LocalFunc && menu.IndexURL == "" && id != LANVOVIKConfig.TransactID)
            {
                return MenuView.None;
            }
            switch (id)
            {
                case LANVOVIKConfig.TransactID:
                    return MenuView.SpotSale;
                case LANVOVIKConfig.CTransactID:
                    return MenuView.Continuous;
                case LANVOVIKConfig.SpotTradeID:
                    return MenuView.SpotQuote;
                case LANVOVIKConfig.TradeHangID:
                case 111141:
                case 111142:
                case 111143:
                case 111144:
                    return MenuView.TradeHang;
                case LANVOVIKConfig.StockAnalyseAID:
                    return MenuView.QuoteGrid;
                default:
                    return MenuView.WebPage;
            }
        }
    }
}
