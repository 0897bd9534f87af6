/*
 * Base row with a checked flag that raises "IsChecked" only when the value changes, so
 * DatagridCheckedBase's bulk check, clear and invert updates bound checkboxes row by row.
 */
namespace COM.TradeCore.DatagridCore
{
    using HSUCF.WPF.Core;

    public class ModelCheckBase : ViewModelBase
    {
        private bool isChecked = false;

        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                if (this.isChecked == value)
                {
                    return;
                }
                this.isChecked = value;
                base.OnPropertyChanged("IsChecked");
            }
        }
    }
}
