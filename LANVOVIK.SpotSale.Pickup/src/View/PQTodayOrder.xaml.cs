/*
 * Shows today's orders in a grid built and loaded by DataGridDetailBuilder, with a summary grid
 * filled from the "T2Pro_GetVoterStat" query run against the builder's Session. The parameterless
 * constructor resolves its own grid name, view ID and view model, adds an entrust-state filter
 * combo box and horizontal scrolling, and wires a double-click that opens the selected order's
 * deals in a modal popup. The other constructor takes view model, grid name and ID from the caller
 * and adds none of those extras. LoadGridPage then makes every later search refresh the summary as
 * well. Exceptions are logged through FatalCatchEx and swallowed.
 */
using LANVOVIK.Controls.Framework;
using LANVOVIK.Controls.SpotSale;
using LANVOVIK.SpotSale.Pickup.ViewModel;
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.T2;
using COM.Model;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace LANVOVIK.SpotSale.Pickup.View
{
    /// <summary>
    /// PQTodayOrder.xaml 的交互逻辑
    /// </summary>
    public partial class PQTodayOrder : Page
    {
        /// <summary>
        /// Set by either constructor; if construction failed it stays null and LoadGridPage and
        /// RefreshSumGrid fail into their own catch blocks.
        /// </summary>
        DataGridDetailBuilder builder;
        public PQTodayOrder()
        {
            try
            {                
                InitializeComponent();
                CreateDatagrid();
            }
            catch (Exception ex)
            {
                AppModel.Instance.Logger.FatalCatchEx(ex);
            }
        }

        /// <summary>
        /// No double-click, entrust-state combo box, Loaded hook or initial summary refresh here;
        /// the summary only fills after a search once LoadGridPage is called.
        /// </summary>
        public PQTodayOrder(object viewModel, string dgvName, int dgvID)
        {
            try
            {                
                InitializeComponent();
                builder = new DataGridDetailBuilder(this, dgData, cbBS, "HsDataGrid.PQTodayOrder.LocalLayout", btnQuery, null, dgvName, dgvID);
                builder.LoadRow_SetIndex(LoadRow_SetIndex);
                this.DataContext = viewModel;
            }
            catch (Exception ex)
            {
                AppModel.Instance.Logger.FatalCatchEx(ex);
            }
        }

        private void CreateDatagrid()
        {
            try
            {
                dgData.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                string gridName = "pqzDetailData";
                int viewID = AppModel.Instance.GetViewID(gridName);
                builder = new DataGridDetailBuilder(this, dgData, cbBS, "HsDataGrid.PQTodayOrder.LocalLayout", btnQuery, null, gridName, viewID);
                builder.LoadRow_SetIndex(LoadRow_SetIndex);
                // Binds cbEntrustState to the BizEntrustState values so orders can be filtered by
                // state.
                builder.AddComboBoxByCBText(cbEntrustState, LANVOVIKEnumType.BizEntrustState);
                //开启双击事件的处理
                dgData.MouseDoubleClick += new MouseButtonEventHandler(dgData_MouseDoubleClick);
                this.DataContext = new PQTodayOrderVM();
                //设置统计表格状态
                sumGrid.Loaded += new System.Windows.RoutedEventHandler(dgSumData_Loaded);
                // Fills the summary once now and again when sumGrid raises Loaded.
                RefreshSumGrid();
            }
            catch (Exception ex)
            {
                AppModel.Instance.Logger.FatalCatchEx(ex);
            }
        }

        private void LoadRow_SetIndex(object sender, DataGridRowEventArgs e)
        {
            try
            {
                var dataRow = e.Row.DataContext as System.Data.DataRowView;
                if (dataRow != null)
                {
                    // Writes the 1-based position into the index column: the first item has idx 0
                    // and shows 1; an item not found gives -1 and shows 0.
                    int idx = dgData.Items.IndexOf(e.Row.DataContext as System.Data.DataRowView);
                    dataRow.Row[dgData.IndexField] = idx + 1;
                }
            }
            catch (Exception ex)
            {
                AppModel.Instance.Logger.FatalCatchEx(ex);
            }
        }

        private void dgData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Uses the grid's current selection, not the row under the pointer; with nothing
                // selected the double-click does nothing.
                var item = dgData.SelectedItem;
                if (item == null)
                    return;
                // If the item is not a DataRowView the cast gives null and .Row throws, which the
                // catch below logs.
                PQTodayDealPacket usrCtrl = new PQTodayDealPacket((item as System.Data.DataRowView).Row);
                RetrievePop pop = new RetrievePop(usrCtrl);
                // Blocks until the popup closes.
                pop.ShowDialog();
            }
            catch (Exception ex)
            {
                AppModel.Instance.Logger.FatalCatchEx(ex);
            }
        }

        private void dgSumData_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            {
                //重绘统计表格
                RefreshSumGrid();
            }
        }

        public void LoadGridPage()
        {
            try
            {
                // Subscribe before loading so the summary is rebuilt after this search and after
                // later ones.
                builder.AfterSearchHandler += RefreshSumGrid;
                builder.LoadGridFromServer();
            }
            catch (Exception ex)
            {
                AppModel.Instance.Logger.FatalCatchEx(ex);
            }
        }

        public void RefreshSumGrid()
        {
            try
            {
                // Same summary path as the deal page but with the "T2Pro_GetVoterStat" query; the
                // result is written into sumGrid under the EX_SPOT_SALE_STAT layout.
                System.Data.DataTable dt = AppModel.Instance.T2.ExecQry("T2Pro_GetVoterStat", builder.Session, 0);
                //大宗合约查询，一条数据的各统计项是相同的，只是dt内部数据项有Business和Contract，方便根据Business列区分大宗、合约，统计显示的时候取第一个就可
                SummeryFacade.SetSumDataByMemDataTable(LANVOVIKBizTable.EX_SPOT_SALE_STAT, sumGrid, dt);
            }
            catch (Exception ex)
            {
                AppModel.Instance.Logger.FatalCatchEx(ex);
            }
        }
    }
}
