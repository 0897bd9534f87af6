using System.Windows.Controls;
using COM.XmlOperate;
using LANVOVIK.Trade.Query.ViewModel;

namespace LANVOVIK.Trade.Query.View
{
    /// <summary>
    /// 历史转让: the transfers of a period (HistoryTransferViewModel).
    /// </summary>
    public partial class HistoryTransfer : Page
    {
        public HistoryTransfer()
        {
            InitializeComponent();
            // 315433: 历史转让流水, the function the view model queries and exports.
            FormatterHelper.DisplayDatagrid(dgData.Columns, "dgvHangHistoryTransferMall", 315433);
            this.DataContext = new HistoryTransferViewModel();
        }
    }
}
