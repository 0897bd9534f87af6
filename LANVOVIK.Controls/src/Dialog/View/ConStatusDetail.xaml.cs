using System;
using System.Windows;
using HSUCF.WPF.Controls;
using LANVOVIK.Controls.Dialog.ViewModel;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// 连接状态详情: the trade (T2) and quote (H5) links and the version, as the main window reports
    /// them; reconnecting restarts the program through EveRestartApp.
    /// </summary>
    public partial class ConStatusDetail : HsWindow
    {
        private readonly ConStatusDetailViewModel vm = new ConStatusDetailViewModel();

        /// <summary>Asks the owner to restart the program (a new login opens both links again).</summary>
        public event Action EveRestartApp;

        public ConStatusDetail()
        {
            InitializeComponent();
            DataContext = vm;
        }

        public string H5Status
        {
            get { return vm.H5Status; }
            set { vm.H5Status = value; }
        }

        public string T2Status
        {
            get { return vm.T2Status; }
            set { vm.T2Status = value; }
        }

        public string VersionStatus
        {
            get { return vm.VersionStatus; }
            set { vm.VersionStatus = value; }
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            Close();
            EveRestartApp?.Invoke();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
