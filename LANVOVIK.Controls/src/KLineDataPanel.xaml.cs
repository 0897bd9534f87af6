/*
 * Shows a stock's K-line entries as a paged table in a window. The constructor stores the stock,
 * period and entry list, and sets the pager's total to the entry count. Each page change then
 * rebuilds the visible rows from the stored list, newest first, as display objects with scaled
 * prices and a formatted date.
 */
using COM.Model;
using LANVOVIK.Util;
using Alnonex.Framework.H5Common;
using HSUCF.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.Controls
{
    /// <summary>
    /// KLineDataPanel.xaml 的交互逻辑
    /// </summary>
    public partial class KLineDataPanel : HsWindow
    {
        private Stock CurrentStock;

        private Peroid Curperoid;
        private List<Kentity> KentityList;
        /// <summary>
        /// A null list leaves the pager's total unset, and every later page request then yields an
        /// empty list.
        /// </summary>
        public KLineDataPanel(Stock stock, Peroid curperoid,List<Kentity> kentityList)
        {
            InitializeComponent();
            this.CurrentStock = stock;
            this.Curperoid = curperoid;
            this.KentityList = kentityList;
            if (null != kentityList)
            {
                this.ListPagination.TotalCount = kentityList.Count;
                return;
            }
           
        }
        private void ListPagination_PageIndexChanged(DependencyObject o, PageIndexChangedEventArgs e)
        {
            // Rows are rebuilt from the full stored list on every page change, so the list is
            // sorted again each time.
            this.kLineDataList.ItemsSource = this.GetKentityList(this.ListPagination.PageSize, this.ListPagination.CurrentPageIndex,this.KentityList);
        }
        private List<KentityData> GetKentityList(int pageSize, int pageNo,List<Kentity> kentityList)
        {
            List<KentityData> result = new List<KentityData>();
            if (kentityList == null)
            {
                return result;
            }
            else
            {

                // Sorting produces a new list, so the caller's list keeps its order; the newest
                // entries land on page one.
                List<Kentity> kentityLists = kentityList.OrderByDescending(x => x.date_time).ToList();

                // Page numbers count from 1. With pageSize 20 and pageNo 2, startIndex is 20 and
                // endIndex is Math.Min(40, count), so 25 entries give rows 20 to 24. A pageNo of 0
                // or less, or a page past the end, fails the check below and returns an empty
                // list.
                int startIndex = pageNo * pageSize - pageSize;
                int endIndex = Math.Min(pageNo * pageSize, kentityLists.Count);
                if (startIndex >= 0 && startIndex < endIndex)
                {
                    for (int i = startIndex; i < endIndex; i++)
                    {
                        // Null entries are skipped, so a page may hold fewer rows than pageSize.
                        if (kentityLists[i] != null)
                        {
                            KentityData kentityData = new KentityData();
                            kentityData.dateTime = kentityLists[i].date_time.ToDateTime().ToString("yyyy-MM-dd");
                            // Prices are divided by 1000, so a stored 12345 shows as 12.345.
                            kentityData.openPx = kentityLists[i].new_px / 1000M;
                            kentityData.highPx = kentityLists[i].high_px / 1000M;
                            kentityData.lowPx = kentityLists[i].low_px / 1000M;
                            kentityData.closePx = kentityLists[i].close_px / 1000M;
                            kentityData.businessAmount = kentityLists[i].business_balance / 100M;
                            kentityData.businessBalance = kentityLists[i].business_amount;
                            kentityData.priceChangeRate = kentityLists[i].PCR;
                            kentityData.priceChange = kentityLists[i].priceChange;

                            result.Add(kentityData);
                            
                        }
                    }
                    return result;
                }

                return result;
            }
        }
    }
}
