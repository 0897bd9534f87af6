// Stand-in for the ModulusFE data series (outside code, a renderer): a list of records, or a
// view of another series once given one as its source.
using System.Collections;
using System.Collections.Generic;

namespace ModulusFE
{
    public class Series
    {
        public List<object> Items { get; } = new List<object>();

        /// <summary>Series whose records this one shows; null when it holds its own.</summary>
        public Series Source { get; private set; }

        public int Count => Source != null ? Source.Count : Items.Count;

        /// <summary>The records shown: the source's when there is one, else its own.</summary>
        public List<object> Records => Source != null ? Source.Records : Items;

        public bool IsViewportSensitive { get; set; }

        public List<SeriesBarStyle> SeriesBarStyles { get; } = new List<SeriesBarStyle>();

        public void SetSource(Series source)
        {
            Source = source;
        }
    }

    /// <summary>Series of time-stamped records, with the comparer that orders them.</summary>
    public class XTimeSeries : Series
    {
        public IComparer ICompareable { get; set; }
    }

    public class XTimeDataItemComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return Comparer.Default.Compare(x, y);
        }
    }

    /// <summary>Which parts of a bar (open, high, low, close) a named style draws.</summary>
    public class SeriesBarStyle
    {
        public string Value { get; set; }
        public StandSeriesBarType BarTypeFlags { get; set; }
    }

    [System.Flags]
    public enum StandSeriesBarType
    {
        AllowOpen = 1,
        AllowHigh = 2,
        AllowLow = 4,
        AllowClose = 8
    }
}
