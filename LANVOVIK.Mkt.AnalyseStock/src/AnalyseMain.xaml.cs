using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using COM.Interface;
using COM.Layout;
using COM.Model;
using DB.Database;
using H5SDK.Connection;
using HSUCF.WPF.Core;
using IUV.Engine.QFormula;
using LANVOVIK.Mkt.AnalyseStock.Command;
using LANVOVIK.Mkt.AnalyseStock.Executer;
using LANVOVIK.Mkt.AnalyseStock.ViewModel;
using ModulusFE;

namespace LANVOVIK.Mkt.AnalyseStock
{
    /// <summary>
    /// The analysis plugin of the main window's quote area (plugin 1003): the time chart, the
    /// K-line, F10 (the goods' information) and F1 (its ticks) of the goods chosen in the quote
    /// lists (Database.QuoteStock), one at a time by the layout's panel id, beside its five levels.
    /// </summary>
    public partial class AnalyseMain : UserControl, RegistEventIF
    {
        private readonly KLineViewModel kLineViewModel = new KLineViewModel();
        private readonly TrendChartViewModel trendViewModel = new TrendChartViewModel();

        /// <summary>The plugin made last; the formula engine refreshes it.</summary>
        public static AnalyseMain Singleton { get; private set; }

        public QFormulaEngine QFormulaEngine { get; set; }

        public AnalyseMain()
        {
            InitializeComponent();
            Singleton = this;
            Helper.QFormula.InitQFormula(true);
            kLineChart.ViewModel = kLineViewModel;
            kLineViewModel.initialComplete += () => kLineChart.initialCompleteEvent(kLineViewModel.StockKLineInfo);
            trendViewModel.initialComplete += DrawTimeChart;
            trendViewModel.SetStyle(timeChart);
            trendViewModel.SetStyle(timeChart.MainChartPanel);
            SetAnalyseZIndexFormer();
        }

        /// <summary>Shows the goods chosen in the quote lists, or the one shown again when it is the same.</summary>
        public void RefreshCurrentStock()
        {
            CCERStock stock = Database.QuoteStock;
            if (stock == null)
            {
                return;
            }
            quoPanel.DataContext = stock;
            // The K-line view's watchlist button reads the goods shown and the watchlist from the session.
            CurrentApp.Session["MaketData"] = new MaketData { ActiveStock = stock };
            CurrentApp.Session["AppConfigReader"] = CurrentApp.Session["AppConfigReader"] ?? new AppConfigReader();
            kLineViewModel.RefreshCurrentStock(stock);
            trendViewModel.RefreshCurrentStock(stock);
            fTenPanel.Text = Information(stock);
            SpotData spot = H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, MarketNo(stock));
            if (spot != null)
            {
                SnapShotCaches.Instance?.copy(stock, spot);
                H5ServiceCaller.SetLatestTick(spot, SearchDirection.Backward, stock.SharesPerHand, 50);
            }
            fOnePanel.ItemsSource = spot?.Transactions;
        }

        /// <summary>The five levels show under every trade menu except the discontinuous market's (11113), which has no order book.</summary>
        public void SetQuotePanelContinueVisible(int id)
        {
            quoPanel.Visibility = id == 11113 ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>The plugin is shown: its events count among those let go at the next switch.</summary>
        public void AddObjectListData()
        {
            ObjectListData.RegistEventList.Add(this);
            RegistEvent();
        }

        /// <summary>Brings the panel of the layout's panel id to the front; the time chart when none is set.</summary>
        public void SetAnalyseZIndexFormer()
        {
            int panelId = LayoutOperation.CurLayout.CurPanelId;
            UIElement[] panels = { timeChart, kLineChart, fTenPanel, fOnePanel };
            int shown = panelId >= (int)LayoutOperation.PANELTYPE.TimeChart && panelId <= (int)LayoutOperation.PANELTYPE.FOne ? panelId - 1 : 0;
            for (int i = 0; i < panels.Length; i++)
            {
                Panel.SetZIndex(panels[i], i == shown ? 1 : 0);
                panels[i].Visibility = i == shown ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>Shows the goods chosen and follows the layout's panel id while the plugin shows.</summary>
        public void RegistEvent()
        {
            LayoutOperation.CurLayout.curPanelIdChanged -= SetAnalyseZIndexFormer;
            LayoutOperation.CurLayout.curPanelIdChanged += SetAnalyseZIndexFormer;
            RefreshCurrentStock();
        }

        public void CancelEvent()
        {
            LayoutOperation.CurLayout.curPanelIdChanged -= SetAnalyseZIndexFormer;
        }

        /// <summary>A formula changed: the K-line, whose indicators the formulas make, is drawn again.</summary>
        public void RefreshQformula()
        {
            if (kLineViewModel.StockKLineInfo != null)
            {
                kLineChart.initialCompleteEvent(kLineViewModel.StockKLineInfo);
            }
        }

        private void DrawTimeChart()
        {
            timeChart.PrimarySeries.Items.Clear();
            timeChart.PrimarySeries.Items.AddRange(trendViewModel.StockTrendInfo.Select(p => p.Quotation.Last).Cast<object>());
        }

        private static int MarketNo(Stock stock)
        {
            return H5CommonData.MicMarketNoDic[stock.HqTypeCode.Split('.').First()];
        }

        private static string Information(CCERStock stock)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(stock.ProdCode + " " + stock.ProdName);
            text.AppendLine("市场：" + stock.MarketName);
            text.AppendLine("项目类型：" + stock.ProjectTypeName);
            text.AppendLine("地区：" + stock.AreaName);
            text.AppendLine("签发年份：" + stock.IssuedYear);
            text.AppendLine("起止日期：" + stock.StartDate + " - " + stock.EndDate);
            text.AppendLine();
            text.AppendLine(stock.ZixunContent);
            return text.ToString();
        }
    }
}
