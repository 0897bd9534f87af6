using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using COM;
using COM.Model;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Controls.Select;
using LANVOVIK.Controls.Dialog.ViewModel;
using System.Windows.Controls;
using H5SDK.Connection;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Timers;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// 闪电下单 (pick): the listings of a goods on the other side, the amount spread over them from the
    /// clicked price level on, and the pick of the checked ones (WinHangTradeViewModel). Without detail
    /// it shows the list and the pick only; M shows or hides the detail (the list's commands and the
    /// checked amount).
    /// </summary>
    public partial class WinHangTrade : HsWindow
    {
        /// <summary>
        /// Kept across instances so the simple and batch windows open where this one stood. A value
        /// of -1 means no position has been stored yet.
        /// </summary>
        private static double winLeft = -1;
        private static double winTop = -1;

        private string hangEntrustWay;
        private WinHangTradeViewModel vm;
        private TradeAccountModel tradeAccount;
        private bool enableTrade;
        private bool showDetail;

        /// <summary>
        /// When account is null, the first of the user's accounts for the goods is chosen. Without
        /// enableTrade (LANVOVIKConfig.PickFlag) only the best price level is picked from, whatever
        /// level was clicked.
        /// </summary>
        public WinHangTrade(Stock curStock, string entrustWay, bool enableTrade, int postionIndex, bool showDetail = true, decimal hangAmount = 0, TradeAccountModel account = null)
        {
            InitializeComponent();
            //Why:初始统一字体及大小
            FontFamily = HsUiManager.StaticResource.GetResource<FontFamily>(THEMECONST.Key_Font);

            this._curStock = curStock;
            this.hangEntrustWay = entrustWay;
            this.tradeAccount = account;
            
            // The view model lists and picks; it is made here with what the caller gives, as the XAML
            // cannot make it.
            this.enableTrade = enableTrade;
            this.showDetail = showDetail;
            vm = new WinHangTradeViewModel(curStock, entrustWay, enableTrade ? postionIndex : 0, hangAmount, CloseSelf, account);
            this.DataContext = vm;
            // Until a position has been stored, the window is centered on its owner.
            if (winLeft == -1 || winTop == -1)
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;//Why:修改第一次打开窗击关联买卖框体位置不正确
            }
            if (!showDetail)
            {
                ShowNoDetail();
            }
            // The goods is the view model's already: this sets the title.
            SubScribeStock(curStock);
            KeyDown += WinHangTrade_KeyDown;
        }

        void CloseSelf()
        {
            HsUiManager.HsMainWin.EnableBlur(false);//Why:解除上一级遮罩层
            this.Close();
        }

        /// <summary>
        /// Only hides controls. Callers set showDetail themselves to keep it in step.
        /// </summary>
        void ShowNoDetail()
        {
            dpFunc.Visibility = Visibility.Collapsed;
            lblCheckAmount.Visibility = Visibility.Collapsed;
            lblCheckAmountValue.Visibility = Visibility.Collapsed;
        }

        private Stock _curStock;

        /// <summary>
        /// The position goes into the statics before closing and is handed to the simple window, so
        /// that window replaces this one in place.
        /// </summary>
        void Btn_DeList_Click(object sender, RoutedEventArgs e)
        {
            winLeft = this.Left;
            winTop = this.Top;
            this.Close();
            // The simple view is this window without its detail.
            var winSimple = new WinHangTrade(_curStock, hangEntrustWay, enableTrade, 0, false, 0, vm.SelectAccount);
            winSimple.Left = winLeft;
            winSimple.Top = winTop;
            winSimple.Show();
        }

        private void Btn_Multy_Click(object sender, RoutedEventArgs e)
        {
            winLeft = this.Left;
            winTop = this.Top;
            this.Close();
            // The batch view is this window with its detail: the list's commands to check several
            // listings and the checked amount.
            var winMulty = new WinHangTrade(_curStock, hangEntrustWay, enableTrade, 0, true, 0, vm.SelectAccount);
            winMulty.Left = winLeft;
            winMulty.Top = winTop;
            winMulty.Show();
        }

        /// <summary>
        /// Why:切换股票进行订阅. The listings are asked for when the goods is set, after a pick and on
        /// refresh; the quotes are not subscribed from here, as the quote client keeps one
        /// subscription a goods and unsubscribing on close would end the quote screens' one.
        /// </summary>
        /// <param name="stock"></param>
        public void SubScribeStock(Stock stock)
        {
            if (vm != null && stock != null && !ReferenceEquals(stock, _curStock))
            {
                _curStock = stock;
                vm.SetStock(stock);
            }
            this.Title = "闪电下单";
        }

        /// <summary>Esc closes the window, Enter picks the checked listings.</summary>
        private void WinHangTrade_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
            else if (e.Key == Key.Enter)
            {
                vm.CmdMultiHangTrade.Execute(null);
            }
        }

        /// <summary>True while no text or number box has the focus, so a letter key is the window's.</summary>
        private bool ContentFree()
        {
            return !(Keyboard.FocusedElement is TextBoxBase);
        }

        /// <summary>Shows the detail that ShowNoDetail hides.</summary>
        private void GetPositin()
        {
            dpFunc.Visibility = Visibility.Visible;
            lblCheckAmount.Visibility = Visibility.Visible;
            lblCheckAmountValue.Visibility = Visibility.Visible;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // While ContentFree() is false the key is left unhandled, so M can still reach an
            // input box.
            if (!ContentFree())
            {
                e.Handled = false;
                return;
            }
            switch (e.Key)
            {
                case Key.M:
                    // The panel's visibility is the toggle state. showDetail is set to match
                    // before the panel is shown or hidden.
                    if (dpFunc.Visibility == Visibility.Collapsed)
                    {                      
                        showDetail = true;
                        GetPositin();
                    }
                    else if (dpFunc.Visibility == Visibility.Visible)
                    {
                        showDetail = false;
                        ShowNoDetail();
                    }
                    e.Handled = true;
                    break;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            KeyDown -= WinHangTrade_KeyDown;
            base.OnClosing(e);
        }

        private void HsNumericUpDown_LostFocus(object sender, RoutedEventArgs e)
        {
            // A listing's pick amount was typed: the checked amount is summed again.
            if (this.vm != null)
            {
                vm.getChkAmount();
            }
        }

        private void cmbAccountType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AccountSelectionChanged("type");
        }

        /// <summary>
        /// Keeps the chosen account when the account list holds it, otherwise takes the list's first.
        /// </summary>
        private void AccountSelectionChanged(string type)
        {
            if (vm.LstAccount != null && cmbAccount.Items.Count > 0 && !cmbAccount.Items.OfType<TradeAccountModel>().Contains(vm.SelectAccount))
            {
                vm.SelectAccount = cmbAccount.Items.Cast<TradeAccountModel>().FirstOrDefault();
            }
        }

        private void HsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is WinHangTradeViewModel)
            {
                var hsCheckBox = sender as HsCheckBox;

                // 匿名: the pick is sent without the user's name when checked.
                if (hsCheckBox != null)
                {
                    this.vm.IsNoName = hsCheckBox.IsChecked == true;
                }
            }
        }
    }
}
