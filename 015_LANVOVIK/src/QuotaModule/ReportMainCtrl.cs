using System.Windows.Controls;

namespace H5SDK.QuotaModule.View
{
    /// <summary>
    /// The report view (plugin 1006): shows the market status the main window reads from the server
    /// (0 trading, 1 closed for the day, 2 ready, 3 closed, else none).
    /// </summary>
    public class ReportMainCtrl : UserControl
    {
        private readonly TextBlock status = new TextBlock();

        public ReportMainCtrl()
        {
            this.Content = status;
        }

        public void OnMarketStatusChanged(int marketStatus)
        {
            string[] texts = { "交易", "休市", "就绪", "闭市" };
            status.Text = marketStatus >= 0 && marketStatus < texts.Length ? texts[marketStatus] : string.Empty;
        }
    }
}
