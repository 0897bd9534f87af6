using System.Windows.Controls;
using COM.XmlOperate;
using EntrustAll.ViewModel;

namespace EntrustAll.View
{
    /// <summary>
    /// 预埋买入: the pre-orders kept on this computer (PreBuyViewModel), added from the entry row and sent when submitted.
    /// </summary>
    public partial class PgPreBuy : Page
    {
        public PgPreBuy()
        {
            InitializeComponent();
            // 990000: the pre-order grid's group in the layout, as the view model's export names it.
            FormatterHelper.DisplayDatagrid(dgPre.Columns, "dgvHangPreEntrust", 990000);
            this.DataContext = new PreBuyViewModel();
        }
    }
}
