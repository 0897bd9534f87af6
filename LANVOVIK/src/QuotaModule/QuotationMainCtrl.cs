using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using COM.Model;
using COM.XmlOperate;
using DB.Database;
using H5SDK.Connection;

namespace H5SDK.QuotaModule.View
{
    /// <summary>
    /// The quote grid (plugin 1000): the goods of the quote caches (SnapShotCaches) with their quotes, those of
    /// the current menu's market. A double click buys at the last price, a right click sells; a chosen goods
    /// becomes the quote screen's goods (Database.QuoteStock). F5 asks the main window to read the markets again.
    /// </summary>
    public class QuotationMainCtrl : UserControl
    {
        /// <summary>The grid of goods.</summary>
        public DataGrid browser_QuotaGrid = new DataGrid { IsReadOnly = true, AutoGenerateColumns = false };

        private Action<decimal> quickBuy;
        private Action<decimal> quickSell;
        private Action reInitMarket;
        private int menuId = -1;

        public QuotationMainCtrl()
        {
            browser_QuotaGrid.Columns.Add(new DataGridTextColumn { Header = "代码", Binding = new System.Windows.Data.Binding("ProdCode") });
            browser_QuotaGrid.Columns.Add(new DataGridTextColumn { Header = "名称", Binding = new System.Windows.Data.Binding("ProdName") });
            browser_QuotaGrid.Columns.Add(new DataGridTextColumn { Header = "最新价", Binding = new System.Windows.Data.Binding("LastPx") });
            browser_QuotaGrid.SelectionChanged += (s, e) =>
            {
                CCERStock stock = browser_QuotaGrid.SelectedItem as CCERStock;
                if (stock != null)
                {
                    Database.QuoteStock = stock;
                }
            };
            browser_QuotaGrid.MouseDoubleClick += (s, e) => Quick(quickBuy);
            browser_QuotaGrid.MouseRightButtonUp += (s, e) => Quick(quickSell);
            browser_QuotaGrid.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.F5)
                {
                    reInitMarket?.Invoke();
                }
            };
            this.Content = browser_QuotaGrid;
        }

        /// <summary>Lists the goods again (after the markets were read).</summary>
        public void InitialQuotaGrid()
        {
            browser_QuotaGrid.ItemsSource = Goods(menuId);
        }

        /// <summary>Shows the grid for a menu (the goods of the menu's market, or all), with the quick-trade actions.</summary>
        public void SetZindexMaxQuotaGrid(int menuId, Action<decimal> quickBuy, Action<decimal> quickSell)
        {
            this.menuId = menuId;
            this.quickBuy = quickBuy;
            this.quickSell = quickSell;
            Panel.SetZIndex(this, 5);
            this.Visibility = System.Windows.Visibility.Visible;
            InitialQuotaGrid();
        }

        /// <summary>No goods is chosen any more.</summary>
        public void HideCurQuot()
        {
            browser_QuotaGrid.SelectedItem = null;
        }

        /// <summary>Before a new login: no goods is chosen and the list waits for the new session's markets.</summary>
        public void ReLoginHideCurQuot()
        {
            HideCurQuot();
            browser_QuotaGrid.ItemsSource = null;
        }

        /// <summary>The window closes: the grid lets go of the goods.</summary>
        public void MainCloseEvent()
        {
            browser_QuotaGrid.ItemsSource = null;
            quickBuy = quickSell = null;
            reInitMarket = null;
        }

        public void RegisterDelistRefreshRequest(Action reInitMarket)
        {
            this.reInitMarket = reInitMarket;
        }

        private void Quick(Action<decimal> action)
        {
            CCERStock stock = browser_QuotaGrid.SelectedItem as CCERStock;
            if (stock != null && action != null)
            {
                action(stock.LastPx);
            }
        }

        private static List<CCERStock> Goods(int menuId)
        {
            List<string> markets = XmlGlobal.marketBelongList.Where(m => m.MenuID == menuId).Select(m => m.MarketCode).ToList();
            return SnapShotCaches.Instance.AllmarketStockList
                .Where(kv => markets.Count == 0 || markets.Any(m => kv.Key.StartsWith(m)))
                .SelectMany(kv => kv.Value).ToList();
        }
    }
}
