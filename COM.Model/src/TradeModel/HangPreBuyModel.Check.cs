using System.ComponentModel;

namespace COM.Model.TradeModel
{
    /// <summary>The pre-order grid's check mark: which rows a "checked" remove or submit takes. Its change is raised,
    /// as the pages' select all, clear and invert set it from code.</summary>
    public partial class HangPreBuyModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool isCheck = false;
        public bool IsCheck
        {
            get { return isCheck; }
            set
            {
                if (isCheck != value)
                {
                    isCheck = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCheck"));
                }
            }
        }
    }
}
