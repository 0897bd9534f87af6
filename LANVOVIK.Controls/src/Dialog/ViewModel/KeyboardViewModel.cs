using COM.Layout;
using COM.Model;
using DB.Database;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    /// <summary>
    /// 键盘精灵: finds goods of the quote lists by the start of their code, name or pinyin initials, and
    /// opens the chosen one (SourceFlag 0: the quote view's time chart; otherwise the caller's callback).
    /// </summary>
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
            // Every goods of the quote lists (filled when the quote server's goods are read).
            AllStockList = new ObservableCollection<CCERStock>(Database.AllStockList);
        }
        public void SearchStocks(string content)
        {
            // Cleared before the empty check, so an empty query leaves no results; SetQuoteStock
            // passes an empty string to clear the list.
            StockList.Clear();

            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            // Case-insensitive prefix match on code, name or any of the name's pinyin initials.
            var stocks = AllStockList.Where(q =>
                q.ProdCode.StartsWith(content, StringComparison.CurrentCultureIgnoreCase) ||
                q.ProdName.StartsWith(content, StringComparison.CurrentCultureIgnoreCase) ||
                q.FirstPinyin.Any(pinyin => pinyin.StartsWith(content, StringComparison.CurrentCultureIgnoreCase)));

            // The Where is lazy; the filter runs in this loop and each Add raises its own change
            // notification.
            foreach (CCERStock stock in stocks)
            {
                StockList.Add(stock);
            }
        }

        /// <summary>
        /// SourceFlag 0 (the quote view) makes the goods the quote goods and shows its time chart;
        /// any other source hands it to the caller's callback. The wizard closes itself after.
        /// </summary>
        public void SetQuoteStock(CCERStock curStock)
        {
            if (SourceFlag == 0)
            {
                Database.QuoteStock = curStock;
                LayoutOperation.CurLayout.CurPanelId = Convert.ToInt32(LayoutOperation.PANELTYPE.TimeChart);
                LayoutOperation.CurLayout.CurPluginId = 1003;
                SearchStocks(string.Empty);
            }
            else if (StockcallBack != null && StockcallBack.Method != null)
            {
                StockcallBack();
            }
        }
    }
}
