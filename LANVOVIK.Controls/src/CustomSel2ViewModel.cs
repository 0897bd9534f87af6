/*
 * Holds state for a stock-selection view: a selected list-box item string, two template lists that
 * start out null, and a quote collection whose getter reads QuotationModel.StockDataSource and
 * whose setter goes through AssignmentProperty.
 */
using COM.CCERControl;
using COM.CCERControl.VIEW;
using COM.CommonViewModels;
using COM.Interface;
using COM.Model;
using COM.T2;
using HSUCF.WPF.Core;
using HSUCF.WPF.Core.RelayCommandExt;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace LANVOVIK.Controls
{
    public class CustomSel2ViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field returned by the CurListBoxItem getter; the setter does not assign it
        /// directly but hands the value to AssignmentProperty under the name "CurListBoxItem".
        /// </summary>
        private string curlistBoxItem;
        //保存自定义模板信息
        public string CurListBoxItem
        {

            get
            {
                return curlistBoxItem;
            }
            set
            {
                AssignmentProperty("CurListBoxItem", value);
            }

        }
        /// <summary>
        /// Both lists start as null, so callers must check for null before enumerating them.
        /// </summary>
        public List<TempLateEntity> CustomerTempList = null;
        public List<TempLateEntity> MarketList = null;
        /// <summary>
        /// 获取行情数据
        /// </summary>
        public ObservableCollection<CCERStock> StockDataSource { get => QuotationModel.StockDataSource; set => AssignmentProperty("StockDataSource", value); }
        public CustomSel2ViewModel()
        {
        }
        public void InitialTemplate()
        {
        }
        /// <summary>
        /// 获取对应模板中的股票
        /// </summary>
        /// <param name="selectTemp">模板</param>
        public void GetStockByTemp(TempLateEntity selectTemp)
        {
        }
        /// <summary>
        /// 根据市场代码获取对应市场信息
        /// </summary>
        /// <param name="selectMarket">市场代码</param>
        public void GetStockByMarket(TempLateEntity selectMarket)
        {
        }

    }
}
