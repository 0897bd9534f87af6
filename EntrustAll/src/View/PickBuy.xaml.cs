/*
 * Order window for one spot product that shows its code and name, a five-level quote panel,
 * account pickers and an amount box, and opens a WinHangTrade dialog with side code "2". The Stock
 * constructor builds the view model, loads accounts for the product, attaches UpdatePirce to
 * HQForTradeHelper.ReciveCurStock and makes the helper track this product. Quotes reach the shared
 * FivePostionViewModel singleton through UpdatePirce, both from that event and from a direct fetch
 * after each trade dialog closes. OnClosing detaches the handler and saves the position that the
 * parameterless constructor reads back.
 */
using LANVOVIK.Controls;
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.Controls.Converter;
using LANVOVIK.Controls.ViewModel;

using COM.Model;
using COM.XmlOperate;

using EntrustAll.ViewModel;

using HSUCF.WPF.Controls;

using Alnonex.Framework.H5Service;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using LANVOVIK.Controls.Dialog.View;
using System.Linq;
using Alnonex.Framework.H5Common;

namespace EntrustAll.View
{
    /// <summary>
    /// PickBuy.xaml 的交互逻辑
    /// </summary>
    public partial class PickBuy : HsWindow
    {
        /// <summary>
        /// Created only by the Stock constructor; the click and selection handlers read it, so they
        /// rely on that constructor having been used.
        /// </summary>
        private PickBuyViewModel viewModel;

        /// <summary>
        /// Replaced by the constructor's argument; this is the product passed to every trade dialog
        /// and to the quote subscription.
        /// </summary>
        private Stock CurStock = new Stock();

        private ConvertFormat cvtPrice = new ConvertFormat();

        /// <summary>
        /// Normal background captured right after InitializeComponent so LostFocus can restore it
        /// after GotFocus swaps in the pressed brush.
        /// </summary>
        SolidColorBrush btnBack;

