/*
 * Code-behind for the sell-side delist page, mirroring the buy page but built with
 * DelistEntrustViewModel(false) and opening WinHangTrade with direction "1". The constructor lays
 * out the today's-order grid and binds the page, the order grid and the shared five-level quote
 * panel. A quote click forwards the clicked row's index and amount, and the confirm button
 * forwards the amount typed in numAmount. Both paths stop early when the amount is not positive or
 * no stock is current.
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
    /// PgDelistSell.xaml 的交互逻辑
    /// </summary>
    public partial class PgDelistSell : Page
    {
        /// <summary>
        /// Built in the constructor with false; its CurStock is read on every click, and VmOrder
        /// feeds the order grid.
        /// </summary>
        private DelistEntrustViewModel viewModel;
        public PgDelistSell()
        {
            InitializeComponent();
            //获取当日订单表的形式
            FormatterHelper.DisplayDatagrid(dgOrder.Columns, "dgvHangOrder", T2FuncCons.QueryTodayOrder);
            this.viewModel = new DelistEntrustViewModel(false);
            //盘口设置
            postion.DataContext = FivePostionViewModel.GetInstance();
            //场内成交委托单
            this.dgOrder.DataContext = this.viewModel.VmOrder;
            // Only the grid and the quote panel have their own contexts, so every other binding on
            // the page uses this view model.
            this.DataContext = this.viewModel;//绑定商品信息
        }

        #region 盘口买入/卖出挂牌
        //盘口买入/卖出挂牌
        private void tbl_Price_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // This handler is shared by the quote price text blocks; a sender that is not a
            // TextBlock or a context that is not an EntrustInfo ends the click with no message.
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
            //商品数据
            Stock curStock = this.viewModel.CurStock;//当前商品
            // Here the stock is checked before the amount, so with no current stock the click
            // returns without moving focus, even when the row amount is zero.
            if (null == curStock)
            {
                return;
            }
            //判断数量
            if (model.EntrustAmount <= 0)
            {
                this.numAmount.Focus();
                return;
            }
            // "1" is the sell direction ("2" on the buy page). The clicked row's index and amount
            // go with LANVOVIKConfig.PickFlag.
            Window win = new WinHangTrade(curStock, "1", LANVOVIKConfig.PickFlag, model.EntrustIndex, false, model.EntrustAmount);
            // ShowDialog keeps this handler waiting until the trade window owned by the main
            // window is closed.
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();//出现交易窗口
        }
        #endregion

        #region 确定按钮事件
        private void btn_ShowDelist_Click(object sender, RoutedEventArgs e)
        {
            // The event is marked handled first, which still holds on every early return that
            // follows.
            e.Handled = true;
            // A null value becomes 0, which fails the qty check below. For example, an empty box
            // shows the DelistGreaterThan0 tip and puts focus back on numAmount.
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
                // A missing current stock is reported with the MustSelect1Record tip, and focus
                // stays where it is.
                string strMsg = IniOperate.GetDisplaySetting("TipBase", "MustSelect1Record", enumBizType.NoChange);
                HsMessageBox.Show(Application.Current.MainWindow, strMsg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }
            // On the button path the pick flag is false and the index is 0, and only the typed
            // quantity is forwarded.
            Window win = new WinHangTrade(curStock, "1", false, 0, false, qty);
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();//出现交易窗口
        } 
        #endregion

        #region 加载页面后默认焦点
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting the text on load lets the user type a quantity over the previous one
            // without clearing it first.
            this.numAmount.SelectAll();
            this.numAmount.Focus();
        }
        #endregion
    
    }
}
