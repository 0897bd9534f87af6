/*
 * Code-behind for the buy-side delist page: it lays out the today's-order grid, creates a
 * DelistEntrustViewModel for this page and binds the page, the order grid and the shared
 * five-level quote panel. A click on a quote price and the confirm button both end in a modal
 * WinHangTrade with direction "2". The quote path takes the index and amount from the clicked row,
 * while the button path takes the amount typed in numAmount. Each path checks for a positive
 * amount and a current stock, and returns early if either is missing.
 */
using System.Collections.Generic;
using HSUCF.WPF.Controls;
using System.Windows.Controls;
using System.Windows.Input;

using LANVOVIK.Controls.ViewModel;
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.SpotSale.T2;
using COM.XmlOperate;
using COM.Model;
using COM.TradeCore;
using EntrustAll.ViewModel;
using System.Windows;

namespace EntrustAll.View
{
    /// <summary>
    /// PgDelistBuy.xaml 的交互逻辑
    /// </summary>
    public partial class PgDelistBuy : Page
    {
        /// <summary>
        /// Built in the constructor with true (the sell page passes false); it supplies CurStock
        /// and the order list VmOrder used below.
        /// </summary>
        private DelistEntrustViewModel viewModel;
        public PgDelistBuy()
        {
            InitializeComponent();
            //获取当日订单表的形式
            FormatterHelper.DisplayDatagrid(dgOrder.Columns, "dgvHangOrder", T2FuncCons.QueryTodayOrder);
            this.viewModel = new DelistEntrustViewModel(true);
            //盘口设置
            postion.DataContext = FivePostionViewModel.GetInstance();
            //场内成交委托单
            this.dgOrder.DataContext = this.viewModel.VmOrder;
            // The grid and the quote panel have their own DataContext set, so they do not inherit
            // this view model; every other binding on the page resolves against it.
            this.DataContext = this.viewModel;//绑定商品信息
        }

        #region 盘口买入/卖出挂牌
        //盘口买入/卖出挂牌
        private void tbl_Price_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Quote price text blocks share this handler, and each one's DataContext should be an
            // EntrustInfo row; any other sender or context ends the click silently.
            TextBlock tbl = sender as TextBlock;
            if (null == tbl)
            {
                return;
            }
            EntrustInfo model = tbl.DataContext as EntrustInfo;
            if (null == model)
            {
                return;
            }
            //判断数量
            if (model.EntrustAmount <= 0)
            {
                // A row with a zero or negative amount opens nothing, and focus moves to the
                // amount box instead.
                this.numAmount.Focus();
                return;
            }
            //商品数据
            Stock curStock = this.viewModel.CurStock;//当前商品
            if (null == curStock)
            {
                return;
            }
            
            // "2" is the buy direction ("1" on the sell page). A quote click passes
            // LANVOVIKConfig.PickFlag and the row's index and amount.
            Window win = new WinHangTrade(curStock, "2", LANVOVIKConfig.PickFlag, model.EntrustIndex, false, model.EntrustAmount);
            // The main window owns the dialog so it stays above it, and ShowDialog blocks this
            // handler until the trade window closes.
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();//出现交易窗口
        }
        #endregion

        #region 确定按钮事件
        private void btn_ShowDelist_Click(object sender, RoutedEventArgs e)
        {
            // The event is marked handled before any check, so it stays handled on every early
            // return below.
            e.Handled = true;
            // An empty box gives 0 through GetValueOrDefault. For example, a blank entry or 0
            // fails the qty check below, shows the DelistGreaterThan0 tip and refocuses the box.
            decimal tempAmount = this.numAmount.Value.GetValueOrDefault();
            bool isNaNumber = tempAmount == 0;
            decimal qty = decimal.Zero;
            try
            {
                qty = tempAmount;
            }
            catch
            {
                if (isNaNumber == false)
                {
                    string strMsg = IniOperate.GetDisplaySetting("TipBase", "DelistOverLimit", enumBizType.NoChange);
                    HsMessageBox.Show(Application.Current.MainWindow, strMsg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                    return;
                }
            }
            if (qty <= 0)
            {
                string strMsg = IniOperate.GetDisplaySetting("TipBase", "DelistGreaterThan0", enumBizType.NoChange);
                
                HsMessageBox.Show(Application.Current.MainWindow, strMsg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                this.numAmount.Focus();
                return;
            }
            //商品数据
            Stock curStock = this.viewModel.CurStock;
            if (null == curStock)
            {
                // With no current stock the MustSelect1Record tip is shown, and unlike the amount
                // check, focus is not moved.
                string strMsg = IniOperate.GetDisplaySetting("TipBase", "MustSelect1Record", enumBizType.NoChange);
                HsMessageBox.Show(Application.Current.MainWindow, strMsg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }
            
            // On the typed-amount path the pick flag is false and the index is 0, where the quote
            // click passes the row's index and amount.
            Window win = new WinHangTrade(curStock, "2", false, 0, false, qty);
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();//出现交易窗口
        }
        #endregion

        #region 加载页面后默认焦点
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The amount box is focused with its text selected, so a new quantity types straight
            // over the old one.
            this.numAmount.SelectAll();
            this.numAmount.Focus();
        }
        #endregion

    }
}
