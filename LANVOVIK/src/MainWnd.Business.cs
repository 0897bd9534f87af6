/*
 * Main-window code-behind: it wires the window to layout, menu, quote and connection events, and
 * switches the visible work panel when a menu item is chosen. MainWnd_Loaded subscribes the
 * handlers, reads connection state into _t2Flag/_h5Flag and their status texts, and selects a
 * first menu item. The T2 and H5 connection callbacks update those same fields on the UI thread
 * and then call SetT2H5Status, which redraws the indicator and tooltip. Plugin-id changes reach
 * listBox_SelectionChanged, which hides all panels except one, raises it to the top and records it
 * for fallback. SetSelectTitleButton then highlights the title button for the current plugin and
 * panel.
 */
using LANVOVIK.Mkt.AnalyseStock;
using COM.T2;
using COM.XmlOperate;
using HSUCF.Communication;
using HSUCF.Tools;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using Alnonex.Framework.H5Service;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace LANVOVIK
{
    public partial class MainWnd : HsWindow,
        IHandle<string>, IHandle<int>
    {
        /// <summary>
        /// Runs once the window is laid out. It wires layout, menu and quote events, sets the
        /// initial connection status, configures the marquee, shows or hides chrome by mode, picks
        /// a first menu item and starts mouse tracking.
        /// </summary>
        private void MainWnd_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.MainWindow = this;
            // Each handler is removed before it is added, so a second Loaded call still leaves
            // exactly one subscription and no handler runs twice.
            COM.Layout.LayoutOperation.CurLayout.curPluginIdChanged -= this.PluginIdChanged;
            COM.Layout.LayoutOperation.CurLayout.curPluginIdChanged += this.PluginIdChanged;
            COM.Layout.LayoutOperation.CurLayout.curPanelIdChanged -= this.AnalysePanelChanged;
            COM.Layout.LayoutOperation.CurLayout.curPanelIdChanged += this.AnalysePanelChanged;
            // Set after the layout handlers are attached, so any change event this assignment
            // raises already reaches PluginIdChanged.
            COM.Layout.LayoutOperation.CurLayout.CurPluginId = 1000;
            DB.Database.Database.MainLeftMenuChangeEvent -= MainMenuChanged;
            DB.Database.Database.MainLeftMenuChangeEvent += MainMenuChanged;
            DB.Database.Database.MainLeftMenuChangeEvent -= SetAccordSelectMenu;
            DB.Database.Database.MainLeftMenuChangeEvent += SetAccordSelectMenu;

            // Quick buy and sell requests from the analysis quote panel are routed to this
            // window's QuickBuy and QuickSell.
            analysePlugin.quoPanel.EveQuickEntrust -= QuickBuy;
            analysePlugin.quoPanel.EveQuickEntrust += QuickBuy;
            analysePlugin.quoPanel.EveQuickSellEntrust -= QuickSell;
            analysePlugin.quoPanel.EveQuickSellEntrust += QuickSell;
            analysePlugin.quoPanel.InitQuoteItemEve();
            // Seeds the window clock from the quote server's time.
            this.SetTime(this.GetDateTimeFromH5());
            this.RegisterDelistRefreshRequest();

            // 默认显示交易版面
            this.bt_Trade_Click(null, null);

            //用户信息
            SetAccountInfo(COM.Model.GlobalData.Account);
            //行情状态
            if (this.isH5Connected())
            {
                _h5Flag = true;
                this._h5Status = GetH5ConnectIPPort();
            }
            else
            {
                _h5Flag = false;
                this._h5Status = "行情服务器已断开！";
            }

            //交易状态
            this._t2Status = string.Format("交易服务器已连接： {0}", HSUCF.WPF.Core.UcfContext.T2.ServerAddress);
            HSUCF.WPF.Core.UcfContext.LogInfo(DateTime.Now.ToString() + "----------------" + this._t2Status);
            SetT2H5Status(this._t2Flag, this._h5Flag);
            // MarqueeTime is read as whole seconds, so a value of "30" gives a 30-second scroll. A
            // missing key or non-numeric text makes this line throw.
            int i = Convert.ToInt32(XmlGlobal.OperateSystem["MarqueeTime"]);
            this.mq_prompt.Duration = new TimeSpan(0, 0, i);
            // Queued to the dispatcher, so it runs after Loaded returns. It builds one horizontal
            // row of announcement text blocks from _mainNewsList, skipping null entries, and only
            // when not in browse-market mode.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!isBrowshMarket)
                {
                    if (_mainNewsList != null && _mainNewsList.Count > 0)
                    {
                        System.Windows.Controls.StackPanel stackPanel = new System.Windows.Controls.StackPanel();
                        stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                        foreach (var item in _mainNewsList)
                        {
                            if (item != null)
                            {
                                System.Windows.Controls.TextBlock textBlock = this.GetAnnounceTextBlock(item);
                                stackPanel.Children.Add(textBlock);
                            }
                        }
                        this.mq_prompt.Content = stackPanel;
                    }
                }
            }));
            // Browse-market mode collapses the left menu column and hides the settings, lock and
            // mail buttons. It also stacks ContinuTrans above grdBrowser, then fires the
            // notice-timer handler once.
            if (isBrowshMarket)
            {
                this.leftDefinition.Width = new GridLength(0);
                this.leftMenu.Visibility = System.Windows.Visibility.Hidden;
                this.btnSet.Visibility = System.Windows.Visibility.Hidden;
                this.btnLock.Visibility = System.Windows.Visibility.Hidden;
                this.btnEMail.Visibility = System.Windows.Visibility.Hidden;
                System.Windows.Controls.Panel.SetZIndex(this.ContinuTrans, 2);
                System.Windows.Controls.Panel.SetZIndex(this.grdBrowser, 1);
                isWeb = false;
                this.OnSysNoticeTimer_Tick(null, null);
            }
            //菜单
            if (COM.Model.LANVOVIKConfig.IsShowLeftMenu)
            {
                if (!isBrowshMarket)
                {
                    this.leftMenu.Visibility = System.Windows.Visibility.Visible;
                    this.leftDefinition.Width = new GridLength(30);
                }
            }
            else
            {
                this.leftMenu.Visibility = System.Windows.Visibility.Hidden;
                this.flyoutComplexMenu.Visibility = System.Windows.Visibility.Hidden;
                this.leftDefinition.Width = new GridLength(0);
            }
            // When GetT2Name is set, the notice list is requested and the reply goes to
            // GetNoticeCallback. Otherwise isFistTimenotice is cleared.
            if (COM.Model.LANVOVIKConfig.GetT2Name)
            {
                COM.T2.T2Operate.GetNoticeInfoList("", "", "1", "", this.GetNoticeCallback, 10, 1, "1");
            }
            else
            {
                isFistTimenotice = false;
            }
            if (COM.Model.GlobalData.ShowZiXun)
            {
                this.bt_ZiXun.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.bt_ZiXun.Visibility = System.Windows.Visibility.Hidden;
            }


            // If menu 11114 is present in GB_menuInfoList and also in SystemMenuList, the first
            // child of that SystemMenuList entry is opened. That entry must have at least one
            // child, or FirstOrDefault returns null and reading ID throws.
            if (COM.XmlOperate.XmlGlobal.GB_menuInfoList.Exists(q => q.ID.Equals(11114)))
            {
                var menuItem = COM.XmlOperate.XmlGlobal.SystemMenuList.FirstOrDefault(q => q.ID.Equals(11114));
                if (menuItem != null)
                {
                    var id = menuItem.Children.FirstOrDefault().ID;
                    MainMenuChanged(id);
                }
                else
                {
                    // Both break statements make this pick only the first child of the first menu
                    // that has children. For menus [A(no children), B(b1, b2)], only b1 is
                    // selected and opened.
                    foreach (var item in COM.XmlOperate.XmlGlobal.SystemMenuList)
                    {
                        if (item.Children.Count > 0)
                        {
                            foreach (var item2 in item.Children)
                            {
                                this.SetAccordSelectMenu(item2.ID);
                                MainMenuChanged(item2.ID);
                                break;
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (var item in COM.XmlOperate.XmlGlobal.SystemMenuList)
                {
                    if (item.Children.Count > 0)
                    {
                        foreach (var item2 in item.Children)
                        {
                            this.SetAccordSelectMenu(item2.ID);
                            MainMenuChanged(item2.ID);
                            break;
                        }
                        break;
                    }
                }
            }
            // Stores the current pointer position, then compares it every 30 seconds through
            // MousePositionTimedEvent.
            this.mousePosition = this.GetMousePoint();
            this.mousePositionTimer = new System.Windows.Threading.DispatcherTimer();
            this.mousePositionTimer.Tick += new EventHandler(this.MousePositionTimedEvent);
            this.mousePositionTimer.Interval = new TimeSpan(0, 0, 30);
            this.mousePositionTimer.Start();
            //选中左侧菜单
            if (!isBrowshMarket)
            {
                this.leftMenu_MouseDown(null, null);
            }

            // The report button stays visible only for a Counter user when IsListingTrade is set.
            // Otherwise it is collapsed, so it also takes no layout space.
            if (COM.Model.GlobalData.UserStatus != COM.Model.eUserStatus.Counter
                || !COM.Model.GlobalData.IsListingTrade)
            {
                this.bt_Report.Visibility = System.Windows.Visibility.Collapsed;
            }
            SetTradeFlag();
        }

        /// <summary>
        /// Hooks the delist-refresh callback into quotaMain at most once. When quotaMain is still
        /// null the flag stays false, so a later call can register it.
        /// </summary>
        private void RegisterDelistRefreshRequest()
        {
            if (_isDelistRefreshRequestRegistered)
            {
                return;
            }
            if (this.quotaMain == null)
            {
                return;
            }

            this.quotaMain.RegisterDelistRefreshRequest(this.OnDelistGridRequestReInitMarket);
            _isDelistRefreshRequestRegistered = true;
        }

        /// <summary>
        /// 摘牌刷新请求后，重新执行行情初始化流程，用于刷新新的市场和股票数据。
        /// </summary>
        private void OnDelistGridRequestReInitMarket()
        {
            // When called off the UI thread, the method posts itself to the dispatcher and
            // returns, so every step below touches controls on the UI thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action(OnDelistGridRequestReInitMarket));
                return;
            }

            try
            {
                UcfContext.LogInfo("DelistDataGrid请求刷新：重新初始化行情流程开始");
                // 重新获取市场、时间配置，并重建行情面板数据。
                H5SDK.Connection.SdkConnection.Instance.GetMarketList();
                T2Operate.GetTradeTimeList();
                this.quotaMain.InitialQuotaGrid();
                this.analysePlugin.RefreshCurrentStock();
                this.RefreshTimeEntrustData();
                UcfContext.EventAggregator.Publish(true, false, "H5InitSuccess");
                COM.Model.GlobalData.nowDate = "";
                this.SetTradeFlag();
                UcfContext.LogInfo("DelistDataGrid请求刷新：重新初始化行情流程完成");
            }
            catch (Exception ex)
            {
                // Any exception is logged with its details and not rethrown, so a failed refresh
                // leaves the window running with whatever data was loaded before.
                UcfContext.LogError("DelistDataGrid请求刷新：重新初始化行情失败：" + ex);
            }
        }

        /// <summary>
        /// Builds _mainFirstNews from the first row of the notice-detail reply, so the table must
        /// contain at least one row. Column "id" must parse as Int64. After that, the notice dialog
        /// is only shown when no lock is active, browse-market mode is off and the guide is not
        /// deferring it.
        /// </summary>
        private void GetNoticeDetailCallback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            DataRow row = dataTable.Rows[0];

            this._mainFirstNews = new COM.Model.NewsInfo()
            {
                CreateOperator = row["create_operator"].ToString(),
                GmtCreate = row["gmt_create"].ToString(),
                GmtModify = row["gmt_modify"].ToString(),
                Id = Convert.ToInt64(row["id"].ToString()),
                MarketId = row["market_id"].ToString(),
                NoticeCode = row["notice_code"].ToString(),
                NoticeContent = row["notice_content"].ToString(),
                NoticeStatus = row["notice_status"].ToString(),
                NoticeTitle = row["notice_title"].ToString(),
                NoticeType = row["notice_type"].ToString(),
                UserId = row["user_id"].ToString()
            };
            if (COM.Model.LoadingHelper.IsLock)
            {
                return;
            }
            if (isBrowshMarket)
            {
                return;
            }
            // The ready flag is set before the defer check, so a deferred announcement can still
            // be shown once the guide finishes.
            _firstAnnounceDetailReady = true;
            if (_deferAnnounceUntilGuideDone)
            {
                return;
            }
            // 公告详情获取成功后立即展示公告页
            this.PopUpDialog();
        }


        #region 获取信息

        /// <summary>
        /// 计算跑马灯滚动延时时间
        /// </summary>
        /// <returns></returns>
        public int SetMarqueeDuration()
        {
            // Returns the SysAnnounceInterval setting when it is positive, or else 20. For
            // example, "15" gives 15, while "0", "-5" or a missing key give 20.
            int i = 20;
            if (XmlGlobal.OperateSystem.ContainsKey("SysAnnounceInterval"))
            {
                int tempImgTime = Convert.ToInt32(XmlGlobal.OperateSystem["SysAnnounceInterval"].ToString());
                if (tempImgTime > 0)
                {
                    i = tempImgTime;
                }
            }

            return i;
        }

        /// <summary>
        /// The BackgroundWorker only posts to the UI dispatcher, so the AnalyseMain lookup and
        /// creation run on the UI thread. The worker thread just queues that work.
        /// </summary>
        public void InitMarketCtrl()
        {
            System.ComponentModel.BackgroundWorker _bgWorker = new System.ComponentModel.BackgroundWorker();
            _bgWorker.DoWork += (s, ev) =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AnalyseMain am = DB.Database.ViewModelData.Instance.SearchViewModel(1003) as AnalyseMain;
                    // An AnalyseMain is created only when none is registered under 1003. It gets a
                    // default panel id if none is set, has its quick buy/sell events wired, and is
                    // then registered, so later calls reuse it.
                    if (am == null)
                    {
                        am = new AnalyseMain();
                        if (COM.Layout.LayoutOperation.CurLayout.CurPanelId == -1)
                        {
                            COM.Layout.LayoutOperation.CurLayout.CurPanelId
                                = Convert.ToInt32(COM.Layout.LayoutOperation.PANELTYPE.QUOTATION_DRAWING);
                        }
                        am.quoPanel.EveQuickEntrust -= QuickBuy;
                        am.quoPanel.EveQuickEntrust += QuickBuy;
                        am.quoPanel.EveQuickSellEntrust -= QuickSell;
                        am.quoPanel.EveQuickSellEntrust += QuickSell;
                        am.quoPanel.InitQuoteItemEve();
                        DB.Database.ViewModelData.Instance.RegeditViewModel(am);
                    }
                }));
            };
            _bgWorker.RunWorkerAsync();
        }
        
        private void SetAccountInfo(string account)
        {
            HSUCF.WPF.Core.UcfContext.SetUser(account);
        }
        #endregion
        #region 计算连接是正常
        /// <summary>
        /// Trade-server registration marks T2 as connected, refreshes the spot-sale control if
        /// present, and redraws the status. This runs through the dispatcher because the event may
        /// come from another thread.
        /// </summary>
        private void T2_OnRegister(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                _t2Flag = true;
                this._t2Status = "交易服务器已连接： " + HSUCF.WPF.Core.UcfContext.T2.ServerAddress;
                if (this.spotSaleMain != null)
                {
                    this.spotSaleMain.RefreshCurrentCtrl();
                }
                SetT2H5Status(this._t2Flag, this._h5Flag);
            }));
        }
        private void T2_OnClose(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // On close, the live Connected flag is checked again. If the link reports
                // connected, the status stays connected instead of being set to disconnected.
                if (HSUCF.WPF.Core.UcfContext.T2.Connected)
                {
                    _t2Flag = true;
                    this._t2Status = "交易服务器已连接： " + HSUCF.WPF.Core.UcfContext.T2.ServerAddress;
                    if (this.spotSaleMain != null)
                    {
                        this.spotSaleMain.RefreshCurrentCtrl();
                    }
                    SetT2H5Status(this._t2Flag, this._h5Flag);
                }
                else
                {
                    HSUCF.WPF.Core.UcfContext.LogInfo(DateTime.Now.ToString() + "----------------交易服务器已断开！");
                    _t2Flag = false;
                    this._t2Status = "交易服务器已断开！";
                    SetT2H5Status(this._t2Flag, this._h5Flag);
                    if (this.spotSaleMain != null)
                    {
                        this.spotSaleMain.RefreshCurrentCtrl();
                    }
                }
            }));
        }
        /// <summary>
        /// Returns "connected: ip:port" text when the server address lookup succeeds, and an empty
        /// string when it fails. The connection type that is also returned is ignored.
        /// </summary>
        private string GetH5ConnectIPPort()
        {
            string status = string.Empty;
            string ip = "";
            ushort port = 0;
            string connectType = "";
            if (H5ServiceCaller.GetServerIpAndPort(out ip, out port, out connectType))
            {
                status = string.Format("行情服务器已连接： {0}:{1}", ip, port);
            }
            return status;
        }
        private bool isH5Connected()
        {
            return Alnonex.Service.H5Sdk.QuoteService.connectStatic;
        }

        /// <summary>
        /// The quote-connection callbacks update the global IsH5Connect, the local flag and the
        /// status text on the UI thread, then redraw the indicator.
        /// </summary>
        private void H5_OnConnectSuccess(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                COM.Model.GlobalData.IsH5Connect = true;
                _h5Flag = true;
                this._h5Status = GetH5ConnectIPPort();
                SetT2H5Status(this._t2Flag, this._h5Flag);
            }));
        }
        private void H5_OnConnectFail(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                COM.Model.GlobalData.IsH5Connect = false;
                _h5Flag = false;
                this._h5Status = "行情服务器已断开！";
                SetT2H5Status(this._t2Flag, this._h5Flag);
            }));
        }

        /// <summary>
        /// The indicator shows the success brush only when both flags are true, and logs the flag
        /// pair whenever either is false. Trade flags are recomputed, and the tooltip shows the
        /// trade and quote status on two lines.
        /// </summary>
        private void SetT2H5Status(bool T2Flag,bool H5Flag)
        {
            if (T2Flag && H5Flag)
            {
                this.T2H5ConImage.Fill = this.TryFindResource("ChengGonImg") as System.Windows.Media.ImageBrush;
            }
            else
            {
                HSUCF.WPF.Core.UcfContext.LogInfo(DateTime.Now.ToString() + "----------------T2Flag:" + T2Flag.ToString() + "---H5Flag:" + H5Flag.ToString());
                this.T2H5ConImage.Fill = this.TryFindResource("ShiBaiImg") as System.Windows.Media.ImageBrush;
            }
            SetTradeFlag();
            this.txtToolTipText.Text = this._t2Status + "\r\n" + this._h5Status;
        }
        #endregion
        #region 左侧菜单切换处理

        /// <summary>
        /// Finds the menu entry whose ID equals the current plugin id and switches the work area to
        /// it. First throws if Menus has no such entry.
        /// </summary>
        private void PluginIdChanged()
        {
            COM.Model.MenuInfo info = Menus.Where(s => s.ID == COM.Layout.LayoutOperation.CurLayout.CurPluginId).First();
            this.listBox_SelectionChanged(info);
        }

        private void AnalysePanelChanged()
        {
            this.SetSelectTitleButton();
        }

        #region 自动生成菜单
        /// <summary>
        /// 临时测试方法
        /// </summary>
        private void SetTestMenus()
        {

            HSUCF.Tools.HSXmlReader doc = new HSUCF.Tools.HSXmlReader();
            System.Xml.XmlNode docLang = null;
            System.Xml.XmlDocument menuDoc = COM.XmlOperate.DESCryptoService.GetDocument("Config/sys/Resources/Menus.xml");
            if (menuDoc == null)
                return;
            doc.Document = menuDoc;

            System.Xml.XmlNode _node = doc.GetXmlNode("Menus", 0);
            try
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "zh-CN")
                {
                    HSXmlReader langDoc = new HSXmlReader();
                    langDoc.Load("Config/sys/Resources/Menus."
                        + System.Threading.Thread.CurrentThread.CurrentCulture.Name + ".xml");
                    docLang = langDoc.GetXmlNode("Menus", 0);
                }
            }
            catch
            {
                docLang = null;
            }

            foreach (System.Xml.XmlNode node in _node.ChildNodes)
            {
                COM.Model.MenuInfo menuinfo = GetMenuFromXmlNode(node,docLang);
                Menus.Add(menuinfo);
            }
        }

        /// <summary>
        /// Builds a MenuInfo from a node's ID, Name and IconResourceKey attributes, then recurses
        /// into child nodes. The same langNode is passed down, so names for nested items are looked
        /// up among the language root's direct children by ID. A language file with no entry for an
        /// ID makes the lookup throw.
        /// </summary>
        private COM.Model.MenuInfo GetMenuFromXmlNode(System.Xml.XmlNode node,System.Xml.XmlNode langNode)
        {
            COM.Model.MenuInfo item = new COM.Model.MenuInfo()
            {
                ID = XmlEx.XmlValueToInt(node.Attributes["ID"]),
                Name = XmlEx.XmlValueToString(node.Attributes["Name"]),
                IconResourceKey = XmlEx.XmlValueToString(node.Attributes["IconResourceKey"])
            };
            if (langNode != null)
            {
                item.Name= XmlEx.XmlValueToString
                    (
                    langNode.ChildNodes.Cast<System.Xml.XmlNode>()
                    .FirstOrDefault(m => XmlEx.XmlValueToInt(m.Attributes["ID"]) == item.ID).Attributes["Name"]
                    );
            }

            if (node.ChildNodes != null && node.ChildNodes.Count > 0)
            {
                List<COM.Model.MenuInfo> children = new List<COM.Model.MenuInfo>();

                foreach (System.Xml.XmlNode childNode in node.ChildNodes)
                {
                    children.Add(GetMenuFromXmlNode(childNode, langNode));
                }
                item.Children = children;
            }

            return item;
        }
        #endregion

        /// <summary>
        /// 菜单选择项变更，改变工作区版面内容
        /// </summary>
        private void listBox_SelectionChanged(COM.Model.MenuInfo info)
        {
            // A null selection is ignored. Otherwise a maximised trend view is restored first, the
            // switch is recorded for fallback, the layout is set on the first call, and old event
            // registrations are cleared before the matching panel is shown.
            if (info == null)
                return;
            //最大化行情分析
            if (COM.Layout.LayoutOperation.CurLayout.IsTrendOpen == COM.Layout.LayoutOperation.TrendState.MAX)
            {

                MaxTrade();
            }
            //记录版面
            if (!COM.Layout.LayoutOperation.CurLayout.IsFallBackFlag)
            {
                // Item 1003 is recorded together with the QUOTATION_DRAWING panel, and all other
                // items with panel 0. Nothing is recorded while IsFallBackFlag is set.
                if (info.ID == 1003)
                {
                    COM.Layout.LayoutOperation.CurLayout.AddFallbackItem(info.ID, Convert.ToInt32(COM.Layout.LayoutOperation.PANELTYPE.QUOTATION_DRAWING));
                }
                else
                {
                    COM.Layout.LayoutOperation.CurLayout.AddFallbackItem(info.ID, 0);
                }
                this.bt_fallback.IsEnabled = true;
            }
            //切换版面框架布局
            if (isFirstTime)
            {
                SetpluginPanelLayout(COM.Layout.LayoutOperation.CurLayout.IsTrendOpen);
                isFirstTime = false;
            }

            //清理事件注册
            DB.Database.ObjectListData.RegistEventList.ForEach(q => q.CancelEvent());
            DB.Database.ObjectListData.RegistEventList.Clear();
            // Each case gives its panel z-index 5, ranks the others from 4 down to 1, and makes
            // only that panel visible. An ID without a case leaves the panels as they were,
            // although fallback recording and event clearing have already run.
            switch (info.ID)
            {
                case 1000:
                    {
                        this.bt_fallback.IsEnabled = false;
                        System.Windows.Controls.Panel.SetZIndex(this.quotaMain, 5);
                        System.Windows.Controls.Panel.SetZIndex(this.reportMain, 4);
                        System.Windows.Controls.Panel.SetZIndex(this.analysePlugin, 3);
                        System.Windows.Controls.Panel.SetZIndex(this.multeChartCtrl, 2);
                        System.Windows.Controls.Panel.SetZIndex(this.multePeriod, 1);
                        this.quotaMain.Visibility = System.Windows.Visibility.Visible;
                        this.multePeriod.Visibility = System.Windows.Visibility.Hidden;
                        this.multeChartCtrl.Visibility = System.Windows.Visibility.Hidden;
                        this.analysePlugin.Visibility = System.Windows.Visibility.Hidden;
                        this.reportMain.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    }
                case 1003:
                    {
                        this.bt_fallback.IsEnabled = true;
                        System.Windows.Controls.Panel.SetZIndex(this.analysePlugin, 5);
                        System.Windows.Controls.Panel.SetZIndex(this.quotaMain, 4);
                        System.Windows.Controls.Panel.SetZIndex(this.reportMain, 3);
                        System.Windows.Controls.Panel.SetZIndex(this.multeChartCtrl, 2);
                        System.Windows.Controls.Panel.SetZIndex(this.multePeriod, 1);
                        this.analysePlugin.AddObjectListData();
                        if (COM.Layout.LayoutOperation.CurLayout.CurPanelId == -1)
                        {
                            COM.Layout.LayoutOperation.CurLayout.CurPanelId
                                = Convert.ToInt32(COM.Layout.LayoutOperation.PANELTYPE.QUOTATION_DRAWING);
                        }
                        this.analysePlugin.SetAnalyseZIndexFormer();
                        this.quotaMain.Visibility = System.Windows.Visibility.Hidden;
                        this.reportMain.Visibility = System.Windows.Visibility.Hidden;
                        this.multePeriod.Visibility = System.Windows.Visibility.Hidden;
                        this.multeChartCtrl.Visibility = System.Windows.Visibility.Hidden;
                        this.analysePlugin.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                case 1004:
                    {
                        this.bt_fallback.IsEnabled = true;
                        System.Windows.Controls.Panel.SetZIndex(this.multeChartCtrl, 5);
                        System.Windows.Controls.Panel.SetZIndex(this.quotaMain, 4);
                        System.Windows.Controls.Panel.SetZIndex(this.reportMain, 3);
                        System.Windows.Controls.Panel.SetZIndex(this.analysePlugin, 2);
                        System.Windows.Controls.Panel.SetZIndex(this.multePeriod, 1);
                        this.quotaMain.Visibility = System.Windows.Visibility.Hidden;
                        this.reportMain.Visibility = System.Windows.Visibility.Hidden;
                        this.multePeriod.Visibility = System.Windows.Visibility.Hidden;
                        this.multeChartCtrl.Visibility = System.Windows.Visibility.Visible;
                        this.analysePlugin.Visibility = System.Windows.Visibility.Hidden;
                        multeChartCtrl.AddObjectListData();
                        // The multi-chart shows time charts when the current panel is
                        // QUOTATION_DRAWING, and K-line charts otherwise.
                        if (COM.Layout.LayoutOperation.CurLayout.CurPanelId == Convert.ToInt32(COM.Layout.LayoutOperation.PANELTYPE.QUOTATION_DRAWING))
                        {
                            multeChartCtrl.IsTimeChart = true;
                        }
                        else
                        {
                            multeChartCtrl.IsTimeChart = false;
                        }
                        // ChangeAnalysePicType receives the PicCount held before PicCount is set
                        // to _double two lines later.
                        multeChartCtrl.ChangeAnalysePicType(multeChartCtrl.PicCount);
                        multeChartCtrl.SetPeroid(Convert.ToInt32(DB.Database.Database.KlinePeroid));
                        multeChartCtrl.PicCount = COM.Model.AnalyseMultePic._double;
                        multeChartCtrl.UpdateStocks();
                        break;
                    }
                case 1005:
                    {
                        this.bt_fallback.IsEnabled = true;
                        this.quotaMain.Visibility = System.Windows.Visibility.Hidden;
                        this.reportMain.Visibility = System.Windows.Visibility.Hidden;
                        this.multePeriod.Visibility = System.Windows.Visibility.Visible;
                        this.multeChartCtrl.Visibility = System.Windows.Visibility.Hidden;
                        this.analysePlugin.Visibility = System.Windows.Visibility.Hidden;
                        System.Windows.Controls.Panel.SetZIndex(this.multePeriod, 5);
                        System.Windows.Controls.Panel.SetZIndex(this.multeChartCtrl, 4);
                        System.Windows.Controls.Panel.SetZIndex(this.quotaMain, 3);
                        System.Windows.Controls.Panel.SetZIndex(this.reportMain, 2);
                        System.Windows.Controls.Panel.SetZIndex(this.analysePlugin, 1);
                        multePeriod.AddObjectListData();
                        // The multi-period view is loaded with the quote stock only when one has
                        // been selected.
                        if (DB.Database.Database.QuoteStock != null)
                        {
                            multePeriod.UpdateMultePeriodStock(DB.Database.Database.QuoteStock);
                        }
                        break;
                    }
                case 1006:
                    {
                        this.bt_fallback.IsEnabled = false;
                        System.Windows.Controls.Panel.SetZIndex(this.reportMain, 5);
                        System.Windows.Controls.Panel.SetZIndex(this.quotaMain, 4);
                        System.Windows.Controls.Panel.SetZIndex(this.analysePlugin, 3);
                        System.Windows.Controls.Panel.SetZIndex(this.multeChartCtrl, 2);
                        System.Windows.Controls.Panel.SetZIndex(this.multePeriod, 1);
                        this.reportMain.Visibility = System.Windows.Visibility.Visible;
                        this.quotaMain.Visibility = System.Windows.Visibility.Hidden;
                        this.multePeriod.Visibility = System.Windows.Visibility.Hidden;
                        this.multeChartCtrl.Visibility = System.Windows.Visibility.Hidden;
                        this.analysePlugin.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    }
            }
            this.SetSelectTitleButton();
        }
        /// <summary>
        /// Resets all title buttons, then highlights only the one matching the current plugin. For
        /// plugin 1003 the button depends on the panel id: 4, 2 or 1. Other panel ids are written
        /// to the console. Plugins without a case, such as 1004 and 1005, leave every button reset.
        /// </summary>
        private void SetSelectTitleButton()
        {
            this.ResetTitleButton();
            //共用象限设置
            switch (COM.Layout.LayoutOperation.CurLayout.CurPluginId)
            {
                case 1000:
                    this.bt_Market.Tag = this.TryFindResource("MarketTrigImg") as System.Windows.Media.ImageBrush;
                    this.bt_Market.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFD2AF87");
                    this.bt_Market.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#514954");
                    break;
                case 1006:
                    this.bt_Report.Tag = this.TryFindResource("ReportTrigImg") as System.Windows.Media.ImageBrush;
                    this.bt_Report.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFD2AF87");
                    this.bt_Report.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#514954");
                    break;
                case 1003:
                    switch (COM.Layout.LayoutOperation.CurLayout.CurPanelId)
                    {
                        case 4:
                            this.bt_FOne.Tag = this.TryFindResource("FenbiTrigImg") as System.Windows.Media.ImageBrush;
                            this.bt_FOne.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFD2AF87");
                            this.bt_FOne.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#514954");
                            break;
                        case 2:
                            this.bt_KLine.Tag = this.TryFindResource("KlineTrigImg") as System.Windows.Media.ImageBrush;
                            this.bt_KLine.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFD2AF87");
                            this.bt_KLine.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#514954");
                            break;
                        case 1:
                            this.bt_timeChart.Tag = this.TryFindResource("FenshiTrigImg") as System.Windows.Media.ImageBrush;
                            this.bt_timeChart.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFD2AF87");
                            this.bt_timeChart.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#514954");
                            break;
                        default:
                            System.Console.WriteLine("No match " + COM.Layout.LayoutOperation.CurLayout.CurPanelId.ToString());
                            break;
                    }
                    break;
            }
        }
        #endregion

    }
}
