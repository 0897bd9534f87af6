using System.Windows;
using HSUCF.WPF.Controls;
using LANVOVIK.SpotSale.Pickup.Model;

namespace LANVOVIK.SpotSale.Pickup.View
{
    /// <summary>
    /// 改单: shows an order of today with its price and the amount still open; OK hands the new price and
    /// amount on in changeModel (the order's account, goods, side and way kept) and closes with true.
    /// </summary>
    internal partial class ChangeOrderWnd : Window
    {
        public ChangeOrderModel changeModel;
        private readonly TodayEntrustModel order;

        public ChangeOrderWnd(TodayEntrustModel model)
        {
            InitializeComponent();
            order = model;
            txtCode.Text = model.ProdCode + " " + model.ProdName;
            txtBs.Text = model.EntrustBs == "1" ? "买入" : "卖出";
            txtPrice.Text = model.EntrustPrice.ToString("0.00");
            txtAmount.Text = (model.EntrustAmount - model.DealAmount - model.RevokeAmount).ToString("0");
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            decimal price;
            decimal amount;
            if (!decimal.TryParse(txtPrice.Text, out price) || price <= 0 || !decimal.TryParse(txtAmount.Text, out amount) || amount <= 0)
            {
                HsMessageBox.Show("请输入正确的委托价格和数量");
                return;
            }
            changeModel = new ChangeOrderModel
            {
                Account = order.TradeAccount,
                StockCode = order.ProdCode,
                Amount = amount,
                Price = price,
                EntrustBs = order.EntrustBs,
                EntrustMode = order.EntrustWay
            };
            DialogResult = true;
        }
    }
}
