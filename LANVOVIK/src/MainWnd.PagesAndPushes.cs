/*
 * Switches the main window's central trend panel between the continuous-trade, spot-sale and
 * hang-trade pages, restyles the title bar for continuous mode, and handles message-centre pushes
 * and function-key shortcuts. The page openers share the trendPanel container and the static
 * LayoutOperation.CurLayout.IsTrendOpen state. Each one clears the panel, adds a single cached
 * page control, settles the trend state, then passes that state to SetpluginPanelLayout. InitMCSub
 * registers push callbacks that read the first row of each published DataTable and move notices or
 * relogin onto the UI thread. The F-key handlers use Database.CurMainMenuID to forward the key to
 * whichever cached page is current.
 */
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Sdk;
using Alnonex.Framework.H5Service;
using LANVOVIK.Continuous.Main;
using LANVOVIK.Login.Window;
using LANVOVIK.SpotSale.Main;
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Database = DB.Database;
using HSUCF.Communication;
using System.Data;
using HSUCF.Tools;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using HSUCF.WPF.WebBrowser;
using COM.Model;
using COM.XmlOperate;
using System.Windows.Shell;
using System.Windows.Controls;
using System.Windows.Shapes;
using EntrustAll.View;
using EntrustAll.ViewModel;
using COM.Layout;
using LANVOVIK.Trade.MainViewModel;
using System.Configuration;
using COM.T2;
using LANVOVIK.Controls.Dialog.View;

namespace LANVOVIK
{
    /// <summary>
    /// Interaction logic for MainWnd.xaml
    /// </summary>
    public partial class MainWnd : HsWindow, IHandle<string>, IHandle<int>
    {
        /// <summary>
        /// 续作状态 关闭行情H5
        /// </summary>
        /// <param name="visible"></param>
        private void SetContinueWebVisible(bool visible)
        {
            // Each named element is looked up in the visual tree only while its field is still
            // null, so later calls reuse the control already found. Any element that cannot be
            // found stays null, and the null checks below then skip it.
            if (sp_continuenmae == null)
            {
                sp_continuenmae = TreeHelper.FindChild<StackPanel>(this, "sp_continuenmae");
            }
            if (tb_clientName == null)
            {
                tb_clientName = TreeHelper.FindChild<TextBlock>(this, "tb_clientName");
            }
            if (tb_clientName != null)
            {
                // The client name text is reloaded from the ClientName app setting on every call,
                // whichever mode is being set.
                tb_clientName.Text = ConfigurationManager.AppSettings["ClientName"];

            }
            if (spTitlePanelCtrl == null)
            {
                spTitlePanelCtrl = TreeHelper.FindChild<Border>(this, "sp_titlectrl");
            }

            if (rtlogo == null)
            {
                rtlogo = TreeHelper.FindChild<Rectangle>(this, "rt_logo");
            }
            // True switches to the continuous-trade look and false restores the normal one. Both
            // branches set the same properties, so the two modes can be applied repeatedly and in
            // any order.
            if (visible)
            {//续作状态
                if (spTitlePanelCtrl != null)
                {
                    // A width of 0 hides the title control panel without collapsing it; the other
                    // branch gives it back a width of 90.
                    spTitlePanelCtrl.Width = 0;
                    bt_webCancel.Visibility = Visibility.Visible;
                }
                if (rtlogo != null && sp_continuenmae != null)
                {
                    // The logo and the continuation-name panel swap visibility, but only when both
                    // elements were found.
                    rtlogo.Visibility = Visibility.Collapsed;
                    sp_continuenmae.Visibility = Visibility.Visible;
                }
                // Each brush is fetched with TryFindResource and cast with as, so a missing or
                // non-brush resource gives null instead of an exception.
                MinWind.WindowButtonBrush = this.TryFindResource("TitleFuncBtnContinForeground") as Brush;
                btnHelp.Foreground = this.TryFindResource("TitleFuncBtnContinForeground") as Brush;
                gridStatusBar.Background = this.TryFindResource("WndButomTitleContinBackgrund") as Brush;
                MinWind.WindowTitleBrush = this.TryFindResource("WndTitleContinueBackground") as Brush;
                MinWind.NonActiveWindowTitleBrush = this.TryFindResource("WndTitleContinueBackground") as Brush;
                convertToolBar.Visibility = Visibility.Visible;
                // bt_Browsers holds the buttons collected by bt_Home_Loaded. They are hidden in
                // continuous mode and shown again in the other branch.
                bt_Browsers.ForEach(q => { q.Visibility = Visibility.Collapsed; });
            }
            else
            {
                if (spTitlePanelCtrl != null)
                {
                    spTitlePanelCtrl.Width = 90;
                    bt_webCancel.Visibility = Visibility.Visible;
                }
                if (rtlogo != null && sp_continuenmae != null)
                {
                    rtlogo.Visibility = Visibility.Visible;
                    sp_continuenmae.Visibility = Visibility.Collapsed;
                }
                // Back to the skin's normal window colours.
                MinWind.WindowButtonBrush = this.TryFindResource("WindowForeground") as Brush;
                btnHelp.Foreground = this.TryFindResource("WindowForeground") as Brush;
                gridStatusBar.Background = this.TryFindResource("WindowBackground") as Brush;
                MinWind.WindowTitleBrush = this.TryFindResource("WindowBackground") as Brush;
                MinWind.NonActiveWindowTitleBrush = this.TryFindResource("WindowBackground") as Brush;
                convertToolBar.Visibility = Visibility.Visible;
                bt_Browsers.ForEach(q => { q.Visibility = Visibility.Visible; });
            };
        }

