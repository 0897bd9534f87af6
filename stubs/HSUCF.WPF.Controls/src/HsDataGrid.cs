// Stand-in for the HSUCF data grid (outside code): WPF's DataGrid with the row-number column
// name and a busy cursor shown until the next change of its items.
using System;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Input;

namespace HSUCF.WPF.Controls
{
    public class HsDataGrid : DataGrid
    {
        /// <summary>Name of the column that holds the row number.</summary>
        public string IndexField { get; set; } = "_row";

        /// <summary>Shows the wait cursor over the grid until its items change.</summary>
        public void ShowBusyIndicator()
        {
            Cursor = Cursors.Wait;
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            Cursor = null;
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            Cursor = null;
        }
    }
}
