using System.Collections.Generic;
using System.Linq;

namespace DB.Database
{
    /// <summary>
    /// The quote area's plugin views, registered once and found again by plugin id (1000 quote grid, 1003
    /// analysis, 1004 multi-goods charts, 1005 multi-period charts, 1006 report).
    /// </summary>
    public class ViewModelData
    {
        private static readonly Dictionary<int, string> pluginViews = new Dictionary<int, string>
        {
            { 1000, "QuotationMainCtrl" }, { 1003, "AnalyseMain" }, { 1004, "MulteChartControl" },
            { 1005, "MultePeriodChartCtrl" }, { 1006, "ReportMainCtrl" }
        };

        private readonly List<object> views = new List<object>();

        public static ViewModelData Instance { get; } = new ViewModelData();

        /// <summary>The view registered for the plugin, or null.</summary>
        public object SearchViewModel(int pluginId)
        {
            string name;
            if (!pluginViews.TryGetValue(pluginId, out name))
            {
                return null;
            }
            lock (views)
            {
                return views.LastOrDefault(v => v.GetType().Name == name);
            }
        }

        public void RegeditViewModel(object view)
        {
            lock (views)
            {
                views.Add(view);
            }
        }
    }
}
