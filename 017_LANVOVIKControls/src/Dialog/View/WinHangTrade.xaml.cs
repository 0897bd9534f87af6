using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using COM;
using COM.AppContext;
using COM.Enum;
using COM.Model;
using COM.Model.Enum;
using COM.TradeCore.Impl;
using HSUCF.WPF.Controls;
using COM.GUIChart;
using HSUCF.WPF.Controls.Select;
using LANVOVIK.Controls.Dialog.ViewModel;
using LANVOVIK.Controls.Core;
using System.Windows.Controls;
using H5SDK.Connection;
using COM.Model.Layout;
using COM.BaseUIElement;
using System.Windows.Input;
using System.Timers;
using LANVOVIK.Controls.Core.LargeContentSetting;
using LANVOVIK.Controls.Core.Authentication.View;

namespace LANVOVIK.Controls.Dialog.View
{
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

        /// <summary>
        /// When account is null, the account for the stock's market is chosen. An account is only
        /// assigned when the view model has accounts and curStock is not null.
        /// </summary>
        public WinHangTrade(Stock curStock, string entrustWay, bool enableTrade, int postionIndex, bool showDetail = true, decimal hangAmount = 0, TradeAccountModel account = null)
        {
            InitializeComponent();
            //Why:初始统一字体及大小
            FontFamily = HsUiManager.StaticResource.GetResource<FontFamily>(THEMECONST.Key_Font);

            this._curStock = curStock;
            this.hangEntrustWay = entrustWay;
            this.tradeAccount = account;
            
            vm = (this.DataContext as WinHangTradeViewModel);
            vm.hangPostion = postionIndex;
            if (DataContext is WinHangTradeViewModel)
            {
                vm = (WinHangTradeViewModel)DataContext;
                vm.PositionIndex = postionIndex;
                vm.CurStock = curStock;
                // ChangeViewEvent closes this window through CloseSelf, which also lifts the main
                // window's blur.
                vm.ChangeViewEvent += CloseSelf;
                vm.EnableTrade = enableTrade;
                vm.HangAmount = hangAmount.ToString();
                vm.HangEntrustWay = entrustWay;
                vm.CheckKey = ApiFunctionSetting.Instance.IdentificationObject.CheckKeyValue;
                vm.VerificationUint.IvKeyValue = ApiFunctionSetting.Instance.IdentificationObject.HangEntrustInputValue;
                vm.ShowDetail = showDetail;
                vm.GetLimitDownProc += CodeModule_GetLimitDownProc;
                vm.GetLimitUpProc += CodeModule_GetLimitUpProc;
                vm.PropertyChanged += vm_PropertyChanged;                
                // An account passed in explicitly takes precedence over the market match.
                if (this.vm.TradeAccounts != null && curStock != null)
                {
                    vm.TradeAccount = vm.TradeAccounts.FidneMarketAccount(curStock.marketCode);
                    if (account == null)
                    {
                        vm.TradeAccount = vm.TradeAccounts.FidneMarketAccount(curStock.marketCode);
                    }
                    else
                    {
                        vm.TradeAccount = account;
                    }
                }
            }
            // Until a position has been stored, the window is centered on its owner.
            if (winLeft == -1 || winTop == -1)
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;//Why:修改第一次打开窗击关联买卖框体位置不正确
            }
            if (!showDetail)
            {
                ShowNoDetail();
            }
            // Runs even for a null stock, in which case only the placeholder subscription is
            // registered.
            SubScribeStock(curStock);
            KeyDown += WinHangTrade_KeyDown;
        }

        void CloseSelf()
        {
            HsUiManager.HsMainWin.EnableBlur(false);//Why:解除上一级遮罩层
            this.Close();
        }

        /// <summary>
        /// Only hides controls. Callers set vm.ShowDetail themselves to keep it in step.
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
            var winSimple = new WinHangTradeSimple(_curStock, hangEntrustWay,vm.ShowDetail, vm.TradeAccount);
            winSimple.Left = winLeft;
            winSimple.Top = winTop;
            winSimple.Show();
        }

        private void Btn_Multy_Click(object sender, RoutedEventArgs e)
        {
            winLeft = this.Left;
            winTop = this.Top;
            this.Close();
            // The batch window comes from GetInstance, so repeated clicks reuse one window and
            // just move it.
            WinHangMultyTrades winMulty = WinHangMultyTrades.GetInstance();
            winMulty.Left = winLeft;
            winMulty.Top = winTop;
            winMulty.Show();
        }

        /// <summary>
        /// Why:切换股票进行订阅
        /// </summary>
        /// <param name="stock"></param>
        public void SubScribeStock(Stock stock)
        {
            // Unsubscribe first, with the same Id and handlers used below, so switching stocks
            // never leaves the previous stock's quotes feeding ReceiveQuot.
            HsUiManager.StockSubscribe.Unsubscribe(new StockQuotActive { Id = "HangTrade", NotifyHandler = ReceiveQuot });
            HsUiManager.StockSubscribe.Unsubscribe(new StockLevel2QuotActive { NotifyHandler = ReceiveLevel2Quot });
            if (stock == null)
            {
                // With no stock, only the "HangTradeEmpty" entry is registered, carrying the
                // handler but no stocks.
                HsUiManager.StockSubscribe.Subscribe(new StockQuotActive { Id = "HangTradeEmpty", NotifyHandler = ReceiveQuot }, 0);
            }
            if (stock != null)
            {
                var activeQuot = new StockQuotActive
                {
                    Id = "HangTrade",
                    NotifyHandler = ReceiveQuot,
                    Stocks = new List<Stock> {
                    stock
                       },
                    Count = 1
                };
                // With a stock, "HangTradeEmpty" is registered again with IgnoreUnit and no
                // handler, before the real subscription.
                HsUiManager.StockSubscribe.Subscribe(new StockQuotActive { Id = "HangTradeEmpty", IgnoreUnit = true }, 0);
                HsUiManager.StockSubscribe.Subscribe(activeQuot, 0);

                // Depth quotes are only subscribed when the DepthSubscribe system parameter is on.
                if (HsConfiguration.C1SystemParameter.DepthSubscribe)
                {
                    var level2ActiveQuot = new StockLevel2QuotActive
                    {
                        NotifyHandler = ReceiveLevel2Quot,
                        Stocks = new List<Stock>
                        {
                            stock
                        },
                        Count = 1
                    };
                    HsUiManager.StockSubscribe.Subscribe(level2ActiveQuot, 0);
                }

                if (vm != null)
                {
                    vm.CurStock = stock;
                }
            }
            this.Title = "闪电下单";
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
                    // The panel's visibility is the toggle state. vm.ShowDetail is set to match
                    // before the panel is shown or hidden.
                    if (dpFunc.Visibility == Visibility.Collapsed)
                    {                      
                        vm.ShowDetail = true;
                        GetPositin();
                    }
                    else if (dpFunc.Visibility == Visibility.Visible)
                    {
                        vm.ShowDetail = false;
                        ShowNoDetail();
                    }
                    e.Handled = true;
                    break;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Restores the view model's button visibilities and ShowDetail to their defaults when
            // this window closes.
            if (vm != null)
            {
               vm.CleanUp();
               vm.propertyChangedEvent -= ShowNoDetail;
               vm.DeListVisiblity = Visibility.Visible;
               vm.NoDetailVisibility = Visibility.Visible;
               vm.MultyVisibility = Visibility.Visible;
               vm.MoreVisibility = Visibility.Collapsed;
               vm.ShowDetail = true;
            }
            // Uses the same Id and handlers as SubScribeStock, so the quote callbacks stop after
            // close.
            HsUiManager.StockSubscribe.Unsubscribe(new StockQuotActive { Id = "HangTrade", NotifyHandler = ReceiveQuot });
            HsUiManager.StockSubscribe.Unsubscribe(new StockLevel2QuotActive { NotifyHandler = ReceiveLevel2Quot });
            KeyDown -= WinHangTrade_KeyDown;
            base.OnClosing(e);
        }

        private void HsNumericUpDown_LostFocus(object sender, RoutedEventArgs e)
        {
            // Price and amount boxes recalculate their values before the common lost-focus
            // handling.
            if (this.vm != null && sender == vm.tlbEntrustPrice)
            {                              
                vm.CalEntrustPrice();               
            }
            else if (this.vm != null && sender == vm.tlbEntrustAmount)
            {
                vm.CalEntrustAmount();
            }

            vm.HandleNumberInputLostFocus(sender);
        }

        private void cmbAccountType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AccountSelectionChanged("type");
        }

        /// <summary>
        /// Resubscribes to the first stock in StockList. It then picks that stock's market account
        /// if the combo lists it, otherwise the combo's first account.
        /// </summary>
        private void AccountSelectionChanged(string type)
        {
            vm.curSelectTradeAccountKey = this.hangEntrustWay;
            Stock _curStock = vm.StockList == null ? null : vm.StockList.FirstOrDefault();
            if (_curStock != null)
            {
                SubScribeStock(_curStock);
            }
            if (vm.TradeAccounts != null && cmbAccount.Items.Count > 0)
            {
                if (_curStock != null && vm.TradeAccounts.FidneMarketAccount(_curStock.marketCode) != null
                    && cmbAccount.Items.OfType<TradeAccountModel>().Contains(vm.TradeAccounts.FidneMarketAccount(_curStock.marketCode)))
                {
                    vm.TradeAccount = vm.TradeAccounts.FidneMarketAccount(_curStock.marketCode);
                }
                else
                {
                    vm.TradeAccount = cmbAccount.Items.Cast<TradeAccountModel>().FirstOrDefault();
                }
            }

            // Assigning the property to itself runs its setter again.
            vm.FullScreenPosKeyPosition = vm.FullScreenPosKeyPosition;
        }

        private void HsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is WinHangTradeViewModel)
            {
                var hsCheckBox = sender as HsCheckBox;

                // A pending input verification takes priority over the super-risk acceptance
                // prompt. The checkbox only takes effect when neither is needed.
                if (vm.VerificationUint.InputVerifierEnable)
                {
                    this.vm.IsVerifyDialogOpen = true;
                   
                    this.vm.IsHsCheckBoxEffevtive = false;
                }
                else if (vm.IsSuperRiskAccept == false)
                {
                    this.vm.IsSuperRiskAcceptDialogOpen = true;
                    this.vm.IsHsCheckBoxEffevtive = false;
                }
                else
                {
                    this.vm.IsVerifyDialogOpen = false;
                    this.vm.IsHsCheckBoxEffevtive = true;

                    if (hsCheckBox != null)
                    {
                        // EntrustProp is "3" when checked and "0" when unchecked.
                        if (hsCheckBox.IsChecked == true)
                        {
                            this.vm.EntrustProp = "3";
                        }
                        else
                        {
                            this.vm.EntrustProp = "0";
                        }
                    }
                }
            }
        }
    }
}