        public PickBuy()
        {         
            InitializeComponent();
            // SpotSalePostion is shared with the sell window, so a saved WinLeft above -1 reopens
            // this window where either kind last closed; otherwise it centers on its owner.
            if (SpotSalePostion.WinLeft > -1)
            {
                this.WindowStartupLocation = WindowStartupLocation.Manual;
                this.Left = SpotSalePostion.WinLeft;
                this.Top = SpotSalePostion.WinTop;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            btnBack = (SolidColorBrush)btnPickBuy.Background;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Detaching here stops the helper from holding this window and writing quotes into the
            // shared panel after close.
            HQForTradeHelper.Instance.ReciveCurStock -= UpdatePirce;
            SpotSalePostion.WinLeft = Left;
            SpotSalePostion.WinTop = Top;
            base.OnClosing(e);
        }

        /// <summary>
        /// Clicking a price row opens the trade dialog for that level: the row's EntrustInfo
        /// supplies the level index and amount, and LANVOVIKConfig.PickFlag is passed where the
        /// typed-amount path passes false. A row whose amount is zero or less only moves focus to
        /// the amount box.
        /// </summary>
        private void tbl_Price_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tbcontent = sender as TextBlock;
            if (tbcontent == null)
            {
                return;
            }

            EntrustInfo fmMode = tbcontent.DataContext as EntrustInfo;
            if (fmMode == null)
            {
                return;
            }

            if (fmMode.EntrustAmount <= 0m)
            {
                this.numAmount.Focus();
                return;
            }
            if (CurStock == null)
            {
                return;
            }

            Window win = new WinHangTrade(CurStock, "2", LANVOVIKConfig.PickFlag, fmMode.EntrustIndex, false, fmMode.EntrustAmount, viewModel.SelectAccount);
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// Checks the typed amount, opens the trade dialog modally, and refreshes the quote only
        /// after the dialog closes, because ShowDialog blocks until then.
        /// </summary>
        private void btn_ShowDelist_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            // An empty box yields 0, which the greater-than-zero check below rejects, showing the
            // tip and returning focus to the box.
            decimal valValue = this.numAmount.Value.GetValueOrDefault();
            bool valLvl = (valValue == 0);
            decimal dVol = 0;

            try
            {
                dVol = valValue;
            }
            catch
            {
                if (!valLvl)
                {
                    string msg = IniOperate.GetDisplaySetting("TipBase", "DelistOverLimit", enumBizType.configXml);
                    HsMessageBox.Show(Application.Current.MainWindow, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                    return;
                }
            }
            if (dVol <= 0)
            {
                string msg = IniOperate.GetDisplaySetting("TipBase", "DelistGreaterThan0", enumBizType.configXml);
                HsMessageBox.Show(Application.Current.MainWindow, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                this.numAmount.Focus();
                return;
            }
            if (CurStock == null)
            {
                string msg = IniOperate.GetDisplaySetting("TipBase", "MustSelect1Record", enumBizType.configXml);
                HsMessageBox.Show(Application.Current.MainWindow, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            //交易
            Window win = new WinHangTrade(CurStock, "2", false, 0, false, dVol, viewModel.SelectAccount);
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();

            //刷新行情
            string MicMarket = CurStock.HqTypeCode.Split('.').First();
            int marketNo = H5CommonData.MicMarketNoDic[MicMarket];
            // A single direct quote fetch so the panel reflects the state after the trade without
            // waiting for the subscription.
            var hq = H5ServiceCaller.GetSpotQuoteOne(CurStock.ProdCode, marketNo);
            UpdatePirce(hq);

        }

        /// <summary>
        /// Chains to the parameterless constructor for layout and position first. The handler is
        /// attached before SubHQ(true) makes the helper track this product.
        /// </summary>
        public PickBuy(Stock stock)
            : this()
        {
            viewModel = new PickBuyViewModel();
            // The panel binds to the singleton, so buy and sell windows share one quote model.
            postion.DataContext = FivePostionViewModel.GetInstance();
            this.CurStock = stock;
            // Loads the accounts for this product; the account-type selection handler then filters
            // them into LstAccount.
            viewModel.GetGoodsAccount(stock.ProdCode);

            this.cmbAccountType.DataContext = viewModel;
            this.cmbAccount.DataContext = viewModel;


            this.DataContext = viewModel;
            string stockLableCodeTitle = IniOperate.GetDisplaySetting("Buy", "Code", enumBizType.configXml);
            string stockLableNameTitle = IniOperate.GetDisplaySetting("Buy", "Name", enumBizType.configXml);

            // Label prefixes come from the "Buy" display settings and are followed by the product
            // code or name.
            this.txtStockCode.Text = string.Format(stockLableCodeTitle + "{0}", CurStock.ProdCode);
            this.txtStockName.Text = string.Format(stockLableNameTitle + "{0}", CurStock.ProdName);

            HQForTradeHelper.Instance.ReciveCurStock += UpdatePirce;
            SubHQ(true);
        }

        /// <summary>
        /// 订阅行情
        /// </summary>
        /// <param name="refresh">强制刷新</param>
        public void SubHQ(bool refresh = false)
        {
            //当前没有订阅过合约，订阅新合约
            if (HQForTradeHelper.Instance.CurStock == null || this.CurStock == null)
            {
                // With no stock on either side, the helper is simply given this window's stock.
                HQForTradeHelper.Instance.SetCurrentStock(CurStock);
                return;
            }
            //否则比较是否是已存订阅合约
            if (refresh || HQForTradeHelper.Instance.CurStock != CurStock)
            {
                // refresh forces re-setting even when the helper already holds this stock;
                // otherwise only a different stock is set.
                HQForTradeHelper.Instance.SetCurrentStock(CurStock);
            }
        }


        /// <summary>
        /// Writes the quote into the buy side of the shared panel with
        /// LANVOVIKConfig.FivePostionCount levels.
        /// </summary>
        private void UpdatePirce(Alnonex.Framework.H5Common.SpotData stock, bool isHis = true)
        {
            FivePostionViewModel.GetInstance().UpdataBuyUI(stock, LANVOVIKConfig.FivePostionCount);


        }

        private void HsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting the text lets the first keystroke replace the amount.
            numAmount.SelectAll();
            this.numAmount.Focus();
        }

        /// <summary>
        /// Rebuilds LstAccount from TradeAccountList by account type: type "1" keeps accounts whose
        /// UserCode is "1", any other type keeps the rest. For UserCodes 1, 2, 1, type "1" gives
        /// two accounts and other types give one. The first kept account is then selected; with no
        /// accounts or no selected type, the list stays cleared.
        /// </summary>
        private void cmbAccountType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel.LstAccount.Clear();
            if (viewModel.TradeAccountList.Count > 0)
            {
                AccountTypeModel atModel = cmbAccountType.SelectedItem as AccountTypeModel;
                if (atModel != null)
                {
                    if (atModel.TypeID == "1")
                    {
                        List<TradeAccountModel> newList = new List<TradeAccountModel>();
                        foreach (TradeAccountModel item in viewModel.TradeAccountList)
                        {
                            if (item.UserCode == atModel.TypeID)
                            {
                                newList.Add(item);
                            }
                        }
                        viewModel.LstAccount = newList;
                    }
                    else
                    {
                        List<TradeAccountModel> newList = new List<TradeAccountModel>();
                        foreach (TradeAccountModel item in viewModel.TradeAccountList)
                        {
                            if (item.UserCode != "1")
                            {
                                newList.Add(item);
                            }
                        }
                        viewModel.LstAccount = newList;
                    }
                    if (viewModel.LstAccount.Count > 0)
                    {
                        viewModel.SelectedIndex = 0;
                    }
                }
            }

        }

        private void btnPickBuy_GotFocus(object sender, RoutedEventArgs e)
        {
            // The pressed look marks keyboard focus on the button until LostFocus restores it.
            btnPickBuy.Background = btnPickBuy.BackgroundPressedBrush;
            btnPickBuy.Foreground = System.Windows.Media.Brushes.White;
        }

        /// <summary>
        /// As a preview handler it sees Tab or Enter in the amount box before the box handles it,
        /// and moves focus to the buy button.
        /// </summary>
        private void postion_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var originalSource = e.OriginalSource as DependencyObject;
            if (e.Key == Key.Tab || e.Key == Key.Return)
            {
                if (e.Source is HsNumericUpDown)
                {
                    if (((HsNumericUpDown)e.Source).Name == "numAmount")
                    {
                        btnPickBuy.Focus();
                    }
                }
            }
        }

        private void btnPickBuy_LostFocus(object sender, RoutedEventArgs e)
        {
            btnPickBuy.Background = btnBack;
            btnPickBuy.Foreground = System.Windows.Media.Brushes.Black;
        }
    }
}