        /// <summary>
        /// 打开续作页面
        /// </summary>
        private void OpenContinuousTradeMain()
        {
            // The page control is created once and reused. Clearing the panel and re-adding the
            // control keeps the page's state and makes it the only child of trendPanel.
            ContinuousMain continuousUC = CreateContinuousTradeMain();
            trendPanel.Children.Clear();
            trendPanel.Children.Add(continuousUC);
            // The continuous page always forces the trend area open, unlike the spot-sale and hang
            // openers, which keep some earlier states.
            LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Open;
            SetpluginPanelLayout(LayoutOperation.TrendState.Open);
        }

        #region 打开当前界面
        /// <summary>
        /// 打开当前界面
        /// </summary>
        private void OpenReloginOrTrade()
        {
            // An empty account means no logged-in session, so instead of restoring a page the left
            // menu is disabled and the relogin flow starts. This method also runs when the hang
            // page raises its Reduction event.
            if (GlobalData.Account != string.Empty)
            {
                // Reopens the page that matches the current main menu ID.
                if (Database.Database.CurMainMenuID == (int)eDataFlag.eMOdeln)
                {
                    OpenContinuousTradeMain();

                }
                else if (Database.Database.CurMainMenuID == (int)eDataFlag.trade)
                {
                    LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Open;

                    // For the spot-sale menu the state is set to Open first, so OpenSpotSaleMain
                    // applies an open layout.
                    this.OpenSpotSaleMain(true);
                }
                else if (Database.Database.CurMainMenuID == (int)eDataFlag.hang)
                {
                    // The plain hang menu ID opens the page with its layout forced open but
                    // selects no sub-form.
                    this.OpenTradeHangMain(true);
                }
                else if (Database.Database.CurMainMenuID / 10 == (int)eDataFlag.hang)
                {
                    // Menu IDs whose integer division by 10 equals the hang flag are hang
                    // sub-pages. The full ID is passed so that OpenTradeHangMain can choose the
                    // sub-form from its last digit; for example, an ID of 10 × hang + 3 opens
                    // sub-form 3.
                    this.OpenTradeHangMain(true, Database.Database.CurMainMenuID);
                }
                else
                {
                    // Any other menu reopens the trend area without replacing the page in it.
                    LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Open;
                    SetpluginPanelLayout(LayoutOperation.CurLayout.IsTrendOpen);
                }
            }
            else
            {
                leftMenu.IsEnabled = false;
                ReLoginWindow();
            }
        }
        #endregion

        #region 打开现货购销页面
        private void OpenSpotSaleMain(bool updateLayout = false)
        {
            // The spot-sale control comes from CreateSpotSaleMain, and the panel is emptied first
            // so this control becomes its only child.
            SpotSaleMain spotSaleUC = CreateSpotSaleMain();
            if (trendPanel.Children.Count > 0)
            {
                trendPanel.Children.Clear();
            }
            trendPanel.Children.Add(spotSaleUC);
            // Only the bulk and standard page IDs get an explicit LoadPage call here.
            if (spotSaleUC.curPageId == (int)PageEnum.bulk || spotSaleUC.curPageId == (int)PageEnum.standard)
            {
                spotSaleUC.LoadPage();
            }
            // A HideTabMenu state is turned into Open; any other state is kept as it was before
            // the layout is applied.
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.HideTabMenu)
            {
                LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Open;
            }
            SetpluginPanelLayout(LayoutOperation.CurLayout.IsTrendOpen);
        }
        #endregion

