using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using COM.Interface.TradeSP;
using COM.XmlOperate;
using HSUCF.WPF.Controls;
using LANVOVIK.SpotSale.ViewModelBase;
using Microsoft.Win32;

namespace LANVOVIK.SpotSale.Pickup.View
{
    /// <summary>
    /// A spot-sale query: the rows (list property rows) of the view model it is handed in the grid's columns of the
    /// layout, with the dates of a view model that has them and the gathering of one that gathers (by goods, by
    /// goods and date); the export writes what is shown, a double-click hands the row to the view model.
    /// </summary>
    public partial class PgQuery : Page
    {
        public PgQuery(DataGridViewModelBase viewModel, string rows, string dgvName, int funcID)
        {
            InitializeComponent();
            dgData.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(rows));
            FormatterHelper.DisplayDatagrid(dgData.Columns, dgvName, funcID);
            FormatterHelper.DisplayDatagrid(dgGatherOp.Columns, "dgvSpotSaleGatherOp", funcID);
            FormatterHelper.DisplayDatagrid(dgGatherOpDate.Columns, "dgvSpotSaleGatherOpDate", funcID);
            pnlDate.Visibility = viewModel is DatagridWithDateViewModel ? Visibility.Visible : Visibility.Collapsed;
            pnlGather.Visibility = viewModel.GetType().GetProperty("CmdGather") != null ? Visibility.Visible : Visibility.Collapsed;
            this.DataContext = viewModel;
        }

        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            DataGridViewModelBase vm = (DataGridViewModelBase)this.DataContext;
            if (!vm.CanExport())
            {
                HsMessageBox.Show("没有数据！");
                return;
            }
            SaveFileDialog dialog = new SaveFileDialog { Filter = "Excel文件(*.xlsx)|*.xlsx", AddExtension = true };
            if (dialog.ShowDialog() == true)
            {
                string result;
                vm.Export2Excel(dialog.FileName, out result);
                HsMessageBox.Show(result);
            }
        }

        private void dgData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            IDoubleClick vm = this.DataContext as IDoubleClick;
            if (vm != null && dgData.SelectedItem != null)
            {
                vm.MouseDoubleClick(dgData.SelectedItem);
            }
        }
    }
}
