using System;
using System.Windows;
using HSUCF.WPF.Controls;
using LANVOVIK.Controls.Dialog.ViewModel;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// 交易设置: the order-entry settings and hot keys of a trade mode (the view model it is handed), saved on OK.
    /// </summary>
    public partial class SysSetWind : HsWindow
    {
        private TradeSysSetBase vm;

        /// <summary>
        /// Run after the settings are saved, so the caller can register the new hot keys.
        /// </summary>
        public Func<bool> ResetCmd { get; set; }

        public SysSetWind()
        {
            InitializeComponent();
        }

        public SysSetWind(TradeSysSetBase vm) : this()
        {
            this.vm = vm;
            vm.ReadConfig();
            this.DataContext = vm;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (vm != null)
            {
                if (!vm.CheckInput())
                {
                    return;
                }
                vm.SaveConfig();
                vm.SaveConfig2Xml();
            }
            ResetCmd?.Invoke();
            this.DialogResult = true;
        }
    }
}
