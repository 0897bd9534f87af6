using System.Windows.Controls;
using COM.XmlOperate;
using LANVOVIK.SpotSale.Pickup.ViewModel;
using LANVOVIK.SpotSale.T2;

namespace LANVOVIK.SpotSale.Pickup.View
{
    /// <summary>
    /// 交收查询: the deliveries of a period and goods (DeliveryViewModel); model is the goods mode the queries send.
    /// </summary>
    public partial class PgDelivery : Page
    {
        public PgDelivery(string model)
        {
            InitializeComponent();
            FormatterHelper.DisplayDatagrid(dgData.Columns, "dgvSpotSaleDelivery", T2FuncCons.QueryDelivery);
            this.DataContext = new DeliveryViewModel(model);
        }
    }
}
