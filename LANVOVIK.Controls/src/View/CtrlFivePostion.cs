using System;
using System.Windows.Controls;
using System.Windows.Data;
using COM.Model;
using LANVOVIK.Controls.ViewModel;

namespace LANVOVIK.Controls.View
{
    /// <summary>
    /// The entry pages' five levels (FivePostionViewModel): label, price, amount. Choosing a level hands its
    /// price to the form (PriceClick).
    /// </summary>
    public class CtrlFivePostion : UserControl
    {
        public event Action<EntrustParaType, decimal> PriceClick;

        public CtrlFivePostion()
        {
            ListBox list = new ListBox { DataContext = FivePostionViewModel.GetInstance() };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("LstFivePostion"));
            list.ItemTemplate = CtrlTimeEntrust.RowTemplate("EntrustStr", "EntrustPx", "EntrustAmount");
            list.SelectionChanged += (s, e) =>
            {
                EntrustInfo level = list.SelectedItem as EntrustInfo;
                if (level != null)
                {
                    PriceClick?.Invoke(EntrustParaType.Price, level.EntrustPx);
                }
            };
            Content = list;
        }
    }
}
