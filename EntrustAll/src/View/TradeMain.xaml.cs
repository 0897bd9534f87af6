/*
 * Hosts the trade workspace: a side menu of MenuInfo groups, a row of quick buttons, and a Frame
 * that shows one trade Page at a time. SetMainVm supplies the view model and its menu list. The
 * next Loaded event then navigates to the view model's latest id and preloads menu icons on
 * background tasks. Menu clicks, quick buttons and hot keys all lead to FramePage, which unloads
 * the current page's ITradeFunc, loads the new one and navigates the Frame without keeping
 * history. Highlight state is shared through preBtn, preFuncBtn and the default brushes captured
 * from the first button that gets recoloured.
 */
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Controls.View;
using LANVOVIK.Controls.ViewModel;
using COM.Interface;
using COM.Layout;
using COM.Model;
using EntrustAll.ViewModel;
using H5SDK;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using LANVOVIK.Controls.UIHelp;
using LANVOVIK.Controls.Dialog.Model;
using TrendState = COM.Layout.LayoutOperation.TrendState;

namespace EntrustAll.View
{
    /// <summary>
    /// TradeMain.xamlpart
    /// </summary>
    public partial class TradeMain : UserControl, ITradePartFunc
    {
        #region private propertys or field

        /// <summary>
        /// Id of the page last shown through the two-argument FramePage. It starts at -1, so the
        /// first navigation never counts as a repeat click.
        /// </summary>
        private int currentId = -1;

        /// <summary>
        /// Stored layout state, returned by GetTradeState and set by SetTradeState; nothing else in
        /// this class reads it.
        /// </summary>
        private TrendState sizeState = TrendState.Half;

        /// <summary>
        /// Distance the up and down arrows move the menu per click, in the ScrollViewer's pixel
        /// units, because InitScorllMenu turns off content scrolling.
        /// </summary>
        private const double stepScroll = 25.0;

        // UI
        private ScrollViewer scrollMenu = null;

        /// <summary>
        /// Lock overlay, created on the first Lock and then reused; it is added to and removed from
        /// gridRoot as the lock state changes.
        /// </summary>
        private CtrlTradeLock ctrlLock = null;

        /// <summary>
        /// True while the overlay is in gridRoot. Lock, UnLock and LoadUC all branch on it.
        /// </summary>
        private bool isLocked = false;

        private HsButton[] btns = null;

        /// <summary>
        /// Optional callback run by the minimize button; it is also handed to the lock overlay when
        /// that overlay is created.
        /// </summary>
        public Action Mintrade;

        /// <summary>
        /// Optional callback run when the max/restore button is clicked while not maximized.
        /// </summary>
        public Action MaxTrade;

        /// <summary>
        /// Optional callback run when the max/restore button is clicked while maximized.
        /// </summary>
        public Action Reduction;

        /// <summary>
        /// Whether the trade area is currently maximized. The button toggles it, and
        /// RefreshCurrentCtrl resets it from the view model's layout.
        /// </summary>
        private bool isMax = false;

        //UI 交互对象
        private TradeMainViewModelBase vmTradeMain = null;

        /// <summary>
        /// Set by SetMainVm and cleared by UserControl_Loaded, so the menu setup runs once per view
        /// model.
        /// </summary>
        private bool isVmChange = false;

        //当前视图
        public Page curPage = null;

        //当前视图VM
        private ITradeFunc curPageVm = null;

        //上一次选中的菜单按钮
        private ButtonBase preBtn = null;

        //菜单背景色和文字色 其他菜单按钮配置
        private SolidColorBrush brushBackground = null;

        /// <summary>
        /// Together with brushBackground, copied from the first menu button that is highlighted,
        /// before its colours change. They are used to restore preBtn later.
        /// </summary>
        private SolidColorBrush brushForeground = null;

        //上一次选中功能按键
        private HsButton preFuncBtn = null;

        //菜单功能按键的背景色和文字色
        private SolidColorBrush funcBtnBackground = null;

        /// <summary>
        /// Together with funcBtnBackground, copied from the first quick button that ColorBtn
        /// highlights. They are used to restore preFuncBtn.
        /// </summary>
        private SolidColorBrush funcBtnForeground = null;
        // 重置快捷键Delegate
        public ResetHotKeyDelegate resetHotKey;

        #endregion private propertys or field

        #region ctor

        public TradeMain()
        {
            // Must run first: refreshAccountInfo writes to txtAccount and the btns array reads the
            // named buttons, and both are null until the XAML tree is built.
            this.InitializeComponent();

            refreshAccountInfo();

            // Registers this control with LoadingHelper under the key "Hang" as an ITradePartFunc.
            LoadingHelper.Add2LockerManager(new Tuple<string, ITradePartFunc>("Hang", this));

            // The quick buttons, in the order of their Tags (the menu ids 11, 12, 14, 111, 112, 113).
            btns = new HsButton[] { btnBuy, btnSell, btnCancel, btnHold, btnOrder, btnDeal };
            // 默认半屏
            sizeState = TrendState.Half;
        }

