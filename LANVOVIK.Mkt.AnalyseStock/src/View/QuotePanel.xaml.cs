using System;
using System.Linq;
using System.Windows.Controls;
using LANVOVIK.Controls;

namespace LANVOVIK.Mkt.AnalyseStock.View
{
    /// <summary>
    /// The five levels of the goods shown (its DataContext): a click on an offer's price asks for a
    /// quick buy at it (EveQuickEntrust), on a bid's price for a quick sell (EveQuickSellEntrust).
    /// </summary>
    public partial class QuotePanel : UserControl
    {
        public event Action<decimal> EveQuickEntrust;
        public event Action<decimal> EveQuickSellEntrust;

        public QuotePanel()
        {
            InitializeComponent();
        }

        /// <summary>Hands the price items' clicks on; called once.</summary>
        public void InitQuoteItemEve()
        {
            foreach (QuoteItem item in sellItems.Children.OfType<QuoteItem>())
                item.EveQuickEntrust += price => EveQuickEntrust?.Invoke(price);
            foreach (QuoteItem item in buyItems.Children.OfType<QuoteItem>())
                item.EveQuickEntrust += price => EveQuickSellEntrust?.Invoke(price);
        }
    }
}
