/*
 * Shows today's deals in a grid built and loaded by DataGridDetailBuilder, with a summary grid
 * filled from the "T2Pro_GetDealInfo" query run against the builder's Session. The parameterless
 * constructor resolves its own grid name, view ID and view model, and wires the summary grid to
 * refresh on load. The other constructor takes all three from the caller and skips that wiring.
 * Callers then use LoadGridPage, which makes every later search refresh the summary as well. Every
 * entry point logs exceptions through FatalCatchEx and swallows them.
 */
using LANVOVIK.Controls.Framework;
using LANVOVIK.Controls.SpotSale;
using LANVOVIK.SpotSale.Pickup.ViewModel;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.T2;
using COM.Model;
using COM.T2;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.SpotSale.Pickup.View
{
    /// <summary>
    /// PQTodayDeal.xaml 的交互逻辑
    /// </summary>
    public partial class PQTodayDeal : Page
    {
        /// <summary>
        /// Set by either constructor; LoadGridPage and RefreshSumGrid dereference it, so if
        /// construction failed and was logged it stays null and those calls fail into their own
        /// catch blocks.
        /// </summary>
        DataGridDetailBuilder builder;
        public PQTodayDeal()
        {
            try
            {
                InitializeComponent();
                // Must follow InitializeComponent, since it uses dgData, cbBS, btnQuery and
                // sumGrid, which the XAML creates.
                CreateDatagrid();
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
                string gridName = "ppDealData";
                int viewID = AppModel.Instance.GetViewID(gridName);
                builder = new DataGridDetailBuilder(this, dgData, cbBS, "HsDataGrid.PQTodayDeal.LocalLayout", btnQuery, null, gridName, viewID);
                builder.LoadRow_SetIndex(SetIndex);
                this.DataContext = new PQTodayDealVM();
                //设置统计表格状态
                sumGrid.Loaded += new RoutedEventHandler(dgSumData_Loaded);
                // Fills the summary once now and again when sumGrid raises Loaded.
                RefreshSumGrid();
            }
            catch (Exception ex)
            {
                AppModel.Instance.Logger.FatalCatchEx(ex);
            }
        }

        /// <summary>
        /// No Loaded hook or initial summary refresh here, so the summary grid stays empty until a
        /// search finishes after LoadGridPage.
        /// </summary>
        public PQTodayDeal(object viewModel, string dgName, int dgID)
        {
            try
            {
                InitializeComponent();
                builder = new DataGridDetailBuilder(this, dgData, cbBS, "HsDataGrid.PQTodayDeal.LocalLayout", btnQuery, null, dgName, dgID);
                builder.LoadRow_SetIndex(SetIndex);
                this.DataContext = viewModel;
            }
            catch (Exception ex)
            {
                AppModel.Instance.Logger.FatalCatchEx(ex);
            }
        }

        private void SetIndex(object sender, DataGridRowEventArgs e)
        {
            try
            {
                var dataRow = e.Row.DataContext as DataRowView;
                if (dataRow != null)
                {
                    // Writes the row's 1-based position into the index column: the third item has
                    // idx 2 and shows 3; an item not found in Items gives -1 and shows 0.
                    int idx = dgData.Items.IndexOf(e.Row.DataContext as DataRowView);
                    dataRow.Row[dgData.IndexField] = idx + 1;
                }
            }
            catch (Exception ex)
            {
                AppModel.Instance.Logger.FatalCatchEx(ex);
            }
        }

        private void dgSumData_Loaded(object sender, RoutedEventArgs e)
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
                DataTable dt = AppModel.Instance.T2.ExecQry("T2Pro_GetDealInfo", builder.Session, 0);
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
