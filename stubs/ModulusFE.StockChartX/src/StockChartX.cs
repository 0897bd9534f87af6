// Stand-in for the ModulusFE StockChartX chart control (outside code, a renderer): it keeps
// the data, panels, indicators and look settings the project gives it and draws nothing.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using ModulusFE.Indicators;

namespace ModulusFE
{
    public class StockChartX : Control
    {
        private readonly List<ChartPanel> chartPanels = new List<ChartPanel>();

        public StockChartX()
        {
            MainChartPanel = new ChartPanel();
            chartPanels.Add(MainChartPanel);
        }

        /// <summary>The records the chart shows.</summary>
        public object DataSource { get; set; }

        /// <summary>The price series of the main panel.</summary>
        public Series PrimarySeries => MainChartPanel.ViewPrimarySeries;

        public ChartPanel MainChartPanel { get; }

        /// <summary>All panels, top first.</summary>
        public IReadOnlyList<ChartPanel> ChartPanels => chartPanels;

        public IndicatorCollection Indicators { get; } = new IndicatorCollection();

        public int ShowGridLines { get; set; }
        public Brush GridStroke { get; set; }
        public int VertGridLineInterval { get; set; }
        public int HorzGridLineInterval { get; set; }
        public int MaxDrawingSpace { get; set; }
        public int MinDrawingSpace { get; set; }
        public int ShowCrossHair { get; set; }
        public Brush CrossHairBackground { get; set; }
        public Brush CrossHairBorderBrush { get; set; }

        /// <summary>Tells that the info panel's values were updated (a click on it).</summary>
        public class InfoPanelUpdatedEventArgs : System.EventArgs
        {
        }

        public ChartPanel AddChartPanel(ChartPanel.PositionType position)
        {
            var panel = new ChartPanel();
            if (position == ChartPanel.PositionType.Top)
                chartPanels.Insert(0, panel);
            return panel;
        }
    }

    public enum AllowedPanOption
    {
        None
    }

    public enum InfoPanelItemsOrientation
    {
        Horizontal
    }
}
