/*
 * Sets up the transfer-mall page: the grid's columns follow the dgvHangTransferMall layout for the
 * transfer query function, and a new TransferMallViewModel supplies its data.
 */
using System.Windows.Controls;
using COM.XmlOperate;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.Trade.Query.ViewModel;

namespace LANVOVIK.Trade.Query.View
{
    /// <summary>
    /// 转让商城: the transfer plans waiting (TransferMallViewModel).
    /// </summary>
    public partial class Transfer2Mall : Page
    {
        public Transfer2Mall()
        {
            InitializeComponent();
            // dgData exists only after InitializeComponent, so the columns can only be laid out
            // here.
            FormatterHelper.DisplayDatagrid(dgData.Columns, "dgvHangTransferMall", T2FuncCons.QueryTransfer);
            this.DataContext = new TransferMallViewModel();
        }
    }
}
