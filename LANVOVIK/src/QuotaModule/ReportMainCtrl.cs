using COM.Model;
using System.Windows.Controls;

namespace H5SDK.QuotaModule.View
{
    /// <summary>
    /// The report view (plugin 1006): shows the market status the main window reads from the server
    /// as the status bar does (1 trading, 2 and 4 a break, 11 ready, any other closed), from the status
    /// read at login on.
    /// </summary>
    public class ReportMainCtrl : UserControl
    {
        private readonly TextBlock status = new TextBlock();

        public ReportMainCtrl()
        {
            this.Content = status;
            OnMarketStatusChanged(GlobalData.marketStatus);
        }

        public void OnMarketStatusChanged(int marketStatus)
        {
            status.Text = marketStatus == 1 ? "交易" : marketStatus == 2 || marketStatus == 4 ? "休市" : marketStatus == 11 ? "就绪" : "闭市";
        }
    }
}
