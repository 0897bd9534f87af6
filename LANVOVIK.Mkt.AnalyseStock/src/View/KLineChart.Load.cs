using System;
using System.Linq;
using System.Text;
using Alnonex.Framework.H5Common;
using HSUCF.WPF.Core;
using LANVOVIK.Mkt.AnalyseStock.View.Common;

namespace LANVOVIK.Mkt.AnalyseStock.View
{
    /// <summary>
    /// The K-line view's loading: its chart (klineChart, also read as KLineChartContol), the bars
    /// from its view model, more history, the period, and the bars as text.
    /// </summary>
    public partial class KLineChart
    {
        private KLineChartControl KLineChartContol => klineChart;

        /// <summary>When the last export was asked for; a second ask within a second is a double click.</summary>
        private DateTime lastExportAsk = DateTime.MinValue;

        /// <summary>Draws the bars given, or asks the view model for the current goods' bars when there are none.</summary>
        private void LoadCurrentStockKline(KLine kLine)
        {
            if (kLine.Count > 0)
                InitChart(kLine);
            else if (ViewModel?.CurrentStock != null)
                ViewModel.RefreshCurrentStock(ViewModel.CurrentStock);
        }

        /// <summary>Loads the bars again (the view model holds up to KLineMax of them) and draws them.</summary>
        private void LoadingKLine(int upDownTimes, DateTime? start, DateTime end, KLine kLine, string name)
        {
            LoadCurrentStockKline(kLine);
        }

        private void UpdatePeriod(Peroid peroid)
        {
            ViewModel?.RefreshStockPeroid(peroid);
        }

        /// <summary>True for an export asked for again within a second (the second click of a double click).</summary>
        private bool shakeBackVerify()
        {
            DateTime now = DateTime.Now;
            bool again = now - lastExportAsk < TimeSpan.FromSeconds(1);
            lastExportAsk = now;
            return again;
        }

        /// <summary>The goods and its bars as text, one bar a line; withBars false gives the goods line alone.</summary>
        private string WriteStockInfo(bool withBars = true)
        {
            StringBuilder text = new StringBuilder();
            text.Append(KLineChartContol.CurrentStock.ProdCode).Append('\t').Append(KLineChartContol.CurrentStock.ProdName);
            if (withBars)
            {
                text.Append("\r\n").Append("时间\t开盘\t最高\t最低\t收盘\t成交量");
                foreach (Kentity bar in KLineChartContol.PrimarySeries.Records.OfType<Kentity>())
                    text.Append("\r\n").Append(string.Join("\t", bar.DateTime.ToString("yyyy-MM-dd HH:mm"), bar["open"], bar["high"], bar["low"], bar["close"], bar["volume"]));
            }
            return text.ToString();
        }

        /// <summary>Tells the module's listeners of an event (name) and its data.</summary>
        private void CallBackEvent(string name, string data)
        {
            UcfContext.EventAggregator.Publish(data, false, name);
        }

        /// <summary>Draws the bars held again (the volume layout of the history K-line).</summary>
        private void HisLayoutKline()
        {
            if (ViewModel?.StockKLineInfo != null)
                InitChart(ViewModel.StockKLineInfo);
        }

        private void KLineChart_LayoutUpdated(object sender, EventArgs e)
        {
            if (_initcharted && KLineChartContol.VisibleCount == 0)
                pictureCountChange();
        }
    }
}
