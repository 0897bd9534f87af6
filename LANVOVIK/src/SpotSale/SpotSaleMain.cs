using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using COM.Layout;
using COM.Model;
using COM.XmlOperate;
using LANVOVIK.SpotSale.Pickup.View;
using LANVOVIK.SpotSale.Pickup.ViewModel;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using System.Windows.Navigation;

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
                        tabs.Items.Add(new TabItem { Header = page.Name, Tag = page, Content = new Frame { Content = GetPage(page.ID), NavigationUIVisibility = NavigationUIVisibility.Hidden } });
                    }
                }
            }
            if (tabs.SelectedIndex < 0 && tabs.Items.Count > 0)
            {
                tabs.SelectedIndex = 0;
            }
        }

        /// <summary>The view model of a spot-sale menu id (LANVOVIK.SpotSale.Pickup's), the list of rows its page shows and that grid's columns
        /// in ColumnLayout.xml (grid name, function id); a null view model for an id with none.</summary>
        internal static (DataGridViewModelBase vm, string rows, string grid, int funcID) PageOf(int id)
        {
            switch (id)
            {
                case 111:
                    return (AssetAndHoldViewModel.GetHoldVm(), "LstHold", "dgvSpotSaleHold", T2FuncCons.QueryHold);
                case 112:
                    return (TodayOrderViewModel.GetVm(), "LstTodayEntrust", "dgvSpotSaleQueryOrder", T2FuncCons.QueryTodayOrder);
                case 113:
                    return (TodayDealViewModel.GetVm(), "LstTodayDeal", "dgvSpotSaleNowDayDeal", T2FuncCons.QueryTodayDeal);
                case 114:
                    return (new HistoryDealViewModel(), "LstHistoryDeal", "dgvSpotSaleHistoryDeal", T2FuncCons.QueryHistoryDeal);
                case 115:
                    return (new HistoryOrderViewModel(), "LstHistoryOrder", "dgvSpotSaleHistoryOrder", T2FuncCons.QueryHistoryOrder);
                case 116:
                    return (new FundsDetailViewModel(), "LstFundsDetail", "dgvSpotSaleFundsDetail", T2FuncCons.QueryFundsDetail);
                case 120:
                    return (new LuckViewModel(), "LstLuck", "dgvSpotSaleZhongQian", T2FuncCons.QueryLuck);
                case 121:
                    return (new MatchViewModel(), "LstMatch", "dgvSpotSalePeiHao", T2FuncCons.QueryMatch);
                case 18:
                    return (new QueryFinanceViewModel(), "LstData", "dgvQueryFinance", T2FuncCons.QueryFinance);
                default:
                    return (null, null, null, 0);
            }
        }

        /// <summary>The page of a spot-sale menu id, its rows read by its view model when shown, or null for an id with none.</summary>
        private static Page GetPage(int id)
        {
            var of = PageOf(id);
            if (of.vm == null)
            {
                return null;
            }
            Page page = new PgQuery(of.vm, of.rows, of.grid, of.funcID);
            page.Loaded += (s, e) => of.vm.RefreshCurrent();
            return page;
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

        /// <summary>The trade hot keys: F2 buy, F3 sell, F4 revoke (today's orders, where a double-click cancels or
        /// amends), F7 holdings, F8 orders, F9 deals open the page of that name.</summary>
        public void ExeShortKey(Key key)
        {
            string[] names = { "买入", "卖出", "当日委托", "持仓", "委托", "成交" };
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