        #endregion ctor

        #region public func

        /// <summary>
        /// Binds the view model as DataContext and as the menu's item source, and raises isVmChange
        /// so the next Loaded event runs the one-time setup for this view model.
        /// </summary>
        public void SetMainVm(TradeMainViewModelBase vm)
        {
            vmTradeMain = vm;
            DataContext = vmTradeMain;
            this.isVmChange = true;
            menu.ItemsSource = vmTradeMain.LstMenu;
        }

        /// <summary>
        /// 有五档行情委托窗体可以修改该函数
        /// </summary>
        /// <param name="iBtn"></param>
        public void ChangeSubForm(int iBtn)
        {
            // Codes 1 to 3 reuse the quick-button handlers by passing the button itself as sender,
            // because those handlers read the menu id from sender's Tag. Codes 4, 98 and 99 open
            // settings, export and refresh. Null event args are passed, so handlers reached this
            // way must tolerate e == null. Any other code does nothing.
            switch (iBtn)
            {
                case 1:
                    Btn_Buy_Click(btnBuy, null);
                    break;

                case 2:
                    Btn_Sell_Click(btnSell, null);
                    break;

                case 3:
                    Btn_Cancel_Click(btnCancel, null);
                    break;

                case 4:
                    // Btn_Set_Click reads neither sender nor e, so nulls are fine here.
                    Btn_Set_Click(null, null);
                    break;

                case 98:
                    Btn_Export_Click(btnExport, null);
                    break;

                case 99:
                    Btn_Refresh_Click(btnRefresh, null);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 更新自己的时间委托右区菜单
        /// </summary>
        public void RefreshTimeEntrust()
        {
            // vmTradeMain is used without a check, so SetMainVm must have run first.
            vmTradeMain.RefreshTimeEntrust();
        }

        #endregion public func

        #region private func

        public void OnQuoteStockChangeEvent(Stock stock, EventArgs e)
        {
            if (stock == null)
            {
                return;
            }

            //获取本地行情
            string mkt = stock.HqTypeCode.Split('.').First();
            int micNo = H5CommonData.MicMarketNoDic[mkt];
            SpotData ls = H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, micNo);
            FivePostionViewModel.GetInstance().UpdataUI(ls, 5);
        }

        /// <summary>
        /// 修改账号信息
        /// </summary>
        private void refreshAccountInfo()
        {
            // Reads GlobalData at call time. It is called from the constructor and from LoadUC, so
            // the label follows account changes whenever the control is loaded again.
            txtAccount.Content = "账号: " + GlobalData.Account + " [ " + GlobalData.UserFullName + " ]";
        }

        //发生变化
        private void SizeChange(bool obj)
        {
            // false means the area is now maximized, so the button offers "restore down" with the
            // suoxiao icon. true means it offers "maximize" with fangda.
            if (!obj)
            {
                btnMaxOrReturn.ToolTip = "向下还原";
                btnMaxOrReturn.IconResourceKey = "suoxiao";
            }
            else
            {
                btnMaxOrReturn.ToolTip = "最大化";
                btnMaxOrReturn.IconResourceKey = "fangda";
            }
        }

        /// <summary>
        /// 菜单点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Menu_Click(object sender, RoutedEventArgs e)
        {
            // Uses the button actually clicked, which can differ from sender when the handler sits
            // higher in the tree. If the button's DataContext is not a MenuInfo, the id is 0 and
            // the name is empty.
            ButtonBase b = e.OriginalSource as ButtonBase;

            HsButton hs = b as HsButton;
            MenuInfo menu = b.DataContext as MenuInfo;
            int id = 0;
            string frstb = string.Empty;
            if (menu != null)
            {
                id = menu.ID;
                frstb = menu.Name;
            }
            // Only HsButton sources are recoloured and navigated; any other ButtonBase click is
            // ignored.
            if (hs != null)
            {
                if (preBtn != null)
                {
                    preBtn.Background = brushBackground;
                    preBtn.Foreground = brushForeground;
                }
                preBtn = hs;

                // The default brushes are copied from the clicked button before it is recoloured
                // below. Capturing them after the assignment would store the highlight brushes as
                // the defaults, and deselected buttons would stay highlighted.
                if (brushBackground == null)
                {
                    brushBackground = b.Background as SolidColorBrush;
                    brushForeground = b.Foreground as SolidColorBrush;
                }
                hs.Background = hs.BackgroundMouseOverBrush; ;
                hs.Foreground = hs.ForegroundMouseOverBrush;

                // Mirrors the selection onto the quick-button row. For example, id 12 highlights
                // btnSell, and an id with no quick button clears that row's highlight.
                ColorBtn(id.ToString());
                FramePage(id, frstb);
            }
        }

        /// <summary>
        /// 重复菜单点击，相当于重置该界面处理
        /// </summary>
        public void RefreshCurrentCtrl()
        {
            // Resyncs isMax and the max/restore button with the layout the view model reports,
            // then asks the current page to refresh. A layout other than Full or Half leaves isMax
            // unchanged.
            if (vmTradeMain == null)
            {
                return;
            }
            // Full leaves the button offering "restore" with isMax true; Half makes it offer
            // "maximize" with isMax false.
            if (vmTradeMain.GetTradeLayout() == TrendState.Full)
            {
                SizeChange(false);
                isMax = true;
            }
            else if (vmTradeMain.GetTradeLayout() == TrendState.Half)
            {
                isMax = false;
                SizeChange(true);
            }
            if (curPageVm == null) return;
            curPageVm.Refresh();
        }

        /// <summary>
        /// 获取下一个要加载的Page
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private Page GetNextPage(int id)
        {
            // Returns null before SetMainVm, and callers then skip navigation.
            if (vmTradeMain == null)
            {
                return null;
            }
            return vmTradeMain.GetPage(id);
        }

        /// <summary>
        /// 界面切换id是菜单id
        /// </summary>
        /// <param name="id"></param>
        private void FramePage(int id)
        {
            // Used for the first page on Loaded. Unlike the two-argument overload, it only
            // navigates when the id belongs to a menu group and it highlights that group. It never
            // sets currentId, so a later click on the same id navigates again instead of
            // refreshing.
            MenuInfo fdr;

            int iIndex = UICommerHelp.IndexOfParent(vmTradeMain.LstMenu, id, out fdr);

            // Nothing happens unless IndexOfParent found a top-level group containing the id.
            if (iIndex > -1)
            {
                ColorMenu(iIndex, id);

                Page page = GetNextPage(id);
                if (page != null)
                {
                    // Order matters: the outgoing view model is unloaded before SetCurrent
                    // replaces curPageVm, and only then is the new one loaded.
                    UnLoadTradePage(curPageVm);
                    SetCurrent(page);
                    LoadTradePage(curPageVm);

                    frmSpotSaleContent.Navigate(page);
                    if (frmSpotSaleContent.CanGoBack)
                    {
                        // Dropping the back entry keeps the Frame's journal from growing with each
                        // switch, so only the current page stays referenced.
                        frmSpotSaleContent.RemoveBackEntry();
                    }
                }
            }
        }

        /// <summary>
        /// 界面切换id是菜单id
        /// </summary>
        /// <param name="id"></param>
        private void FramePage(int id, string info)
        {
            //字两次点击一个id例如持仓->资金明细   持仓
            if (currentId == id)
            {
                RefreshCurrentCtrl();
                return;
            }

            // currentId is set before the page lookup. An id with no page therefore still counts
            // as current, and its next click goes to RefreshCurrentCtrl.
            currentId = id;
            Page page = GetNextPage(id);

            if (page != null)
            {
                // Same unload, set, load and navigate sequence as the one-argument overload.
                UnLoadTradePage(curPageVm);
                SetCurrent(page);
                LoadTradePage(curPageVm);

                frmSpotSaleContent.Navigate(page);
                if (frmSpotSaleContent.CanGoBack)
                {
                    frmSpotSaleContent.RemoveBackEntry();
                }
            }
        }

        /// <summary>
        /// 快捷键操作
        /// </summary>
        /// <param name="key"></param>
        public void ExeShortKey(Key key)
        {
            // Before SetMainVm, hot keys are ignored.
            if (vmTradeMain == null)
            {
                return;
            }
            MenuInfo fdr;
            // The view model maps the key to a menu id. A key whose id sits in no menu group
            // leaves the view unchanged.
            int id = vmTradeMain.GetQuickKeyId(key);
            int iIndex = UICommerHelp.IndexOfParent(vmTradeMain.LstMenu, id, out fdr);

            if (iIndex > -1)
            {
                // The menu is highlighted first, so the selection matches the page FramePage then
                // shows.
                ColorMenu(iIndex, id);
                FramePage(id, fdr?.Name);
            }
        }

        /// <summary>
        /// 菜单Item颜色
        /// </summary>
        /// <param name="index"></param>
        /// <param name="tag"></param>
        private void ColorMenu(int index, int tag)
        {
            // Selecting the index switches the accordion to that group. ContainerFromIndex returns
            // null when the container has not been generated yet, and then only the selection
            // changes.
            this.menu.SelectedIndex = index;
            HsAccordionItem item = this.menu.ItemContainerGenerator.ContainerFromIndex(index) as HsAccordionItem;
            if (item != null)
            {
                // The menu button is found by its Tag matching the menu id as text.
                HsButton btn = UICommerHelp.GetChildObjectByTag<HsButton>(item, tag.ToString());
                if (btn != null)
                {
                    if (preBtn != null)
                    {
                        preBtn.Background = brushBackground;
                        preBtn.Foreground = brushForeground;
                    }

                    ColorBtn(tag.ToString());

                    preBtn = btn;
                    // As in Btn_Menu_Click, the default brushes are captured from the button
                    // before it receives the highlight brushes.
                    if (brushBackground == null)
                    {
                        brushBackground = btn.Background as SolidColorBrush;
                        brushForeground = btn.Foreground as SolidColorBrush;
                    }

                    btn.Background = btn.BackgroundMouseOverBrush;
                    btn.Foreground = btn.ForegroundMouseOverBrush;
                }
            }
        }

        /// <summary>
        /// 设置当前窗体及该窗体绑定的VM
        /// </summary>
        /// <param name="page"></param>
        private void SetCurrent(Page page)
        {
            // If the page's DataContext is not an ITradeFunc, curPage changes but curPageVm keeps
            // the previous view model.
            if (page != null)
            {
                curPage = page;
                ITradeFunc func = page.DataContext as ITradeFunc;
                if (func != null)
                {
                    curPageVm = func;
                }
            }
        }

        /// <summary>
        /// 加载Page数据请求啥的
        /// </summary>
        /// <param name="page"></param>
        private void LoadTradePage(Page page)
        {
            // The view model is taken from the page's DataContext; a page without an ITradeFunc is
            // skipped.
            ITradeFunc vm = page.DataContext as ITradeFunc;
            vm?.LoadPage();
        }

        /// <summary>
        /// 加载Page数据请求啥子
        /// </summary>
        /// <param name="pageVm"></param>
        private void LoadTradePage(ITradeFunc pageVm)
        {
            if (pageVm != null)
            {
                pageVm.LoadPage();
            }
        }

        /// <summary>
        /// 卸战
        /// </summary>
        /// <param name="page"></param>
        private void UnLoadTradePage(Page page)
        {
            // Same lookup as LoadTradePage(Page), but calls UnLoadPage.
            ITradeFunc vm = page.DataContext as ITradeFunc;
            vm?.UnLoadPage();
        }

        /// <summary>
        /// 卸战
        /// </summary>
        /// <param name="pageVm"></param>
        private void UnLoadTradePage(ITradeFunc pageVm)
        {
            if (pageVm != null)
            {
                pageVm.UnLoadPage();
            }
        }

        // tag为6个功能按钮的Tag
        private void ColorBtn(string tag)
        {
            // Only the first six children of dpFunc are checked. These are the quick buttons, whose
            // Tags are their menu ids, so they must stay declared first. For example, menu id 14
            // highlights btnCancel.
            if (dpFunc.Children.Count < 6)
            {
                // With fewer than six children the row is left as it is, so the fixed loop below
                // cannot index past the end.
                return;
            }
            for (int i = 0; i < 6; i++)
            {
                HsButton btn = dpFunc.Children[i] as HsButton;
                if (btn != null)
                {
                    if (btn.Tag != null && btn.Tag.ToString() == tag)
                    {
                        // The first match fixes the default quick-button brushes, copied before
                        // this button is recoloured.
                        if (funcBtnBackground == null)
                        {
                            funcBtnBackground = btn.Background as SolidColorBrush;
                            funcBtnForeground = btn.Foreground as SolidColorBrush;
                        }

                        // The previous quick button goes back to the default colours before the
                        // new one is highlighted.
                        if (preFuncBtn != null)
                        {
                            preFuncBtn.Background = funcBtnBackground;
                            preFuncBtn.Foreground = funcBtnForeground;
                        }
                        preFuncBtn = btn;

                        btn.Background = btn.BackgroundMouseOverBrush;
                        btn.Foreground = btn.ForegroundMouseOverBrush;
                        return;
                    }
                }
            }
            // No quick button matched, for example menu id 5: the previous highlight is cleared.
            // preFuncBtn still refers to that button and is simply restored again on the next
            // match.
            if (preFuncBtn != null)
            {
                preFuncBtn.Background = funcBtnBackground;
                preFuncBtn.Foreground = funcBtnForeground;
            }
        }

        #endregion private func

        #region button event

        //最小还原按钮点击
        private void Btn_MaxOrReturn_Click(object sender, RoutedEventArgs e)
        {
            //WPF捕获信息有问题
            e.Handled = true;
            // Trace: with isMax false, MaxTrade runs, SizeChange(false) turns the button into
            // "restore down", and isMax becomes true. The next click runs Reduction and turns the
            // button back.
            if (isMax)
            {
                Reduction?.Invoke();
            }
            else
            {
                MaxTrade?.Invoke();
            }
            SizeChange(isMax);
            isMax = !isMax;
        }

        /// <summary>
        /// Lets the current page's view model release what LoadPage acquired; it does nothing if no
        /// page has been shown.
        /// </summary>
        public void UnloadUC()
        {
            if (curPageVm == null)
            {
                return;
            }
            curPageVm.UnLoadPage();
        }

        public void LoadUC()
        {
            // While locked, focus goes back to the lock overlay before the account label and the
            // page reload.
            if (isLocked)
            {
                ctrlLock?.SetFocus();
            }
            refreshAccountInfo();
            curPageVm?.LoadPage();
        }

        #endregion button event

        #region UserControl cb

        private void Btn_Min_Click(object sender, RoutedEventArgs e)
        {
            // Handled stops the click from bubbling further; Mintrade may be unassigned.
            e.Handled = true;
            Mintrade?.Invoke();
        }

        private void Btn_Set_Click(object sender, RoutedEventArgs e)
        {
            // The trade mode's own settings window (LANVOVIK.Trade.MainViewModel HangMainViewModel: the Hang settings).
            SysSetWind wnd = (SysSetWind)vmTradeMain.GetSysWind();
            // Owner keeps the dialog above the main window. ResetCmd gives the dialog
            // resetHotKeyCmd, so a hot-key reset there also updates the quick-button tooltips
            // here.
            wnd.Owner = Application.Current.MainWindow;
            wnd.ResetCmd = resetHotKeyCmd;
            wnd.ShowDialog();

            // ShowDialog blocks until the window closes. Only then is the frame's content told to
            // update, if it implements IUpdataUC.
            IUpdataUC uc = frmSpotSaleContent.Content as IUpdataUC;
            uc?.Update();
        }

        /// <summary>
        /// 导出数据击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Export_Click(object sender, RoutedEventArgs e)
        {
            // e is null when this runs through ChangeSubForm(98).
            if (e != null)
            {
                e.Handled = true;
            }

            // Export works on the current page's view model. A page whose view model lacks
            // IExport2FileWithName makes this button do nothing, with no message.
            IExport2FileWithName excel = this.curPage?.DataContext as IExport2FileWithName;

            if (excel == null)
            {
                return;
            }
            //获取要导出
            if (excel.CanExport())
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Excel文件 | *.xlsx; *.xls | Excel_xlsx格式文件(*.xlsx) | *.xlsx | Excel_xls格式文件(*.xls) | *.xls";
                // The suggested name joins the user id, the month and day, the hour and minute,
                // and the page's use label with underscores. For example, user 7 at 09:05 gets
                // "7_" plus MMdd, then "_0905_" plus the label.
                dialog.FileName = string.Format("{0}_{1}_{2}", GlobalData.UserId, DateTime.Now.ToString("MMdd_HHmm"), excel.GetUseFor());
                dialog.AddExtension = true;
                dialog.OverwritePrompt = true;
                dialog.CheckPathExists = true;
                bool? res = dialog.ShowDialog();
                // Export starts only when the user confirms the dialog; cancelling returns false
                // and nothing is written.
                if (res == true)
                {
                    AsyncExprotExcel(excel, dialog.FileName);
                }
            }
            else
            {
                HsMessageBox.Show(Application.Current.MainWindow, "没有数据！", LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// 异步导出
        /// </summary>
        private void AsyncExprotExcel(IExport2File exporter, string path)
        {
            if (exporter != null)
            {
                // Export2Excel runs on a thread-pool task so the UI stays responsive. The outcome
                // is marshalled back with Dispatcher.Invoke, because the message boxes must be
                // shown on the UI thread.
                Task.Factory.StartNew(() =>
                {
                    string msg;
                    bool isOK = exporter.Export2Excel(path, out msg);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (isOK)
                        {
                            if (MessageBoxResult.Yes == HsMessageBox.Show(Application.Current.MainWindow, string.Format("{0}\r\n是否立即打开？", msg), LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes))
                            {
                                try
                                {
                                    // Asks the system to open the saved file; any failure is only
                                    // logged.
                                    Process.Start(path);
                                }
                                catch (Exception ex)
                                {
                                    UcfContext.LogError(ex.Message);
                                }
                            }
                        }
                        else if (msg != string.Empty)
                        {
                            HsMessageBox.ShowException(Application.Current.MainWindow, "导出文件出错！", msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                        }
                    });
                });
            }
        }

        #region Order

        /// <summary>
        /// Quick-button path, identical to ExeShortKey once the id is known. An id that belongs to
        /// no menu group does nothing.
        /// </summary>
        private void ClickbtnFrame(int id)
        {
            if (vmTradeMain == null) return;
            MenuInfo fdr;
            int iIndex = UICommerHelp.IndexOfParent(vmTradeMain.LstMenu, id, out fdr);
            if (iIndex > -1)
            {
                ColorMenu(iIndex, id);
                FramePage(id, fdr?.Name);
            }
        }

        /// <summary>
        /// 快速买入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Buy_Click(object sender, RoutedEventArgs e)
        {
            // sender must be the Button itself, since the id comes from its Tag. ChangeSubForm(1)
            // passes btnBuy, so mouse and keyboard reach the same code.
            Button btn = sender as Button;
            if (btn != null)
            {
                // The Tag holds the menu id as text ("11" for buy in the XAML). Convert.ToInt32 would
                // throw on a non-numeric Tag.
                string strid = btn.Tag.ToString();
                if (strid != string.Empty)
                {
                    int id = Convert.ToInt32(strid);
                    ClickbtnFrame(id);
                }
            }
        }

        /// <summary>
        /// 快速卖出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Sell_Click(object sender, RoutedEventArgs e)
        {
            // Same path as Btn_Buy_Click, using btnSell's Tag; it is also reached through
            // ChangeSubForm(2).
            Button btn = sender as Button;
            if (btn != null)
            {
                string strid = btn.Tag.ToString();
                if (strid != string.Empty)
                {
                    int id = Convert.ToInt32(strid);
                    ClickbtnFrame(id);
                }
            }
        }

        /// <summary>
        /// 快速撤单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Same path using btnCancel's Tag; it is also reached through ChangeSubForm(3).
            Button btn = sender as Button;
            if (btn != null)
            {
                string strid = btn.Tag.ToString();
                if (strid != string.Empty)
                {
                    int id = Convert.ToInt32(strid);
                    ClickbtnFrame(id);
                }
            }
        }

        /// <summary>
        /// 查看持仓
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Hold_Click(object sender, RoutedEventArgs e)
        {
            // Same path using btnHold's Tag; only the button click leads here.
            Button btn = sender as Button;
            if (btn != null)
            {
                string strid = btn.Tag.ToString();
                if (strid != string.Empty)
                {
                    int id = Convert.ToInt32(strid);
                    ClickbtnFrame(id);
                }
            }
        }

        /// <summary>
        /// 查看委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Order_Click(object sender, RoutedEventArgs e)
        {
            // Same path using btnOrder's Tag.
            Button btn = sender as Button;
            if (btn != null)
            {
                string strid = btn.Tag.ToString();
                if (strid != string.Empty)
                {
                    int id = Convert.ToInt32(strid);
                    ClickbtnFrame(id);
                }
            }
        }

        /// <summary>
        /// 查看成交
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Deal_Click(object sender, RoutedEventArgs e)
        {
            // Same path using btnDeal's Tag.
            Button btn = sender as Button;
            if (btn != null)
            {
                string strid = btn.Tag.ToString();
                if (strid != string.Empty)
                {
                    int id = Convert.ToInt32(strid);
                    ClickbtnFrame(id);
                }
            }
        }

        #endregion Order

        /// <summary>
        /// 刷新按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Refreshes only the current page's view model; unlike RefreshCurrentCtrl, it does not
            // resync the max/restore button.
            if (curPageVm == null) return;
            curPageVm.Refresh();
        }

