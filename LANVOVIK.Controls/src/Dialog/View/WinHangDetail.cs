/*
 * Shows the hang-order detail dialog over a HangDetailViewModel and keeps its account list in step
 * with the chosen account type. The constructor builds the view model, sizes and may prefill the
 * account combo, hooks window placement and key handling, and then calls AccountSelectionChanged
 * once. Later picks in cmbAccountType call it again. Each call filters the view model's accounts,
 * rebinds cmbAccount, selects the first match and refreshes the view model's quantities. The close
 * button disposes the view model and clears the DataContext before the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using HSUCF.WPF.Controls;
using LANVOVIK.Controls.Dialog.ViewModel;
using LANVOVIK.Controls.Dialog.Model;
using LANVOVIK.Controls.Common;
using HSUCF.WPF.FrameUI.UserControls;

namespace LANVOVIK.Controls.Dialog.View
{
    public partial class WinHangDetail : HsWindow
    {
        HangDetailViewModel vm;
        /// <summary>
        /// Static, so all instances share the last computed position; the Loaded handler assigns
        /// both values before reading them, so the -1 start values never place a window.
        /// </summary>
        private static double winLeft = -1;
        private static double winTop = -1;
        private string customerNO;
        private string delistPrice;//委托专用
        public WinHangDetail(HangTradeModel model, string entrustWay, bool isMulty = false, decimal totalAmount = 0, int selectAccoutIndex = 0)
        {
            InitializeComponent();
            vm = new HangDetailViewModel(model, isMulty, totalAmount, selectAccoutIndex);
            this.DataContext = vm;
            vm.EntrustWay = entrustWay;
            if(MainWindow.verticalList == true)
            {
                cmbAccount.Width = 139;
                cmbAccount.Height = 25;
            }
            else
            {
                cmbAccount.Width = 115;
                cmbAccount.Height = 25;
            }
            //轮询账号使用02资金账号
            if (AutoOrderCon.IsCycleOrder)
            {
                // In cycle-order mode the combo starts with the simulated accounts for
                // MainWindow.custInfo, which supply the SelectedValue read below until
                // AccountSelectionChanged replaces ItemsSource.
                cmbAccount.ItemsSource = AutoOrderCon.GetSimulateAccountInfo(MainWindow.custInfo);
            }
            // Once loaded (its size known), the window is placed right of centre and vertically centred on the tab, below its top
            // margin. For example, a tab 1200 wide with a window 300 wide gives Left 600.
            this.Loaded += (s, e) =>
            {
                winLeft = MainWindow.CurrenTab.ActualWidth - this.ActualWidth * 2;
                winTop = (MainWindow.CurrenTab.ActualHeight - this.ActualHeight) / 2 + MainWindow.CurrenTab.Margin.Top;


                //弹出窗口位置改变，使弹出窗口在所有挂牌量的3/4位置，避免遮挡重要数据
                if (MainWindow.musicGroupBoardNames != null)
                {
                    if (MainWindow.musicGroupBoardNames.Count != 0)
                    {
                        // When board names exist, the window sits further right: a tab 1200 wide
                        // and a window 300 wide give 1200 - 300 - 100 = 800.
                        winLeft = MainWindow.CurrenTab.ActualWidth - this.ActualWidth - 100;
                    }
                }
                this.Left = winLeft;
                this.Top = winTop;
            };
            customerNO = MainWindow._AccoutNO;
            txtCustomer.Text = customerNO;

            this.PreviewKeyDown += (a, b) =>
            {
                // Marking ImeProcessed keys as handled keeps input-method composition away from
                // the window's controls.
                if (b.Key == Key.ImeProcessed)
                {
                    b.Handled = true;
                }
            };

            //挂牌 弹框里账户下拉框默认展示上次点击账户
            string accountType = cmbAccount.SelectedValue == null ? "" : cmbAccount.SelectedValue.ToString();

            // Codes 11 and 12 both load the filter for code 11. A null, empty or unmatched value
            // falls to -1, the default filter.
            if (accountType == "11" || accountType == "12")//快速交易账户
            {
                AccountSelectionChanged("11");
            }
            else if (accountType == "15")//深股通账户
            {
                AccountSelectionChanged("15");
            }
            else if (accountType == "16")//27资金账户
            {
                AccountSelectionChanged("16");
            }
            else
            {
                AccountSelectionChanged("-1");
            }

        }

        public HangDetailViewModel GetVM()
        {
            return vm;
        }
        /// <summary>
        /// The view model is disposed and detached first so nothing stays bound to it once the
        /// window closes.
        /// </summary>
        private void CloseCurWin()
        {
            if (vm != null)
            {
                vm.Dispose();
                this.DataContext = null;
            }
            this.Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            CloseCurWin();
        }

        private void Load_SetFocus(object sender, RoutedEventArgs e)
        {
            // HsWindow_Loaded reads neither argument, so null is passed for both.
            this.HsWindow_Loaded(null, null);
        }

        private void HsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //焦点
            if (cmbAccount.Items.Count == 0 || cmbAccount.SelectedItem == null)
            {
                cmbAccountType.Focus();
            }
        }

        private void cmbAccountType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No selection gives an empty string, which reaches the default filter.
            string value = cmbAccountType.SelectedValue == null ? "" : cmbAccountType.SelectedValue.ToString();
            AccountSelectionChanged(value);
        }


        /// <summary>
        /// 账户选择函数
        /// 在选中账户类型为快速交易账户时，去除 账户下拉框结构的不变性
        /// 修改为可变结构，将快速交易账户与快速交易-担保品账户分开，
        /// </summary>
        /// <param name="type"></param>
        private void AccountSelectionChanged(string type)
        {
            List<StockAccountModel> accountlist = vm.AllCustAccoutInfo;

            List<StockAccountModel> linq = new List<StockAccountModel>();
            switch (type)
            {
                //快速交易账户的类型
                case "11":
                    linq = accountlist.Where(a => a.TypeOfCASHChange == "5" && (a.ExchangeType == "SH" || a.ExchangeType == "SZ")).ToList();
                    break;
                //快速交易-担保品账户 的类型
                case "12":
                    linq = accountlist.Where(a => a.TypeOfCASHChange == "1" && (a.ExchangeType == "SH" || a.ExchangeType == "SZ") && a.MoneyType == "cny").ToList();
                    break;
                case "15":
                    linq = accountlist.Where(a => a.TypeOfCASHChange == "6" && (a.ExchangeType == "SH" || a.ExchangeType == "SZ")).ToList();
                    break;
                case "16":
                    linq = accountlist.Where(a => a.TypeOfCASHChange == "5" && (a.ExchangeType == "HK" && a.MoneyType == "hks")).ToList();
                    break;
                default:
                    // The default keeps each non-HK account whose TypeOfCASHChange is none of 5, 1
                    // or 6, the values used by the named cases.
                    linq = accountlist.Where(a => a.ExchangeType != "HK" && !(a.TypeOfCASHChange == "5" || a.TypeOfCASHChange == "1" || a.TypeOfCASHChange == "6")).ToList();
                    break;
            }
            {
                
                // With no matching account the message offers only OK; the window then closes and
                // returns before linq.First() below, so that call runs only with at least one
                // account.
                if(linq == null || linq.Count == 0)
                {
                   bool foreverbool = true;
                    while(foreverbool)
                    {
                        if(MessageBoxResult.OK == ExtMessageBox.Show("账户异常，请稍后再试", "提示", MessageBoxButton.OK))
                        {
                            foreverbool = false;
                            this.Close();
                            return;
                        }
                    }
                }
                
                cmbAccount.ItemsSource = HsUtil.Convert<StockAccountModel>.ConvertModelListToViewList(linq).DefaultView;
                vm.SelectedAccountModel = linq.FirstOrDefault();
                // The shown customer number follows the first matching account, replacing the one
                // taken from MainWindow._AccoutNO.
                txtCustomer.Text = customerNO = linq.First().CustomerNO;
                if (!AutoOrderCon.IsCycleOrder)
                {
                    this.Title = "担保品买入-" + vm.SelectedAccountModel.Alias;
                }
                else
                {
                    this.Title = "快速交易-担保品自动买入-" + vm.SelectedAccountModel.Alias;
                }
                //趟数转股数，必须在RefreshHangMaxQuantity之前做，因为刷新的时候会用到小单量
                if (!vm.LastIsAmountEditMode && vm.HangAmount != 0)
                {
                    vm.HangAmount *= vm.SelectedLotSize;
                }
                vm.RefreshHangMaxQuantity();

                if (!vm.LastIsAmountEditMode && vm.HangAmount != 0)
                {
                    vm.HangAmount /= vm.SelectedLotSize;
                }
                vm.RefreshTradeQuantity();

                // Assigning null and then the saved value makes the second assignment differ from
                // the current one, so any change handling in the setter sees a change even though
                // the account type is the same.
                string temp = vm.SelectedAccountType;
                vm.SelectedAccountType = null;
                vm.SelectedAccountType = temp;
            }
        }
    }
}
