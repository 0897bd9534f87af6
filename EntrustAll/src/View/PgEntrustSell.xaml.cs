/*
 * Runs the sell-order page: it sets captions from page configuration, hides optional controls, and
 * makes one HangSellViewModel the DataContext, which the handlers and grids share. The constructor
 * connects the quick-trade panels to the view model and sets up four grids. Their columns come
 * from configuration, and each grid is bound to a part of the view model. On every Loaded event
 * the page reapplies the panel settings and loads goods accounts. Picking an account type filters
 * the view model's full account list into its selectable list. The export and refresh buttons
 * search up the visual tree for the hosting TradeMain and ask it to change the sub-form.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using HSUCF.WPF.Core;

using COM.Interface;
using COM.Model;
using COM.XmlOperate;

using LANVOVIK.SpotSale.CtrlContent;
using LANVOVIK.SpotSale.T2;
using HangSettings = COM.XmlOperate.TradeSettings;
using LANVOVIK.Trade.HangT2;

using EntrustAll.ViewModel;
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.Controls.Rules;
using static COM.Model.GlobalData;


namespace EntrustAll.View
{
    /// <summary>
    /// PgEntrustSell.xaml 的交互逻辑
    /// </summary>
    public partial class PgEntrustSell : Page, IUpdataUC
    {
        /// <summary>
        /// The single view model behind the page; every handler below reads or changes it, and the
        /// grids bind to its sub-models.
        /// </summary>
        HangSellViewModel vm = new HangSellViewModel();
        public PgEntrustSell()
        {
            InitializeComponent();
            //加载XMl配置
            InitContent();
            //隐藏不能无名称买入
            if(!CanNoName)
            {
                // Hidden, not Collapsed, so the checkbox still takes up its layout space.
                chkShowName.Visibility =  Visibility.Hidden;
            }
            //隐藏跟随盘口
            if(!COM.Model.LANVOVIKConfig.ShowFollow)
            {
                chkFollow.Visibility = Visibility.Collapsed;
                // With the follow checkbox collapsed, the price box takes the code box's rendered
                // width; OneWay means the price box's width never flows back to the code box.
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding() { Path = new PropertyPath("ActualWidth"), Source = this.txtCode, Mode = System.Windows.Data.BindingMode.OneWay };
                txtPrice.SetBinding(FrameworkElement.WidthProperty, binding);
            }
            //数据绑定
            this.DataContext = vm;
            //快捷操作区
            ctrlTime.PriceClick += vm.DealClick;//点买
            // Closing the time panel turns off its Hang display setting, so later Update calls
            // read the panel's display flag as off.
            ctrlTime.Close += UpdateTradeSetting;//关闭
            ctrlPostion.PriceClick += vm.DealClick;//五档

            //手动改价格跟随状态
            txtPrice.KeyDown += TxtPrice_KeyDown;

            //买持仓列信息
            FormatterHelper.DisplayDatagrid(dgDeal.Columns, "dgvHangDeal", T2FuncCons.QueryTodayDeal);
            // Each call gets the grid's columns, a configuration key and a query-function
            // constant, so the columns can be set up from configuration.
            FormatterHelper.DisplayDatagrid(dgAsset.Columns, "dgvSpotSaleQuery", T2FuncCons.QueryAsset);
            FormatterHelper.DisplayDatagrid(dgHold.Columns, "dgvHangHold", T2FuncCons.QueryHold);
            FormatterHelper.DisplayDatagrid(dgOrder.Columns, "dgvHangOrder", T2FuncCons.QueryTodayOrder);
            //列绑定实体
            dgHold.DataContext = vm.EntrustDg;
            // Hold and asset grids share the same EntrustDg object as their source.
            dgAsset.DataContext = vm.EntrustDg;
            dgDeal.DataContext = vm.VmDeal;
            dgOrder.DataContext = vm.VmOrder;
        }
        private void UpdateTradeSetting()
        {
            // Only the Hang section's entry is changed; other sections' settings are left as they
            // are.
            XmlGlobal.OrdRansact["Hang"]["IsShowTimePostion"] = false;
        }
        private void TxtPrice_KeyDown(object sender, KeyEventArgs e)
        {
            //如果键盘输入就改变跟随状态
            if(LegalInputHelper.IsNumberKey(e.Key))
            {
                // Only keys that LegalInputHelper counts as number keys mark the price as manual;
                // arrows, Tab and other keys leave following on.
                vm.IsFollow = false;
            }
        }
        void InitContent()
        {
            //从配置文件加载文本信息
            IList<Tuple<string, string>> lstpage = IniOperate.GetPagePartList(enumBizType.ChageCode, "Sell");
            // A missing page section stops everything below, so the buttons and function list also
            // get no text.
            if (null == lstpage) return;

            txtCode.LabelContent = IniOperate.GetContentStr(lstpage, "Code");
            txtName.Text = IniOperate.GetContentStr(lstpage, "Name");
            cmbAccount.LabelContent = IniOperate.GetContentStr(lstpage, "Account");
            txtPrice.LabelContent = IniOperate.GetContentStr(lstpage, "Price");
            txtBalance.Text = IniOperate.GetContentStr(lstpage, "CanUseBalance");
            txtAmount.LabelContent = IniOperate.GetContentStr(lstpage, "Amount");
            txtCanAmount.Text = IniOperate.GetContentStr(lstpage, "CanEntrustAmount");

            // Button captions come from the shared entrust base list, while the submit caption
            // comes from this page's section.
            btnAll.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmountAll");
            btn2.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount2");
            btn3.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount3");
            btn4.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount4");
            btnSubmit.Content = IniOperate.GetContentStr(lstpage, "BtnSubmit");

            // Without the shared base list, the function list stays empty and the no-name checkbox
            // keeps its default content.
            if (null == CNResource.LstEntrustBase) return;
            // Items go in as Hold, Order, Asset, Deal, the same order as the DgIndex values 0 to 3
            // set by the function buttons below.
            lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Hold"));
            lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Order"));
            lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Asset"));
            lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Deal"));

            chkShowName.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "NoName");
        }
        private void LoadBase(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded, so the side panels match the current settings each time the
            // page is shown; the goods accounts are loaded as on the buy page.
            Update();
            vm.GetGoodsAccount();
            // Focus and select-all let a typed code replace the previous one at once.
            txtCode.Focus();
            txtCode.SelectAll();
        }

        public void Update()
        {
            // Public through IUpdataUC so code holding the page can reapply both panel flags
            // without reloading it.
            PriceHelper.ShowHide(ctrlPostion, HangSettings.IsShowFivePostion);
            PriceHelper.ShowHide(ctrlTime, HangSettings.IsShowTimePostion);
        }
        /// <summary>
        /// 操作按钮获取焦点之后，再按enter键时触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            var control = e.OriginalSource as UIElement;
            // Enter on any non-button element moves focus to the next element, like Tab; buttons
            // keep Enter for clicking, and the no-name checkbox is left out so Enter behaves
            // normally there.
            if (!(control is Button) && e.Key == Key.Return && !chkShowName.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        private void ShowKeyboardWizard(object sender, KeyEventArgs e)
        {
            // The wizard opens only when the keyboard setting is on; vm.Update is passed as the
            // callback for the chosen code.
            if (HangSettings.IsUseKeyboard)
            {
                LANVOVIK.Controls.ContrlOperate.TradeOperate.ShowKeyboardWizard(this.txtCode, e.Key, vm.Update, this.txtCode.Text, 1);
            }
        }
        /// <summary>
        /// 买持仓双击时自动填值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgHold_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marked handled before filling values, so the double click does not bubble to parent
            // elements.
            e.Handled = true;
            vm.DgDoubleClick(dgHold.SelectedItem);
        }

        private void cmbAccountType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectModel = cmbAccountType.SelectedItem as AccountTypeModel;
            if (null != selectModel)
            {
                // A cleared selection, or an item that is not an AccountTypeModel, leaves the
                // current account list untouched.
                AccountSelectionChanged(selectModel.TypeID);
            }
        }
        private void AccountSelectionChanged(string type)
        {
            // Cleared first; if the full list is empty, TradeAccount stays empty and SelectedIndex
            // is not changed.
            vm.TradeAccount.Clear();

            if (vm.TradeAccountList.Count > 0)
            {
                // Type "1" keeps only accounts with UserCode "1"; any other type keeps every
                // account whose UserCode is not "1". Example: with UserCodes "1", "2" and "3",
                // type "2" yields two accounts ("2" and "3"), not one.
                if (type == "1")
                {
                    List<TradeAccountModel> cpural = new List<TradeAccountModel>();
                    foreach (var item in vm.TradeAccountList)
                    {
                        if (item.UserCode == type)
                        {
                            cpural.Add(item);
                        }
                    }
                    vm.TradeAccount = cpural;
                }
                else
                {
                    List<TradeAccountModel> cpural = new List<TradeAccountModel>();
                    foreach (var item in vm.TradeAccountList)
                    {
                        if (item.UserCode != "1")
                        {
                            cpural.Add(item);
                        }
                    }
                    vm.TradeAccount = cpural;
                }
                // Selects the first filtered account so that an account is always picked after
                // filtering.
                if (vm.TradeAccount.Count > 0)
                    vm.SelectedIndex = 0;
            }

        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            //向上查找父控件
            var dclObj = System.Windows.Media.VisualTreeHelper.GetParent(sender as Button);
            // Climbs until a TradeMain is found or the root's parent gives null; with no
            // TradeMain, the null-conditional call below does nothing.
            while (null != dclObj)
            {
                dclObj = System.Windows.Media.VisualTreeHelper.GetParent(dclObj);
                if (dclObj is TradeMain)
                {
                    break;
                }
            }

            (dclObj as TradeMain)?.ChangeSubForm(98);
        }

        /// <summary>
        /// Same TradeMain search as export, but requests sub-form 99 instead of 98.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            //向上查找父控件
            var dclObj = System.Windows.Media.VisualTreeHelper.GetParent(sender as Button);
            while (null != dclObj)
            {
                dclObj = System.Windows.Media.VisualTreeHelper.GetParent(dclObj);
                if (dclObj is TradeMain)
                {
                    break;
                }
            }
            (dclObj as TradeMain)?.ChangeSubForm(99);
        }

        #region 功能列表按钮
        private void btnTradeHold_Click(object sender, RoutedEventArgs e)
        {
            // DgIndex picks the visible grid: 0 hold, 1 order, 2 asset, 3 deal, matching the
            // function list order.
            vm.DgIndex = 0;
        }

        private void btnTradeEntrust_Click(object sender, RoutedEventArgs e)
        {
            vm.DgIndex = 1;
        }

        private void btnTradeFund_Click(object sender, RoutedEventArgs e)
        {
            vm.DgIndex = 2;
        }

        private void btnTradeVolume_Click(object sender, RoutedEventArgs e)
        {
            vm.DgIndex = 3;
        }
        #endregion
    }
}
