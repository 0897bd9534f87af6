using System.Windows.Controls;
using System.Windows.Input;
using COM.Interface.TradeSP;
using COM.XmlOperate;

namespace EntrustAll.View
{
    /// <summary>
    /// 撤单: the cancellable orders of the view model it is handed, in the grid's columns of the layout.
    /// </summary>
    public partial class PgKillOrder : Page
    {
        public PgKillOrder(object viewModel, string dgvName, int funcID)
        {
            InitializeComponent();
            FormatterHelper.DisplayDatagrid(dgApply.Columns, dgvName, funcID);
            this.DataContext = viewModel;
        }

        private void dgApply_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            IDoubleClick vm = this.DataContext as IDoubleClick;
            if (vm != null && dgApply.SelectedItem != null)
            {
                vm.MouseDoubleClick(dgApply.SelectedItem);
            }
        }
    }
}
