using COM.Layout.LayoutOperation;
using COM.Model;
using HSUCF.SystemSecurity;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    public class KeyboardViewModel : ViewModelBase
    {
        public System.Windows.Visibility TBVisible { get; set; }
        public int SourceFlag { get; set; }
        public ObservableCollection<CCERStock> StockList;
        public ObservableCollection<CCERStock> AllStockList;
        private System.Action StockcallBack;
        public KeyboardViewModel(int flag,
        System.Action stockcallBack = null)
        {
            SourceFlag = flag;
            StockcallBack = stockcallBack;
            StockList = new ObservableCollection<CCERStock>();
            AllStockList = new ObservableCollection<CCERStock>();
        }
        private int qs;
        public void SearchStocks(string content)
        {
            bool isCurrentMenu = false;
            List<string> marketIDS = GetCurMenuMarketID();
            if (marketIDS.Contains(qs.ToString()))
            {
                isCurrentMenu = true;
            }

            // Cleared before the empty check, so an empty query leaves no results; SetQuoteStock
            // passes an empty string to clear the list.
            StockList.Clear();

            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            var stocks = AllStockList.Where(q =>
            {
                // An entry is dropped only when both parts hold: the search is outside the current
                // menu or SourceFlag is 1 or 2, and the entry is YJS under an XJS, HGT or FJS
                // panel, GGT under a CNHKT panel, any WP entry, or its Code equals its StockID
                // (MarketID digits prefixed for ZJHC and YJS).
                if ((!isCurrentMenu || (SourceFlag == 1) || (SourceFlag == 2)) &&
                 (((qs == (int)MarketID.XJS ||
                 qs == (int)MarketID.HGT ||
                 qs == (int)MarketID.FJS) &&
                 q.MarketID == (int)MarketID.YJS) ||
                 ((qs == (int)MarketID.CNHKT) &&
                 q.MarketID == (int)MarketID.GGT) ||
                 q.MarketID == (int)MarketID.WP ||
                 q.Code == ((q.MarketID == (int)MarketID.ZJHC ||
                 q.MarketID == (int)MarketID.YJS) ? (q.MarketID.ToString() + q.StockID) : q.StockID))
                )
                {
                    return false;
                }
                // Case-insensitive prefix match on code, alias or pinyin initials, or on the same
                // fields of any related stock.
                return (q.Code.StartsWith(content, StringComparison.CurrentCultureIgnoreCase) ||
                 q.Alias.StartsWith(content, StringComparison.CurrentCultureIgnoreCase)||
                 q.PYName.StartsWith(content, StringComparison.CurrentCultureIgnoreCase)||                 (q.RelateStockID!=null && q.RelateStockID.Count>0 &&
                 q.RelateStockID.Any(stock =>
            {
                return  stock.Code.StartsWith(content, StringComparison.CurrentCultureIgnoreCase) ||
                stock.Alias.StartsWith(content, StringComparison.CurrentCultureIgnoreCase) ||
                stock.PYName.StartsWith(content, StringComparison.CurrentCultureIgnoreCase);
            })));
            });

            // The Where is lazy; the filter runs in this loop and each Add raises its own change
            // notification.
            foreach (CCERStock stock in stocks)
            {
                StockList.Add(stock);
            }
        }

        /// <summary>
        /// A TYPE1 panel yields its linked market IDs plus its own; an unknown panel type yields an
        /// empty list, so no search counts as the current menu.
        /// </summary>
        public List<string> GetCurMenuMarketID()
        {

            switch (LayoutOperationV2.GetPanelType(qs))
            {
                case PANELTYPE.TYPE1:
                    var pType1Ids = LayoutOperationV2.GetPanelType1MarketIDs(qs);
                    pType1Ids.Add(qs.ToString());
                    return pType1Ids;
                case PANELTYPE.TYPE2:
                    return new List<string>() { qs.ToString() };
                case PANELTYPE.TYPE3:
                    return new List<string>() { qs.ToString() };
                case PANELTYPE.TYPE4:
                    return new List<string>() { qs.ToString() };
                default:
                    return new List<string>();
            }
        }

        public void SetQuoteStock(CCERStock curStock)
        {
            var isCurrentMenu = GetCurMenuMarketID().Contains(qs.ToString());

            var stockData = StockListProvider.GetStockDetailByIndex(curStock.StockIDIndex);

            // QH entries go on without detail data, but only the SourceFlag non-zero branch uses
            // them; SourceFlag 0 still needs detail data.
            if (stockData != null || curStock.MarketID == (int)MarketID.QH)
            {
                if (SourceFlag == 0)
                {
                    if (stockData != null)
                    {
                        // Inside the current menu the quote view switches in place; otherwise a
                        // menu click for panel qs is published with the stock.
                        if (isCurrentMenu)
                        {
                            LayoutEventPublishManage.GetInstance()
                                                    .StockChangedEventPublish
                                                    .EventPublish(new StockChangedEventArgs()
                                                    {
                                                        CcerStock = stockData.Stock,
                                                        CurrentIndex = curStock.StockIDIndex,
                                                        InstrumentKind = stockData.Stock.MarketID,
                                                        EventSource = "KeyboardViewModel.SetQuoteStock",
                                                        NewInstrumentKind = -1
                                                    });
                            MenuContent.SaveTopMenu(curStock.Name);
                        }
                        else
                        {
                            LayoutEventPublishManage.GetInstance()
                                                     .MenuItemClickedEventPublish
                                                     .EventPublish(new ClickEventArgs()
                                                     {
                                                         MenuItemID = qs,
                                                         CcerStock = stockData.Stock,
                                                         CurrentStockIndex = stockData.Index,
                                                         EventSource = "KeyboardViewModel.SetQuoteStock"
                                                     });
                        }

                        SearchStocks(string.Empty);
                    }
                }
                else
                {
                    // Runs before the panel lookup, so it fires even when no panel is found.
                    if (StockcallBack != null && StockcallBack.Method != null)
                    {
                        StockcallBack();
                    }
                    var curPanel = (from q in LayoutManageModel.ExternalItemDataList
                                    where (q.MenuItem != null && q.MenuItem.Index == qs)
                                    select q).FirstOrDefault();
                    // These early returns skip the focus update and keep the dialog open.
                    if (curPanel == null)
                    {
                        return;
                    }

                    var menuContent = curPanel.Content as MenuContent;
                    if (menuContent == null)
                    {
                        return;
                    }

                    menuContent.NavigateToMenu(null, curStock.Name);

                    var stockInfo = (from q in menuContent.SelectStocks
                                     where q.Stock.Code == curStock.Code &&
                                     q.Stock.Market == curStock.Market
                                     select q).FirstOrDefault();
                    // The code is set only when the stock is in the menu's list, matched on both
                    // Code and Market.
                    if( stockInfo != null)
                    menuContent.StockCode = curStock.Code;
                    

                }
            }

            // Focus moves to ControlContainer only when the main window had it and the search did
            // not come from the quote view.
            WindowManageHelper.CurrentFocusedWindow =
                WindowManageHelper.CurrentFocusedWindow == WindowManageHelper.WindowName.MainWindow
                && SourceFlag != 0 ? WindowManageHelper.WindowName.ControlContainer :
                WindowManageHelper.CurrentFocusedWindow;

            // The LayoutId setting is cleared only while the main window keeps focus.
            if(WindowManageHelper.CurrentFocusedWindow == WindowManageHelper.WindowName.MainWindow)
            {
                CCERChLib.SetLocalConfigValue("LayoutId", string.Empty);
            }
            WindowManageHelper.CloseWindow();
        }
    }
}
