using System.Windows.Controls;
using COM.XmlOperate;

namespace LANVOVIK.Trade.Query.View
{
    /// <summary>
    /// 历史委托: the rows of the view model it is handed, in detail or gathered by goods or by date.
    /// </summary>
    public partial class PgQueryHistoryOrder : Page
    {
        public PgQueryHistoryOrder(object viewModel, string dgvName, int funcID)
        {
            InitializeComponent();
            FormatterHelper.DisplayDatagrid(dgData.Columns, dgvName, funcID);
            FormatterHelper.DisplayDatagrid(dgGatherOp.Columns, "dgvSpotSaleGatherOp", funcID);
            FormatterHelper.DisplayDatagrid(dgGatherOpDate.Columns, "dgvSpotSaleGatherOpDate", funcID);
            this.DataContext = viewModel;
        }
    }
}
