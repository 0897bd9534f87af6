/*
 * Order window for one spot product, built like the buy window but using side code "1" for every
 * trade dialog and writing quotes into the sell side of the shared FivePostionViewModel. The Stock
 * constructor builds the view model, loads the product's accounts, attaches UpdatePirce to
 * HQForTradeHelper.ReciveCurStock and makes the helper track this product. After each modal trade
 * dialog it fetches one quote directly and pushes it through UpdatePirce. OnClosing detaches the
 * handler and stores the position in SpotSalePostion, which both windows read when opening.
 */
using LANVOVIK.Controls;
using LANVOVIK.Controls.Converter;
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Controls.ViewModel;
using COM.Model;
using COM.XmlOperate;
using EntrustAll.ViewModel;

using HSUCF.WPF.Controls;

using Alnonex.Framework.H5Service;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using LANVOVIK.Controls.BizHelper;
using System.ComponentModel;
using Alnonex.Framework.H5Common;

namespace EntrustAll.View
{
    /// <summary>
    /// PickSell.xaml 的交互逻辑
    /// </summary>
    public partial class PickSell : HsWindow
    {
        /// <summary>
        /// Created only by the Stock constructor; the click and selection handlers depend on it.
        /// </summary>
        private PickSellViewModel viewModel;

        /// <summary>
        /// Replaced by the constructor's argument and passed to every trade dialog and to the quote
        /// subscription.
        /// </summary>
        private Stock CurStock = new Stock();

        private ConvertFormat cvtPrice = new ConvertFormat();

        /// <summary>
        /// Background saved after InitializeComponent so LostFocus can undo the pressed brush
        /// applied on GotFocus.
        /// </summary>
        SolidColorBrush btnBack;

        public PickSell()
        {
            InitializeComponent();
            // The saved position is shared with the buy window; WinLeft of -1 or less means
            // centering on the owner instead.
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
            btnBack = (SolidColorBrush)btnPickSell.Background;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Detaching keeps a closed window from receiving quotes and from being held by the
            // helper's event.
            HQForTradeHelper.Instance.ReciveCurStock -= UpdatePirce;
            SpotSalePostion.WinLeft = Left;
            SpotSalePostion.WinTop = Top;
            base.OnClosing(e);
        }

        /// <summary>
        /// A price row click opens the trade dialog for that level with the row's index and amount
        /// and LANVOVIKConfig.PickFlag; a row with zero or less amount just focuses the amount box.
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

            Window win = new WinHangTrade(CurStock, "1", LANVOVIKConfig.PickFlag, fmMode.EntrustIndex, false, fmMode.EntrustAmount, viewModel.SelectAccount);
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// Rejects amounts of zero or less, opens the trade dialog modally, then refreshes the
        /// quote once the dialog has closed.
        /// </summary>
        private void btn_ShowDelist_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            // A null amount becomes 0 and so gets the greater-than-zero tip.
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

            //卖出
            //交易
            Window win = new WinHangTrade(CurStock, "1", false, 0, false, dVol, viewModel.SelectAccount);
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();

            //刷新行情
            string MicMarket = CurStock.HqTypeCode.Split('.').First();
            int marketNo = H5CommonData.MicMarketNoDic[MicMarket];
            // Direct fetch so the sell panel shows the post-trade quote at once.
            var hq = H5ServiceCaller.GetSpotQuoteOne(CurStock.ProdCode, marketNo);
            UpdatePirce(hq);
        }

        /// <summary>
        /// Runs the parameterless constructor first for layout and position, then wires the view
        /// model and shared panel, and attaches the handler before SubHQ(true).
        /// </summary>
        public PickSell(Stock stock)
            : this()
        {
            viewModel = new PickSellViewModel();
            postion.DataContext = FivePostionViewModel.GetInstance();
            this.CurStock = stock;
            // Accounts loaded here are later filtered into LstAccount by the account-type handler.
            viewModel.GetGoodsAccount(stock.ProdCode);

            this.cmbAccountType.DataContext = viewModel;
            this.cmbAccount.DataContext = viewModel;

            this.DataContext = viewModel;
            // The labels reuse the "Buy" section of the display settings.
            string stockLableCodeTitle = IniOperate.GetDisplaySetting("Buy", "Code", enumBizType.configXml);
            string stockLableNameTitle = IniOperate.GetDisplaySetting("Buy", "Name", enumBizType.configXml);

            this.txtStockCode.Text = string.Format(stockLableCodeTitle + "{0}", CurStock.ProdCode);
            this.txtStockName.Text = string.Format(stockLableNameTitle + "{0}", CurStock.ProdName);

            HQForTradeHelper.Instance.ReciveCurStock += UpdatePirce;
            SubHQ(true);
        }

        /// <summary>
        /// Writes the quote into the sell side of the shared panel with
        /// LANVOVIKConfig.FivePostionCount levels.
        /// </summary>
        private void UpdatePirce(Alnonex.Framework.H5Common.SpotData stock, bool isHis = true)
        {
            FivePostionViewModel.GetInstance().UpdataSellUI(stock, LANVOVIKConfig.FivePostionCount);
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
                // With no stock on either side, the helper takes this window's stock.
                HQForTradeHelper.Instance.SetCurrentStock(CurStock);
                return;
            }
            //否则比较是否是已存订阅合约
            if (refresh || HQForTradeHelper.Instance.CurStock != CurStock)
            {
                // refresh re-sets the stock even when unchanged; otherwise only a different stock
                // is set.
                HQForTradeHelper.Instance.SetCurrentStock(CurStock);
            }
        }


        private void HsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting the text lets typing replace the current amount.
            numAmount.SelectAll();
            this.numAmount.Focus();
        }

        /// <summary>
        /// Type "1" keeps accounts with UserCode "1", other types keep the rest, and the first kept
        /// account is selected. For UserCodes 2, 2, 1, a non-"1" type keeps two accounts. With no
        /// accounts or no selected type, LstAccount stays cleared.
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

        private void btnPickSell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Pressed brush with white text marks keyboard focus.
            btnPickSell.Background = btnPickSell.BackgroundPressedBrush;
            btnPickSell.Foreground = System.Windows.Media.Brushes.White;
        }

        private void btnPickSell_LostFocus(object sender, RoutedEventArgs e)
        {
            btnPickSell.Background = btnBack;
            btnPickSell.Foreground = System.Windows.Media.Brushes.Black;
        }

        /// <summary>
        /// A bubbling handler, so unlike the buy window's preview handler it runs only for Tab or
        /// Enter that reach the panel unhandled; from the amount box these move focus to the sell
        /// button.
        /// </summary>
        private void postion_KeyDown(object sender, KeyEventArgs e)
        {
            var originalSource = e.OriginalSource as DependencyObject;
            if (e.Key == Key.Tab || e.Key == Key.Return)
            {
                if (e.Source is HsNumericUpDown)
                {
                    if (((HsNumericUpDown)e.Source).Name == "numAmount")
                    {
                        btnPickSell.Focus();
                    }
                }
            }
        }
    }
}
