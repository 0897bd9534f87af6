/*
 * Wires the main window's buttons, quick trade, locking and menu switching. Quick buy and sell
 * refresh the quoted goods from a snapshot, take a price from its first level and hand it through
 * QuickBuy or QuickSell to the trade view of the current menu. MainMenuChanged records the chosen
 * menu in Database.CurMainMenuID and raises either a trade view or the embedded browser, which
 * LoadingHome creates and whose requests get session headers. Lock and Relogin raise a lock window
 * whose callback, reloginmo, reloads the home page and calls Unlock; GlobalData.IsLock guards both
 * against a second lock. SaveXml writes the system and user settings back in encoded form.
 */
using HSUCF.WPF.Core;
using COM.XmlOperate;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using LANVOVIK;
using System.Windows.Controls;
using System.IO;

using System.Diagnostics;
using System.Threading;

using DB.Database;

using COM.Model;
using COM.T2;
using LANVOVIK.Trade.MainViewModel;
using HSUCF.WPF.Controls;
using Alnonex.Framework.H5Common;
using LANVOVIK.Controls.View;
using LANVOVIK.Controls.Dialog.ViewModel;
using System.Xml;

using HSUCF.Tools;

using Alnonex.Framework.H5Service;
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Mkt.AnalyseStock;
using System.Collections.Generic;
using H5SDK.Connection;
using System.Windows.Interop;
using HSUCF.WPF.WebBrowser;
using System.Runtime.InteropServices;
using HSUCF.Tools.UIExtensions;

using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Contexts;
using Alnonex.Framework.H5Sdk;
using COM.Layout;
using System.IO.Pipes;
using LANVOVIK.SpotSale.Main;
using LANVOVIK.Controls.UIHelp;
using EntrustAll.View;
using System.Windows.Threading;

namespace LANVOVIK
{
    /// <summary>
    /// MainWnd.xaml 的交互逻辑
    /// </summary>
    public partial class MainWnd : HsWindow, IHandle<string>,IHandle<int>
    {
        #region 系統休眠時間類
        /// <summary>
        /// Layout for the Win32 GetLastInputInfo call: cbSize must hold the struct's size before
        /// the call, and dwTime receives the tick count of the last input.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 cbSize;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwTime;
        }

        #endregion

        #region 初始化
        /// <summary>
        /// Writes the latest notice id into the system settings, then saves the grid groups of the
        /// user settings, the T+0 settings and the trade panel height; any exception is only
        /// logged.
        /// </summary>
        private void SaveXml()
        {
            try
            {
                HSXmlReader th = new HSXmlReader();

                XmlDocument sysDoc = DESCryptoService.GetDocument(AppDomain.CurrentDomain.BaseDirectory + @"Config\sys\Resources\SystemSettings.xml");
                if (sysDoc == null)
                {
                    // Without the system settings none of the later saves run, the user settings
                    // included.
                    return;
                }

                th.Document = sysDoc;
                if (!string.IsNullOrWhiteSpace(_latestNotifyId))
                {
                    LatestNotifyIdSetter.Set(th, _latestNotifyId);
                }

                // Encode's second argument is true except in develop mode.
                string sysXml = DESCryptoService.Encode(sysDoc.InnerXml, !LANVOVIKConfig.IsDevelopMode);
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"Config\sys\Resources\SystemSettings.xml", sysXml);

                // Without the user settings the T+0 and panel height saves below still run.
                XmlDocument useDoc = DESCryptoService.GetDocument(@"Config\user\UserSettings.xml");
                if (useDoc != null)
                {
                    string s = "UserSettings/DatagridGroup";
                    XmlGlobal.HqDatagridHelper.SaveConfigXml(useDoc, s);

                    string userXml = DESCryptoService.Encode(useDoc.InnerXml, !LANVOVIKConfig.IsDevelopMode);
                    File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"Config\user\UserSettings.xml", userXml);
                }

                //保存T+0配置文件
                SpotSaleXmlHelper.SavePreXml();