        #region 打开挂牌交易流程
        private void OpenTradeHangMain(bool updateLayout = false, int subId = -1, bool isLeftClick = false)
        {
            // The state from before the page is shown is saved, so that a hidden trend area can
            // stay hidden when the caller did not ask for a layout update.
            LayoutOperation.TrendState preTrendState = LayoutOperation.CurLayout.IsTrendOpen;

            TradeMain tradeHangUC = CreateTradeHangMain();
            if (trendPanel.Children.Count > 0)
            {
                trendPanel.Children.Clear();
            }
            trendPanel.Children.Add(tradeHangUC);
            if (updateLayout)
            {
                // With updateLayout the page is forced open. In either case the window then adopts
                // whatever state the page reports.
                tradeHangUC.SetTradeState(LayoutOperation.TrendState.Open);
            }
            LayoutOperation.CurLayout.IsTrendOpen = tradeHangUC.GetTradeState();
            if (subId > 0)
            {
                // Only the last digit of a sub-menu ID selects the sub-form, so an ID ending in 3
                // calls ChangeSubForm(3). The default of -1, or a 0, skips this step.
                tradeHangUC.ChangeSubForm(subId % 10);
            }
            // Without updateLayout, a trend area that was hidden before stays hidden even if the
            // page reported a different state.
            if (preTrendState.Equals(LayoutOperation.TrendState.Hide) && updateLayout.Equals(false))
            {
                LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Hide;
            }
            // A click from the left menu also turns a HideTabMenu state back into Open; this is
            // checked after the Hide rule above.
            if (isLeftClick)
            {
                if (LayoutOperation.CurLayout.IsTrendOpen.Equals(LayoutOperation.TrendState.HideTabMenu))
                {
                    LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Open;
                }
            }
            SetpluginPanelLayout(LayoutOperation.CurLayout.IsTrendOpen);
        }

        /// <summary>
        /// Builds the hang page on first use only, then reloads it on every call.
        /// </summary>
        private TradeMain CreateTradeHangMain()
        {
            if (tradeHangMain == null)
            {

                tradeHangMain = new TradeMain();
                // The page's events call back into the window to minimise or maximise the trade
                // area, to reopen the current page through OpenReloginOrTrade, and to reset hot
                // keys.
                tradeHangMain.Mintrade += new Action(MinTrade);
                tradeHangMain.MaxTrade += new Action(MaxTrade);
                tradeHangMain.Reduction += new Action(OpenReloginOrTrade);
                tradeHangMain.resetHotKey += new ResetHotKeyDelegate(ResetHotKey);
                // Removing the handler before adding it keeps at most one subscription. Delegates
                // compare equal by target and method, so the newly built delegate matches an
                // earlier one.
                Database.Database.OnQuoteStockChangeEvent -= new Action<Stock, EventArgs>(tradeHangMain.OnQuoteStockChangeEvent);
                Database.Database.OnQuoteStockChangeEvent += new Action<Stock, EventArgs>(tradeHangMain.OnQuoteStockChangeEvent);
                // On first creation the trend state is set to Open before the view model is
                // attached.
                LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Open;
                tradeHangMain.SetMainVm(new HangMainViewModel());
            }
            // LoadUC runs on every call, not only after the page is created.
            tradeHangMain.LoadUC();
            return tradeHangMain;
        }

        #endregion