        #endregion UseControl cb

        /// <summary>
        /// 窗口加载完成后初始化菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire each time the control re-enters the visual tree, so isVmChange
            // limits this setup to the first Loaded after SetMainVm.
            if (vmTradeMain != null && isVmChange) //只运行一次这里
            {
                // The menu's template is applied by the time Loaded fires, so its scroll viewer
                // can be found now; it is looked up only once.
                if (scrollMenu == null)
                    InitScorllMenu();
                //初始化菜单
                FramePage(vmTradeMain.GetLatestID());

                if (vmTradeMain.LstMenu != null)
                {
                    foreach (var item in vmTradeMain.LstMenu)
                    {
                        // Each top-level menu gets its own task that loads its icon and its
                        // children's icons off the UI thread. The tasks may finish in any order.
                        Task.Factory.StartNew(new Action<object>((obj) =>
                        {
                            MenuInfo fd_menu = (MenuInfo)obj;
                            //预加载菜单图片
                            BitmapImage bitmap = new BitmapImage();
                            bitmap.BeginInit();
                            bool is_error = false;
                            try
                            {
                                bitmap.UriSource = new Uri(fd_menu.IconResourceKey, UriKind.Relative);
                                // OnLoad reads the image during EndInit, and Freeze lets the
                                // bitmap, created on this worker thread, be used on the UI thread.
                                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                                bitmap.EndInit();
                                bitmap.Freeze();
                            }
                            catch (Exception ex)
                            {
                                // A bad or null IconResourceKey lands here. The error is logged
                                // and this item gets no icon image, while the other items
                                // continue.
                                is_error = true;
                                UcfContext.LogError(ex.ToString());
                            }

                            if (!is_error)
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // The brush is created, frozen and assigned on the UI thread,
                                    // because IconResourceImage belongs to the menu data the view
                                    // binds to.
                                    ImageBrush imgBrush = new ImageBrush() { ImageSource = bitmap };
                                    imgBrush.Freeze();
                                    fd_menu.IconResourceImage = imgBrush;
                                }));

                            // Children are handled in the same task, each in its own try block, so
                            // a failing child icon skips only that child.
                            foreach (MenuInfo item1 in fd_menu.Children)
                            {
                                //预加载菜单图片
                                BitmapImage bitmap1 = new BitmapImage();
                                bitmap1.BeginInit();
                                bool is_error1 = false;
                                try
                                {
                                    bitmap1.UriSource = new Uri(item1.IconResourceKey, UriKind.Relative);
                                    bitmap1.CacheOption = BitmapCacheOption.OnLoad;
                                    bitmap1.EndInit();
                                    bitmap1.Freeze();
                                }
                                catch (Exception ex)
                                {
                                    is_error1 = true;
                                    UcfContext.LogError(ex.ToString());
                                }

                                if (!is_error1)
                                    this.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        ImageBrush imgBrush1 = new ImageBrush() { ImageSource = bitmap1 };
                                        imgBrush1.Freeze();
                                        item1.IconResourceImage = imgBrush1;
                                    }));
                            }
                        }), item);
                    }
                }
                isVmChange = false;
            }
            // Runs on every Loaded, so hot-key changes made elsewhere show when the control
            // appears again.
            setBtnHotkeyTip();
            e.Handled = true;
        }

        /// <summary>
        /// 重置快捷键指令
        /// </summary>
        public bool resetHotKeyCmd()
        {
            // Returns whatever resetHotKey returns, and refreshes the quick-button tooltips only
            // on success. resetHotKey must be assigned before the settings window calls this.
            bool result = true;
            if (resetHotKey())
            {
                setBtnHotkeyTip();
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 设置按钮快捷键提示
        /// </summary>
        private void setBtnHotkeyTip()
        {
            // Each tooltip shows the display name of its button's hot key. The cancel button's
            // entry is keyed "btnRevoke", not "btnCancel".
            btnBuy.ToolTip = GlobalData.BtnHotKey["btnBuy"].DisplayName;
            btnSell.ToolTip = GlobalData.BtnHotKey["btnSell"].DisplayName;
            btnCancel.ToolTip = GlobalData.BtnHotKey["btnRevoke"].DisplayName;
            btnHold.ToolTip = GlobalData.BtnHotKey["btnHold"].DisplayName;
            btnOrder.ToolTip = GlobalData.BtnHotKey["btnOrder"].DisplayName;
            btnDeal.ToolTip = GlobalData.BtnHotKey["btnDeal"].DisplayName;
        }

        /// <summary>
        /// 解锁
        /// </summary>
        private void UnLock()
        {
            // Always finishes on the UI thread, calling itself again through a blocking
            // Dispatcher.Invoke when reached from another thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() => UnLock()));
            }
            else
            {
                // Only when locked does it remove the overlay, clear the flag and release all
                // trade parts through LoadingHelper.
                if (isLocked)
                {
                    gridRoot.Children.Remove(ctrlLock);
                    isLocked = false;
                    LoadingHelper.UnLockAllTrade();
                }
            }
        }

        /// <summary>
        /// 锁定
        /// </summary>
        public void Lock(string msg)
        {
            // Same thread rule as UnLock. A second Lock while locked only replaces the message, so
            // the overlay is never added to gridRoot twice.
            if (this.CheckAccess())
            {
                if (isLocked)
                {
                    ctrlLock.SetMsg(msg);
                    return;
                }
                if (ctrlLock == null)
                {
                    // The overlay is built once, with UnLock as its unlock callback and Mintrade
                    // as its second argument, and spans two columns of gridRoot.
                    ctrlLock = new CtrlTradeLock(new Action(UnLock), Mintrade);
                    Grid.SetColumnSpan(ctrlLock, 2);
                }
                ctrlLock.ClearAndFoucus();
                ctrlLock.SetMsg(msg);
                isLocked = true;
                gridRoot.Children.Add(ctrlLock);
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() => Lock(msg)));
            }
        }

        public void UnLockTrade()
        {
            // Public entry point that does nothing when not locked.
            if (isLocked)
            {
                UnLock();
            }
        }

        /// <summary>
        /// 刷新当前layout界面，如果已经刷新过这个方法将无效
        /// </summary>
        public void RefreshCur()
        {
            // Refreshes only when the view model says a refresh is needed; vmTradeMain must
            // already be set.
            if (true == vmTradeMain.IsNeedRefresh())
            {
                RefreshCurrentCtrl();
            }
        }

        #region 导航菜单滚动

        /// <summary>
        /// 初始化屏幕滚动参数
        /// </summary>
        private void InitScorllMenu()
        {
            // The template must contain Part_ScrollViewer. Without it, the arrow states never
            // update and the up and down buttons do nothing.
            this.scrollMenu = this.menu.Template.FindName("Part_ScrollViewer", this.menu) as ScrollViewer;
            if (this.scrollMenu == null)
            {
                return;
            }

            // With content scrolling off, offsets are in pixel units rather than items, so
            // stepScroll moves the menu by 25 units per click.
            this.scrollMenu.CanContentScroll = false;

            //隐藏滚动条
            this.scrollMenu.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            // ScrollChanged also fires when the extent or viewport changes, so the arrows follow
            // menu groups opening and closing as well as scrolling.
            this.scrollMenu.ScrollChanged += MenuScrollChange;
        }

        private void MenuScrollChange(object sender, ScrollChangedEventArgs e)
        {
            // Trace with ScrollableHeight 60: offset 0 shows only down enabled, offset 25 or 50
            // enables both, and offset 60 enables only up. With ScrollableHeight 0, both arrows
            // are hidden.
            if (this.scrollMenu != null)
            {
                //已滚到顶端
                if (this.scrollMenu.VerticalOffset == 0)
                {
                    //有可滚动的高度
                    if (this.scrollMenu.ScrollableHeight > 0)
                    {
                        // The arrows are always shown and hidden together; only their IsEnabled
                        // states differ.
                        if (this.downScroll.Visibility == Visibility.Collapsed)
                        {
                            this.downScroll.Visibility = Visibility.Visible;
                            this.upScroll.Visibility = Visibility.Visible;
                        }

                        this.downScroll.IsEnabled = true;
                        this.upScroll.IsEnabled = false;
                    }
                    else
                    {
                        if (this.downScroll.Visibility == Visibility.Visible)
                        {
                            this.downScroll.Visibility = Visibility.Collapsed;
                            this.upScroll.Visibility = Visibility.Collapsed;
                        }

                        this.downScroll.IsEnabled = false;
                        this.upScroll.IsEnabled = false;
                    }
                }
                //已滚到底部
                else if (this.scrollMenu.VerticalOffset == this.scrollMenu.ScrollableHeight)
                {
                    if (this.downScroll.Visibility == Visibility.Collapsed)
                    {
                        this.downScroll.Visibility = Visibility.Visible;
                        this.upScroll.Visibility = Visibility.Visible;
                    }

                    this.upScroll.IsEnabled = true;
                    this.downScroll.IsEnabled = false;
                }
                //处于中间
                else
                {
                    if (this.downScroll.Visibility == Visibility.Collapsed)
                    {
                        this.downScroll.Visibility = Visibility.Visible;
                        this.upScroll.Visibility = Visibility.Visible;
                    }

                    this.upScroll.IsEnabled = true;
                    this.downScroll.IsEnabled = true;
                }
            }
        }

        private void Btn_UP_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (this.scrollMenu == null)
            {
                return;
            }

            // The ScrollViewer clamps below zero, so an offset of 10 goes to 0 and the top case
            // disables this arrow.
            this.scrollMenu.ScrollToVerticalOffset(this.scrollMenu.VerticalOffset - stepScroll);
        }

        private void Btn_Down_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (this.scrollMenu == null)
            {
                return;
            }

            // The ScrollViewer clamps at the end, so an offset of 50 with ScrollableHeight 60 goes
            // to 60, not 75, and the bottom case disables this arrow.
            this.scrollMenu.ScrollToVerticalOffset(this.scrollMenu.VerticalOffset + stepScroll);
        }

        #endregion 导航菜单滚动

        #region 布局接口

        /// <summary>
        /// 获取交易布局状态--半屏，还是全屏
        /// </summary>
        /// <returns></returns>
        public TrendState GetTradeState()
        {
            // RefreshCurrentCtrl reads the layout from the view model instead, so this value and
            // that one can differ.
            return sizeState;
        }

        /// <summary>
        /// 设置交易布局状态
        /// </summary>
        /// <param name="state"></param>
        public void SetTradeState(TrendState state)
        {
            sizeState = state;
        }

        #endregion 布局接口

        /// <summary>
        /// 获取该业务标识
        /// </summary>
        /// <returns></returns>
        public int GetPluginID()
        {
            // This control always reports 0.
            return 0;
        }

        #region 请求更多数据

        private  void Btn_GetMore_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order: the page supports fetching more, it needs to now, no fetch is
            // already in flight, and the server has more. The first failed check shows its message
            // and stops, and only when all pass is GetMore called.
            IExTradeFunc  trade =  this.curPage?.DataContext as IExTradeFunc;
            if (trade == null)
            {
                HsMessageBox.Show(Application.Current.MainWindow, "不需要请求更多数据！", LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            if (!trade.CanGetMore())
            {
                HsMessageBox.Show(Application.Current.MainWindow, "不需要请求更多数据！", LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            // The in-flight check comes before HasMore, so a second click during a fetch gets the
            // "wait" message rather than "no more data".
            if (trade.IsMoreGetting())
            {
                HsMessageBox.Show(Application.Current.MainWindow, "上次请求未完成，请稍后！", LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            if (!trade.HasMore())
            {
                HsMessageBox.Show(Application.Current.MainWindow, "没有更多数据了！", LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            trade.GetMore();
        }

        #endregion

    }
}
