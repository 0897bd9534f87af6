using System.Windows.Controls;
using COM.XmlOperate;

namespace LANVOVIK.Trade.Query.View
{
    /// <summary>
    /// 当日成交 of the listing trade: the deals of the view model it is handed, by side.
    /// </summary>
    public partial class PQTodayDeal : Page
    {
        public PQTodayDeal(object viewModel, string dgvName, int dgvID)
        {
            InitializeComponent();
            FormatterHelper.DisplayDatagrid(dgData.Columns, dgvName, dgvID);
            this.DataContext = viewModel;
        }
    }
}
