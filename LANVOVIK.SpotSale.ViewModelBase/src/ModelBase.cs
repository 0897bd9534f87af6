namespace LANVOVIK.SpotSale.ViewModelBase
{
    /// <summary>
    /// A row of a query grid: its number in the grid, whether a setter has changed it, and whether
    /// the row's order can be withdrawn (only a row class that knows its order's status says so).
    /// </summary>
    public class ModelBase : HSUCF.WPF.Core.ViewModelBase
    {
        protected bool isModified;
        private int index;
        private bool isCanWithdrawShow;

        /// <summary>序号</summary>
        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }

        /// <summary>是否显示撤单</summary>
        public bool IsCanWithdrawShow
        {
            get { return isCanWithdrawShow; }
            set
            {
                isCanWithdrawShow = value;
                OnPropertyChanged("IsCanWithdrawShow");
            }
        }

        public virtual bool IsCanWithdraw()
        {
            return false;
        }
    }
}
