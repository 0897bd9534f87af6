/*
 * A small WPF control that shows a quote with a title, unit, format tag and price. All four are
 * dependency properties, so markup can bind them. Pressing the left mouse button on the price
 * element raises EveQuickEntrust with the current Price, so a host can react to that value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LANVOVIK.Controls
{
    /// <summary>
    /// QuoteItem.xaml 的交互逻辑
    /// </summary>
    public partial class QuoteItem : UserControl
    {
        public QuoteItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No default is given, so Title, Unit and TagFormat start as null until they are set.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(QuoteItem), new PropertyMetadata());

        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty UnitProperty=
            DependencyProperty.Register("Unit", typeof(string), typeof(QuoteItem), new PropertyMetadata());

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public static readonly DependencyProperty TagFormatProperty=
            DependencyProperty.Register("TagFormat", typeof(string), typeof(QuoteItem), new PropertyMetadata());

        public string TagFormat
        {
            get { return (string)GetValue(TagFormatProperty); }
            set { SetValue(TagFormatProperty, value); }
        }

        /// <summary>
        /// Without an explicit default, Price starts at 0, and a press reports 0 until a value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty PriceProperty =
            DependencyProperty.Register("Price", typeof(decimal), typeof(QuoteItem), new UIPropertyMetadata());


        public decimal Price
        {
            get { return (decimal)GetValue(PriceProperty); }
            set { SetValue(PriceProperty, value); }
        }


        /// <summary>
        /// Backing delegate for the custom event accessors; it is null while nothing is subscribed.
        /// </summary>
        Action<decimal> _eveQuickEntrust;
        public event Action<Decimal> EveQuickEntrust
        {
            add { this._eveQuickEntrust += value; }
            remove { this._eveQuickEntrust -= value; }
        }

        private void bd_Price_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The null-conditional call makes a press with no subscribers do nothing.
            _eveQuickEntrust?.Invoke(Price);
        }


    }

}
