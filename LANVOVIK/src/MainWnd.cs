/*
 * Code-behind for the main window. It switches the window between a market area (optianlGrid,
 * marketPanel) and a trading area (trendPanel, tradeGrid) according to
 * LayoutOperation.CurLayout.IsTrendOpen. Title and chart buttons mostly just write CurPluginId and
 * CurPanelId on that shared layout object. It also reacts to broadcast messages for unlock,
 * language and browser dev tools, swaps skin dictionaries, and drives the first-run guide overlay
 * and blur. Several methods read DB.Database.Database.CurMainMenuID to pick which trade control to
 * act on. The guide methods must run in order: ClientGuideIfNeeded arms flags, TryShowClientGuide
 * consumes them once, and the announcement waits for the guide to end.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Xaml;
using System.Xml;
using COM.Model;
using COM.XmlOperate;
using COM.T2;
using HSUCF.WPF.Core;
using HSUCF.Tools;
using HSUCF.WPF.Controls;
using HSUCF.WPF.WebBrowser;
using COM.Layout;
using DB.Database;
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Mkt.AnalyseStock;
namespace LANVOVIK {
    /// <summary>
    /// MainWnd.xaml 的交互逻辑
    /// </summary>
    public partial class MainWnd : HsWindow, IHandle<string>, IHandle<int> {
        /// <summary>
        /// 挂牌交易控件
        /// </summary>
        private EntrustAll.View.TradeMain tradeHangMain;

        /// <summary>
        /// 恢复标题按钮的样式
        /// </summary>
        public void ResetTitleButton() {
            // Each of the five title buttons gets its normal image brush and the same border and
            // background colour, which removes any highlight left from earlier; TryFindResource
            // yields null for a missing key, and then Tag becomes null.
            this.bt_Market.Tag = this.TryFindResource("MarketComImg") as ImageBrush;
            this.bt_Market.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#343355");
            this.bt_Market.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#343355");

            this.bt_FOne.Tag = this.TryFindResource("FenbiComImg") as ImageBrush;
            this.bt_FOne.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#343355");
            this.bt_FOne.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#343355");

            this.bt_KLine.Tag = this.TryFindResource("KlineComImg") as ImageBrush;
            this.bt_KLine.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#343355");
            this.bt_KLine.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#343355");

            this.bt_timeChart.Tag = this.TryFindResource("FenshiComImg") as ImageBrush;
            this.bt_timeChart.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#343355");
            this.bt_timeChart.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#343355");

            this.bt_Report.Tag = this.TryFindResource("ReportComImg") as ImageBrush;
            this.bt_Report.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#343355");
            this.bt_Report.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#343355");

        }


        /// <summary>
        /// 当切换账户时,重传账户相关数据
        /// </summary>
        private void RefreshTradeData() {
            // Acts only when the first hosted child is the spot-sale control; an empty panel or
            // any other trade view is left untouched.
            if (this.trendPanel.Children.Count > 0 && this.trendPanel.Children[0] is SpotSale.Main.SpotSaleMain) {
                (trendPanel.Children[0] as SpotSale.Main.SpotSaleMain).RefreshCurrentCtrl();
            }
        }
        private void RefreshTimeEntrustData() {
            // The menu id and the hosted control type must both match; the Count check comes first
            // so that Children[0] is never read on an empty panel.
            if (trendPanel.Children.Count > 0 && DB.Database.Database.CurMainMenuID == 11114 &&  trendPanel.Children[0] is EntrustAll.View.TradeMain) {
                (trendPanel.Children[0] as EntrustAll.View.TradeMain).RefreshTimeEntrust();
            }
        }

        /// <summary>
        /// 显示当前登录的用户
        /// </summary>
        private void DisplayCurrentUser() {
            // With an empty account the labels keep whatever text they had before.
            if (GlobalData.Account == string.Empty) {
                return;
            }
            this.lbUserName.Text = GlobalData.Account;
            this.lbWelcome.Text = GlobalData.UserFullName;
        }

        /// <summary>
        /// 关闭交易操作界面
        /// </summary>
        private void CloseTrade() {
            // 交易界面关闭
            LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Close;
            // Clearing removes the trade control from the visual tree only; the instances kept in
            // fields such as spotSaleMain and tradeHangMain stay alive and can be added again
            // later.
            this.trendPanel.Children.Clear();
            // The closed layout is applied and the state written before PluginIdChanged runs, so
            // that call already sees TrendState.Close.
            this.SetpluginPanelLayout(LayoutOperation.TrendState.Close);
            this.PluginIdChanged();

            DisplayCurrentUser();
        }

        /// <summary>
        /// 最大化模式打开交易操作界面
        /// </summary>
        private void MaxTrade() {
            // 交易界面最大化
            LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Open;
            // Unlike MinTrade and CloseTrade, this keeps the current trendPanel children, so the
            // hosted trade control simply grows to fill the window.
            this.SetpluginPanelLayout(LayoutOperation.CurLayout.IsTrendOpen);
        }

        /// <summary>
        /// 最小化模式打开交易操作界面
        /// </summary>
        private void MinTrade() {
            // 交易界面最小化
            LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Min;
            // The panel is cleared first, then only the trade control that belongs to the current
            // menu (spotSaleMain for 11111, tradeHangMain for 11114) is told the new state; any
            // other menu id, or a control not yet created, only gets the layout change.
            this.trendPanel.Children.Clear();
            if (DB.Database.Database.CurMainMenuID == 11111) {
                if (spotSaleMain != null) {
                    spotSaleMain.SetTradeState(LayoutOperation.CurLayout.IsTrendOpen);
                }
            } else if (DB.Database.Database.CurMainMenuID == 11114) {
                if (tradeHangMain != null) {
                    tradeHangMain.SetTradeState(LayoutOperation.CurLayout.IsTrendOpen);
                }
            }

            // With Min the layout method takes its final branch: the trade row drops to height 0
            // and trendPanel collapses.
            this.SetpluginPanelLayout(LayoutOperation.CurLayout.IsTrendOpen);
        }

        /// <summary>
        /// 设置容器的布局
        /// </summary>
        /// <param name="state"></param>
        private void SetpluginPanelLayout(LayoutOperation.TrendState state) {
            // Normal shows both areas with the splitter. The market row takes the remaining space,
            // and the trade row starts at its minimum pixel height.
            if (state == LayoutOperation.TrendState.Normal) {
                this.gsp_marketTrend.Visibility = System.Windows.Visibility.Visible;
                optianlGrid.MinHeight = this.minheight;
                tradeGrid.MinHeight = GlobalData.TradeGridRowMinHeight;

                // Scale factor relative to 96 dpi, for example 144 dpi gives 1.5; the screen used
                // is the one under the mouse cursor, not necessarily the window's screen.
                float dpiY = System.Drawing.Graphics.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle).DpiY / 96f;
                System.Windows.Forms.Screen s = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Control.MousePosition);
                // Caps the market row height. On a screen 1080 pixels high at scale 1.5 this gives
                // 1080 - 200*1.5*2 = 480; at scale 1 or below it gives 1080 - 180 = 900.
                if (dpiY > 1) {
                    this.optianlGrid.MaxHeight = s.Bounds.Height - 200 * dpiY * 2;
                } else {
                    this.optianlGrid.MaxHeight = s.Bounds.Height - 180;
                }

                this.trendPanel.Visibility = System.Windows.Visibility.Visible;
                this.marketPanel.Visibility = System.Windows.Visibility.Visible;

                // This only assigns the marketHeight field from one of two GlobalData heights,
                // depending on isWeb; no grid row is resized with it here.
                if (isWeb) {
                    marketHeight = new GridLength(GlobalData.TradePanelHeight);
                } else {
                    marketHeight = new GridLength(GlobalData.TradePanelHeightGP);
                }

                this.optianlGrid.Height = new GridLength(1, GridUnitType.Star);
                this.tradeGrid.Height = new GridLength(GlobalData.TradeGridRowMinHeight, GridUnitType.Pixel);
            } else if (state == LayoutOperation.TrendState.Open) {
                optianlGrid.MinHeight = 0;
                this.optianlGrid.Height = new GridLength(0);
                this.trendPanel.Visibility = System.Windows.Visibility.Visible;
                this.gsp_marketTrend.Visibility = System.Windows.Visibility.Collapsed;
                this.marketPanel.Visibility = System.Windows.Visibility.Hidden;
                this.tradeGrid.Height = new GridLength(1, GridUnitType.Star);
            } else {
                this.optianlGrid.MaxHeight = this.ActualHeight;
                this.optianlGrid.MinHeight = minheight;
                this.marketPanel.Visibility = System.Windows.Visibility.Visible;
                this.gsp_marketTrend.Visibility = System.Windows.Visibility.Collapsed;
                this.trendPanel.Visibility = System.Windows.Visibility.Collapsed;
                this.optianlGrid.Height = new GridLength(1, GridUnitType.Star);
                this.tradeGrid.Height = new GridLength(0);
                this.tradeGrid.MinHeight = 0;
            }

        }


        /// <summary>
        /// Depth-first search that checks each node before its children and returns the first node
        /// whose ID matches, at any depth; returns null when nothing matches or infos is empty.
        /// </summary>
        private MenuInfo FindMenu(int id, IEnumerable<MenuInfo> infos) {
            foreach (var v in infos) {
                if (v.ID == id) {
                    return v;
                }
                if (v.Children != null && v.Children.Count > 0) {
                    MenuInfo m = this.FindMenu(id, v.Children);
                    if (m != null) {
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// One ResourceDictionary is cached per Uri, so switching back reuses the same instance;
        /// this matters because dicts.Contains below compares instances, not sources.
        /// </summary>
        public void ApplySkin(Uri skinDictionaryUri) {
            ResourceDictionary newDict = null;
            if (skinDicts.ContainsKey(skinDictionaryUri)) {
                newDict = skinDicts[skinDictionaryUri];
            } else {
                newDict = new ResourceDictionary() { Source = skinDictionaryUri };
                skinDicts.Add(skinDictionaryUri, newDict);
            }
            System.Collections.ObjectModel.Collection<ResourceDictionary> dicts = Application.Current.Resources.MergedDictionaries;
            // Reapplying a skin that is already merged returns at once, so no other dictionary is
            // removed.
            if (dicts.Contains(newDict))
                return;
            // After adding, the entry just before the new one is removed. For example, [Base,
            // Dark] plus Blue becomes [Base, Dark, Blue], and removing index 1 leaves [Base,
            // Blue]; if the list held only the new dictionary, nothing is removed.
            dicts.Add(newDict);
            if (dicts.Count >= 2)
                dicts.RemoveAt(dicts.Count - 2);
        }
        /// <summary>
        /// The three theme handlers differ only in which relative skin Uri they pass to ApplySkin.
        /// </summary>
        private void darkTheme_Click(object sender, RoutedEventArgs e) {
            this.ApplySkin(new Uri("Style/Dark.xaml", UriKind.RelativeOrAbsolute));
        }

        private void blueTheme_Click(object sender, RoutedEventArgs e) {
            this.ApplySkin(new Uri("Style/Blue.xaml", UriKind.RelativeOrAbsolute));
        }

        private void lightTheme_Click(object sender, RoutedEventArgs e) {
            this.ApplySkin(new Uri("Style/Light.xaml", UriKind.RelativeOrAbsolute));
        }



        /// <summary>
        /// 响应广播消息的处理
        /// </summary>
        /// <param name="value">消息字符串</param>
        /// <param name="srcHandleID">发送广播消息的标识</param>
        public void MsgHandle(string value, string srcHandleID = null) {
            // Dispatches on srcHandleID, and every branch returns, so at most one branch runs;
            // unknown ids and a null id fall through without effect.
            if (srcHandleID == "UnlockOperate") {
                // Only the exact lowercase string "true" triggers the unlock work; InitMCSub runs
                // before SetTradeFlag.
                if ("true".Equals(value)) {
                    /*在UI上进行操作相关的代码都要放在  MsgHanlde回调函数中 否则会出现  System.InvalidCastException: 无法将类型为“System.__Com . objects' 的 COM 对象转换为类型接口“HSUCF.Plugin.IPlugin”的权限被拒绝
             根源 ：http://support.microsoft.com/kb/914119*/
                    this.InitMCSub();

                    this.SetTradeFlag();
                }
                return;
            }
            if (srcHandleID == "multi-language-plgin") {
                // The value must be a culture name. GetCultureInfo throws CultureNotFoundException
                // for an unknown name, and only the current thread's cultures are changed.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo(value);
                Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(value);

                // For example, the value en-US loads Config/Menus.en-US.xml. Each child of Menus
                // renames the existing MenuInfo with the same ID; ids that are not found are
                // skipped, and menus absent from the file keep their old names.
                HSUCF.Tools.HSXmlReader menusXml = new HSXmlReader();
                menusXml.Load("Config/Menus." + value + ".xml");
                foreach (XmlNode node in menusXml.GetXmlNode("Menus", 0).ChildNodes) {
                    MenuInfo m = GetMenuInfoById(XmlEx.XmlValueToInt(node.Attributes["ID"]));
                    if (m != null) {
                        m.Name = XmlEx.XmlValueToString(node.Attributes["Name"]);
                    }
                }
                return;
            }

            if (srcHandleID == "BrowserConfig") {
                // "0" closes and "1" opens the dev tools of the first HsWebBrowser found in
                // grdBrowser; other values, no browser child, or a null inner Browser do nothing.
                if (value.Equals("0")) {
                    HsWebBrowser htmlbrowser = null;
                    foreach (var t in this.grdBrowser.Children) {
                        if (t is HsWebBrowser) {
                            htmlbrowser = t as HsWebBrowser;
                            break;
                        }
                    }
                    if (htmlbrowser != null) {
                        htmlbrowser.Browser?.CloseDevTools();
                    }
                } else if (value.Equals("1")) {
                    HsWebBrowser htmlbrowser = null;
                    foreach (var t in this.grdBrowser.Children) {
                        if (t is HsWebBrowser) {
                            htmlbrowser = t as HsWebBrowser;
                            break;
                        }
                    }
                    if (htmlbrowser != null) {
                        htmlbrowser.Browser?.ShowDevTools();
                    }
                }
                return;
            }
        }


        /// <summary>
        /// Each top-level menu is treated as a root whose own ID is never compared, only its
        /// descendants' IDs; FindMenu, by contrast, also matches top-level nodes.
        /// </summary>
        private MenuInfo GetMenuInfoById(int id) {
            foreach (var m in this.Menus) {
                MenuInfo tempMenu = this.GetMenuInfoById(m, id);
                if (tempMenu != null) {
                    return tempMenu;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks all direct children first and only then descends into each child in order, so a
        /// match nearer the root wins over a deeper one under an earlier sibling.
        /// </summary>
        private MenuInfo GetMenuInfoById(MenuInfo root, int id) {
            MenuInfo menuInfo = root.Children.FirstOrDefault(m => { return m.ID == id; });
            if (menuInfo != null) {
                return menuInfo;
            }

            foreach (var m in root.Children) {
                MenuInfo tempMenu = this.GetMenuInfoById(m, id);
                if (tempMenu != null) {
                    return tempMenu;
                }
            }
            return null;
        }

        /// <summary>
        /// 修改配置文件平台语言
        /// </summary>
        /// <param name="lang"></param>
        private void ChangeLanguageSetting(string lang) {
            // Overwrites the Language node text and saves back to the same file; the running
            // thread's culture is not changed here.
            HSUCF.Tools.HSXmlReader systemsettingsXml = new HSXmlReader();
            systemsettingsXml.Load("Config/sys/Resources/SystemSettings.xml");
            systemsettingsXml.GetXmlNode("SystemSetting/Language", 0).InnerText = lang;
            systemsettingsXml.Save("Config/sys/Resources/SystemSettings.xml");
        }

        private void btnTop_Click(object sender, RoutedEventArgs e) {
            // The sender must be a Button whose ContextMenu is an HsContextMenu; the menu is then
            // opened directly below the button on a normal click.
            Button btn = sender as Button;
            HsContextMenu contextMenu = btn.ContextMenu as HsContextMenu;
            contextMenu.PlacementTarget = btn;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenu.IsOpen = true;
        }


        /// <summary>
        /// 后退功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_fallback_Click(object sender, RoutedEventArgs e) {
            // IsFallBackFlag is true only while DeleteFallbackItem runs and is reset afterwards.
            // When the method returns false the back button is disabled, and nothing in this
            // handler enables it again.
            LayoutOperation.CurLayout.IsFallBackFlag = true;
            if (!LayoutOperation.CurLayout.DeleteFallbackItem()) {
                this.bt_fallback.IsEnabled = false;
            }
            LayoutOperation.CurLayout.IsFallBackFlag = false;
        }

        private void bt_Market_Click(object sender, RoutedEventArgs e) {
            // The plugin handlers only write an id on the shared current layout; they never load
            // or show a plugin themselves.
            LayoutOperation.CurLayout.CurPluginId = 1000;
        }

        private void bt_Report_Click(object sender, RoutedEventArgs e) {
            LayoutOperation.CurLayout.CurPluginId = 1006;
        }

        private void bt_Option_Click(object sender, RoutedEventArgs e) {
            LayoutOperation.CurLayout.CurPluginId = 1002;
        }

        private void bt_timeChart_Click(object sender, RoutedEventArgs e) {
            // A maximised trade area is minimised first so the chart can be seen. With a stock
            // selected, CurPanelId is written before CurPluginId, so the panel choice is already
            // in place when the plugin id changes. Without a stock only the message is shown, but
            // the minimise has already happened.
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.Open) {
                MinTrade();
            }
            if(DB.Database.Database.QuoteStock != null) {
                LayoutOperation.CurLayout.CurPanelId = Convert.ToInt32(LayoutOperation.PANELTYPE.fenshichart);
                LayoutOperation.CurLayout.CurPluginId = 1003;
            } else {
                HsMessageBox.Show(this, XmlGlobal.GB_MessageBoxDic["NoStock"], LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
            }

        }

        /// <summary>
        /// Same pattern as the time chart button, selecting the K-line panel of plugin 1003.
        /// </summary>
        private void bt_KLine_Click(object sender, RoutedEventArgs e) {
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.Open) {
                MinTrade();
            }
            if (DB.Database.Database.QuoteStock != null) {
                LayoutOperation.CurLayout.CurPanelId = Convert.ToInt32(LayoutOperation.PANELTYPE.kChart);
                LayoutOperation.CurLayout.CurPluginId = 1003;
            } else {
                HsMessageBox.Show(this, XmlGlobal.GB_MessageBoxDic["NoStock"], LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Same pattern, selecting the fenTenDays panel of plugin 1003.
        /// </summary>
        private void bt_FTen_Click(object sender, RoutedEventArgs e) {
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.Open) {
                MinTrade();
            }
            if (DB.Database.Database.QuoteStock != null) {
                LayoutOperation.CurLayout.CurPanelId = Convert.ToInt32(LayoutOperation.PANELTYPE.fenTenDays);
                LayoutOperation.CurLayout.CurPluginId = 1003;
            } else {
                HsMessageBox.Show(this, XmlGlobal.GB_MessageBoxDic["NoStock"], LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
            }

        }

        /// <summary>
        /// Same pattern, selecting the fenRightDays panel of plugin 1003.
        /// </summary>
        private void bt_FOne_Click(object sender, RoutedEventArgs e) {
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.Open) {
                MinTrade();
            }
            if (DB.Database.Database.QuoteStock != null) {
                LayoutOperation.CurLayout.CurPanelId = Convert.ToInt32(LayoutOperation.PANELTYPE.fenRightDays);
                LayoutOperation.CurLayout.CurPluginId = 1003;
            } else {
                HsMessageBox.Show(this, XmlGlobal.GB_MessageBoxDic["NoStock"], LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// 重新登录,断线后有操作返回数据时弹出
        /// </summary>
        private void ReLoginWindow() {
            // Logged out: no heartbeat or token refresh until the next login starts them (UpdataTradeUI).
            StopTimerToken();
            // The timers are stopped before the early return, so they stop even when the relogin
            // window is missing or already visible.
            StopRefreshTimerToken();
            // Returns when there is no relogin window or it is already showing, so repeated calls
            // neither show it twice nor clear input the user has typed.
            if (LoginWndNew.reLoginWnd == null || LoginWndNew.reLoginWnd.Visibility == System.Windows.Visibility.Visible) {
                return;
            }
            // Each time it opens, the password, captcha and both message texts are cleared and
            // focus goes to the operator box.
            LoginWndNew.reLoginWnd.ShowInTaskbar = true;
            LoginWndNew.reLoginWnd.Owner = this;
            LoginWndNew.reLoginWnd.txtPasswd.Clear();
            LoginWndNew.reLoginWnd.txtCaptcha.Clear();
            LoginWndNew.reLoginWnd.msg.Text = string.Empty;
            LoginWndNew.reLoginWnd.h5msg.Text = string.Empty;
            LoginWndNew.reLoginWnd.cmbOperator.Focus();
            LoginWndNew.reLoginWnd.Show();
        }
        private void ShowCmdWnd() {
            // The debug window is created lazily and shown only when IsShowT2Cmd is set. Closing
            // it nulls the field, so the next request builds a new one, and closing the main
            // window also closes it.
            if (!GlobalData.IsShowT2Cmd) {
                return;
            }
            if (debugWnd == null) {
                debugWnd = new WinT2Message();
                debugWnd.Closed += (a, b) => { debugWnd = null; };
                debugWnd.Owner = this;
                this.Closed += (a, b) => { debugWnd?.Close(); };
            }
            debugWnd.Show();
        }

        /// <summary>
        /// 快捷键处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinWind_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // While IsStopHandleKeyboardWizard is set, no shortcuts are handled at all.
            if (GlobalData.IsStopHandleKeyboardWizard) {
                return;
            }
            // The modifiers must be exactly Ctrl+Alt+Shift together with D; the key is marked
            // handled so it goes no further.
            if (e.KeyboardDevice.Modifiers == (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift) && e.Key == Key.D) {
                e.Handled = true;
                ShowCmdWnd();
                return;
            }

            // Runs only when ContinuTrans sits at z-index 2. If focus is inside trendPanel,
            // nothing changes; otherwise the plugin at z-index 5 becomes the target in
            // marketKey.pluginName, and only the quotation and analyse plugins also move focus to
            // marketPanel.
            if (Panel.GetZIndex(this.ContinuTrans) == 2) {
                if (GetParentObject<Grid>(Keyboard.FocusedElement as FrameworkElement, "trendPanel") != null) {

                } else {
                    if (Panel.GetZIndex(this.quotaMain) == 5) {
                        marketKey.pluginName = "QuotationPlugin";
                        this.marketPanel.Focus();
                    } else if (Panel.GetZIndex(this.analysePlugin) == 5) {
                        marketKey.pluginName = "AnalysePlugin";
                        this.marketPanel.Focus();
                    } else if (Panel.GetZIndex(this.multeChartCtrl) == 5) {
                        marketKey.pluginName = "MulteCode";
                    } else if (Panel.GetZIndex(this.multePeriod) == 5) {
                        marketKey.pluginName = "MultePeriod";
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree starting at the parent of obj, so obj itself is never tested.
        /// It returns the first ancestor of type T with the given Name, or the first T of any name
        /// when name is null or empty, and null at the root.
        /// </summary>
        public T GetParentObject<T>(System.Windows.DependencyObject obj, string name)
            where T : System.Windows.FrameworkElement {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null) {
                if (parent is T && (((T)parent).Name == name | string.IsNullOrEmpty(name))) {
                    return (T)parent;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            return null;
        }


        #region 交易界面的管理
        /// <summary>
        /// 创建连续交易界面的实例
        /// </summary>
        private LANVOVIK.Continuous.Main.ContinuousMain CreateContinuousTradeMain() {
            // Created once and then reused; removing each handler before adding it keeps exactly
            // one subscription per event.
            if (continuousTradeMain == null) {
                continuousTradeMain = new LANVOVIK.Continuous.Main.ContinuousMain();
                continuousTradeMain.Mintrade -= MinTrade;
                continuousTradeMain.Mintrade += MinTrade;
                continuousTradeMain.MaxTrade -= MaxTrade;
                continuousTradeMain.MaxTrade += MaxTrade;
            }
            return continuousTradeMain;
        }

        /// <summary>
        /// 创建现货销售界面的实例
        /// </summary>
        private LANVOVIK.SpotSale.Main.SpotSaleMain CreateSpotSaleMain() {
            // The layout state is set to Normal only when the control is first built, while LoadUc
            // runs on every call, including reuse.
            if (spotSaleMain == null) {
                spotSaleMain = new LANVOVIK.SpotSale.Main.SpotSaleMain();
                spotSaleMain.Mintrade += MinTrade;
                spotSaleMain.MaxTrade += MaxTrade;
                spotSaleMain.resetHotKey = ResetHotKey;
                spotSaleMain.reLogin = this.Relogin;
                LayoutOperation.CurLayout.IsTrendOpen = LayoutOperation.TrendState.Normal;
            }

            spotSaleMain.LoadUc();
            return spotSaleMain;
        }
        #endregion

        #region 新手引导
        /// <summary>
        /// 需要时启动新手引导，引导结束后执行回调
        /// </summary>
        public void ClientGuideIfNeeded(System.Action onFlowEnded) {
            // The guide starts only when the config enables it and LoginUserStatus is exactly "3";
            // in every other case onFlowEnded is never invoked.
            if (!LANVOVIKConfig.ShowClientGuide) {
                return;
            }
            if (GlobalData.LoginUserStatus != "3") {
                return;
            }

            //新手引导结束前，延迟弹出公告
            _deferAnnounceUntilGuideDone = true;

            // The flag and the callback are stored before TryShowClientGuide reads them.
            _isEnterClientGuide = true;
            _clientGuideOnEnded = onFlowEnded;
            TryShowClientGuide();
        }

        /// <summary>
        /// 显示新手引导
        /// </summary>
        private void TryShowClientGuide() {
            // One-shot: the flag is cleared and the callback moved out of the field before the
            // guide shows, so a second call does nothing and the callback runs at most once.
            if (!_isEnterClientGuide) {
                return;
            }

            _isEnterClientGuide = false;
            System.Action onEnded = _clientGuideOnEnded;
            _clientGuideOnEnded = null;

            // When the guide ends, the caller's callback runs first, then the deferred
            // announcement is released.
            LANVOVIK.Guide.Window.GuideFlow.ShowIfNeeded(this, true, delegate {
                if (onEnded != null) {
                    onEnded();
                }
                CompleteGuideStartupThenMaybeAnnounce();
            });
        }

        /// <summary>
        /// 新手引导结束后，按需弹出公告
        /// </summary>
        private void CompleteGuideStartupThenMaybeAnnounce() {
            // The announcement appears only when its details are already loaded and isBrowshMarket
            // is false; otherwise lifting the deferral shows nothing.
            _deferAnnounceUntilGuideDone = false;
            if (_firstAnnounceDetailReady && !isBrowshMarket) {
                PopUpDialog();
            }
        }

        /// <summary>
        /// 是否弹出公告窗口
        /// </summary>
        private static bool ShouldShowWelcomeAnnounceDialog() {
            // Only the exact string "1" for DisplayAnnounce enables the announcement.
            return XmlGlobal.OperateSystem["DisplayAnnounce"].Equals("1");
        }

        /// <summary>
        /// 标题栏新手引导按钮
        /// </summary>
        private void OnGuide_Click(object sender, RoutedEventArgs e) {
            // Shows the guide with no callback and leaves the announcement deferral flags
            // untouched.
            LANVOVIK.Guide.Window.GuideFlow.ShowIfNeeded(this, true, null);
        }

        /// <summary>
        /// 对主界面内容应用模糊效果
        /// </summary>
        public void ApplyGuideBlur() {
            // Safe to call twice, since the second call returns early. The current effect is saved
            // so ClearGuideBlur can restore it, and a Gaussian blur of radius 10 is used when the
            // resource is missing.
            if (mainContentHost == null || _guideBlurActive) {
                return;
            }
            _savedMainContentEffect = mainContentHost.Effect;
            System.Windows.Media.Effects.Effect blur = TryFindResource("LockWindowBlurEffect") as System.Windows.Media.Effects.Effect;
            if (blur == null) {
                blur = new System.Windows.Media.Effects.BlurEffect {
                    Radius = 10,
                    KernelType = System.Windows.Media.Effects.KernelType.Gaussian,
                    RenderingBias = System.Windows.Media.Effects.RenderingBias.Performance
                };
            }
            mainContentHost.Effect = blur;
            _guideBlurActive = true;
        }

        /// <summary>
        /// 清除主界面内容的模糊效果
        /// </summary>
        public void ClearGuideBlur() {
            // Restores the saved effect, which may be null, and does nothing unless a blur applied
            // by ApplyGuideBlur is active.
            if (mainContentHost == null || !_guideBlurActive) {
                return;
            }
            mainContentHost.Effect = _savedMainContentEffect;
            _savedMainContentEffect = null;
            _guideBlurActive = false;
        }

        /// <summary>
        /// 隐藏引导遮罩层
        /// </summary>
        public void HideGuideOverlay() {
            // Removes every overlay and collapses the host so it no longer covers the window.
            guideOverlayHost.Children.Clear();
            guideOverlayHost.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 显示引导欢迎页
        /// </summary>
        public void ShowGuideWelcome(System.Action onNext, System.Action onSkip) {
            // The host is cleared first, so only one overlay is shown at a time; both callbacks
            // may be null.
            HideGuideOverlay();
            Guide.Window.GuideWelcomeOverlay welcome = new Guide.Window.GuideWelcomeOverlay();
            welcome.Skip += delegate { if (onSkip != null) onSkip(); };
            welcome.Next += delegate { if (onNext != null) onNext(); };
            guideOverlayHost.Children.Add(welcome);
            guideOverlayHost.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 显示引导步骤遮罩层
        /// </summary>
        public void ShowGuideTour(Guide.Window.GuideTourOverlay overlay, System.Action onCompleted) {
            // A null overlay is ignored, and whatever overlay is currently shown stays in place.
            if (overlay == null) {
                return;
            }
            HideGuideOverlay();
            overlay.Completed += delegate {
                if (onCompleted != null) {
                    onCompleted();
                }
            };
            guideOverlayHost.Children.Add(overlay);
            guideOverlayHost.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 弹出公告窗口
        /// </summary>
        private void PopUpDialog() {
            // The dialog is queued on the dispatcher rather than shown at once; it is modal and
            // owned by this window, and it appears only when enabled and the news list is
            // non-empty.
            this.Dispatcher.BeginInvoke(new Action(() => {
                if (ShouldShowWelcomeAnnounceDialog()) {
                    if (_mainNewsList != null && _mainNewsList.Count > 0) {
                        _welcome = new Controls.Dialog.View.Welcome(_mainNewsList, _mainFirstNews);
                        _welcome.Owner = this;
                        _welcome.ShowDialog();
                    }
                }
            }));

        }
        #endregion

        /// <summary>
        /// 行情区切换到交易区
        /// </summary>
        private void bt_Trade_Click(object sender, RoutedEventArgs e) {
            // Menu 11113 never opens trading. A null account becomes an empty string before the
            // trade path runs, and the trade path runs only from the Close state.
            if(DB.Database.Database.CurMainMenuID == 11113) {
                return;
            }
            if (GlobalData.Account == null) {
                GlobalData.Account = string.Empty;
            }
            if (LayoutOperation.CurLayout.IsTrendOpen == LayoutOperation.TrendState.Close) {
                this.OpenReloginOrTrade();
            }
        }

        /// <summary>
        /// True when the click lands in the lower third of the list box: with a height of 300, y
        /// must exceed 200, and y equal to 200 gives false.
        /// </summary>
        private bool flyoutMenuCanSelectChanged(HsListBox listboxControl, System.Windows.Input.MouseButtonEventArgs e) {
            bool result = false;
            var listboxActualHeight = listboxControl.ActualHeight;
            double y = e.GetPosition(listboxControl).Y;
            if (listboxActualHeight * 2 / 3 < y) {
                result = true;
            }
            return result;
        }
        private void MinWind_Closing(object sender, CancelEventArgs e) {
            // When _isLClose is set, the close goes ahead once with no confirmation, no ExitClient
            // and no SaveXml, and the flag is reset.
            if (_isLClose) {
                _isLClose = false;
                return;
            }
            // Confirmation is asked only when the relogin window is not visible; answering No
            // cancels the close before any cleanup.
            if (LoginWndNew.reLoginWnd.Visibility != Visibility.Visible) {
                if (HsMessageBox.Show(Application.Current.MainWindow, XmlGlobal.GB_MessageBoxDic["ConfirmSignSys"], LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk, MessageBoxResult.Yes) == MessageBoxResult.No) {
                    e.Cancel = true;
                    return;
                }
            }

            // Logout, quotation cleanup and saving run in this order, and only after the close has
            // been confirmed.
            if (GlobalData.Account != string.Empty) {
                T2Operate.ExitClient();
            }
            if (quotaMain != null) {
                quotaMain.MainCloseEvent();
            }
            this.SaveXml();
        }


        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);

            UcfContext.LogInfo("Main Closed");
            // The process is killed right after logging, so nothing queued after this close gets a
            // chance to run.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

    }
}
