using System.Windows.Controls;
using COM.XmlOperate;

namespace LANVOVIK.SpotSale.Delivery.View
{
    /// <summary>
    /// 交割/转让: the holdings of the view model it is handed, in the grid's columns of the layout; the title is
    /// the page's text (section page, key Title) of the business's texts.
    /// </summary>
    public partial class PageDelivery : Page
    {
        public PageDelivery(object viewModel, string dgvName, int funcID, enumBizType bizType, string page, bool isTransfer)
        {
            InitializeComponent();
            FormatterHelper.DisplayDatagrid(dgHold.Columns, dgvName, funcID);
            txtTitle.Text = IniOperate.GetDisplaySetting(page, "Title", bizType);
            this.DataContext = viewModel;
        }
    }
}
