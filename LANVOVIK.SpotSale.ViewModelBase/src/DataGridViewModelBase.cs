using System.Windows;
using COM.Model;

namespace LANVOVIK.SpotSale.ViewModelBase
{
    /// <summary>
    /// The view model of a query grid: the query (QueryCommand runs Query with the command's
    /// parameter), the refresh of the current query, the paging state, the loading spinner and the
    /// export of the grid. index is the first row of the page asked last, isLast is set once a page
    /// came back short, isMoreGetting while a page is on its way.
    /// </summary>
    public abstract class DataGridViewModelBase : HSUCF.WPF.Core.ViewModelBase
    {
        protected int index;
        protected bool isLast;
        protected bool isMoreGetting;
        private Visibility visloading = Visibility.Collapsed;
        private UserCommand queryCommand;

        /// <summary>加载圈可见性</summary>
        public Visibility Visloading
        {
            get { return visloading; }
            set
            {
                if (visloading != value)
                {
                    visloading = value;
                    OnPropertyChanged("Visloading");
                }
            }
        }

        /// <summary>查询命令</summary>
        public UserCommand QueryCommand
        {
            get
            {
                if (queryCommand == null)
                {
                    queryCommand = new UserCommand(Query);
                }
                return queryCommand;
            }
        }

        /// <summary>查询: by default the current query again.</summary>
        protected virtual void Query(object obj)
        {
            RefreshCurrent();
        }

        /// <summary>刷新当前查询</summary>
        public abstract void RefreshCurrent();

        public void Refresh()
        {
            RefreshCurrent();
        }

        /// <summary>获取更多: a grid that pages asks for its next page here.</summary>
        public virtual void GetMore()
        {
        }

        public bool HasMore()
        {
            return !isLast;
        }

        public bool IsMoreGetting()
        {
            return isMoreGetting;
        }

        public abstract bool CanExport();

        /// <summary>导出: a grid with nothing of its own to export writes nothing.</summary>
        public virtual bool Export2Excel(string file, out string result)
        {
            result = string.Empty;
            return false;
        }
    }
}
