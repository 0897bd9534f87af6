using System;
using System.Windows;
using Alnonex.Framework.H5Common;
using COM.Model;
using LANVOVIK.Mkt.AnalyseStock.View.Common;
using ModulusFE;

namespace LANVOVIK.Mkt.AnalyseStock.View
{
    /// <summary>
    /// The K-line chart of the K-line view: the chart with its layout settings, the goods and
    /// period it shows, its latest quote, and which of its bars show.
    /// </summary>
    public class KLineChartControl : StockChartX
    {
        /// <summary>The style of the panels' captions; WPF's own when null.</summary>
        public static Style CaptionStyle;

        public PictureConfig Config { get; } = new PictureConfig();

        public KLineChartInfo CurrentKLineChart { get; } = new KLineChartInfo();

        /// <summary>The goods shown; an empty goods until one is drawn.</summary>
        public Stock CurrentStock { get; set; } = new Stock();

        /// <summary>The latest quote of the goods (a point of its time chart).</summary>
        public TrendInfo CurrentViewOfSystem { get; set; }

        /// <summary>False while the data is being replaced.</summary>
        public bool IsDataUpdated { get; set; }

        /// <summary>The bar last pointed at.</summary>
        public Kentity LastHitInfoRequest { get; set; } = new Kentity();

        /// <summary>How the volume panel shows volume (ValueUtils.OldVolume or NewVolume).</summary>
        public int VolumeContol { get; set; }

        /// <summary>The index of the first bar shown and how many show.</summary>
        public int FirstVisibleIndex { get; private set; }
        public int VisibleCount { get; private set; }
        public int ScaleAlignment { get; private set; }

        public void SetScaleAlignment()
        {
            ScaleAlignment = Config.ScaleAlignment;
        }

        /// <summary>Shows the newest bars, as many as the default count.</summary>
        public void ScaleDataMouse()
        {
            VisibleCount = Math.Min(PrimarySeries.Count, View.Common.Config.KLine.DEFAULT_VISIBLE_COUNT);
            FirstVisibleIndex = PrimarySeries.Count - VisibleCount;
        }
    }

    /// <summary>The period of the chart and the history it has loaded.</summary>
    public class KLineChartInfo
    {
        public Peroid Peroid { get; set; } = Peroid.PERIOD_DAY;
        /// <summary>How many times more history has been loaded.</summary>
        public int UpDownTimes { get; set; }
        public DateTime? TimeSpanStartDate { get; set; }
        public DateTime? TimeSpanEndDate { get; set; }
    }
}
