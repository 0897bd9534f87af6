using System.Windows.Controls;
using COM.XmlOperate;

namespace LANVOVIK.Trade.Query.View
{
    /// <summary>
    /// 持仓: the holdings of the view model it is handed, in the grid's columns of the layout.
    /// </summary>
    public partial class PgHold : Page
    {
        public PgHold(object viewModel, string dgvName, int funcID)
        {
            InitializeComponent();
            FormatterHelper.DisplayDatagrid(dgHold.Columns, dgvName, funcID);
            this.DataContext = viewModel;
        }
    }
}
