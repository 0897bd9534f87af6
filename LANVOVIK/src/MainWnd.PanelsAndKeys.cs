/*
 * Switches the main window between the trade view and the quote view, driven by the left menu, the
 * top-left quote buttons, keyboard shortcuts and resize and splitter events. Entering trade either
 * builds a trade panel in trendPanel or sends a logged-out user back to login. The flag
 * _isHideQuotesButtons and the field _toprightBtnType are always set together, and
 * ChangeTopLeftQuotesVisibility then applies the flag. Key presses in the market area either open
 * a keyboard wizard window, are forwarded through the event aggregator in the shared marketKey
 * object, or toggle between the K-line and time chart views.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Timers;

using HSUCF.WPF.Core;
using HSUCF.WPF.Controls;
using HSUCF.WPF.WebBrowser;

using COM.Model;
using COM.T2;
using COM.XmlOperate;
using COM.Layout;
using COM.Interface;

using DB.Database;

using LANVOVIK.Mkt.AnalyseStock.View;

namespace LANVOVIK
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWnd : HsWindow, IHandle<string>, IHandle<int>
    {
        /// <summary>
        /// 进入交易
        /// </summary>
        private void btnTrade_Click(object sender, RoutedEventArgs e)
        {
            // While isBrowshMarket is true the click does nothing, so the trade panel is never
            // rebuilt over the market browsing view.
            if (isBrowshMarket == true)
            {
                return;
            }
            if (LoadingHelper.IsBusy)
            {
                return;
            }
            // An empty account string counts as logged out here; btnQuotesTrade_Click turns a null
            // account into empty so that this check sees it.
            if (GlobalData.Account == string.Empty)
            {
                //账户未登录，先重新登录账户
                this.quotaMain.HideCurQuot();
                // Teardown runs in a fixed order: disconnect the T2 client, cancel every topic
                // subscription, then save the spot-sale XML, all before the window hides and the
                // login window opens.
                T2Operate.ExitClient();
                MCHelper.CancelAllTopic();
                SpotSaleXmlHelper.SavePreXml();
                this.Visibility = Visibility.Hidden;
                this.ReLoginWindow();
                // The flag and button type are set here too because this branch returns before the
                // common code at the end of the method.
                _isHideQuotesButtons = true;
                this.ChangeTopLeftQuotesVisibility();
                this._toprightBtnType = (int)TopRightEx.BtnType.returnTrade;
                return;
            }
            #region 可根据菜单进入相应交易页面
            
            // This is a separate if, not part of the else chain below, so after the AG_BUY panel
            // is placed the HANGQING chain is still checked, and when no branch there matches its
            // final else sets the trend state and calls MaxTrade again.
            if (Database.CurMainMenuID == (int)BaseConst.MainMenuID.AG_BUY)
            {
                //进入AH股交易界面
                LANVOVIK.SpotSale.Main.SpotSaleMain trendContent = CreateSpotSaleMain();
                // The panel is cleared before the add, so trendPanel holds at most the one newly
                // created trade view.
                if (this.trendPanel.Children.Count > 0)
                {
                    this.trendPanel.Children.Clear();
                }
                
                this.trendPanel.Children.Add(trendContent);
                LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.opbottom;
                MaxTrade();
            }
            // Integer division also matches child menu IDs whose value divided by 10 equals
            // HANGQING, so HANGQING*10+n opens the same trade view.
            if (Database.CurMainMenuID == (int)BaseConst.MainMenuID.HANGQING || Database.CurMainMenuID/10 == (int)BaseConst.MainMenuID.HANGQING)
            {
                EntrustAll.View.TradeMain trendContent = CreateTradeHangMain();
                if (this.trendPanel.Children.Count > 0)
                {
                    this.trendPanel.Children.Clear();
                } 
                this.trendPanel.Children.Add(trendContent);
                LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.opbottom;
                MaxTrade();
            }
            else if (Database.CurMainMenuID == (int)BaseConst.MainMenuID.GB_HANGQING ||
                Database.CurMainMenuID == (int)BaseConst.MainMenuID.GB_XIUXIANGU ||
                Database.CurMainMenuID == (int)BaseConst.MainMenuID.GB_WEITUOCHAXUN||
                Database.CurMainMenuID == (int)BaseConst.MainMenuID.GB_CHENGJIAOCHAXUN)
            {
                // The four GB_ menu IDs share one trade view, and the last decimal digit of the ID
                // picks its sub-form.
                EntrustAll.View.TradeMain trendContent = this.CreateTradeHangMain();
                if (this.trendPanel.Children.Count > 0)
                {
                    this.trendPanel.Children.Clear();
                }
                this.trendPanel.Children.Add(trendContent);
                LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.opbottom;

                // ID % 10 keeps only the last digit; for example, an ID of 53 passes 3.
                trendContent.ChangeSubForm(Database.CurMainMenuID%10);

                MaxTrade();
            }
            else
            {
                
                // Other menu IDs keep whatever trendPanel already holds and only mark the trend
                // area as open at the bottom before maximizing trade.
                LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.opbottom;
                MaxTrade();
            }
            #endregion

            // Hides the top-left quote buttons and switches the top-right button so that it
            // returns to trade.
            _isHideQuotesButtons = true;
            this.ChangeTopLeftQuotesVisibility();
            this._toprightBtnType = (int)TopRightEx.BtnType.returnTrade;
        }

        /// <summary>
        /// 返回行情
        /// </summary>
        private void btnQuotesTrade_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing while in market browsing mode or when the current main menu is YINAI.
            if (isBrowshMarket == true)
            {
                return;
            }
            if (Database.CurMainMenuID == (int)BaseConst.MainMenuID.YINAI)
            {
                return;
            }
            // A null account is turned into string.Empty so that later equality checks against
            // string.Empty, as in btnTrade_Click, treat it as logged out.
            if (GlobalData.Account == null)
            {
                GlobalData.Account = string.Empty;
            }
            this.OpenReloginOrTrade();
            // Opposite of the trade path: the quote buttons are shown again and the top-right
            // button type becomes returnQuote.
            _isHideQuotesButtons = false;
            this._toprightBtnType = (int)TopRightEx.BtnType.returnQuote;
            this.ChangeTopLeftQuotesVisibility();
        }

        /// <summary>
        /// 控制左上角按钮显示隐藏
        /// </summary>
        private void ChangeTopLeftQuotesVisibility()
        {
            if (_isHideQuotesButtons)
            {
                HideQuotesButtons();
            }
            else
            {
                ShowQuotesButtons();
            }
        }

        /// <summary>
        /// 登录失败，关闭主菜单，退出账户，重新登录
        /// </summary>
        private void ReLogin()
        {
            // Follows the same teardown order as the logged-out branch of btnTrade_Click, but
            // calls ReLoginHideCurQuot and also clears the account itself before hiding the
            // window.
            quotaMain.ReLoginHideCurQuot();
            T2Operate.ExitClient();
            MCHelper.CancelAllTopic();
            SpotSaleXmlHelper.SavePreXml();
            GlobalData.Account = string.Empty;
            this.Visibility = Visibility.Hidden;
            this.ReLoginWindow();

        }
        /// <summary>
        /// 退出程序
        /// </summary>
        private void Btn_Cancel(object sender, RoutedEventArgs e)
        {
            // Closing is refused while LoadingHelper reports a load in progress; btnTrade_Click
            // applies the same busy check.
            if (LoadingHelper.IsBusy)
            {
                return;
            }
            this.Close();
        }

        /// <summary>
        /// 访问官网
        /// </summary>
        private void bt_Website_Click(object sender, RoutedEventArgs e)
        {
            // The address comes from the WebsiteAddress entry in appSettings; ConfigurationManager
            // returns null when that key is missing.
            this.LinkOfficeNet(System.Configuration.ConfigurationManager.AppSettings["WebsiteAddress"]);
        }

        /// <summary>
        /// 投资资讯
        /// </summary>
        private void bt_ZiXun_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 鼠标在菜单背景上点击，隐藏左侧菜单
        /// </summary>
        private void leftMenu_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Animations are turned off before opening so the flyout shows at once, and the left
            // grid column shrinks to leftMenuHideWidth while the flyout is open.
            this.flyoutComplexMenu.AreAnimationsEnabled = false;
            this.flyoutComplexMenu.IsOpen = true;
            this.leftDefinition.Width = new GridLength(leftMenuHideWidth);
            SetScrollBarColor();
        }

        /// <summary>
        /// 鼠标在HSUCF HsFlyout上点击，显示左侧菜单
        /// </summary>
        private void HsIconButton_Click(object sender, RoutedEventArgs e)
        {
            // Reverses leftMenu_MouseDown: closes the flyout and restores the column to
            // leftMenuShowWidth, without recoloring the scroll bar as StackPanel_MouseDown does.
            this.flyoutComplexMenu.IsOpen = false;
            this.leftDefinition.Width = new GridLength(leftMenuShowWidth);
        }

        /// <summary>
        /// 鼠标在菜单栏上点击
        /// </summary>
        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.flyoutComplexMenu.IsOpen = false;
            this.leftDefinition.Width = new GridLength(leftMenuShowWidth);
            SetScrollBarColor();
        }

        /// <summary>
        /// 设置滚动条颜色
        /// </summary>
        private void SetScrollBarColor()
        {
            // Looks up named template parts inside accordMenu: the NormalPath inside each of the
            // two small scroll RepeatButtons, then three named Rectangles. Each part that is found
            // gets the same solid brush, and any part not found is skipped.
            Path FindChileRepPath = TreeHelper.FindChild<Path>(TreeHelper.FindChild<RepeatButton>(accordMenu, "VerticalSmallDecrease"), "NormalPath");
            if (FindChileRepPath != null)
            {
                FindChileRepPath.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#222E4B"));
            }

            Path FindChileRepPath2 = TreeHelper.FindChild<Path>(TreeHelper.FindChild<RepeatButton>(accordMenu, "VerticalSmallIncrease"), "NormalPath");
            if (FindChileRepPath2 != null)
            {
                FindChileRepPath2.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#222E4B"));
            }

            // The Rectangles are searched in accordMenu directly, not inside a RepeatButton like
            // the two Paths above.
            Rectangle FindChileRepPath3 = TreeHelper.FindChild<Rectangle>(accordMenu, "MouseOverRectangle");
            if (FindChileRepPath3 != null)
            {
                FindChileRepPath3.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#222E4B"));
            }

            Rectangle FindChileRepPath4 = TreeHelper.FindChild<Rectangle>(accordMenu, "PressedRectangle");
            if (FindChileRepPath4 != null)
            {
                FindChileRepPath4.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#222E4B"));
            }


            Rectangle FindChileRepPath5 = TreeHelper.FindChild<Rectangle>(accordMenu, "Background");
            if (FindChileRepPath5 != null)
            {
                FindChileRepPath5.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#222E4B"));
            }
        }

        /// <summary>
        /// 主菜单退出按钮(弹出左边菜单方式启用)
        /// </summary>
        private void zhuxiao_Click(object sender, RoutedEventArgs e)
        {
            // Passes null sender and args, which works because Btn_Cancel reads neither of them.
            Btn_Cancel(null, null);
        }

        /// <summary>
        /// 启动滚动条定时器
        /// </summary>
        private void StarttimerScroll()
        {
            // The timer is created once and reused; only the first call attaches the Elapsed
            // handler, so later calls never subscribe it twice.
            if (this.timerScroll == null)
            {
                this.timerScroll = new Timer();
                this.timerScroll.Enabled = true;
                // System.Timers intervals are in milliseconds, so the recolor runs about 300 ms
                // after Start.
                this.timerScroll.Interval = 300;
                this.timerScroll.Elapsed += new ElapsedEventHandler(TimerScroll_Elapsed);
            }

            this.timerScroll.Start();
        }

        /// <summary>
        /// 滚动条定时器事件
        /// </summary>
        private void TimerScroll_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the recolor is posted to the WPF
            // dispatcher, which owns accordMenu.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                SetScrollBarColor();
            }), null);
            // Stopping inside the handler makes each Start produce a single tick.
            this.timerScroll.Stop();
        }

        /// <summary>
        /// 重置快捷键
        /// </summary>
        public bool ResetHotKey()
        {
            // The result is false if DataCommands.intHotKey fails or if rebinding throws, but the
            // bindings are still rebuilt after an intHotKey failure.
            bool bResult = true;

            if (!DataCommands.intHotKey(true))
            {
                bResult = false;
            }

            try
            {
                // Passes over the bindings repeat until at most four remain. Bindings whose
                // RoutedUICommand text is F10, F1, Esc or F11 are kept, and all others are
                // removed.
                CommandBindingCollection cBinds = this.CommandBindings;

                //移除之前的快捷键
                while (cBinds.Count > 4)
                {
                    for (int i = 0; i < cBinds.Count; i++)
                    {
                        if (!((RoutedUICommand)cBinds[i].Command).Text.Equals("F10") &&
                            !((RoutedUICommand)cBinds[i].Command).Text.Equals("F1") &&
                            !((RoutedUICommand)cBinds[i].Command).Text.Equals("Esc") && 
                            !((RoutedUICommand)cBinds[i].Command).Text.Equals("F11"))
                        {
                            // RemoveAt shifts later items down while i still advances, so one pass
                            // can skip an entry; the outer while runs more passes until the count
                            // is four or less.
                            cBinds.RemoveAt(i);
                        }
                    }
                }

                //重设快捷键
                CommandBinding b1 = new CommandBinding(DataCommands.CmdBuy, F2_Click);
                // Six bindings are added: buy, sell, revoke, hold, order and deal, mapped to the
                // F2, F3, F4, F7, F8 and F9 handlers.
                cBinds.Add(b1);

                CommandBinding b2 = new CommandBinding(DataCommands.CmdSell, F3_Click);
                cBinds.Add(b2);

                CommandBinding b3 = new CommandBinding(DataCommands.CmdRevoke, F4_Click);
                cBinds.Add(b3);

                CommandBinding b4 = new CommandBinding(DataCommands.CmdHold, F7_Click);
                cBinds.Add(b4);

                CommandBinding b5 = new CommandBinding(DataCommands.CmdOrder, F8_Click);
                cBinds.Add(b5);

                CommandBinding b6 = new CommandBinding(DataCommands.CmdDeal, F9_Click);
                cBinds.Add(b6);
            }
            catch (Exception ex)
            {
                // Any exception, including a failed RoutedUICommand cast, is logged with only its
                // message and turns into a false return.
                UcfContext.LogInfo("ResetHotKey:" + ex.Message);
                bResult = false;
            }
            return bResult;
        }

        private void MinWind_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            #region 主窗体大小改变时刷新时间
            try
            {
                // The clock is refreshed on every resize, before the isEnable check below. A
                // failure is only logged, so layout handling still runs.
                DateTime time = GetDateTimeFromH5();
                SetTime(time);
            }
            catch (Exception ex)
            {
                UcfContext.LogException(ex);
            }
            #endregion

            #region 自选页面地图布局
            // When isEnable is false the browser reload and the height limit are both skipped.
            if (this.isEnable == false)
            {
                return;
            }
            if (_wb != null)
            { 
                // Each size change reloads the embedded browser page, if a browser exists.
                _wb?.Browser?.Reload();
            }
            
            
            // Only when the trend area is open at the top is the quote grid's height capped: to
            // pluginPanel's current height, or to the window's own height when pluginPanel is
            // null.
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.optop)
            {
                if (this.pluginPanel != null)
                {
                    //设置自选地图的Grid的最大高度
                    this.optianlGrid.MaxHeight = this.pluginPanel.ActualHeight;
                }
                else
                { 
                    this.optianlGrid.MaxHeight = this.ActualHeight;
                }

            }
            #endregion
        }

        /// <summary>
        /// 显示市场分布图的区域大小发生变化
        /// </summary>
        private void trendPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }


        /// <summary>
        /// 分割条开始拖动
        /// </summary>
        private void gsp_marketTrend_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
        }

        /// <summary>
        /// 拖动分割条完毕
        /// </summary>
        private void gsp_marketTrend_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // The quote row's height, kept for the web pages or the native views (SaveXml saves it).
            if (isWeb)
            {
                GlobalData.TradePanelHeight = optianlGrid.ActualHeight;
            }
            else
            {
                GlobalData.TradePanelHeightGP = optianlGrid.ActualHeight;
            }
            // marketHeight keeps the dragged height as a fixed pixel GridLength; for example, a
            // 240.5 px grid becomes GridLength(240.5).
            marketHeight = new GridLength(optianlGrid.ActualHeight);
        }

        /// <summary>
        /// 处理输入法向导,只支持主界面以下插件的输入法向导
        /// </summary>
        /// <param name="e"></param>
        private void marketPanel_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Key-up only writes a console trace; the wizard itself is handled on key-down.
            System.Console.WriteLine(DateTime.Now + " marketPanel_PreviewKeyUp " + GlobalData.IsStopHandleKeyboardWizard.ToString());
        }

        //处理主窗体的输入法向导
        private void hanldeKeyboardWizard(KeyEventArgs e)
        {
            #region 判断按键
            // Three groups of keys are handled. Letters and digits open the wizard window. Page
            // and arrow keys are forwarded to plugins. Return and F5 toggle the chart type.
            Key key = e.Key;
            switch (key)
            {
                //当输入数字字母，打开输入法向导
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                case Key.A:
                case Key.B:
                case Key.C:
                case Key.D:
                case Key.E:
                case Key.F:
                case Key.G:
                case Key.H:
                case Key.I:
                case Key.J:
                case Key.K:
                case Key.L:
                case Key.M:
                case Key.N:
                case Key.O:
                case Key.P:
                case Key.Q:
                case Key.R:
                case Key.S:
                case Key.T:
                case Key.U:
                case Key.V:
                case Key.W:
                case Key.X:
                case Key.Y:
                case Key.Z:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:

                    // Modifiers are compared exactly, so Ctrl, Ctrl+Alt and Ctrl+Alt+Shift
                    // suppress the wizard, while Shift alone, Alt alone or Ctrl+Shift still open
                    // it.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        return;
                    }
                    if (e.KeyboardDevice.Modifiers == (ModifierKeys.Control | ModifierKeys.Alt))
                    {
                        return;
                    }
                    if (e.KeyboardDevice.Modifiers == (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift))
                    {
                        return;
                    }

                    Window mwin = Application.Current.MainWindow;
                    double mainWndWidth = mwin.ActualWidth;
                    double mainWndLeft = mwin.Left;
                    double mainWndTop = mwin.Top;
                    // A maximized window's Left and Top are not used; the origin is treated as
                    // 0,0.
                    if (mwin.WindowState.Equals(System.Windows.WindowState.Maximized))
                    {
                        mainWndLeft = 0;
                        mainWndTop = 0;
                    }

                    // Gives the splitter's top-left offset inside the main window, which sets the
                    // wizard's vertical position.
                    Point screenPoint = this.gsp_marketTrend.TransformToAncestor(mwin).Transform(new Point(0, 0));
                    Window mainWind = new LANVOVIK.Controls.Dialog.View.KeyboardWizard(0);
                    mainWind.WindowStartupLocation = WindowStartupLocation.Manual;
                    // Places the wizard against the window's right edge; for example, a maximized
                    // window 1920 wide gives Left = 1920 + 0 - 415 = 1505, and a splitter at y =
                    // 700 gives Top = 700 + 0 - 300 = 400.
                    mainWind.Left = mainWndWidth + mainWndLeft - 415;
                    mainWind.Top = screenPoint.Y + mainWndTop - 300;
                    mainWind.Show();


                    return;
                case Key.Next:
                case Key.Prior:
                case Key.Up:
                case Key.Left:
                case Key.Right:
                case Key.Down:
                    // The same marketKey instance is reused for every key, so its key and event
                    // fields are overwritten just before each Publish.
                    marketKey.curKey = key;
                    marketKey.keyEvent = e;     //防止事件被覆盖
                    // Subscribers receive the marketKey object, including its pluginName, through
                    // the event aggregator rather than a direct call.
                    UcfContext.EventAggregator.Publish(marketKey);
                    return;
                //小键盘区域回车
                case Key.Return:
                // Return and F5 do nothing for the MulteCode and MultePeriod plugins; for other
                // plugins they switch between the K-line and time chart views.
                case Key.F5:
                    //按回车，左侧按钮切换
                    if (this.marketKey.pluginName == "MulteCode" ||
                        this.marketKey.pluginName == "MultePeriod")
                    {
                        return;
                    }
                    else if (this.marketKey.pluginName == "AnalysePlugin")
                    {
                        // In AnalysePlugin the current panel decides the target: a K-line panel
                        // calls bt_KLine_Click, a time panel calls bt_timeChart_Click, and any
                        // other panel switches away from the last chart shown.
                        if (LayoutOperation.CurLayout.CurPanelId == Convert.ToInt32(LayoutOperation.PANELTYPE.KLINE))
                        {
                            bt_KLine_Click(null, null);
                        }
                        else if (LayoutOperation.CurLayout.CurPanelId == Convert.ToInt32(LayoutOperation.PANELTYPE.TIME))
                        {
                            bt_timeChart_Click(null, null);
                        }
                        else
                        {
                            // For example, if the last chart was KLINE this opens the time chart,
                            // and any other last value opens the K-line.
                            if (LayoutOperation.CurLayout.LastKineTimeChrtId == LayoutOperation.PANELTYPE.KLINE)
                            {
                                bt_timeChart_Click(null, null);
                            }
                            else
                            {
                                bt_KLine_Click(null, null);
                            }
                        }
                    }
                    else
                    {
                        //添加条件，如果surfaceID==-1，表示现在主界面显示的是基金
                        if (LayoutOperation.CurLayout.LastKineTimeChrtId == LayoutOperation.PANELTYPE.KLINE || LayoutOperation.CurLayout.LastKineTimeChrtId == (LayoutOperation.PANELTYPE)(-1))
                        {

                            // For plugins other than AnalysePlugin, a last chart of KLINE or -1
                            // opens the time chart and any other value opens the K-line; the -1
                            // case is the one the comment above ties to funds.
                            bt_timeChart_Click(null, null);
                        }
                        else
                        {

                            bt_KLine_Click(null, null);
                        }
                    }
                    return;

                //不修改上一个商品信息
                case Key.LeftShift:
                    // Left Shift is marked handled so the key goes no further, as the comment
                    // above says, without opening any window.
                    e.Handled = true;
                    break;
                default:
                    break;
            }
            #endregion
        }

        /// <summary>
        /// 主市场区域，处理输入法向导
        /// </summary>
        /// <param name="e"></param>
        private void marketPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each key-down is traced to the console with the current stop flag before the flag is
            // checked.
            System.Console.WriteLine(DateTime.Now + " marketPanel_PreviewKeyDown " + GlobalData.IsStopHandleKeyboardWizard.ToString());

            //主页面弹出提示框时，不再弹出输入法向导
            if (GlobalData.IsStopHandleKeyboardWizard == true)
            {
                return;
            }

            #region 判断按键
            // The stop flag is checked above, so the wizard and forwarding logic runs only while
            // no prompt on the main page has set that flag.
            hanldeKeyboardWizard(e);
            #endregion
        }
    }
}