        #region 按钮气球提示
        private void bt_Home_Loaded(object sender, RoutedEventArgs e)
        {
            // Each home button registers itself when it loads, so that SetContinueWebVisible can
            // later hide or show the whole group.
            bt_Browsers.Add(sender as HsButton);
            // In browser-market mode the button is collapsed as soon as it loads.
            if (isBrowshMarket)
            {
                (sender as HsButton).Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region 伸展/收缩工具栏
        private void convertToolBar_Click(object sender, RoutedEventArgs e)
        {
            // Swaps the current grid height with the stored one, so each click toggles between two
            // heights. For example, if gd_main is 80 and pre_gridHeight is 0, one click gives 0
            // and stores 80, and the next click restores 80.
            var preHeight = pre_gridHeight;
            pre_gridHeight = gd_main.Height;
            gd_main.Height = preHeight;
            double angle;
            // shrink is read before it is flipped. While it is true the arrow turns to 0 degrees
            // and shows the close tooltip; otherwise it turns to 180 degrees and shows the open
            // tooltip.
            if (shrink)
            {
                angle = 0.0;
                this.convertToolBar.ToolTip = this.TryFindResource("CloseToolBar").ToString();
            }
            else
            {
                angle = 180.0;
                this.convertToolBar.ToolTip = this.TryFindResource("OpenToolBar").ToString();
            }

            shrink = !shrink;
            // A zero duration makes the rotation jump straight to the target angle, so the
            // animation serves only to set the rotate transform's Angle.
            Duration duration = new Duration(new TimeSpan(0, 0, 0, 0, 0));
            DoubleAnimation rotateAnimation = new DoubleAnimation(angle, duration);
            convertToolBar.RenderTransform.BeginAnimation(RotateTransform.AngleProperty, rotateAnimation);
        }
        #endregion

        #region 初始化消息中心
        private void InitMCSub()
        {

            // Subscriptions are made only when the IsMC setting is exactly "0" and an account is
            // logged in; otherwise no push handlers are registered.
            string flag = LANVOVIKConfig.IsMC;
            if (flag == "0")
            {
                // Both an empty account and a null account stop registration.
                if (GlobalData.Account == string.Empty || GlobalData.Account == null)
                {
                    return;
                }
                // Registers four topics, each with its own Recive handler: account state notices,
                // market status, contract trade status and trade match pushes.
                MCHelper.InitMCSubscriber("EXCH_ACCOUC_STATE_NOTICE", this.ReciveExchAccount);   // 注册账户状态通知
                MCHelper.InitMCSubscriber("exchange.uc.tradegoodsname.sync", this.ReciveMarketStatus);//市场状态主推
                MCHelper.InitMCSubscriber("EXCH_TRADE_DISCONTINUOUS_NOTICE", this.ReciveContractTradeTranState);//合约交易状态
                MCHelper.InitMCSubscriber(T2Data.EntrustStatusInfo, this.ReciveExchMatch);//成交推送
            }
        }
        /// <summary>
        /// 接收协议交易中所有业务信息推送,相关业务交易状态
        /// </summary>
        /// <param name="subscribeID"></param>
        /// <param name="data"></param>
        /// <param name="appendData"></param>
        private void ReciveContractTradeTranState(int subscribeID, byte[] data, SubscribeRecvData appendData)
        {
            // While the application is locked, contract trade pushes are dropped before the
            // message is parsed.
            if (GlobalData.IsLock)
            {
                return;
            }
            // Only the first row of the published table is read, and a null or empty table
            // produces no notice.
            DataTable dt = MCHelper.GetPublishedMsg(subscribeID, data, appendData);

            if (dt != null && dt.Rows.Count > 0)
            {
                string content = "", positionAccount = "", tradeMode = "";
                // The title defaults to the bargaining message. It keeps that value when the
                // trade_mode column is missing or when its code matches no branch below.
                string title = "协议议价消息";
                if (dt.Columns.Contains("content"))
                {
                    content = dt.Rows[0]["content"].ToString();
                }
                if (dt.Columns.Contains("positionAccount"))
                {
                    positionAccount = dt.Rows[0]["positionAccount"].ToString();
                }
                if (dt.Columns.Contains("trade_mode"))
                {
                    tradeMode = dt.Rows[0]["trade_mode"].ToString();//2001 协议议价，2002 协议成交 2003大宗协议,	大宗协议终止报价消息,2004 大宗协议成交消息 3004标的物上市提醒消息
                    if (tradeMode == "2001")
                    {
                        title = "协议议价消息";
                    }
                    else if (tradeMode == "2002")
                    {
                        title = "协议成交消息";
                    }
                    else if (tradeMode == "2003")
                    {
                        title = "大宗协议终止报价消息";
                    }
                    else if (tradeMode == "3004")
                    {
                        title = "标的物上市提醒消息";
                    }
                    else if (tradeMode == "3005")
                    {
                        title = "冻结解冻消息";
                    }
                    else
                    {
                        title = "协议议价消息";
                    }
                }
                // Pushes for another position account, or with no content, are ignored, so only
                // messages for the logged-in user reach the screen.
                if (positionAccount != GlobalData.UserId)
                {
                    return;
                }
                if (content == "")
                {
                    return;
                }

                // The notice window is created and shown through the application dispatcher, so it
                // runs on the UI thread whichever thread delivered the push.
                Application.Current.Dispatcher.Invoke(new Action(
                 () =>
                 {

                     SysNotice notice = new SysNotice();
                     notice.NTitle = title;
                     // Positions the notice from the main window's size, 30 from the right and 40
                     // from the bottom. For example, a window 1280 wide and a notice 300 wide give
                     // a Left of 950.
                     notice.Left = this.ActualWidth - notice.Width - 30;
                     notice.Top = this.ActualHeight - notice.Height - 40;
                     notice.Owner = this;
                     notice.NContent = content;
                     notice.Show();
                 }
                ));
            }


        }
        //市场状态主推
        /// <summary>
        /// 市场状态主推
        /// </summary>
        /// <param name="subscribeID"></param>
        /// <param name="data"></param>
        /// <param name="appendData"></param>
        private void ReciveMarketStatus(int subscribeID, byte[] data, SubscribeRecvData appendData)
        {
            DataTable dt = MCHelper.GetPublishedMsg(subscribeID, data, appendData);
            if (dt != null && dt.Rows.Count > 0)
            {
                // trade_mode is converted to an int only so it can be logged. The column must
                // exist and hold an integer, or the indexer or Convert throws.
                int status = Convert.ToInt32(dt.Rows[0]["trade_mode"].ToString());
                UcfContext.LogInfo("市场状态主推：" + status.ToString() + "；主推时间：" + DateTime.Now.ToString());
                // The pushed value is not applied here; SetTradeFlag is called to refresh the
                // trade state.
                SetTradeFlag();
            }
        }
        /// <summary>
        /// 切换市场状态
        /// </summary>
        private void ChangeStatus()
        {
            // While _t2Flag is false, the status label shows a network error regardless of
            // marketStatus.
            if (!_t2Flag)
            {
                this.lbTradeStatus.Text = "网络异常";
                return;
            }
            // Maps market status codes to labels: 1 is trading, 2 and 4 are a break, 11 is ready,
            // and any other code is closed.
            switch (GlobalData.marketStatus)
            {
                case 1:
                    this.lbTradeStatus.Text = ("交易");
                    break;
                case 2:
                case 4:
                    this.lbTradeStatus.Text = ("休市");
                    break;
                case 11:
                    this.lbTradeStatus.Text = ("就绪");
                    break;
                default:
                    this.lbTradeStatus.Text = ("闭市");
                    break;
            }
        }
        /// <summary>
        /// 异地登录推送
        /// </summary>
        /// <param name="subscribeID"></param>
        /// <param name="data"></param>
        /// <param name="appendData"></param>
        private void ReciveExchAccount(int subscribeID, byte[] data, HSUCF.Communication.SubscribeRecvData appendData)
        {
            // A null or empty table ends the handler. Otherwise the first row drives everything,
            // and op_entrust_way is logged as empty when that column is absent.
            DataTable dt = MCHelper.GetPublishedMsg(subscribeID, data, appendData);
            if (dt == null || dt.Rows.Count < 1)
            {
                return;
            }
            UcfContext.LogInfo("消息中心主推：opEntrustWay -[" + (dt.Columns.Contains("op_entrust_way") ? dt.Rows[0]["op_entrust_way"].ToString() : "") + "]；主推时间：" + DateTime.Now.ToString());

            // op_entrust_way selects the kind of push. Without that column the push is treated as
            // defaultClient, which is the remote-login case.
            string flag = "defaultClient";
            if (dt.Columns.Contains("op_entrust_way"))
            {
                flag = dt.Rows[0]["op_entrust_way"].ToString();
            }

            if (flag == "defaultClient")
            {
                if (dt.Columns.Contains("op_ip"))
                {
                    string strMsg = dt.Rows[0]["op_ip"].ToString();

                    // The pushed IP is compared with the host part of the T2 SelfAddress, meaning
                    // the text before the first colon. A match means this client made the login,
                    // so the push is only logged and then ignored.
                    if (strMsg == UcfContext.T2.SelfAddress.Split(':')[0])
                    {
                        UcfContext.LogInfo("local ip -[" + strMsg + "]；recive ip - [" + dt.Rows[0]["op_ip"].ToString() + "]");
                        return;
                    }
                    else
                    {
                        // A different IP shows a remote-login notice, forces relogin with a
                        // message naming that IP, and locks all trading, all on the UI thread.
                        Application.Current.Dispatcher.Invoke(new Action(
                           () =>
                           {
                               UcfContext.LogInfo("异地登录提醒：IP -[" + strMsg + "]；主推时间：" + DateTime.Now.ToString());
                               SysNotice notice = new SysNotice();
                               notice.NTitle = "异地登录提醒！";
                               notice.NContent = string.Format("登录IP:{0}", strMsg);
                               notice.Left = this.ActualWidth - notice.Width - 30;
                               notice.Top = this.ActualHeight - notice.Height - 40;
                               notice.Show();
                               Relogin(string.Format("您的账号在其它地方登录，您已被迫下线。\r\n如果不是您本人操作，请及时修改登录密码。\r\n登录IP:{0}", strMsg));
                               LoadingHelper.LockAllTrade();
                           }
                        ));
                    }
                }
            }
            else
            {
                // Every push kind other than login is ignored while the application is locked; the
                // defaultClient branch above does not check this lock.
                if (GlobalData.IsLock)
                {
                    return;
                }
                if (flag == "webMsg")
                {//弹消息    
                    // webMsg notices are also suppressed while LoadingHelper reports a lock. In
                    // this branch the op_ip column carries the message text, not an address.
                    if (LoadingHelper.IsLock) return;
                    if (dt.Columns.Contains("op_ip"))
                    {
                        string strMsg = dt.Rows[0]["op_ip"].ToString();

                        Application.Current.Dispatcher.Invoke(new Action(
                            () =>
                            {
                                UcfContext.LogInfo("消息中心主推：消息提醒：" + strMsg);
                                SysNotice notice = new SysNotice();
                                notice.NTitle = "消息提醒！";
                                notice.Left = this.ActualWidth - notice.Width - 30;
                                notice.Top = this.ActualHeight - notice.Height - 40;
                                notice.NContent = strMsg;
                                notice.Show();
                            }
                            ));

                    }

                }
                else if (flag == "menuUpdate")
                {//菜单提醒
                    if (dt.Columns.Contains("op_ip"))
                    {
                        string strMsg = dt.Rows[0]["op_ip"].ToString();
                        Application.Current.Dispatcher.Invoke(new Action(
                           () =>
                           {
                               // A menuUpdate push shows a modal QuitTips dialog with the pushed
                               // text, and the dialog's ReLogin callback is set to this window's
                               // ReLogin.
                               QuitTips quitTips = new QuitTips(strMsg);
                               quitTips.ReLogin = ReLogin;
                               quitTips.ShowDialog();
                           }));
                    }
                }
                else if (flag == "tradeStatus")
                {
                    // A tradeStatus push only calls SetTradeFlag; the table contents are not read.
                    SetTradeFlag();
                }
                else
                {
                    // Any other kind is treated as an account state change: as for a remote login,
                    // the text is shown, relogin is forced with it, and all trading is locked.
                    if (dt.Columns.Contains("op_ip"))
                    {
                        string strMsg = dt.Rows[0]["op_ip"].ToString();
                        Application.Current.Dispatcher.Invoke(new Action(
                              () =>
                              {
                                  SysNotice notice = new SysNotice();
                                  notice.NTitle = "账号状态提醒！";
                                  notice.NContent = strMsg;
                                  notice.Left = this.ActualWidth - notice.Width - 30;
                                  notice.Top = this.ActualHeight - notice.Height - 40;
                                  notice.Show();
                                  Relogin(strMsg);
                                  LoadingHelper.LockAllTrade();
                              }
));
                    }
                }

            }

        }
        /// <summary>
        /// 消息中心继推
        /// </summary>
        /// <param name="subscribeID"></param>
        /// <param name="data"></param>
        /// <param name="appendData"></param>
        private void ReciveEntrustStateInfo(int subscribeID, byte[] data, HSUCF.Communication.SubscribeRecvData appendData)
        {
            DataTable dt = MCHelper.GetPublishedMsg(subscribeID, data, appendData);
            if (dt == null || dt.Rows.Count < 1)
            {
                return;
            }
            // Only the first row is used. The goods, entrust, price, amount, account and time
            // columns must all be present, because the DataRow indexer throws for a missing
            // column.
            DataRow dr = dt.Rows[0];
            string goods_code = dr["goods_code"].ToString();
            string goods_name = dr["goods_name"].ToString();
            string entrust_no = dr["entrust_no"].ToString();

            string strPrice = dr["business_price"].ToString();
            decimal price = 0;
            if (strPrice != "")
            {
                // business_price is converted and divided by 100 for display, so "12345" becomes
                // 123.45. An empty string leaves the price at 0.
                price = Convert.ToDecimal(strPrice) / 100;
            }
            string business_amount = dr["business_amount"].ToString();
            string trade_account = dr["trade_account"].ToString();
            // business_time is reformatted by FormatterHelper.DealTime before it is shown.
            string business_time = FormatterHelper.DealTime(dr["business_time"].ToString());

            Application.Current.Dispatcher.Invoke(new Action(
              () =>
              {
                  SysNotice notice = new SysNotice();
                  notice.NTitle = "成交信息！";
                  // The notice content is built as a small HTML document with one h5 line per
                  // field, plus a style rule that tightens the line margins.
                  string s = "<html><body><h5>";
                  s += string.Format("商品代码：{0}", goods_code) + "</h5><h5>";
                  s += string.Format("商品名称：{0}", goods_name) + "</h5><h5>";
                  s += string.Format("委托单号：{0}", entrust_no) + "</h5><h5>";
                  s += string.Format("成交价格：{0}", price) + "</h5><h5>";
                  s += string.Format("成交数量：{0}", business_amount) + "</h5><h5>";
                  s += string.Format("交易账号：{0}", trade_account) + "</h5><h5>";
                  s += string.Format("成交时间：{0}", business_time) + "</h5></body>";
                  s += "<style>h5{margin:0.25em auto;}</style></html>";
                  notice.NContent = s;
                  notice.Left = this.ActualWidth - notice.Width - 30;
                  notice.Top = this.ActualHeight - notice.Height - 40;
                  notice.Show();
              }
             ));
        }

        /// <summary>
        /// 成交推送
        /// </summary>
        private void ReciveExchMatch(int subscribeID, byte[] data, HSUCF.Communication.SubscribeRecvData appendData)
        {
            // Trade match pushes reuse the entrust-state notice handler without changes.
            ReciveEntrustStateInfo(subscribeID, data, appendData);
        }
        #endregion

        #region 续作快捷键
        /// <summary>
        /// Every F-key handler uses the same guard order. The key is ignored while ContinuTrans has
        /// a Z-index of 1 or the trend area is full screen. Otherwise it goes to the page of the
        /// current main menu, but only if that page has been created.
        /// </summary>
        private void F2_Click(object sender, ExecutedRoutedEventArgs e)
        {
            if (Panel.GetZIndex(ContinuTrans) == 1)
            {
                return;
            }
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.FullScreen)
            {
                return;
            }
            // The spot-sale page takes the key through ExeShortKey and the continuous page through
            // doHotKey. F2 to F4 reach only these two pages.
            if (Database.Database.CurMainMenuID == (int)eDataFlag.trade)
            {
                if (spotSaleMain != null)
                {
                    spotSaleMain.ExeShortKey(Key.F2);
                }
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.eMOdeln)
            {
                if (continuousTradeMain != null)
                {
                    continuousTradeMain.doHotKey(Key.F2);
                }
                return;
            }
        }

        /// <summary>
        /// Uses the same guards and routing as F2.
        /// </summary>
        private void F3_Click(object sender, ExecutedRoutedEventArgs e)
        {
            if (Panel.GetZIndex(ContinuTrans) == 1)
            {
                return;
            }
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.FullScreen)
            {
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.trade)
            {
                if (spotSaleMain != null)
                {
                    spotSaleMain.ExeShortKey(Key.F3);
                }
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.eMOdeln)
            {
                if (continuousTradeMain != null)
                {
                    continuousTradeMain.doHotKey(Key.F3);
                }
                return;
            }
        }

