using System.Windows.Controls;
using COM.XmlOperate;
using EntrustAll.ViewModel;

namespace EntrustAll.View
{
    /// <summary>
    /// 预埋卖出: the pre-orders kept on this computer (PreSellViewModel), added from the entry row and sent when submitted.
    /// </summary>
    public partial class PgPreSell : Page
    {
        public PgPreSell()
        {
            InitializeComponent();
            // 990000: the pre-order grid's group in the layout, as the view model's export names it.
            FormatterHelper.DisplayDatagrid(dgPre.Columns, "dgvHangPreEntrust", 990000);
            this.DataContext = new PreSellViewModel();
        }
    }
}