                //保存列拼面配置文件
                XMLOperate.Instance.SaveTradePanelHeight();
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString());
            }
        }


        #endregion

        #region 快捷交易

        /// <summary>
        /// Quick buy: needs a quoted goods, refreshes its snapshot and buys at the first offer
        /// level.
        /// </summary>
        private void bt_Buy_Click(object sender, RoutedEventArgs e)
        {
            if (Database.QuoteStock == null)
            {
                HsMessageBox.Show(this, XmlGlobal.GB_MessageBoxDic["NoCode"], LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            string prodcode = Database.QuoteStock.ProdCode;

            // The market is the part of HqTypeCode before the first dot, so "A.B" gives "A"; a
            // market missing from MicMarketNoDic makes the indexer throw, and nothing here catches
            // it.
            string market = Database.QuoteStock.HqTypeCode.Split('.').First();

            int marketno = H5CommonData.MicMarketNoDic[market];

            var spotData = H5ServiceCaller.GetSpotQuoteOne(prodcode, marketno);

            if (spotData == null)
            {
                return;
            }

            // Copies the fresh snapshot into the shared quote so its offer group is current before
            // it is read.
            SnapShotCaches.Instance.copy(Database.QuoteStock, spotData);

            var lst = Database.QuoteStock.OfferGroup;

            if (lst == null)
            {
                return;
            }

            // With fewer than five offer levels nothing happens.
            if (lst.Count >= 5)
            {
                //卖五
                decimal offerPrice = Convert.ToDecimal(lst[0].EntrustPx.ToString("F2"));
                // A zero price (e.g. an empty level) falls back to the last price, then to the
                // previous close; a first level of 12.3456 becomes 12.35 through the two-decimal
                // format.
                if (offerPrice == 0)
                {
                    offerPrice = Database.QuoteStock.LastPx;
                    if (offerPrice == 0)
                        offerPrice = Database.QuoteStock.PreclosePrice;
                }

                QuickBuy(offerPrice);
            }
        }



        /// <summary>
        /// Shared path for the sell side: with no account the client is taken down and the login
        /// window shown instead of trading.
        /// </summary>
        private void QuickSell(decimal price)
        {
            if (GlobalData.Account == string.Empty)
            {
                quotaMain.HideCurQuot();
                T2Operate.ExitClient();
                MCHelper.CancelAllTopic();
                SpotSaleXmlHelper.SavePreXml();
                this.Visibility = Visibility.Collapsed;
                ReLoginWindow();
                return;
            }

            //弹交易窗口
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.Show)
            {
                // With the trend panel shown, the trade button is clicked first so the trade area
                // is brought up; if that leaves no account, nothing more is done.
                bt_Trade_Click(null, null);
                if (GlobalData.Account == string.Empty)
                {
                    return;
                }
            }

            else
            {
                // While trade loading is locked no entry page is opened.
                if (LoadingHelper.IsLock)
                {
                    return;
                }
            }
            OpenQuickEntrust(Key.F3, price);
        }

        /// <summary>
        /// Opens the buy (F2) or sell (F3) page of the trade view shown; the listing view opens it by its quick
        /// button (menu id 11 or 12, whatever keys its settings bind), and its page takes the quote's goods
        /// (Database.QuoteStock) and price.
        /// </summary>
        private void OpenQuickEntrust(Key key, decimal price)
        {
            if (Database.CurMainMenuID == (int)eDataFlag.trade && spotSaleMain != null)
            {
                spotSaleMain.ExeShortKey(key);
            }
            else if (Database.CurMainMenuID == (int)eDataFlag.eMOdeln && continuousTradeMain != null)
            {
                continuousTradeMain.doHotKey(key);
            }
            else if (tradeHangMain != null)
            {
                tradeHangMain.ChangeSubForm(key == Key.F2 ? 1 : 2);
                // The entry page shown takes the quote's goods (also when it does not follow the quote screen) and
                // the price, as a click on its five levels hands it.
                EntrustAll.ViewModel.HangEntrustViewModel page = tradeHangMain.curPage?.DataContext as EntrustAll.ViewModel.HangEntrustViewModel;
                page?.Update();
                page?.DealClick(EntrustParaType.Price, price);
            }
        }

        /// <summary>
        /// Opens the address with the shell; a failure is only logged.
        /// </summary>
        private void LinkOfficeNet(string uri)
        {
            try
            {
                Process.Start(uri);
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString());
            }
        }
        /// <summary>
        /// Same path as QuickSell but opens the buy page (F2); it is also passed to the quote grid
        /// as the buy callback.
        /// </summary>
        private void QuickBuy(decimal price)
        {
            if (GlobalData.Account == string.Empty)
            {
                quotaMain.HideCurQuot();
                T2Operate.ExitClient();
                MCHelper.CancelAllTopic();
                SpotSaleXmlHelper.SavePreXml();
                this.Visibility = Visibility.Collapsed;
                ReLoginWindow();
                return;
            }
            //弹交易窗口
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.Show)
            {
                bt_Trade_Click(null, null);
                if (GlobalData.Account == string.Empty)
                {
                    return;
                }
            }
            else
            {
                if (LoadingHelper.IsLock)
                {
                    return;
                }
            }
            OpenQuickEntrust(Key.F2, price);
        }

        /// <summary>
        /// Quick sell: like quick buy but reads the bid group and needs at least two levels (Count
        /// &gt; 1), not five.
        /// </summary>
        private void bt_Sell_Click(object sender, RoutedEventArgs e)
        {
            if (Database.QuoteStock == null)
            {
                HsMessageBox.Show(this, XmlGlobal.GB_MessageBoxDic["NoCode"], LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            string prodcode = Database.QuoteStock.ProdCode;

            string market = Database.QuoteStock.HqTypeCode.Split('.').First();

            int marketno = H5CommonData.MicMarketNoDic[market];

            var spotData = H5ServiceCaller.GetSpotQuoteOne(prodcode, marketno);

            if (spotData == null)
            {
                return;
            }

            SnapShotCaches.Instance.copy(Database.QuoteStock, spotData);

            var lst = Database.QuoteStock.BidGroup;

            if (lst == null)
            {
                return;
            }

            if (lst.Count > 1)
            {
                //买五
                decimal offerPrice = Convert.ToDecimal(lst[0].EntrustPx.ToString("F2"));
                if (offerPrice == 0)
                {
                    offerPrice = Database.QuoteStock.LastPx;
                    if (offerPrice == 0)
                        offerPrice = Database.QuoteStock.PreclosePrice;
                }

                QuickSell(offerPrice);
            }
        }

        /// <summary>
        /// Shows the connection status dialog with the H5 and T2 states and the version; the
        /// dialog's restart event goes to the login window's Restart.
        /// </summary>
        private void T2H5ConImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ConStatusDetail curStatus = new ConStatusDetail();
            // Removing before adding keeps Restart subscribed once.
            curStatus.EveRestartApp -= LoginWndNew.reLoginWnd.Restart;
            curStatus.EveRestartApp += LoginWndNew.reLoginWnd.Restart;
            curStatus.H5Status = _h5Status;
            curStatus.T2Status = _t2Status;
            curStatus.VersionStatus = string.Format("V {0}", LoginWndNew.version);
            curStatus.Owner = this;
            curStatus.ShowDialog();
        }

        /// <summary>
        /// Milliseconds since the last input; unsigned subtraction keeps the result right when the
        /// tick counter wraps, e.g. TickCount 10000 and dwTime 7000 give 3000.
        /// </summary>
        public static uint GetIdleTime()
        {
            LASTINPUTINFO lastInPut = new LASTINPUTINFO();
            lastInPut.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(lastInPut);
            GetLastInputInfo(ref lastInPut);

            return ((uint)System.Environment.TickCount - lastInPut.dwTime);
        }

        public static long GetTickCount()
        {
            return Environment.TickCount;
        }

        /// <summary>
        /// Same idle time as GetIdleTime but in long arithmetic, and 0 when GetLastInputInfo fails.
        /// </summary>
        public static long GetLastInputTime()
        {
            LASTINPUTINFO vLastInputInfo = new LASTINPUTINFO();
            vLastInputInfo.cbSize = (uint)Marshal.SizeOf(vLastInputInfo);
            if (!GetLastInputInfo(ref vLastInputInfo)) return 0;
            else
                return GetTickCount() - vLastInputInfo.dwTime;
        }


        #endregion

        /// <summary>
        /// Only the "MarqueeData" source is handled: its value sets the marquee's run time in
        /// seconds, so 30 gives 30 s; other sources are ignored.
        /// </summary>
        public void MsgHandle(int value, string srcHandleID = null)
        {
            if (srcHandleID == "MarqueeData")
                mq_prompt.Duration = TimeSpan.FromSeconds(value);
        }

        #region 按鈕方法
        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBtnSettings_Click(object sender, RoutedEventArgs e)
        {
            // Shows the settings as a modal dialog owned by this window.
            Window sysSetting = new SysSettings();
            sysSetting.Owner = this;
            sysSetting.ShowDialog();
        }

        /// <summary>
        /// 锁定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>


        private void OnBtnLock_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Errors from Lock are shown to the user and logged.
                Lock();
            }
            catch (Exception ex)
            {
                HsMessageBox.Show(this, XmlGlobal.GB_MessageBoxDic["LockAbnormal"], ex.Message, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                UcfContext.LogException(ex);
            }
        }

        /// <summary>
        /// 重新登录方法
        /// </summary>   
        public void Relogin(string lockInfo = "")
        {
            // Locks the window for a new login; it may be called from another thread, as the
            // window work is marshalled to the UI thread.
            try
            {
                //重复锁定校验
                if (GlobalData.IsLock)
                {
                    // A second call while locked does nothing.
                    return;
                }
                GlobalData.IsLock = true;

                // In browse-only mode the lock flag is set but no lock window is shown.
                if (isBrowshMarket)
                {
                    return;
                }


                // BeginInvoke queues the window work on the UI thread and returns at once.
                this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        enableT2 = false;
                        if (string.IsNullOrWhiteSpace(lockInfo))
                        {
                            // With no text given, the lock window shows the "mainAccountLock"
                            // resource.
                            lockInfo = TryFindResource("mainAccountLock").ToString();
                        }

                        // Kept so MainMenuChanged can show the same text when it locks again.
                        GlobalData.WndLockData = lockInfo;

                        LockWindowService.Lock(new LockWindowConfig()
                        {
                            CustomLockWindow = new LANVOVIK.Controls.View.LocalWndCtrl(reloginmo, lockInfo),
                            Owner = this
                        });

                    }));
            }
            catch (Exception ex)
            {
                HsMessageBox.ShowException(XmlGlobal.GB_MessageBoxDic["SessionInvalid"], ex.Message);
                UcfContext.LogException(ex);
            }
        }

        /// <summary>
        /// Called by the lock window after the user logs in again: clearing _wb makes LoadingHome
        /// create a new browser for the current menu's page, then the window is unlocked.
        /// </summary>
        private void reloginmo()
        {
            if (CurMenuInfo != null && CurMenuInfo.IndexURL != string.Empty)
            {
                _wb = null;
                LoadingHome(CurMenuInfo.IndexURL);
            }
            Unlock();
        }

        public string Test()
        {
            return "1";
        }

        /// <summary>
        /// 本地程序打开
        /// </summary>
        /// <param name="strURL"></param>
        public bool LocalOpen(string strURL = "about:blank")
        {
            // Opens only absolute http or https addresses, or about:blank, through explorer.exe;
            // any other address or any exception gives false.
            try
            {
                Uri target;
                if (!Uri.TryCreate(strURL, UriKind.Absolute, out target))
                {
                    return false;
                }
                if (target.Scheme != Uri.UriSchemeHttp
                    && target.Scheme != Uri.UriSchemeHttps
                    && !string.Equals(target.AbsoluteUri, "about:blank", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                Process.Start("explorer.exe", target.AbsoluteUri);
                return true;

            }
            catch { return false; }
        }

        #endregion

        #region  锁定&解锁 逻辑
        /// <summary>
        /// 锁定方法
        /// </summary>
        public void Lock()
        {
            // A second lock while locked does nothing.
            if (GlobalData.IsLock)
            {
                return;
            }
            GlobalData.IsLock = true;
            enableT2 = false; ;//不能阻塞

            // Before the window is loaded only the flags change and no lock window is shown.
            if (!(this.IsLoaded))
            {
                return;
            }

            LockWindowService.Lock(new LockWindowConfig() { CustomLockWindow = new LANVOVIK.Controls.View.LocalWndCtrl(reloginmo), Owner = this });

        }

        /// <summary>
        /// 解锁方法
        /// </summary>
        public void Unlock()
        {
            // Clears the lock flag, resumes T2 traffic, unlocks trade loading and removes the lock
            // window, in that order.
            GlobalData.IsLock = false;
            enableT2 = true;//恢复通讯

            LoadingHelper.UnLockAllTrade();

            LockWindowService.Unlock();
        }
        #endregion

        #region 本地操作
        /// <summary>
        /// 加载首页
        /// </summary>
        private void LoadingHome(string urlSource)
        {
            // The first call creates the browser, which starts at the user centre's jump page with
            // the menu page as backurl, so base B and page P give "B/login/jump.htm?backurl=P";
            // later calls only change its address.
            try
            {
                // An empty address leaves the current page as it is.
                if (string.IsNullOrEmpty(urlSource))
                {
                    return;
                }
                if (_wb == null)
                {
                    _wb = new HsWebBrowser();

                    _wb.AfterBrowserCreated += _wb_AfterBrowserCreated;
                    // A relative or malformed address throws here and ends in the error message
                    // below.
                    Uri url = new Uri(urlSource);

                    // The user centre base is taken only when the browser is created; later
                    // addresses reuse it.
                    urlbase = GlobalData.beforeURL;

                    _wb.StartUrl = string.Format("{0}/login/jump.htm?backurl={1}", urlbase, urlSource);

                    //清空Panel
                    var wbs = grdBrowser.FindChildren<HsWebBrowser>(false);
                    // Any earlier browser is removed so the panel holds one.
                    foreach (var wb in wbs)
                    {
                        grdBrowser.Children.Remove(wb);
                    }

                    grdBrowser.Children.Add(_wb);
                }
                else
                {
                    _wb.Browser.Address = string.Format("{0}/login/jump.htm?backurl={1}", urlbase, urlSource);
                }
            }
            catch (Exception ex)
            {
                UcfContext.LogException(ex);
                HsMessageBox.Show(this, "浏览器加载出错");
            }
        }

        void _wb_AfterBrowserCreated(object sender, EventArgs e)
        {
            // Registers this window to the page's script under the name "main".
            _wb.Browser.RegisterJsObject("main", this, true);
            // Each handler is removed before it is added so it runs once per event; AddressChanged
            // is added without removal.
            _wb.Browser.BeforeResourceLoad -= Browser_BeforeResourceLoad;
            _wb.Browser.BeforeResourceLoad += Browser_BeforeResourceLoad;
            _wb.Browser.FrameLoadStart -= Browser_FrameLoadStart;
            _wb.Browser.FrameLoadStart += Browser_FrameLoadStart;
            _wb.Browser.FrameLoadEnd -= Browser_FrameLoadEnd;
            _wb.Browser.FrameLoadEnd += Browser_FrameLoadEnd;
            _wb.Browser.AddressChanged += Browser_AddressChanged;
        }

        void Browser_AddressChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only writes the new address to the console.
            Console.WriteLine(e.NewValue);
        }

        void Browser_BeforeResourceLoad(object sender, BeforeResourceLoadEventArgs e)
        {
            var session = GlobalData.Session;
            var token = GlobalData.Token;
            var flag = GlobalData.UserIdFlag;
            // The session goes only to the user centre (urlbase) and the menu page's own site, not to the other hosts
            // a page loads from.
            Uri target;
            // Two addresses match when scheme, host and port agree, so a resource on the same host
            // but another port or scheme gets no headers.
            if (Uri.TryCreate(e.Url, UriKind.Absolute, out target) && new[] { urlbase, CurMenuInfo?.IndexURL }.Any(u =>
                Uri.TryCreate(u, UriKind.Absolute, out Uri site) && site.GetLeftPart(UriPartial.Authority) == target.GetLeftPart(UriPartial.Authority)))
            {
                e.Headers["sid"] = session;
                e.Headers["utoken"] = token;
                e.Headers["flag"] = flag;
            }

            // With the dev-tools setting "1", the tools are opened on each resource load.
            if (LANVOVIKConfig.ShowDevTools == "1")
            {

                _wb.Browser.ShowDevTools();
            }
        }
        void Browser_FrameLoadStart(object sender, CefLoadStartEventArgs e)
        {
            // The browser raises this off the UI thread, so the wait indicator is set through the
            // dispatcher.
            this.Dispatcher.Invoke(() =>
                {
                    hprWait.Visibility = Visibility.Visible;
                });
        }

        void Browser_FrameLoadEnd(object sender, CefLoadEndEventArgs e)
        {
            // Hides the wait indicator on the UI thread when a frame finishes.
            this.Dispatcher.Invoke(() =>
                {
                    hprWait.Visibility = Visibility.Collapsed;
                });
        }



        #endregion
        #region About
        private void About_Click(object sender, RoutedEventArgs e)
        {
            // Shows the About box as a modal dialog owned by this window.
            Window about = new About();
            about.Owner = this;
            about.ShowDialog();
        }
        #endregion

        #region OnMessage_Click
        /// <summary>
        /// 消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMessage_Click(object sender, RoutedEventArgs e)
        {
            // The message centre calls RefreshMsg back to update the mail button.
            MsgCenter msgCenter = new MsgCenter("", "")
            {
                Owner = this,
                Refresh = this.RefreshMsg,
            };
            msgCenter.ShowDialog();
        }

        /// <summary>
        /// Checks a one-month window ending today, both ends in yyyyMMdd, for unread messages and
        /// sets the mail button to match.
        /// </summary>
        private void RefreshMsg()
        {
            string strEndDate;
            string strBegDate;
            DateTime now = DateTime.Now;
            now = now.AddMonths(-1);
            strBegDate = now.ToString("yyyyMMdd");
            DateTime date0 = DateTime.Now;
            strEndDate = date0.ToString("yyyyMMdd");
            if (T2Operate.IsExistUnreadMsg(strBegDate, strEndDate))
            {
                // Unread messages: the new-message brush replaces the icon, so the icon key is
                // cleared.
                btnEMail.Background = TryFindResource("MessageNew") as ImageBrush;
                btnEMail.IconResourceKey = "";
            }
            else
            {
                btnEMail.Background = Brushes.Transparent;
                btnEMail.IconResourceKey = "ico_email";
            }
        }
        #endregion

        #region 后退
        private void OnBtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Browser history back, ignored while disabled or before a browser exists.
            if (!isEnable)
            {
                return;
            }
            if (_wb != null)
            {
                _wb.Browser.Back();
            }
        }
        #endregion

        #region 前进
        private void OnBtnGo_Click(object sender, RoutedEventArgs e)
        {
            // Browser history forward, with the same guards as back.
            if (!isEnable)
            {
                return;
            }
            if (_wb != null)
            {
                _wb.Browser.Forward();
            }
        }
        #endregion

        #region 快捷键 迷你行情

        /// <summary>
        /// 设置当前选中的二级菜单ActiveBar样式
        /// </summary>
        /// <param name="menuId"></param>
        private void SetAccordSelectMenu(int menuId)
        {
            // The accordion index is that of the top-level menu holding the id, or -1 when no menu
            // holds it.
            int parentIndex = IndexOfParent(XmlGlobal.SystemMenuList.ToList(), menuId);
            if (accordMenu.SelectedIndex != parentIndex)
            {
                // Tells the SelectionChanged handler to skip its own menu switch for this change.
                FromQuickKey = true;
                accordMenu.SelectedIndex = parentIndex;
            }

            // Highlights the second-level button whose Tag is the menu id and clears the last one;
            // with no such button none stays highlighted.
            HsButton menuBtn = UICommerHelp.GetChildObjectByTag<HsButton>(accordMenu, menuId.ToString());
            if (menuBtn != null)
            {
                if (curMenuButton != null)
                {
                    curMenuButton.Background = Brushes.Transparent;
                }
                curMenuButton = menuBtn;
                curMenuButton.Background = FindResource("SecMenuPressedBackground") as Brush;
            }
            else
            {
                if (curMenuButton != null)
                {
                    curMenuButton.Background = Brushes.Transparent;
                }
                curMenuButton = null;
            }
        }

        /// <summary>
        /// Index of the top-level entry whose id is the given id or that holds it at any depth,
        /// else -1; for [A(1; 11, 12), B(2)] and id 12 the result is 0.
        /// </summary>
        public int IndexOfParent(List<MenuInfo> dic, int id)
        {
            int index = 0;
            foreach (var item in dic)
            {
                if (item.ID == id)
                {
                    return index;
                }
                if (IsInChild(item.Children, id))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Depth-first search of the children for the id; children lists that are null are skipped
        /// below the first level.
        /// </summary>
        public bool IsInChild(List<MenuInfo> dic, int id)
        {
            foreach (var item in dic)
            {
                if (item.ID == id)
                {
                    return true;
                }
                if ((item.Children != null) && (IsInChild(item.Children, id)))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 当前切换的菜单
        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void OnBtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the browser page, with the same guards as back and forward.
            if (!isEnable)
            {
                return;
            }
            if (_wb != null)
            {
                _wb.Browser.Reload();
            }
        }
        #endregion
        private void accordMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Focus goes to the market panel, so typing keeps working after a menu pick.
            this.Focusable = false;
            marketPanel.Focus();//输入框无法获取焦点
            // A change made by SetAccordSelectMenu only resets the flag, with no menu switch.
            if (FromQuickKey) { FromQuickKey = false; return; }

            if (curMenuButton != null)
            {
                curMenuButton.Background = Brushes.Transparent;
            }

            var lstSel = (sender as HsAccordion).SelectedItem as MenuInfo;

            if (lstSel != null)
            {
                // Each pick is recorded in the menu history before the switch.
                HistoryMenuAction.Add(new HistoryMenu(lstSel.Name, lstSel.ID));
                MainMenuChanged(lstSel.ID);


            }
            FromQuickKey = false;

            // Starts the thread that keeps the scroll bar following.
            StarttimerScroll();//启动滚动条跟随线程
        }


        /// <summary>
        /// Second-level menu click: highlights the button and switches to the menu whose id is in
        /// its Tag, with its content as the history name.
        /// </summary>
        private void btnSecMenu_Click(object sender, RoutedEventArgs e)
        {
            if (curMenuButton != null)
            {
                curMenuButton.Background = Brushes.Transparent;
                curMenuButton.BorderBrush = Brushes.Transparent;
            }

            curMenuButton = sender as HsButton;

            curMenuButton.Background = FindResource("SecMenuPressedBackground") as Brush;
            // The border is cleared again on the next click here.
            curMenuButton.BorderBrush = new BrushConverter().ConvertFrom("#FFD2AF87") as Brush;
            HistoryMenuAction.Add(new HistoryMenu(curMenuButton.Content.ToString(), Convert.ToInt32(curMenuButton.Tag)));
            MainMenuChanged(Convert.ToInt32(curMenuButton.Tag));


            SetScrollBarColor();
        }

        #region 菜单切换

        /// <summary>
        /// Switches the main area to the menu with this id: trade ids raise the trade views over
        /// the browser, any other id raises the browser with the menu's page, then the buy and sell
        /// buttons and the right-hand quote cards are set.
        /// </summary>
        public void MainMenuChanged(int Id)
        {
            bool showspBuySell = false;
            bool showcontinue = false;
            // Kept so a menu that cannot open leaves the current menu id as it was.
            int OldId = Database.CurMainMenuID;
            Database.CurMainMenuID = Id;

            // Searches top-level menus and their direct children; the inner break leaves only the
            // children loop, and with no match CurMenuInfo keeps its last value.
            foreach (var item in XmlGlobal.SystemMenuList)
            {
                if (Id == item.ID)
                {
                    CurMenuInfo = item;
                    break;
                }
                else
                {
                    if (item.Children.Count > 0)
                    {
                        foreach (var children in item.Children)
                        {
                            if (Id == children.ID)
                            {
                                CurMenuInfo = children;
                                break;
                            }
                        }
                    }
                }
            }
            //添加H5菜单点击URL是空的情况，不允许菜单打开
            if (null != CurMenuInfo && CurMenuInfo.FuncType != FuncType.LocalFunc && CurMenuInfo.IndexURL == "" && Id != LANVOVIKConfig.TransactID)
            {
                // A web menu with no page address does not open, except the transaction id.
                Database.CurMainMenuID = OldId;
                return;
            }

            switch (Id)
            {
                // Spot sale: the listing view is unloaded before the spot sale view opens.
                case LANVOVIKConfig.TransactID:
                    //左右行情卡关闭
                    if (tradeHangMain != null)
                        tradeHangMain.UnloadUC();
                    OpenSpotSaleMain(false);
                    Panel.SetZIndex(ContinuTrans, 2);
                    Panel.SetZIndex(grdBrowser, 1);
                    isWeb = false;

                    quotaMain.SetZindexMaxQuotaGrid(LANVOVIKConfig.TransactID, QuickBuy, QuickSell);
                    analysePlugin.SetQuotePanelContinueVisible(Id);
                    //左右行情卡打开
                    if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.Hide)
                    {
                        btnQuotesTrade_Click(null, null);
                        gsp_marketTrend.Visibility = Visibility.Visible;
                        marketHeight = new GridLength(GlobalData.TradePanelHeightGP);
                        optianlGrid.Height = marketHeight;
                    }

                    showcontinue = true;
                    break;
                case LANVOVIKConfig.CTransactID:
                    Panel.SetZIndex(ContinuTrans, 2);
                    Panel.SetZIndex(grdBrowser, 1);
                    isWeb = false;
                    OpenContinuousTradeMain();
                    quotaMain.SetZindexMaxQuotaGrid(LANVOVIKConfig.CTransactID, QuickBuy, QuickSell);
                    analysePlugin.SetQuotePanelContinueVisible(Id);
                    showcontinue = true;
                    break;
                // Spot trade: minimises the trade area and shows the buy and sell buttons.
                case LANVOVIKConfig.SpotTradeID:
                    Panel.SetZIndex(ContinuTrans, 2);
                    Panel.SetZIndex(grdBrowser, 1);
                    isWeb = false;

                    quotaMain.SetZindexMaxQuotaGrid(LANVOVIKConfig.SpotTradeID, QuickBuy, QuickSell);
                    analysePlugin.SetQuotePanelContinueVisible(Id);
                    MinTrade();

                    showspBuySell = true;
                    showcontinue = true;
                    break;
                // Listing trade: unloads the spot sale view, then opens the listing view with -1
                // and false.
                case LANVOVIKConfig.TradeHangID:
                    Panel.SetZIndex(ContinuTrans, 2);
                    Panel.SetZIndex(grdBrowser, 1);
                    isWeb = false;

                    if (spotSaleMain != null)
                        spotSaleMain.UnLoadUc();
                    OpenTradeHangMain(false, -1, false);

                    quotaMain.SetZindexMaxQuotaGrid(LANVOVIKConfig.TradeHangID, QuickBuy, QuickSell);
                    analysePlugin.SetQuotePanelContinueVisible(Id);

                    showspBuySell = true;
                    showcontinue = true;
                    break;
                // These four ids open the listing view with the id itself and true, where the
                // plain listing id passes -1 and false.
                case 111141:
                case 111142:
                case 111143:
                case 111144:
                    Panel.SetZIndex(ContinuTrans, 2);
                    Panel.SetZIndex(grdBrowser, 1);
                    isWeb = false;

                    if (spotSaleMain != null)
                        spotSaleMain.UnLoadUc();
                    OpenTradeHangMain(false, Id, true);

                    quotaMain.SetZindexMaxQuotaGrid(LANVOVIKConfig.TradeHangID, QuickBuy, QuickSell);
                    analysePlugin.SetQuotePanelContinueVisible(Id);

                    showspBuySell = true;
                    showcontinue = true;
                    break;
                // Waits on a background thread, checking every 500 ms on the UI thread, until the
                // quote grid browser is loaded, then raises it; until then the code after the
                // switch runs with both flags false.
                case LANVOVIKConfig.StockAnalyseAID:
                    new Thread(() =>
                    {
                        while (true)
                        {

                            bool isloaded = false;

                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                isloaded = quotaMain.browser_QuotaGrid.IsLoaded;
                            }));

                            if (isloaded)
                            {
                                break;
                            }

                            Thread.Sleep(500);

                        }
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            quotaMain.SetZindexMaxQuotaGrid(LANVOVIKConfig.StockAnalyseAID, QuickBuy, QuickSell);
                            // The captured flag is set after the switch has already used it, so
                            // the calls below apply it again.
                            showcontinue = true; //加载资讯右侧的行情卡的时候打开右侧所有行情卡

                            SetDiscontinuVisibe(showspBuySell);

                            SetContinueWebVisible(showcontinue);
                        }));


                    })
                    { IsBackground = true }.Start();

                    break;
                default:
                    // Any other id is a web menu: the browser goes above the trade area.
                    Panel.SetZIndex(ContinuTrans, 1);
                    Panel.SetZIndex(grdBrowser, 2);
                    isWeb = true;
                    if (GlobalData.IsPayFees)
                    {
                        // A top-right type of 2 (returnTrade) brings back the trade view; any
                        // other value brings back the quotes.
                        if (_toprightBtnType == 2)
                        {
                            btnTrade_Click(null, null);
                        }
                        else
                        {
                            btnQuotesTrade_Click(null, null);
                        }

                        SetpluginPanelLayout(LayoutOperation.CurLayout.IsTrendOpen);
                    }
                    // A null CurMenuInfo here throws, and nothing in this method catches it.
                    LoadingHome(CurMenuInfo.IndexURL);

                    showcontinue = false; //加载Web菜单的时候关闭右侧的行情卡

                    break;
            }

            SetDiscontinuVisibe(showspBuySell);

            SetContinueWebVisible(showcontinue);

            // While trade loading is locked, the lock window is shown again with the saved lock
            // text; stock analysis is left out.
            if (LoadingHelper.IsLock)
            {
                if (Id != LANVOVIKConfig.StockAnalyseAID)
                {
                    LockWindowService.Lock(new LockWindowConfig() { CustomLockWindow = new LANVOVIK.Controls.View.LocalWndCtrl(reloginmo, GlobalData.WndLockData), Owner = this });
                }
            }
        }

        /// <summary>
        /// The buy and sell buttons are always shown or hidden together.
        /// </summary>
        private void SetDiscontinuVisibe(bool visibility)
        {
            bt_Buy.Visibility = visibility ? Visibility.Visible : Visibility.Collapsed;
            bt_Sell.Visibility = bt_Buy.Visibility;
        }
        #endregion
    }
}