        /// <summary>
        /// Uses the same guards and routing as F2.
        /// </summary>
        private void F4_Click(object sender, ExecutedRoutedEventArgs e)
        {
            if (Panel.GetZIndex(ContinuTrans) == 1)
            {
                return;
            }
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.FullScreen)
            {
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.trade)
            {
                if (spotSaleMain != null)
                {
                    spotSaleMain.ExeShortKey(Key.F4);
                }
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.eMOdeln)
            {
                if (continuousTradeMain != null)
                {
                    continuousTradeMain.doHotKey(Key.F4);
                }
                return;
            }
        }

        private void F7_Click(object sender, ExecutedRoutedEventArgs e)
        {
            if (Panel.GetZIndex(ContinuTrans) == 1)
            {
                return;
            }
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.FullScreen)
            {
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.trade)
            {
                if (spotSaleMain != null)
                {
                    spotSaleMain.ExeShortKey(Key.F7);
                }
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.eMOdeln)
            {
                if (continuousTradeMain != null)
                {
                    continuousTradeMain.doHotKey(Key.F7);
                }
                return;
            }
            // F7 to F9 also reach the hang page, both for the hang menu ID and for its sub-menu
            // IDs, whose ID divided by 10 equals the hang flag.
            if (Database.Database.CurMainMenuID == (int)eDataFlag.hang || Database.Database.CurMainMenuID / 10 == (int)eDataFlag.hang)
            {
                if (tradeHangMain != null)
                {
                    tradeHangMain.ExeShortKey(Key.F7);
                }
            }
        }

        private void F8_Click(object sender, ExecutedRoutedEventArgs e)
        {
            if (Panel.GetZIndex(ContinuTrans) == 1)
            {
                return;
            }
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.FullScreen)
            {
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.trade)
            {
                if (spotSaleMain != null)
                {
                    spotSaleMain.ExeShortKey(Key.F8);
                }
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.eMOdeln)
            {
                if (continuousTradeMain != null)
                {
                    continuousTradeMain.doHotKey(Key.F8);
                }
                return;
            }
            // Uses the same routing as F7, including the hang page and its sub-menus.
            if (Database.Database.CurMainMenuID == (int)eDataFlag.hang || Database.Database.CurMainMenuID / 10 == (int)eDataFlag.hang)
            {
                if (tradeHangMain != null)
                {
                    tradeHangMain.ExeShortKey(Key.F8);
                }
            }
        }

        private void F9_Click(object sender, ExecutedRoutedEventArgs e)
        {
            if (Panel.GetZIndex(ContinuTrans) == 1)
            {
                return;
            }
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.FullScreen)
            {
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.trade)
            {
                if (spotSaleMain != null)
                {
                    spotSaleMain.ExeShortKey(Key.F9);
                }
                return;
            }
            if (Database.Database.CurMainMenuID == (int)eDataFlag.eMOdeln)
            {
                if (continuousTradeMain != null)
                {
                    continuousTradeMain.doHotKey(Key.F9);
                }
                return;
            }
            // Uses the same routing as F7 and F8.
            if (Database.Database.CurMainMenuID == (int)eDataFlag.hang || Database.Database.CurMainMenuID / 10 == (int)eDataFlag.hang)
            {
                if (tradeHangMain != null)
                {
                    tradeHangMain.ExeShortKey(Key.F9);
                }
            }
        }
        #endregion


        #region 行情菜单响应

        private void ShowQuotesButtons()
        {
            bt_Market.Visibility = Visibility.Visible;
            // The report button is shown only when the user status is 封闭 and IsListingTrade is
            // true; in every other case it is hidden.
            if (GlobalData.UserStatus != eUserStatus.封闭 || !GlobalData.IsListingTrade)
            {
                bt_Report.Visibility = Visibility.Hidden;
            }
            else
            {
                bt_Report.Visibility = Visibility.Visible;
            }
            // Hidden, unlike Collapsed, keeps the buttons' layout space, so the toolbar does not
            // reflow.
            bt_timeChart.Visibility = Visibility.Hidden;
            bt_KLine.Visibility = Visibility.Hidden;
            bt_FOne.Visibility = Visibility.Hidden;
        }

        private void HideQuotesButtons()
        {
            // Hides all five quote buttons, again keeping their layout space.
            bt_Market.Visibility = Visibility.Hidden;
            bt_Report.Visibility = Visibility.Hidden;

            bt_timeChart.Visibility = Visibility.Hidden;
            bt_KLine.Visibility = Visibility.Hidden;
            bt_FOne.Visibility = Visibility.Hidden;
        }

        private void btnQuotes_Click(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored while loading is busy. Otherwise the trade area is minimised and
            // the quote flags are set before ChangeTopLeftQuotesVisibility is called.
            if (LoadingHelper.IsBusy) return;
            MinTrade();
            _isHideQuotesButtons = false;
            _toprightBtnType = 1;
            ChangeTopLeftQuotesVisibility();
        }
        #endregion

    }

}
