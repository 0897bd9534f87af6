using System;

namespace LANVOVIK.SpotSale.ViewModelBase
{
    /// <summary>
    /// A query grid over a range of days and an optional goods code. The range starts as the last
    /// seven days up to today; the dates of the last query sent (as sent) are kept for its pages.
    /// </summary>
    public abstract class DatagridWithDateViewModel : DataGridViewModelBase
    {
        protected string lastQueryStartDate = string.Empty;
        protected string lastQueryEndDate = string.Empty;
        private DateTime startDate;
        private DateTime endDate;
        private string prodCode = string.Empty;

        protected DatagridWithDateViewModel()
        {
            endDate = DateTime.Now.Date;
            startDate = endDate.AddDays(-7);
        }

        /// <summary>起始日期</summary>
        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        /// <summary>截止日期</summary>
        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        /// <summary>商品代码 (empty: every goods)</summary>
        public string ProdCode
        {
            get { return prodCode; }
            set
            {
                prodCode = value;
                OnPropertyChanged("ProdCode");
            }
        }

        /// <summary>页面加载</summary>
        public virtual void LoadPage()
        {
        }

        /// <summary>页面卸载</summary>
        public virtual void UnLoadPage()
        {
        }
    }
}
