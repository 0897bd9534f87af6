// Stand-in for the ModulusFE indicators (outside code, a renderer): each keeps its source
// series and settings; the chart draws none of them. The moving average computes its values.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Media;

namespace ModulusFE.Indicators
{
    public abstract class Indicator
    {
        private readonly Series result = new Series();

        public Series Source { get; set; }
        /// <summary>The series the indicator shows, read by other series as their source.</summary>
        public Series Result
        {
            get
            {
                Calculate(result);
                return result;
            }
        }
        public int Periods { get; set; }
        public Brush Stroke { get; set; }

        /// <summary>Fills the result from the source's records; none by default.</summary>
        protected virtual void Calculate(Series result)
        {
        }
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

        /// <summary>
        /// One value a source record: the mean close of the Periods records up to it, or null while
        /// fewer than Periods records have come. A record's close is the record itself when it is
        /// a number, else its member "close" (a string indexer or a property).
        /// </summary>
        protected override void Calculate(Series result)
        {
            result.Items.Clear();
            if (Source == null || Periods <= 0)
                return;
            var records = Source.Records;
            for (int i = 0; i < records.Count; i++)
            {
                double sum = 0;
                for (int k = i - Periods + 1; k <= i && k >= 0; k++)
                    sum += Close(records[k]);
                result.Items.Add(i >= Periods - 1 ? sum / Periods : (double?)null);
            }
        }

        private static double Close(object record)
        {
            if (record is IConvertible)
                return Convert.ToDouble(record, CultureInfo.InvariantCulture);
            var type = record.GetType();
            var indexer = type.GetProperty("Item", new[] { typeof(string) });
            object value = indexer != null ? indexer.GetValue(record, new object[] { "close" }) : type.GetProperty("close")?.GetValue(record);
            return Convert.ToDouble(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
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
