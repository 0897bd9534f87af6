// Stand-in for the HSUCF DataGrid control (outside code): WPF's own DataGrid.
using System.Windows.Controls;

namespace HSUCF.WPF.Controls
{
    public class HsDataGrid : DataGrid
    {
    }
}
