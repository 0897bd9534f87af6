/*
 * Keeps the main window's session and status features running after startup. Cursor polling sets
 * IsNeedRefreshLogin, which a periodic timer reads before it refreshes the login token; a second
 * timer sends a heartbeat and calls Relogin when the heartbeat fails. ReLoginMethod rebuilds the
 * layout after login from the saved menu ID and the browse-market flag, and then setLeftMenuVisib
 * applies the configured menu visibility. A one-second DispatcherTimer drives the clock and, while
 * enableT2 is set, counts ticks to poll announcements and system notices and to blink the mail
 * button. Lock-screen, market-status and quote-server handlers pass their UI work to the
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LANVOVIK.Controls.Dialog.View;
using COM.T2;
using COM.Layout;
using COM.Model;
using COM.XmlOperate;
using LANVOVIK.Controls;
using DB.Database;
using H5SDK.Connection;
using HSUCF.Communication;
using HSUCF.Tools;
using HSUCF.WPF.Core;
using HSUCF.WPF.Controls;
using HSUCF.WPF.WebBrowser;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using System.Timers;

namespace LANVOVIK
{
    public partial class MainWnd : IHandle<string>, IHandle<int>
    {
        #region Win32

        /// <summary>
        /// Sequential layout keeps X before Y, the order in which GetCursorPos writes the native
        /// point, so the field order must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct MPoint
        {
            public int X;
            public int Y;
        }

        #endregion //Win32

        #region 自动锁屏
        //鼠标移动事件
        private void MousePositionTimedEvent(object sender, EventArgs e)
        {
            // Each tick sets the flag to whether the cursor moved since the previous tick. One
            // interval with no movement is enough to skip the next token refresh, until movement
            // or a successful heartbeat sets it again.
            if (!HaveUsedTo())
            {
                IsNeedRefreshLogin = false;
            }
            else
            {
                IsNeedRefreshLogin = true;
            }
        }

        /// <summary>
        /// Regaining focus counts as activity right away, without waiting for the cursor to move.
        /// The timer is restarted only when it exists and is stopped, so a repeated Activated event
        /// does not start it twice.
        /// </summary>
        private void MinWind_Activated(object sender, EventArgs e)
        {
            if (mousePositionTimer != null && !mousePositionTimer.IsEnabled)
            {
                mousePositionTimer.Start();
            }
            IsNeedRefreshLogin = true;
        }

        /// <summary>
        /// While the window is in the background no cursor polling runs and the flag stays false.
        /// Only a successful heartbeat in UpdateTradeInfo can set it true again before the window
        /// is reactivated.
        /// </summary>
        private void MinWind_Deactivated(object sender, EventArgs e)
        {
            mousePositionTimer.Stop();
            IsNeedRefreshLogin = false;
        }

        /// <summary>
        /// Compares the cursor with the position stored on the previous call and stores the new one
        /// only when it differs. For example, a stored (100,200) and a current (100,200) return
        /// false; a current (105,200) is stored and returns true.
        /// </summary>
        private bool HaveUsedTo()
        {
            var nextp = GetMousePoint();
            if (nextp == mousePosition)
            {
                return false;
            }
            mousePosition = nextp;
            return true;
        }

        /// <summary>
        /// 获取鼠标当前坐标点
        /// </summary>
        /// <returns></returns>  
        public Point GetMousePoint()
        {
            // GetCursorPos fills the struct with screen coordinates, which are copied into a WPF
            // Point for comparison in HaveUsedTo.
            MPoint mpt;
            GetCursorPos(out mpt);
            return new Point(mpt.X, mpt.Y);
        }

        #endregion

        #region 登陆后更新界面数据

        /// <summary>
        /// Order matters: the old browser is released, subscriptions and the browse-market flag are
        /// set up, the screen is unlocked and trade data is refreshed before the menu and view are
        /// chosen from isBrowshMarket and the saved menu ID.
        /// </summary>
        public void ReLoginMethod()
        {

            // The previous web browser instance is disposed and the field set to null, so nothing
            // after login keeps using the instance created before it.
            if (_wb != null)
            {
                _wb.Dispose();
                _wb = null;
            }

            // isBrowshMarket is read by the branch below only after these calls have run.
            InitMCSub();
            IsBrowshMarketEvent();
            Unlock();
            
            UpdataTradeUI();
            
            // The unread-mail check covers one month back to today, both as yyyyMMdd strings.
            // AddMonths clamps to the end of the shorter month, so the 31st maps to the last day
            // of a 30-day or shorter previous month.
            DateTime Lastday = DateTime.Now.AddMonths(-1);
            string sdate = Lastday.ToString("yyyyMMdd");
            string today = DateTime.Now.ToString("yyyyMMdd");
            // With unread mail the button shows the MessageNew brush and no icon; without it, a
            // transparent background and the ico_email icon. GetNoticeCallback and OnMessage_Leave
            // apply the same rule and must stay in step with this one.
            if (T2Operate.IsExistUnreadMsg(sdate, today))
            {
                this.btnEMail.Background = TryFindResource("MessageNew") as ImageBrush;
                this.btnEMail.IconResourceKey = "";           
            }
            else
            {
                this.btnEMail.Background = Brushes.Transparent;
                this.btnEMail.IconResourceKey = "ico_email";
            }

            #region 隐藏菜单 (无菜单情况下 跳主页菜单情况下 在之前跳转过 或有激活菜单的情况下 进行跳转)
            // Outside browse-market mode the full layout is shown with the left menu and the view
            // is restored from the last menu; in browse-market mode the else branch shows only the
            // quote area under menu ID 11116.
            if (!isBrowshMarket)
            {
                // browshLastStock is taken from the current quote stock; null means no instrument
                // has been viewed and decides the branch further down.
                LayoutOperation.CurLayout.CurPluginId = 1000;
                browshLastStock = Database.QuoteStock;
                //显示 菜单   设置（界面布局和显示设置） 锁定 信息栏
                this.leftDefinition.Width = new GridLength(30);
                this.leftMenu.IsEnabled = true;
                this.leftMenu.Visibility = Visibility.Visible;
                this.btnSet.Visibility = Visibility.Visible;
                this.btnLock.Visibility = Visibility.Visible;
                this.btnEMail.Visibility = Visibility.Visible;
                // The saved ID comes from the LastMenuId app setting. An empty string gives -1, a
                // missing key gives null, which Convert.ToInt32 turns into 0, and a non-numeric
                // value throws FormatException.
                if (Database.CurMainMenuID != -1)//有菜单情况
                {
                    string tempCurMainMenuId = System.Configuration.ConfigurationManager.AppSettings["LastMenuId"];
                    Database.CurMainMenuID = tempCurMainMenuId == "" ? -1 : Convert.ToInt32(tempCurMainMenuId);
                    // When GetExistIdFlag accepts the restored ID, listing trade mode is switched
                    // on and the quotes-trade view is selected by calling its click handler with
                    // null arguments.
                    if (GetExistIdFlag(Database.CurMainMenuID))//上次选中菜单以为listing菜单
                    {
                        GlobalData.IsListingTrade = true;
                        this.btnTrade.Visibility = Visibility.Visible;
                        this.btnQuotesTrade.Visibility = Visibility.Visible;
                        btnQuotesTrade_Click(null, null);
                        if (Database.CurMainMenuID == 11111 || Database.CurMainMenuID == 11112 || Database.CurMainMenuID == 11113
                            || Database.CurMainMenuID == 11114 || Database.CurMainMenuID == 11110) //上次选中Listing界面原生内容
                        {
                            if (browshLastStock == null)//上次未浏览过品种界面 显示视图菜单 首个一级菜单
                            {
                                // ContinuTrans at 1 and grdBrowser at 2 puts the browser grid on
                                // top, and isWeb = true records that; the swapped order elsewhere
                                // puts ContinuTrans on top with isWeb false. The z-order and isWeb
                                // are always set together.
                                Panel.SetZIndex(ContinuTrans, 1);
                                Panel.SetZIndex(grdBrowser, 2);
                                this.isWeb = true;
                                accordMenu.SelectedIndex = 0;
                            }
                            else//存在查看过品种
                            {
                                //获取上次品种的市场菜单
                                string market = Database.QuoteStock.HqTypeCode.Split('.').First();

                                // Only the first configured entry whose MarketCode matches is
                                // used, because of the break below. When none matches, no menu is
                                // selected and the z-order and isWeb keep whatever they held
                                // before.
                                foreach (MarketBelong marketBelong in XmlGlobal.marketBelongList) //配置的市场菜单对应菜单文件
                                {
                                    if (marketBelong.MarketCode == market)
                                    {
                                        // The market's menu is looked up among the children of
                                        // menu 11110 when that menu exists, otherwise among the
                                        // top-level menus.
                                        MenuInfo listing = XmlGlobal.SystemMenuList.FirstOrDefault(q => q.ID == 11110);
                                        MenuInfo m = null;
                                        if (listing != null)
                                        {
                                            m = listing.Children.FirstOrDefault(q => q.ID == marketBelong.MenuID);
                                        }
                                        else
                                        {
                                            m = XmlGlobal.SystemMenuList.FirstOrDefault(q => q.ID == marketBelong.MenuID);
                                        }
                                        if (m != null)
                                        {
                                            Panel.SetZIndex(ContinuTrans, 2);
                                            Panel.SetZIndex(grdBrowser, 1);
                                            this.isWeb = false;
                                            // Selection is deferred to a background thread that
                                            // checks accordMenu.IsLoaded through the dispatcher
                                            // every 500 ms and then selects the menu on the UI
                                            // thread. If the accordion never loads the loop never
                                            // ends, but IsBackground keeps it from holding the
                                            // process open at exit.
                                            new Thread(() =>
                                            {
                                                while (true)
                                                {
                                                    bool isloaded = false;
                                                    // Invoke is synchronous, so isloaded holds the
                                                    // UI-thread value before it is tested.
                                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        isloaded = this.accordMenu.IsLoaded;
                                                    }));
                                                    if (isloaded)
                                                    { break; }
                                                    Thread.Sleep(500);
                                                }
                                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    SetAccordSelectMenu(marketBelong.MenuID);
                                                    MainMenuChanged(marketBelong.MenuID);
                                                }));
                                            }) { IsBackground = true }.Start();
                                            //更新菜单 界面
                                            //修改菜单选择
                                        }
                                        else
                                        {
                                            // A matching market without a menu entry falls back to
                                            // the browser view and the first accordion item.
                                            Panel.SetZIndex(ContinuTrans, 1);
                                            Panel.SetZIndex(grdBrowser, 2);
                                            this.isWeb = true;
                                            accordMenu.SelectedIndex = 0;
                                        }
                                        break;
                                    }
                                }
                              
                            }
                        }
                        else
                        {
                            // A listing ID outside the five checked above shows the browser on top
                            // and selects the first submenu instead of restoring the instrument's
                            // market menu.
                            Panel.SetZIndex(ContinuTrans, 1);
                            Panel.SetZIndex(grdBrowser, 2);
                            this.isWeb = true;
                            //设置 菜单焦点为第一下
                            foreach (var v in XmlGlobal.SystemMenuList)//第一级菜单
                            {
                                if (v.Children.Count > 0)
                                {
                                    foreach (var m in v.Children)//第二级菜单
                                    {
                                        SetAccordSelectMenu(m.ID);
                                        MainMenuChanged(m.ID);
                                        break;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else//非listing菜单
                    {
                        // For a non-listing ID the quotes view is chosen, the browser is put on
                        // top and the first submenu is selected, as in the listing fallback.
                        GlobalData.IsListingTrade = false;
                        this.btnTrade.Visibility = Visibility.Visible;
                        this.btnQuotesTrade.Visibility = Visibility.Visible;
                        btnQuotes_Click(null, null);
                        Panel.SetZIndex(ContinuTrans, 1);
                        Panel.SetZIndex(grdBrowser, 2);
                        this.isWeb = true;
                        //设置 菜单焦点为第一下
                        foreach (var v in XmlGlobal.SystemMenuList)//第一级菜单
                        {
                            if (v.Children.Count > 0)
                            {
                                foreach (var m in v.Children)//第二级菜单
                                {
                                    SetAccordSelectMenu(m.ID);
                                    MainMenuChanged(m.ID);
                                    break;
                                }
                                break;
                            }
                        }
                    }
                }
                else//无菜单
                {
                    // With no saved menu the browser is put on top and the first submenu is
                    // selected.
                    Panel.SetZIndex(ContinuTrans, 1);
                    Panel.SetZIndex(grdBrowser, 2);
                    this.isWeb = true;
                    foreach (var v in XmlGlobal.SystemMenuList)//第一级菜单
                    {
                        if (v.Children.Count > 0)
                        {
                            foreach (var m in v.Children)//第二级菜单
                            {
                                SetAccordSelectMenu(m.ID);
                                MainMenuChanged(m.ID);
                                break;
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                // Browse-market mode collapses the left column to zero width, disables and hides
                // the menu and the settings, lock and mail buttons, fixes the menu ID to 11116 and
                // puts ContinuTrans above the browser before the quote grid is raised.
                this.leftDefinition.Width = new GridLength(0);
                this.leftMenu.IsEnabled = false;
                this.leftMenu.Visibility = Visibility.Collapsed;
                this.btnSet.Visibility = Visibility.Collapsed;
                this.btnLock.Visibility = Visibility.Collapsed;
                this.btnEMail.Visibility = Visibility.Collapsed;
                Database.CurMainMenuID = 11116;
                Panel.SetZIndex(ContinuTrans, 2);
                Panel.SetZIndex(grdBrowser, 1);
                //设置浏览品种
                quotaMain.SetZindexMaxQuotaGrid(11116,QuickBuy,QuickSell);
            }
            #endregion
            // Runs after either branch and reapplies the left menu visibility from LANVOVIKConfig,
            // overriding what was set above. It also selects the trade or quote view again.
            setLeftMenuVisib();

        }
        /// <summary>
        /// Configuration decides the left menu's final visibility; hiding it also collapses
        /// flyoutComplexMenu. StackPanel_MouseDown, the quote click handlers and leftMenu_MouseDown
        /// are called with null sender and arguments, so none of them may dereference either.
        /// </summary>
        private void setLeftMenuVisib()
        {
            if (LANVOVIKConfig.IsShowLeftMenu)
            {
                this.leftMenu.Visibility = Visibility.Visible;
                this.leftDefinition.Width = new GridLength(30);
            }
            else
            {
                this.leftMenu.Visibility = Visibility.Collapsed;
                this.flyoutComplexMenu.Visibility = Visibility.Collapsed;
                this.leftDefinition.Width = new GridLength(0);
            }
            StackPanel_MouseDown(null, null);

            // In browse-market mode the menu ID was set to 11116 just before, so this check runs
            // against that ID rather than the saved one.
            if (GetExistIdFlag(Database.CurMainMenuID))//上次选中菜单以listing菜单
            {
                btnQuotesTrade_Click(null, null);
            }
            else
            {
                btnQuotes_Click(null, null);
            }

            //默认显示 菜单
            leftMenu_MouseDown(null, null);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 显示或隐藏黑块
        /// </summary>
        private void ShowOrHideRect(bool isBusy)
        {
            // Off the UI thread the call is re-entered through a synchronous Invoke, so the caller
            // waits until the overlay, the wait cursor and isEnable have changed.
            if (this.CheckAccess())
            {
                pgrLoading.Visibility = isBusy ? Visibility.Visible : Visibility.Collapsed;
                MinWind.Cursor = isBusy ? Cursors.Wait : Cursors.Arrow;
                isEnable = !isBusy;
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.ShowOrHideRect(isBusy);
                }));
            }
        }

        /// <summary>
        /// 切换账户
        /// </summary>
        /// <param name="account"></param>
        private void ChangeAccount(string account)
        {
            // Unlike ShowOrHideRect, the off-thread path uses BeginInvoke, so the caller returns
            // before the account is applied. An empty account closes the trade panel unless the
            // trend window is open; any other case refreshes the trade data.
            if (this.CheckAccess())
            {
                SetAccountInfo(account);
                
                //账户为空且委托买卖窗口未打开，修改为当前浏览品种
                if (account == string.Empty && LayoutOperation.CurLayout.IsTrendOpen != LayoutOperation.TrendState.Open)
                {
                    CloseTrade();
                }
                else
                {
                    RefreshTradeData();
                }
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ChangeAccount(account);
                }));
            }
        }
        #endregion
        #region 自动更新T2服务器token


        /// <summary>
        /// 启动定时器
        /// </summary>
        private void StartTimerToken()
        {

            // The timer is created and wired once; later calls only start it again. HeartInterval
            // is in minutes, so 5 gives 300000 ms. A product of zero or less makes the Interval
            // setter throw ArgumentException.
            if (timerToken == null)
            {
                timerToken = new System.Timers.Timer();
                //设置定时间隔
                timerToken.Enabled = true;
                timerToken.Interval = LANVOVIKConfig.HeartInterval * 60 * 1000;

                // System.Timers.Timer raises Elapsed on a thread-pool thread, so UpdateTradeInfo
                // and the Relogin call it makes run off the UI thread.
                timerToken.Elapsed += new ElapsedEventHandler(UpdateTradeInfo);
            }

            timerToken.Start();
        }

        /// <summary>
        ///  更新实时数据
        /// </summary>
        private void UpdateTradeInfo(object sender, ElapsedEventArgs e)
        {
            // A failed heartbeat locks the session through Relogin with a prompt for the login
            // password; a successful one marks the session as needing a token refresh whatever the
            // cursor did.
            if (!T2Operate.LoginUserHeartBeat())
            {
                string msg = "屏幕已锁定，请输入登录密码重新登录";
                Relogin(msg);
            }
            else
            {
                IsNeedRefreshLogin = true;
                // 用于测试是T2服务器每隔多长时间来查询一次
                Console.WriteLine(DateTime.Now + "  UpdateTradeInfo " + IsNeedRefreshLogin);
            }
        }

        /// <summary>
        /// 停止定时器
        /// </summary>
        private void StopTimerToken()
        {
            // The null-conditional call lets this run before the timer has ever been started.
            timerToken?.Stop();
        }
        #endregion


        #region 自动刷新token
        /// <summary>
        /// 启动定时器
        /// </summary>
        private void StartRefreshTimerToken()
        {

            // Built like the heartbeat timer. H5ServerInterval is read as minutes here but as a
            // count of one-second clock ticks in timer_Tick, so changing it affects both rates.
            if (timerRefreshToken == null)
            {
                timerRefreshToken = new System.Timers.Timer();
                //设置定时间隔
                timerRefreshToken.Enabled = true;
                timerRefreshToken.Interval = (LANVOVIKConfig.H5ServerInterval) * 60 * 1000;

                // The handler runs on a thread-pool thread and reads IsNeedRefreshLogin, which the
                // cursor-polling, focus and heartbeat handlers also write.
                timerRefreshToken.Elapsed += RefreshLoginTokeno;
            }

            timerRefreshToken.Start();
        }

        /// <summary>
        ///  更新实时数据
        /// </summary>
        private void RefreshLoginTokeno(object sender, ElapsedEventArgs e)
        {

            // The token is refreshed only while the user counts as active.
            if (IsNeedRefreshLogin)
            {
                T2Operate.RefreshLoginUser();
            }
        }

        /// <summary>
        /// 停止定时器
        /// </summary>
        private void StopRefreshTimerToken()
        {
            timerRefreshToken?.Stop();
        }
        #endregion
        #region 系统公告
        /// <summary>
        /// 公告通知接口
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void GetNoticeCallback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // A null or empty result leaves the marquee, the stored list and the mail icon as they
            // were. The remaining work is queued to the UI thread because it builds WPF elements.
            if (dataTable == null || dataTable.Rows.Count < 1) return;

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                #region 公告数据格式化

                // Each row is mapped by column name; a missing column makes the DataRow indexer
                // throw, and a DBNull value becomes an empty string through ToString.
                List<NewsList> notices = new List<NewsList>();
                foreach (DataRow dr in dataTable.Rows)
                {
                    NewsList newE = new NewsList();
                    newE.MarketId = dr["market_id"].ToString();
                    newE.NoticeCode = dr["notice_code"].ToString();
                    newE.NoticeTitle = dr["notice_title"].ToString();
                    newE.NoticeType = dr["notice_type"].ToString();
                    newE.NoticeStatus = dr["notice_status"].ToString();
                    newE.GmtModify = dr["gmt_modify"].ToString();
                    notices.Add(newE);
                }

                #endregion

                #region 显示公告

                // In browse-market mode the marquee is left unchanged, but the notices are still
                // stored and the mail icon is still updated below.
                if (!isBrowshMarket && notices != null)
                {
                    if (notices.Count == 0)
                    {
                        return;
                    }

                    // One TextBlock per notice is laid out horizontally in a single panel, which
                    // becomes the marquee content; each block gets white text after
                    // GetAnnounceTextBlock returns it.
                    StackPanel panel = new StackPanel();
                    panel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                    foreach (NewsList arg in notices)
                    {
                        if (arg != null)
                        {
                            TextBlock tb = GetAnnounceTextBlock(arg);
                            tb.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                            panel.Children.Add(tb);
                        }
                    }
                    mq_prompt.Content = panel;
                }

                #endregion

                #region 存储公告

                // The stored list, sorted by Id in descending order, is passed whole to Welcome
                // when an announcement is clicked, and its first entry is used for the first
                // detail request.
                _mainNewsList = notices.OrderByDescending(b => b.Id).ToList();

                #region 欢迎界面赋值

                // Only the first callback requests notice details. The flag is cleared even when
                // GetT2Name is off, so later polls never make the request.
                if (isFistTimenotice)
                {
                    isFistTimenotice = false;
                    if (_mainNewsList.Count > 0)
                    {
                       var noticeCode =  _mainNewsList[0].NoticeCode;
                       if (LANVOVIKConfig.GetT2Name)
                       T2Operate.GetNoticeInfoListByCode(noticeCode, GetNoticeDetailCallback);

                    }
                }


                #endregion
                DateTime Lastday = DateTime.Now.AddMonths(-1);
                string sdate = Lastday.ToString("yyyyMMdd");
                string today = DateTime.Now.ToString("yyyyMMdd");
                // Rechecked on every announcement poll, so the mail icon follows unread mail
                // without waiting for the mouse to leave the button.
                if (T2Operate.IsExistUnreadMsg(sdate,today))
                {
                    this.btnEMail.Background = TryFindResource("MessageNew") as ImageBrush;
                    this.btnEMail.IconResourceKey = "";
                }
                else
                {
                    this.btnEMail.Background = Brushes.Transparent;
                    this.btnEMail.IconResourceKey = "ico_email";
                }

                #endregion

            }));
        }

        /// <summary>
        /// Builds one clickable marquee item. Foreground is bound to btnHelp, the title is padded
        /// with six spaces to separate items, and Tag keeps the NewsList that the click handler
        /// reads back.
        /// </summary>
        private TextBlock GetAnnounceTextBlock(NewsList arg)
        {
            TextBlock tb = new TextBlock();

            var binding = new Binding("Foreground");
            binding.ElementName = "btnHelp";
            tb.SetBinding(TextBlock.ForegroundProperty, binding);

            tb.Text = $"{arg.NoticeTitle}      ";
            tb.Tag = arg;
            tb.MouseLeftButtonDown += OnMqAnnouncement_MouseDown;
            tb.MouseEnter += OnMqAnnouncement_MouseEnter;
            tb.MouseLeave += OnMqAnnouncement_MouseLeave;

            return tb;
        }
        #endregion

        #region LockWindowService
        /// <summary>
        /// The IsLock guard makes repeated auto-lock events do nothing. Clearing enableT2 stops the
        /// notice polling and mail blinking in timer_Tick while the clock keeps running.
        /// </summary>
        private void LockWindowService_AutoLockEvent(object sender, AutoLockEventArgs e)
        {
            if (GlobalData.IsLock) return;//已经锁屏的情况下，不再进行锁屏

            GlobalData.IsLock = true;
            this.enableT2 = false;

            if (XmlGlobal.GB_menuInfoList != null)
            {
                // When the current menu is a child of the first entry in GB_menuInfoList, only the
                // trade views are locked and no lock window is shown. Menu 11116 gets neither,
                // only the flags set above.
                foreach (var v in XmlGlobal.GB_menuInfoList[0].Children)
                {
                    if (Database.CurMainMenuID == v.ID)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            LoadingHelper.LockAllTrade("");
                        }));
                        return;
                    }
                }
            }
            if (Database.CurMainMenuID != 11116)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Before the window has loaded no lock window is created, although
                    // GlobalData.IsLock stays set.
                    if (!IsLoaded) return;
                    LockWindowConfig config = new LockWindowConfig
                    {
                        CustomLockWindow = new LANVOVIK.Controls.View.LocalWndCtrl(reloginmo), Owner = this
                    };
                    LockWindowService.Lock(config);
                }));
            } 
        }

        /// <summary>
        /// Closing from the lock window first asks for confirmation; No cancels the close. Yes
        /// marks the window as closing, logs out of the client only when an account is set, and
        /// saves the XML settings.
        /// </summary>
        private void LockWindowService_LockWindowCloseEvent(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (HsMessageBox.Show(Application.Current.MainWindow,
             XmlGlobal.GB_MessageBoxDic["ConfirmSignSys"], LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo,
             System.Windows.MessageBoxImage.Information, System.Windows.MessageBoxResult.Yes) == System.Windows.MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }
            _isLClose = true;

            if (GlobalData.Account != string.Empty)
            {
                T2Operate.ExitClient();
            }

            SaveXml();
        }

        #endregion

        #region OnQuoteStockChangeEvent
        private void OnQuoteStockChangeEvent(Stock stock, EventArgs e)
        {

        }
        #endregion

        #region 定时获取市场状态（14点申报大厅闪烁bug修复，每月底0点市场状态刷新bug修复）
        /// <summary>
        /// nowDate is filled with today's date only when empty; ServerInit_Success clears it so it
        /// is taken again. The market status is fetched on the calling thread and stored globally
        /// before any UI work is queued.
        /// </summary>
        private void SetTradeFlag()
        {
            if (GlobalData.nowDate == "")
                GlobalData.nowDate = DateTime.Now.ToString("yyyyMMdd");

            HSUCF.WPF.Core.UcfContext.LogInfo("获取市场状态；" + "获取时间：" + DateTime.Now.ToString(), null);
            int marketStatus_last = GlobalData.marketStatus;
            int marketStatus = T2Operate.GetMarketStatus();
            GlobalData.marketStatus = marketStatus;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                ChangeStatus();
                // ChangeStatus always runs, but the report view is told only when the status
                // changed. For example, 2 then 2 only refreshes the status display, while 2 then 3
                // passes 3 to OnMarketStatusChanged. A failure there is logged rather than thrown
                // on the dispatcher.
                if (reportMain == null || marketStatus_last == marketStatus)
                {
                    return;
                }
                try
                {
                    reportMain.OnMarketStatusChanged(marketStatus);
                }
                catch (Exception e)
                {
                    UcfContext.LogError("更新申报大厅市场状态失败：" + e, null);
                }
            }));
        }

        #endregion

        #region 公告未读文件
        /// <summary>
        /// Called once per clock tick while enableInfo is set. Starting at 10, even counts hide the
        /// button and odd counts show it, so 10 ticks blink and end Visible at 1; at 0 blinking
        /// stops and the count resets to 10 for the next notice.
        /// </summary>
        private void OnEmailBeat_Tick(object sender, EventArgs e)
        {
            if (_cntBeat == 0)
            {
                enableInfo = false;
                _cntBeat = 10;
                return;
            }

            this.btnEMail.Visibility = _cntBeat % 2 == 0 ? Visibility.Hidden : Visibility.Visible;
            _cntBeat--;
        }
        /// <summary>
        /// Hovering shows the hover brush and the normal icon, hiding the unread marker.
        /// </summary>
        private void OnMessage_Enter(object sender, MouseEventArgs e)
        {
            this.btnEMail.Background = (Brush)Application.Current.Resources["WindowButtonBackgroundMouseOverBrush"];
            this.btnEMail.IconResourceKey = "ico_email";
        }

        /// <summary>
        /// Leaving restores the unread or normal look by asking for unread mail again over the last
        /// month.
        /// </summary>
        private void OnMessage_Leave(object sender, MouseEventArgs e)
        {
            DateTime Lastday = DateTime.Now.AddMonths(-1);
            string sdate = Lastday.ToString("yyyyMMdd");
            string today = DateTime.Now.ToString("yyyyMMdd");
            if (T2Operate.IsExistUnreadMsg(sdate, today))
            {
                this.btnEMail.Background = TryFindResource("MessageNew") as ImageBrush;
                this.btnEMail.IconResourceKey = "";
            }
            else
            {
                this.btnEMail.Background = Brushes.Transparent;
                this.btnEMail.IconResourceKey = "ico_email";
            }
        }
        #endregion

        #region 系统通知
        /// <summary>
        /// Runs every _nMax clock ticks. While the lock helper is locked nothing is fetched. Only
        /// the newest notice is read, and it is shown only when its notice_code differs from the
        /// last one shown, so the same notice never pops up twice in a row.
        /// </summary>
        private void OnSysNoticeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (LoadingHelper.IsLock) return;

                int pagecount = 1000;
                int pageSize = 1;
                int totalcount;

                var notices = ConvertNotice(pagecount, pageSize, 0, out totalcount);
                if (notices == null || notices.Count == 0)
                {
                    return;
                }

                var info = notices[0];

                var compareId = info.Message;
                if (compareId == _latestNotifyId) return;
                _latestNotifyId = compareId;

                var notify = new SysNotice();

                notify.NTitle = info.Title;

                // The popup is placed from the window's size, not its screen position. For
                // example, a 1200-wide window and a 300-wide notice give Left = 870.
                notify.Left = this.ActualWidth - notify.Width - 30;
                notify.Top = this.ActualHeight - notify.Height - 40;

                notify.NContent = info.Content;

                // When the main window is not active the popup shows no OK button. Showing it sets
                // enableInfo, which starts the mail button blinking on the next ticks.
                if (!IsActive) notify.IsShowBtnOk = false;

                notify.Show();
                // Exceptions from the T2 call or the popup are logged, so a failing poll does not
                // stop the clock timer that calls this.
                enableInfo = true;
            }

            catch (Exception exc)
            {

                UcfContext.LogException(exc);
            }
        }
        /// <summary>
        /// Fetches page 1 with pagesize rows and maps each row to a MsgInfo; an empty or null
        /// result gives an empty list, never null, and totalcount 0. Message holds notice_code,
        /// which OnSysNoticeTimer_Tick uses to tell notices apart.
        /// </summary>
        private List<MsgInfo> ConvertNotice(int pagecount, int pagesize, int curpage, out int totalcount)
        {
            //初始化
            List<MsgInfo> msglist = new List<MsgInfo>();
            //公告
            var notices = T2Operate.GetNotice("", "", "2", "", pagesize, 1, "1");

            if (notices == null || notices.Rows.Count == 0)
            {
                totalcount = 0;
                return msglist;
            }

            // The total count comes from the first row's total_rows column, so every row is
            // expected to carry it.
            totalcount = Convert.ToInt32(notices.Rows[0]["total_rows"]);

            foreach (DataRow dr in notices.Rows)
            {
                MsgInfo info = new MsgInfo();
                info.SenderName = dr["create_operator"].ToString();
                info.Reciver = dr["user_id"].ToString();
                info.ReciverName = dr["user_name"].ToString();
                info.ReadStatus = dr["read_status"].ToString();
                info.Title = dr["notice_title"].ToString();
                info.Message = dr["notice_code"].ToString();
                info.GmtCreate = dr["gmt_create"].ToString();
                info.MsgType = dr["notice_type"].ToString();
                info.Content = dr["notice_content"].ToString();

                msglist.Add(info);
            }
            return msglist;
        }
        #endregion
        #region 公告通知
        /// <summary>
        /// The sender's Tag must be the NewsList set in GetAnnounceTextBlock. When details are
        /// found, a modal Welcome window opens over this one with the full stored list; otherwise
        /// the click does nothing.
        /// </summary>
        private void OnMqAnnouncement_MouseDown(object sender, MouseButtonEventArgs e)
        {
            NewsInfo newsInfo = T2Operate.GetNotice((((TextBlock)sender).Tag as NewsList).NoticeCode);
            if (newsInfo != null)
            {
                _welcome = new Welcome(_mainNewsList, newsInfo);
                _welcome.Owner = this;
                _welcome.ShowDialog();
            }
        }

        private void OnMqAnnouncement_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void OnMqAnnouncement_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
        #endregion
        #region H5ApiAppScene
        /// <summary>
        /// Queued to the UI thread. The market list, trade times, quote grid, current stock and
        /// entrust data are set up before H5InitSuccess is published, and nowDate is cleared just
        /// before SetTradeFlag so the date is taken again.
        /// </summary>
        public void ServerInit_Success(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                //设置行情服务器的市场状态
                SdkConnection.Instance.GetMarketList();

                T2Operate.GetTradeTimeList();

                quotaMain.InitialQuotaGrid();

                analysePlugin.RefreshCurrentStock();

                RefreshTimeEntrustData();

                UcfContext.EventAggregator.Publish(true, false, "H5InitSuccess");
                HSUCF.WPF.Core.UcfContext.LogInfo("行情服务器，主界面初始化成功!", null);

                //重置当前日期
                GlobalData.nowDate = "";
                //设置市场状态
                SetTradeFlag();

            }));
        }
        /// <summary>
        /// A reconnect only republishes H5InitSuccess and does none of the reinitialisation done in
        /// ServerInit_Success.
        /// </summary>
        public void onConnectSuccess(object sender, EventArgs e)
        {

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UcfContext.EventAggregator.Publish(true, false, "H5InitSuccess");

            }));
        }
        #endregion
        #region 更改原生react 时间
        /// <summary>
        /// 系统日期时间初始化
        /// </summary>
        public void DateTimeIntial()
        {
            //定义定时器
            timeTimer = new DispatcherTimer();
            // 10,000,000 ticks of 100 ns make one second, so timer_Tick runs once a second on the
            // UI thread.
            timeTimer.Tick += timer_Tick;
            timeTimer.Interval = new TimeSpan(10000000);
            timeTimer.Start();
        }

        /// <summary>
        /// While enableT2 is set, each tick advances two counters. Announcements are polled 10 at a
        /// time when _mqCounter reaches _mqMax, so a _mqMax of 60 polls once a minute, and system
        /// notices are polled every _nMax ticks.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {

            if (enableT2)
            {
                //按系统设置的间隔从服务器获取
                _mqCounter++;
                _nCounter++;
                if (_mqCounter >= _mqMax)
                {
                    _mqCounter = 0;
                    if (LANVOVIKConfig.GetT2Name)
                    T2Operate.GetNoticeInfoList("", "", "1", "", GetNoticeCallback, 10, 1, "1");

                }

                // System notices are asked once every _nMax ticks; a _nMax of zero asks none.
                if (_nCounter >= _nMax && _nMax != 0)
                {
                    _nCounter = 0;
                    OnSysNoticeTimer_Tick(null, null);
                }

                if (enableInfo)
                {
                    OnEmailBeat_Tick(null, null);
                }

            }
            // The clock keeps its last value in dateTime.Tag. Every H5ServerInterval ticks it is
            // resynced from the server, and in between one second is added. With a value of 5,
            // ticks 0 and 5 sync and ticks 1 to 4 count locally.
            DateTime nowtime;
            nowtime = Convert.ToDateTime(dateTime.Tag);
            if (TimeCount == LANVOVIKConfig.H5ServerInterval)
            {
                TimeCount = 0;
            }

            if (TimeCount == 0)
            {
                nowtime = GetDateTimeFromH5();
                SetTime(nowtime);
            }
            else
            {
                nowtime = nowtime.AddSeconds(1);
                SetTime(nowtime);
            }

            TimeCount++;
        }
        /// <summary>
        /// 通过React获取服务器时间
        /// </summary>
        /// <returns></returns>
        private DateTime GetDateTimeFromH5()
        {
            // Falls back to the local time when the server cannot be reached, its reply lacks
            // FinanceGrp or SrvName, or any call throws; the date always comes from the local
            // clock.
            DateTime nowtime = System.DateTime.Now;
            try
            {
                string srvip = "";
                ushort srvport = 0;
                string gateway = "";
                if (H5ServiceCaller.GetServerIpAndPort(out srvip, out srvport, out gateway))
                {
                    // The server-info request is given 5000 as its timeout argument.
                    ServerInfo srvInfo = H5ServiceCaller.GetServerInfo(srvip, srvport.ToString(), 5000);
                    if (srvInfo.FinanceGrp != null && srvInfo.SrvName != null)
                    {
                        string srvTime = srvInfo.SrvTime.ToString();
                        // SrvTime is an HHmmss number without leading zeros, so it is padded to
                        // six digits. For example, 93005 becomes "093005" and gives 09:30:05, and
                        // 5 becomes "000005" and gives 00:00:05.
                        if (srvTime.Length == 5)
                        {
                            srvTime = srvTime.Insert(0, "0");
                        }
                        else if (srvTime.Length == 4)
                        {
                            srvTime = srvTime.Insert(0, "00");
                        }
                        else if (srvTime.Length == 3)
                        {
                            srvTime = srvTime.Insert(0, "000");
                        }
                        else if (srvTime.Length == 2)
                        {
                            srvTime = srvTime.Insert(0, "0000");
                        }
                        else if (srvTime.Length == 1)
                        {
                            srvTime = srvTime.Insert(0, "00000");
                        }
                        else if (srvTime.Length == 0)
                        {
                            srvTime = srvTime.Insert(0, "000000");
                        }
                        nowtime = nowtime.Date.AddHours(Convert.ToDouble(srvTime.Substring(0, 2))).AddMinutes(Convert.ToDouble(srvTime.Substring(2, 2))).AddSeconds(Convert.ToDouble(srvTime.Substring(4, 2)));
                    }
                }
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString(), null);
            }
            return nowtime;
        }
        /// <summary>
        /// 添加系统时间
        /// </summary>
        /// <param name="dt"></param>
        public void SetTime(DateTime dt)
        {
            try
            {
                dateTime.Tag = dt;
                dateTime.Text = dt.ToString("HH:mm:ss");//获取系统时间
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString(), null);
            }

        }
        #endregion
    }
}
