// Stand-in for the ModulusFE chart panel (outside code, a renderer): a pane of the chart that
// keeps its series, indicators, captions and look settings.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ModulusFE.Indicators;

namespace ModulusFE
{
    public class ChartPanel
    {
        public enum PositionType
        {
            Top
        }

        /// <summary>The series drawn in this panel, with its bar styles.</summary>
        public Series ViewPrimarySeries { get; } = new Series();
        public CrossHair CrossHair { get; } = new CrossHair();
        public IndicatorCollection Indicators { get; } = new IndicatorCollection();
        public List<Caption> Captions { get; } = new List<Caption>();

        public double Height { get; set; }
        public double ActualPanelHeight { get; set; }

        public Brush TrendStroke { get; set; }
        public Brush InfoPanelForeground { get; set; }
        public Brush InfoPanelItemsBorderBrush { get; set; }
        public Brush InfoPanelItemsBackground { get; set; }
        public Style InfoPanelItemsStyle { get; set; }
        public InfoPanelItemsOrientation InfoPanelItemsOrientation { get; set; }
        public bool CanvasIsEnabled { get; set; }
        public Color DownColor { get; set; }
        public Color UpColor { get; set; }
        public Color SeriesForeground { get; set; }
        public Color TrendLineVolatileStroke { get; set; }
        public AllowedPanOption PanOption { get; set; }
        public FontFamily FontFamily { get; set; }
        public double FontSize { get; set; }
        public bool DisposedCalculation { get; set; }
    }

    /// <summary>The cross hair of a panel: its value axis, whose info area is a dock panel.</summary>
    public class CrossHair
    {
        public CrossHairAxis YAxis { get; } = new CrossHairAxis();
    }

    public class CrossHairAxis
    {
        public System.Windows.Controls.DockPanel DockPanel { get; } = new System.Windows.Controls.DockPanel();
    }

    /// <summary>A text in a panel's title row, showing a value of the panel's data.</summary>
    public class Caption
    {
        public Caption(string text, PropEvalInfo value, Style style)
        {
            Text = text;
            Value = value;
            Style = style;
        }

        public string Text { get; }
        public PropEvalInfo Value { get; }
        public Style Style { get; }
    }

    /// <summary>Which property of a panel's data a caption shows, and in what format.</summary>
    public class PropEvalInfo
    {
        public PropEvalInfo(ChartPanel panel, string path, string format)
        {
            Panel = panel;
            Path = path;
            Format = format;
        }

        public ChartPanel Panel { get; }
        public string Path { get; }
        public string Format { get; }
    }
}
