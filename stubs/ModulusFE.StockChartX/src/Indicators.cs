// Stand-in for the ModulusFE indicators (outside code, a renderer): each keeps its source
// series and settings; the chart draws none of them.
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace ModulusFE.Indicators
{
    public abstract class Indicator
    {
        public Series Source { get; set; }
        /// <summary>The series the indicator shows, read by other series as their source.</summary>
        public Series Result { get; } = new Series();
        public int Periods { get; set; }
        public Brush Stroke { get; set; }
    }

    public class IndicatorCollection : Collection<Indicator>
    {
        /// <summary>Takes the indicator out of the panel; the flag (keep its result) has no effect here.</summary>
        public bool Remove(Indicator indicator, bool keepResult)
        {
            return Remove(indicator);
        }
    }

    public class SimpleMovingAverage : Indicator
    {
        public SimpleMovingAverage()
        {
        }

        public SimpleMovingAverage(int periods)
        {
            Periods = periods;
        }
    }

    public class BollingerBands : Indicator
    {
        public double NumStdDev { get; set; }
    }

    public class MACD : Indicator { }
    public class KDJ : Indicator { }
    public class BIAS : Indicator { }
    public class RelativeStrengthIndex : Indicator { }
    public class WilliamsPctR : Indicator { }
    public class AccumulativeSwingIndex : Indicator { }
    public class VR : Indicator { }
    public class ARBR : Indicator { }
    public class DPO : Indicator { }
    public class TRIX : Indicator { }
    public class DMA : Indicator { }
    public class BBI : Indicator { }
    public class MTM : Indicator { }
    public class OnBalanceVolume : Indicator { }
}
