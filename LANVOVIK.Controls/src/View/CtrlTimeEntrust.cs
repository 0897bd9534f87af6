using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using COM.Model;

namespace LANVOVIK.Controls.View
{
    /// <summary>
    /// The entry pages' tick list: the LstTime of the page's view model (time, price, amount, side), newest
    /// first. Choosing a tick hands its price to the form (PriceClick); the close button hides the list (Close).
    /// </summary>
    public class CtrlTimeEntrust : UserControl
    {
        public event Action<EntrustParaType, decimal> PriceClick;

        public event Action Close;

        public CtrlTimeEntrust()
        {
            Button btnClose = new Button { Content = "×", HorizontalAlignment = HorizontalAlignment.Right };
            btnClose.Click += (s, e) =>
            {
                Visibility = Visibility.Collapsed;
                Close?.Invoke();
            };
            ListBox list = new ListBox();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("LstTime"));
            list.ItemTemplate = RowTemplate("BusinessTime", "HqPrice", "BusinessAmount", "BusinessDictStr");
            list.SelectionChanged += (s, e) =>
            {
                TransactionInfo tran = list.SelectedItem as TransactionInfo;
                if (tran != null)
                {
                    PriceClick?.Invoke(EntrustParaType.Price, tran.HqPrice);
                }
            };
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(btnClose, Dock.Top);
            panel.Children.Add(btnClose);
            panel.Children.Add(list);
            Content = panel;
        }

        /// <summary>A row of the named fields side by side.</summary>
        internal static DataTemplate RowTemplate(params string[] paths)
        {
            FrameworkElementFactory row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            foreach (string path in paths)
            {
                FrameworkElementFactory cell = new FrameworkElementFactory(typeof(TextBlock));
                cell.SetBinding(TextBlock.TextProperty, new Binding(path));
                cell.SetValue(FrameworkElement.MinWidthProperty, 60.0);
                row.AppendChild(cell);
            }
            return new DataTemplate { VisualTree = row };
        }
    }
}
