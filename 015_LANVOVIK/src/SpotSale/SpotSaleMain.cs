using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using COM.Layout;
using COM.Model;
using COM.XmlOperate;

namespace LANVOVIK.SpotSale.Main
{
    /// <summary>
    /// The spot-sale trade view of the main window's trade area (menu 11111): its pages are the spot-sale menus
    /// (SpotSaleXmlHelper.GetMenus), one tab each; the main window hands it its layout and lock delegates.
    /// </summary>
    public class SpotSaleMain : UserControl
    {
        private readonly TabControl tabs = new TabControl();

        public event Action Mintrade;
        public event Action MaxTrade;
        /// <summary>Binds the trade hot keys again after the trade settings changed.</summary>
        public Func<bool> resetHotKey;
        /// <summary>Locks the screen with a reason (the server asked for a new login).</summary>
        public Action<string> reLogin;

        /// <summary>The menu id of the page shown, or -1.</summary>
        public int curPageId = -1;

        private LayoutOperation.TrendState tradeState = LayoutOperation.TrendState.Open;

        public SpotSaleMain()
        {
            this.Content = tabs;
            tabs.SelectionChanged += (s, e) =>
            {
                MenuInfo menu = (tabs.SelectedItem as TabItem)?.Tag as MenuInfo;
                curPageId = menu != null ? menu.ID : -1;
            };
        }

        /// <summary>Builds the tabs of the spot-sale menus (once) and shows the first.</summary>
        public void LoadUc()
        {
            if (tabs.Items.Count == 0)
            {
                foreach (MenuInfo menu in SpotSaleXmlHelper.GetMenus())
                {
                    foreach (MenuInfo page in menu.Children.Count > 0 ? menu.Children : new List<MenuInfo> { menu })
                    {
                        tabs.Items.Add(new TabItem { Header = page.Name, Tag = page });
                    }
                }
            }
            if (tabs.SelectedIndex < 0 && tabs.Items.Count > 0)
            {
                tabs.SelectedIndex = 0;
            }
        }

        public void UnLoadUc()
        {
            tabs.SelectedIndex = -1;
        }

        /// <summary>Shows the page of curPageId again.</summary>
        public void LoadPage()
        {
            LoadUc();
            foreach (TabItem item in tabs.Items)
            {
                if ((item.Tag as MenuInfo)?.ID == curPageId)
                {
                    tabs.SelectedItem = item;
                }
            }
        }

        public void SetTradeState(LayoutOperation.TrendState state)
        {
            tradeState = state;
            if (state == LayoutOperation.TrendState.Min)
            {
                Mintrade?.Invoke();
            }
            else if (state == LayoutOperation.TrendState.MAX)
            {
                MaxTrade?.Invoke();
            }
        }

        /// <summary>Reads the page shown again (new account or goods).</summary>
        public void RefreshCurrentCtrl()
        {
            TabItem shown = tabs.SelectedItem as TabItem;
            tabs.SelectedItem = null;
            tabs.SelectedItem = shown;
        }

        /// <summary>The trade hot keys: F2 buy, F3 sell, F4 revoke, F7 holdings, F8 orders, F9 deals open the page of
        /// that name.</summary>
        public void ExeShortKey(Key key)
        {
            string[] names = { "买入", "卖出", "撤单", "持仓", "委托", "成交" };
            Key[] keys = { Key.F2, Key.F3, Key.F4, Key.F7, Key.F8, Key.F9 };
            int index = Array.IndexOf(keys, key);
            if (index < 0)
            {
                return;
            }
            LoadUc();
            foreach (TabItem item in tabs.Items)
            {
                if (Convert.ToString(item.Header).Contains(names[index]))
                {
                    tabs.SelectedItem = item;
                    return;
                }
            }
        }
    }
}
