using System.Windows.Controls;
using System.Windows.Input;
using COM.Interface.TradeSP;
using COM.XmlOperate;

namespace LANVOVIK.Trade.Query.View
{
    /// <summary>
    /// 当日委托 of the listing trade: the orders of the view model it is handed, by side and state; a double-click
    /// hands the row to the view model (which revokes it).
    /// </summary>
    public partial class PQTodayOrder : Page
    {
        public PQTodayOrder(object viewModel, string dgvName, int dgvID)
        {
            InitializeComponent();
            FormatterHelper.DisplayDatagrid(dgData.Columns, dgvName, dgvID);
            this.DataContext = viewModel;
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
