/*
 * Shares one view model, created on first request, that carries the order rows to confirm and
 * whether the cancel option shows.
 */
using HSUCF.WPF.Core;
using System.Collections.ObjectModel;
using System.Windows;

namespace LANVOVIK.Controls.Dialog
{
    public class EntrustConfirmViewModel : ViewModelBase
    {
        static EntrustConfirmViewModel entrustConfirm = null;

        public static EntrustConfirmViewModel GetEntrustConfirmVm()
        {
            if (entrustConfirm == null)
            {
                entrustConfirm = new EntrustConfirmViewModel();
            }
            return entrustConfirm;
        }

        /// <summary>
        /// Starts null and must be assigned before rows can be added.
        /// </summary>
        public ObservableCollection<EntrustConfirmModel> EntrustConfirmList { get; set; }

        public Visibility isShowCancel { get; set; }
    }
}
