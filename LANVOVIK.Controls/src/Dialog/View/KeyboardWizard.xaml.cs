/*
 * Typed text is trimmed and handed to the view model's search, which refills StockList, the list
 * box's source. The window's preview key handler drives the list while focus stays in the search
 * box. Choosing passes the selected goods to the view model's SetQuoteStock and then closes the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using COM.Model;
using HSUCF.WPF.Controls;
using LANVOVIK.Controls.Dialog.ViewModel;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// 键盘精灵: a code, name or pinyin start typed in the box lists the matching goods (KeyboardViewModel);
    /// Enter or a double click opens the chosen (first) goods, Esc or leaving the window closes it.
    /// </summary>
    public partial class KeyboardWizard : HsWindow
    {
        private readonly KeyboardViewModel vm;

        public KeyboardWizard(int flag, Action stockcallBack = null)
        {
            InitializeComponent();
            vm = new KeyboardViewModel(flag, stockcallBack);
            lstStocks.ItemsSource = vm.StockList;
            // Closing deactivates the window: it must not close again then.
            Closing += (s, e) => Deactivated -= KeyboardWizard_Deactivated;
        }

        private void KeyboardWizard_Loaded(object sender, RoutedEventArgs e)
        {
            txtSearch.Focus();
        }

        private void txtSearch_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            vm.SearchStocks(txtSearch.Text.Trim());
            // After each search the selection goes back to the first match, so Enter takes the top
            // hit; with no match it is -1.
            lstStocks.SelectedIndex = vm.StockList.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// These keys are handled before the search box sees them, so Up and Down move the list
        /// selection instead of the caret. Up stops at index 0 and Down stops at Count - 1.
        /// </summary>
        private void KeyboardWizard_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    Choose();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    Close();
                    e.Handled = true;
                    break;
                case Key.Down:
                    if (lstStocks.SelectedIndex < vm.StockList.Count - 1)
                        lstStocks.SelectedIndex++;
                    e.Handled = true;
                    break;
                case Key.Up:
                    if (lstStocks.SelectedIndex > 0)
                        lstStocks.SelectedIndex--;
                    e.Handled = true;
                    break;
            }
        }

        private void lstStocks_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Choose();
        }

        private void KeyboardWizard_Deactivated(object sender, EventArgs e)
        {
            if (IsLoaded)
                Close();
        }

        private void Choose()
        {
            CCERStock stock = lstStocks.SelectedItem as CCERStock;
            // With nothing selected, such as an empty list, the window stays open and the quote
            // goods is unchanged.
            if (stock == null)
                return;
            vm.SetQuoteStock(stock);
            Close();
        }
    }
}
