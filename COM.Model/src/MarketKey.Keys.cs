using System.Windows.Input;

namespace COM.Model
{
    public partial class MarketKey
    {
        /// <summary>The quote-area plugin in front that the key is for (QuotationPlugin, AnalysePlugin, MulteCode,
        /// MultePeriod).</summary>
        public string pluginName { get; set; }
        public Key curKey { get; set; }
        public KeyEventArgs keyEvent { get; set; }
    }
}
