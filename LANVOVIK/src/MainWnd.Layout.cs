/*
 * Builds the main window's whole visual tree in code and wires its window events and key commands.
 * InitializeComponent creates the root grid, a two-column content area whose title and status rows
 * share heights with the inner ContinuTrans grid, quote and trade panels divided by a row
 * splitter, a status bar, and a flyout menu whose groups come from the system menu list.
 * AddCommandBinding registers a command with its handler and any unmodified keys. AddButton
 * creates each button, adds it to a panel and hooks its click.
 */
using LANVOVIK.Mkt.AnalyseStock;
using System;
using H5SDK.QuotaModule.View;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace LANVOVIK
{
    /// <summary>
    /// H5交易终端的主窗口
    /// </summary>
    public partial class MainWnd : HsWindow, IHandle<string>, IHandle<int>
    {
        #region 界面布局

        /// <summary>
        /// Refers to this window itself. InitializeComponent sets it and hooks the window events
        /// through it.
        /// </summary>
        internal MainWnd MinWind;
        internal Grid root;
        internal Border bdroot;
        internal HsProgressRing pgrLoading;
        internal Grid guideOverlayHost;
        internal Grid mainContentHost;
        internal ColumnDefinition leftDefinition;
        internal Label leftMenu;
        internal Grid ContinuTrans;
        /// <summary>
        /// The content row of ContinuTrans, between the shared title and status rows.
        /// </summary>
        internal RowDefinition gd_main;
        internal Grid titleGrid;
        internal HsButton bt_fallback;
        internal HsButton bt_Market;
        internal HsButton bt_Report;
        internal HsButton bt_timeChart;
        internal HsButton bt_KLine;
        internal HsButton bt_FOne;
        internal HsButton bt_ZiXun;
        internal HsButton bt_Buy;
        internal HsButton bt_Sell;
        internal StackPanel hq_jy;
        internal HsButton btnQuotes;
        internal HsButton btnTrade;
        internal HsButton btnQuotesTrade;
        internal Grid pluginPanel;
        /// <summary>
        /// This row and tradeGrid are the star rows above and below the splitter row in
        /// pluginPanel, so dragging the splitter changes their split.
        /// </summary>
        internal RowDefinition optianlGrid;
        internal RowDefinition tradeGrid;
        internal Grid marketPanel;
        internal QuotationMainCtrl quotaMain;
        internal ReportMainCtrl reportMain;
        internal AnalyseMain analysePlugin;
        internal MulteChartControl multeChartCtrl;
        internal MultePeriodChartCtrl multePeriod;
        internal GridSplitter gsp_marketTrend;
        internal Grid trendPanel;
        internal Grid grdBrowser;
        internal HsProgressRing hprWait;
        internal Grid gridStatusBar;
        /// <summary>
        /// Star column of the status bar that holds the marquee. The status items sit in the auto
        /// column beside it.
        /// </summary>
        internal ColumnDefinition cd_width;
        internal HsMarquee mq_prompt;
        internal StackPanel sp_TradeStatus;
        internal TextBlock lbTradeStatus;
        internal HsButton btnEMail;
        internal Rectangle T2H5ConImage;
        internal TextBlock txtToolTipText;
        internal TextBlock dateTime;
        internal HsButton convertToolBar;
        internal HsButton bt_webCancel;
        internal HsButton btnSet;
        internal HsButton btnLock;
        internal HsButton btnGuide;
        internal HsButton btnHelp;
        internal HsFlyout flyoutComplexMenu;
        internal TextBlock lbUserName;
        internal TextBlock lbWelcome;
        internal Border bdMenuRoot;
        internal StackPanel pnlMenuFoot;
        /// <summary>
        /// Its groups come from the system menu list. The Click event of every HsButton inside it
        /// is routed to btnSecMenu_Click through an implicit style.
        /// </summary>
        internal HsAccordion accordMenu;

        /// <summary>
        /// 创建主窗口界面并注册事件
        /// </summary>
        public void InitializeComponent()
        {
            this.MinWind = this;
            this.MinWind.Activated += new EventHandler(MinWind_Activated);
            this.MinWind.Deactivated += new EventHandler(MinWind_Deactivated);
            this.MinWind.PreviewKeyDown += new KeyEventHandler(MinWind_PreviewKeyDown);
            this.MinWind.Closing += new CancelEventHandler(MinWind_Closing);
            this.MinWind.SizeChanged += new SizeChangedEventHandler(MinWind_SizeChanged);

            // 快捷键命令
            this.AddCommandBinding(new RoutedUICommand("F10", "F10", typeof(MainWnd)), bt_FTen_Click, Key.F10);
            this.AddCommandBinding(new RoutedUICommand("F1", "F1", typeof(MainWnd)), bt_FOne_Click, Key.F1);
            this.AddCommandBinding(new RoutedUICommand("Esc", "Esc", typeof(MainWnd)), bt_Market_Click, Key.Escape);
            this.AddCommandBinding(new RoutedUICommand("F11", "F11", typeof(MainWnd)), bt_Market_Click, Key.F11);
            // The trade keys are the configured hot keys (DataCommands' gestures), bound again by ResetHotKey.
            this.AddCommandBinding(DataCommands.CmdBuy, F2_Click);
            this.AddCommandBinding(DataCommands.CmdSell, F3_Click);
            this.AddCommandBinding(DataCommands.CmdRevoke, F4_Click);
            this.AddCommandBinding(DataCommands.CmdHold, F7_Click);
            this.AddCommandBinding(DataCommands.CmdOrder, F8_Click);
            this.AddCommandBinding(DataCommands.CmdDeal, F9_Click);

            this.root = new Grid();
            this.bdroot = new Border();
            this.root.Children.Add(this.bdroot);
            this.pgrLoading = new HsProgressRing();
            this.root.Children.Add(this.pgrLoading);
            this.guideOverlayHost = new Grid();
            this.root.Children.Add(this.guideOverlayHost);

            // 主内容区
            this.mainContentHost = new Grid();
            this.leftDefinition = new ColumnDefinition { Width = GridLength.Auto };
            this.mainContentHost.ColumnDefinitions.Add(this.leftDefinition);
            this.mainContentHost.ColumnDefinitions.Add(new ColumnDefinition());
            // The title and status rows take ContinuTrans's heights, so the web pages cover its content row only.
            Grid.SetIsSharedSizeScope(this.mainContentHost, true);
            this.mainContentHost.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto, SharedSizeGroup = "titleRow" });
            this.mainContentHost.RowDefinitions.Add(new RowDefinition());
            this.mainContentHost.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto, SharedSizeGroup = "statusRow" });
            this.bdroot.Child = this.mainContentHost;

            this.leftMenu = new Label();
            this.leftMenu.MouseDown += new MouseButtonEventHandler(leftMenu_MouseDown);
            Grid.SetRowSpan(this.leftMenu, 3);
            this.mainContentHost.Children.Add(this.leftMenu);

            this.ContinuTrans = new Grid();
            Grid.SetColumn(this.ContinuTrans, 1);
            Grid.SetRowSpan(this.ContinuTrans, 3);
            this.ContinuTrans.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto, SharedSizeGroup = "titleRow" });
            this.gd_main = new RowDefinition();
            this.ContinuTrans.RowDefinitions.Add(this.gd_main);
            this.ContinuTrans.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto, SharedSizeGroup = "statusRow" });
            this.mainContentHost.Children.Add(this.ContinuTrans);

            // The web pages, beside the native content (over its content row): the two swap their z-index.
            this.grdBrowser = new Grid();
            Grid.SetColumn(this.grdBrowser, 1);
            Grid.SetRow(this.grdBrowser, 1);
            this.mainContentHost.Children.Add(this.grdBrowser);
            StackPanel browserButtons = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Top };
            this.grdBrowser.Children.Add(browserButtons);
            AddButton(browserButtons, null, OnBtnBack_Click);
            AddButton(browserButtons, null, OnBtnGo_Click);
            AddButton(browserButtons, null, OnBtnRefresh_Click);
            this.hprWait = new HsProgressRing();
            this.grdBrowser.Children.Add(this.hprWait);

            // 标题栏按钮
            this.titleGrid = new Grid();
            this.ContinuTrans.Children.Add(this.titleGrid);
            StackPanel titleButtons = new StackPanel { Orientation = Orientation.Horizontal };
            this.titleGrid.Children.Add(titleButtons);
            this.bt_fallback = AddButton(titleButtons, Properties.Resources.btnChangeFallback, bt_fallback_Click);
            this.bt_Market = AddButton(titleButtons, Properties.Resources.btnChangeMarket, bt_Market_Click);
            this.bt_Report = AddButton(titleButtons, Properties.Resources.btnReport, bt_Report_Click);
            this.bt_timeChart = AddButton(titleButtons, Properties.Resources.btnChangeTimeChart, bt_timeChart_Click);
            this.bt_KLine = AddButton(titleButtons, Properties.Resources.btnChangeKLine, bt_KLine_Click);
            this.bt_FOne = AddButton(titleButtons, Properties.Resources.btnChangeFOne, bt_FOne_Click);
            this.bt_ZiXun = AddButton(titleButtons, Properties.Resources.btnChangeZiXun, bt_ZiXun_Click);
            // Quick buy and sell of the quote's goods, shown by SetDiscontinuVisibe on the spot and listing menus.
            this.bt_Buy = AddButton(titleButtons, Properties.Resources.btnChangeBuy, bt_Buy_Click);
            this.bt_Sell = AddButton(titleButtons, Properties.Resources.btnChangeSell, bt_Sell_Click);

            this.hq_jy = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            this.titleGrid.Children.Add(this.hq_jy);
            this.btnQuotes = AddButton(this.hq_jy, Properties.Resources.strQuota, btnQuotes_Click);
            this.btnTrade = AddButton(this.hq_jy, null, btnTrade_Click);
            this.btnQuotesTrade = AddButton(this.hq_jy, null, btnQuotesTrade_Click);

            // 行情与交易区
            this.pluginPanel = new Grid();
            Grid.SetRow(this.pluginPanel, 1);
            this.optianlGrid = new RowDefinition();
            this.tradeGrid = new RowDefinition();
            this.pluginPanel.RowDefinitions.Add(this.optianlGrid);
            this.pluginPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            this.pluginPanel.RowDefinitions.Add(this.tradeGrid);
            this.ContinuTrans.Children.Add(this.pluginPanel);

            this.marketPanel = new Grid();
            this.marketPanel.PreviewKeyDown += new KeyEventHandler(marketPanel_PreviewKeyDown);
            this.marketPanel.PreviewKeyUp += new KeyEventHandler(marketPanel_PreviewKeyUp);
            this.pluginPanel.Children.Add(this.marketPanel);

            this.quotaMain = new QuotationMainCtrl();
            this.marketPanel.Children.Add(this.quotaMain);
            this.reportMain = new ReportMainCtrl();
            this.marketPanel.Children.Add(this.reportMain);
            this.analysePlugin = new AnalyseMain();
            this.marketPanel.Children.Add(this.analysePlugin);
            this.multeChartCtrl = new MulteChartControl();
            this.marketPanel.Children.Add(this.multeChartCtrl);
            this.multePeriod = new MultePeriodChartCtrl();
            this.marketPanel.Children.Add(this.multePeriod);

            // The splitter between the quote row and the trade row.
            this.gsp_marketTrend = new GridSplitter { Height = 3, HorizontalAlignment = HorizontalAlignment.Stretch, ResizeDirection = GridResizeDirection.Rows };
            Grid.SetRow(this.gsp_marketTrend, 1);
            this.gsp_marketTrend.DragStarted += new DragStartedEventHandler(gsp_marketTrend_DragStarted);
            this.gsp_marketTrend.DragCompleted += new DragCompletedEventHandler(gsp_marketTrend_DragCompleted);
            this.pluginPanel.Children.Add(this.gsp_marketTrend);

            // The trade views' host, in the trade row.
            this.trendPanel = new Grid { Name = "trendPanel" };
            Grid.SetRow(this.trendPanel, 2);
            this.trendPanel.SizeChanged += new SizeChangedEventHandler(trendPanel_SizeChanged);
            this.pluginPanel.Children.Add(this.trendPanel);

            // 状态栏
            this.gridStatusBar = new Grid();
            Grid.SetRow(this.gridStatusBar, 2);
            this.cd_width = new ColumnDefinition();
            this.gridStatusBar.ColumnDefinitions.Add(this.cd_width);
            this.gridStatusBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            this.ContinuTrans.Children.Add(this.gridStatusBar);

            this.mq_prompt = new HsMarquee();
            this.gridStatusBar.Children.Add(this.mq_prompt);

            StackPanel statusItems = new StackPanel { Orientation = Orientation.Horizontal };
            Grid.SetColumn(statusItems, 1);
            this.gridStatusBar.Children.Add(statusItems);

            this.sp_TradeStatus = new StackPanel { Orientation = Orientation.Horizontal };
            this.lbTradeStatus = new TextBlock();
            this.sp_TradeStatus.Children.Add(this.lbTradeStatus);
            statusItems.Children.Add(this.sp_TradeStatus);

            this.btnEMail = new HsButton();
            this.btnEMail.MouseEnter += new MouseEventHandler(OnMessage_Enter);
            this.btnEMail.MouseLeave += new MouseEventHandler(OnMessage_Leave);
            this.btnEMail.Click += new RoutedEventHandler(OnMessage_Click);
            statusItems.Children.Add(this.btnEMail);

            this.T2H5ConImage = new Rectangle();
            this.T2H5ConImage.MouseLeftButtonDown += new MouseButtonEventHandler(T2H5ConImage_MouseLeftButtonDown);
            statusItems.Children.Add(this.T2H5ConImage);

            this.txtToolTipText = new TextBlock();
            statusItems.Children.Add(this.txtToolTipText);
            this.dateTime = new TextBlock();
            statusItems.Children.Add(this.dateTime);

            this.convertToolBar = AddButton(statusItems, null, convertToolBar_Click);
            this.convertToolBar.RenderTransformOrigin = new Point(0.5, 0.5);
            this.convertToolBar.RenderTransform = new RotateTransform();
            this.bt_webCancel = AddButton(statusItems, null, Btn_Cancel);
            this.btnSet = AddButton(statusItems, null, OnBtnSettings_Click);
            this.btnLock = AddButton(statusItems, null, OnBtnLock_Click);
            this.btnGuide = AddButton(statusItems, null, OnGuide_Click);
            // The skins, in a menu below the button.
            HsButton btnSkin = AddButton(statusItems, Properties.Resources.btnChangeSkinText, btnTop_Click);
            HsContextMenu skinMenu = new HsContextMenu();
            skinMenu.Items.Add(SkinItem(Properties.Resources.darkThemeText, darkTheme_Click));
            skinMenu.Items.Add(SkinItem(Properties.Resources.blueThemeText, blueTheme_Click));
            skinMenu.Items.Add(SkinItem(Properties.Resources.lightThemeText, lightTheme_Click));
            btnSkin.ContextMenu = skinMenu;
            this.btnHelp = AddButton(statusItems, null, About_Click);
            this.btnHelp.Name = "btnHelp";
            this.RegisterName("btnHelp", this.btnHelp);

            // 侧边菜单
            this.flyoutComplexMenu = new HsFlyout();
            this.root.Children.Add(this.flyoutComplexMenu);

            DockPanel menuPanel = new DockPanel();
            this.flyoutComplexMenu.Content = menuPanel;

            StackPanel menuHead = new StackPanel();
            DockPanel.SetDock(menuHead, Dock.Top);
            this.lbUserName = new TextBlock();
            menuHead.Children.Add(this.lbUserName);
            this.lbWelcome = new TextBlock();
            menuHead.Children.Add(this.lbWelcome);
            menuPanel.Children.Add(menuHead);

            this.pnlMenuFoot = new StackPanel();
            DockPanel.SetDock(this.pnlMenuFoot, Dock.Bottom);
            this.pnlMenuFoot.MouseDown += new MouseButtonEventHandler(StackPanel_MouseDown);
            menuPanel.Children.Add(this.pnlMenuFoot);

            this.bdMenuRoot = new Border();
            this.bdMenuRoot.MouseDown += new MouseButtonEventHandler(StackPanel_MouseDown);
            menuPanel.Children.Add(this.bdMenuRoot);

            this.accordMenu = new HsAccordion();
            this.accordMenu.SelectionChanged += new SelectionChangedEventHandler(accordMenu_SelectionChanged);
            Style secMenuStyle = new Style(typeof(HsButton), this.accordMenu.TryFindResource(typeof(HsButton)) as Style);
            secMenuStyle.Setters.Add(new EventSetter(ButtonBase.ClickEvent, new RoutedEventHandler(btnSecMenu_Click)));
            this.accordMenu.Resources.Add(typeof(HsButton), secMenuStyle);
            // The groups of the user's menus, each a header with its name over one button per child (Tag: the id).
            this.accordMenu.ItemsSource = COM.XmlOperate.XmlGlobal.SystemMenuList;
            FrameworkElementFactory group = new FrameworkElementFactory(typeof(StackPanel));
            FrameworkElementFactory header = new FrameworkElementFactory(typeof(TextBlock));
            header.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            group.AppendChild(header);
            FrameworkElementFactory children = new FrameworkElementFactory(typeof(ItemsControl));
            children.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Children"));
            FrameworkElementFactory child = new FrameworkElementFactory(typeof(HsButton));
            child.SetBinding(ContentControl.ContentProperty, new Binding("Name"));
            child.SetBinding(FrameworkElement.TagProperty, new Binding("ID"));
            children.SetValue(ItemsControl.ItemTemplateProperty, new DataTemplate { VisualTree = child });
            group.AppendChild(children);
            this.accordMenu.ItemTemplate = new DataTemplate { VisualTree = group };
            this.bdMenuRoot.Child = this.accordMenu;

            this.Content = this.root;
        }

        /// <summary>
        /// Binds the command to the handler; the keys, if any, invoke it (the trade commands carry their own
        /// configured gestures).
        /// </summary>
        private void AddCommandBinding(RoutedUICommand command, ExecutedRoutedEventHandler executed, params Key[] keys)
        {
            // One binding per call. The keys may be empty, as for the trade commands, whose keys
            // come from the command's own gestures.
            CommandBinding binding = new CommandBinding(command);
            binding.Executed += executed;
            this.CommandBindings.Add(binding);
            foreach (Key key in keys)
            {
                // Each key is bound without modifiers, so pressing F10 alone runs the command.
                this.InputBindings.Add(new KeyBinding(command, key, ModifierKeys.None));
            }
        }

        /// <summary>
        /// Builds one skin-menu entry whose click runs the given theme handler.
        /// </summary>
        private static MenuItem SkinItem(string header, RoutedEventHandler click)
        {
            MenuItem item = new MenuItem { Header = header };
            item.Click += click;
            return item;
        }

        /// <summary>
        /// A null content leaves the button without content, and a null handler leaves it without a
        /// click handler. The button is returned so the caller can keep it in a field.
        /// </summary>
        private static HsButton AddButton(Panel panel, object content, RoutedEventHandler click)
        {
            HsButton button = new HsButton();
            if (content != null)
            {
                button.Content = content;
            }
            if (click != null)
            {
                button.Click += click;
            }
            panel.Children.Add(button);
            return button;
        }

        #endregion
    }
}
