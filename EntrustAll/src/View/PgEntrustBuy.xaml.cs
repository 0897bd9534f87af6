/*
 * Drives a buy or sell entry page: the constructor takes the side code, and "1" selects the buy
 * labels and colour while anything else selects the sell ones. The constructor makes a
 * HangBuyViewModel the page's DataContext and routes price clicks from the quote controls into it.
 * It also points the hold, asset, deal and order grids at the view model's collections. Typing or
 * changing the price clears the view model's follow flag, and the follow flag in turn sets whether
 * the price box is read-only. The export handler fills a Word template from the selected deal row.
 * A validation rule accepts a price only when it is a whole multiple of a fixed step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using LANVOVIK.Controls;
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.Controls.Rules;
using LANVOVIK.Controls.ContrlOperate;
using LANVOVIK.SpotSale.CtrlContent;
using LANVOVIK.SpotSale.T2;
using HangSettings = COM.XmlOperate.TradeSettings;
using LANVOVIK.Trade.Query.Model;
using COM.Interface;
using COM.Model;
using COM.XmlOperate;
using EntrustAll.ViewModel;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using Microsoft.Win32;

namespace EntrustAll.View
{
    /// <summary>
    /// PgEntrustBuy.xaml 的交互逻辑
    /// </summary>
    public partial class PgEntrustBuy : Page, IUpdataUC
    {
        #region 成员变量

        /// <summary>
        /// 界面使用的操作对象
        /// </summary>
        private HangBuyViewModel vm = new HangBuyViewModel();

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public PgEntrustBuy(string entrustBS)
        {
            InitializeComponent();

            // Hidden, not Collapsed, so the anonymous-name checkbox keeps its layout slot when the
            // account may not trade anonymously.
            if (!GlobalData.CanNoName)
            {
                this.chkShowName.Visibility = Visibility.Hidden;
            }            

            // With the follow checkbox collapsed, the price box width is bound one-way to the code
            // box's ActualWidth, so it tracks the code box as that box is laid out or resized.
            if (!LANVOVIKConfig.ShowFollow)
            {
                this.chkFollow.Visibility = Visibility.Collapsed;
                //绑定价格控件宽度属性到代码输入框
                Binding binding = new Binding();
                binding.Path = new PropertyPath(TextBox.ActualWidthProperty);
                binding.Source = txtCode;
                binding.Mode = BindingMode.OneWay;
                this.txtPrice.SetBinding(HsNumericUpDown.WidthProperty, binding);
            }

            this.DataContext = vm;

            // EntrustBS must be assigned before InitBuyContent, which branches on it to choose the
            // buy or sell labels and colour.
            vm.EntrustBS = entrustBS;

            //使用挂卖
            this.InitBuyContent();

            // A price clicked in either the time-sharing control or the five-level position
            // control goes to vm.DealClick. Closing the time control writes its hidden state back
            // to the trade settings.
            this.ctrlTime.PriceClick += vm.DealClick;
            this.ctrlTime.Close += this.UpdateTradeSetting;

            this.ctrlPostion.PriceClick += vm.DealClick;
            this.txtPrice.KeyDown += new KeyEventHandler(TxtPrice_KeyDown);


            // Each grid's columns come from a named layout key paired with the query function that
            // fills that grid.
            FormatterHelper.DisplayDatagrid(dgDeal.Columns, "dgvHangDeal", T2FuncCons.QueryTodayDeal);
            FormatterHelper.DisplayDatagrid(dgAsset.Columns, "dgvSpotSaleQuery", T2FuncCons.QueryAsset);
            FormatterHelper.DisplayDatagrid(dgHold.Columns, "dgvHangHold", T2FuncCons.QueryHold);
            FormatterHelper.DisplayDatagrid(dgOrder.Columns, "dgvHangOrder", T2FuncCons.QueryTodayOrder);

            // The hold and asset grids share the same EntrustDg source; deals and orders each have
            // their own view model.
            this.dgHold.DataContext = vm.EntrustDg;
            this.dgAsset.DataContext = vm.EntrustDg;            
            this.dgDeal.DataContext = vm.VmDeal;
            this.dgOrder.DataContext = vm.VmOrder;

            this.txtCode.Focus();
           
        }

        /// <summary>
        /// Builds a key/value map from the deal row under dgDeal's current cell and hands it to
        /// WordHelper.Export with the bundled voucher template. The file name defaults to the
        /// voucher title, the account and the current time as yyyyMMdd_HHmmss. Any exception raised
        /// before or during the export is caught at the bottom and shown with its message.
        /// </summary>
        private void exportBtn_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // 设置保存对话框
                var saveFileDialog = new SaveFileDialog()
                {
                    Filter = "Word 文件 | *.docx; *.doc ",
                    FileName = string.Format("{0}_{1}_{2}", "成交凭证", GlobalData.Account, DateTime.Now.ToString("yyyyMMdd_HHmmss")),
                    AddExtension = true,
                    OverwritePrompt = true,
                    CheckPathExists = true
                };

                // 打开设置对话框
                if (saveFileDialog.ShowDialog() == true)
                {
                    // The cast expects the current row to be a TodayDealModel; any exception
                    // raised here falls through to the outer catch.
                    LANVOVIK.Trade.Query.Model.TodayDealModel model = (LANVOVIK.Trade.Query.Model.TodayDealModel)this.dgDeal.CurrentCell.Item;

                    var valueDic = new Dictionary<string, string>();

                    // EntrustWay "1" means this account bought, so it fills the buyer slots and
                    // the counterparty fills the seller slots. "2" swaps them. Any other value
                    // leaves all four party keys out of the map.
                    if ("1".Equals(model.EntrustWay)) //买入
                    {
                        valueDic.Add("buyerTradeAccount", GlobalData.Account);
                        valueDic.Add("buyerName", GlobalData.UserFullName);
                        valueDic.Add("sellerTradeAccount", model.OppUserAccount.ToString());
                        valueDic.Add("sellerName", model.OppUserName);
                    }
                    else if ("2".Equals(model.EntrustWay)) //卖出
                    {
                        valueDic.Add("buyerTradeAccount", model.OppUserAccount.ToString());
                        valueDic.Add("buyerName", model.OppUserName);
                        valueDic.Add("sellerTradeAccount", GlobalData.Account);
                        valueDic.Add("sellerName", GlobalData.UserFullName);
                    }

                    valueDic.Add("entrustNo", model.OrderNo);
                    valueDic.Add("businessNo", model.DealNo);
                    // "C" formats as currency in the current culture; the balance below uses the
                    // same format.
                    valueDic.Add("businessPrice", model.DealPrice.ToString("C"));
                    valueDic.Add("businessAmount", model.DealAmount.ToString());
                    // The date part is today's date, not the deal's, joined with the deal's own
                    // time string.
                    valueDic.Add("businessTime", DateTime.Now.ToString("yyyy-MM-dd") + " " + model.DealTime);
                    valueDic.Add("businessBalance", model.DealBalance.ToString("C"));
                    valueDic.Add("moneyType", "人民币");
                    valueDic.Add("yyyy", DateTime.Now.Year.ToString());
                    // Month and day are zero-padded, e.g. March becomes "03", so the template
                    // always gets two digits.
                    valueDic.Add("MM", DateTime.Now.Month.ToString("00"));
                    valueDic.Add("dd", DateTime.Now.Day.ToString("00"));

                    // 调用导出功能
                    var isOk = WordHelper.Export("\\Config\\sys\\Resources\\exchange_evidence_template.docx", saveFileDialog.FileName, valueDic);

                    // Invoke runs synchronously on the UI dispatcher, so the result dialog is
                    // shown before the handler returns.
                    System.Windows.Application.Current.Dispatcher.Invoke(
                       new Action(() =>
                       {
                           if (isOk)
                           {
                               // Yes is the default button; choosing it opens the new file with
                               // the shell's default program for its extension.
                               if (MessageBoxResult.Yes == HsMessageBox.Show(Application.Current.MainWindow,
                                    string.Format("{0}\r\n是否立即打开？", "导出完成"), LANVOVIKConfig.MsgInfo,
                                    MessageBoxButton.YesNo, MessageBoxImage.Asterisk,
                                    MessageBoxResult.Yes))
                               {
                                   // 打开导出文件
                                   try
                                   {
                                       Process.Start(saveFileDialog.FileName);
                                   }
                                   catch (Exception ex)
                                   {
                                       // A failure to open the exported file is only logged,
                                       // because the export itself has already succeeded.
                                       UcfContext.LogError(ex.Message);
                                   }
                               }
                           }
                           else
                           {
                               // A false result from the export shows a generic error with no
                               // detail, unlike the catch below, which passes the exception
                               // message.
                               HsMessageBox.ShowException(Application.Current.MainWindow, "导出文件出错！", "", LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                           }
                       }));
                }
            }
            catch (Exception ex)
            {
                HsMessageBox.ShowException(Application.Current.MainWindow, "导出文件出错！", ex.Message, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 重新获取行情
        /// </summary>
        public void RefreshTimeEntrust()
        {
            // LstTime is set to null before the view model reloads the time-entrust data.
            this.vm.LstTime = null;
            this.vm.RefreshTimeEntrust();
        }

        #endregion

        #region 事件触发

        /// <summary>
        /// 关闭时间委托
        /// </summary>
        private void UpdateTradeSetting()
        {
            // Stores false for the time-position display under the "Hang" section when the time
            // control reports Close.
            XmlGlobal.OrdRansact["Hang"]["IsShowTimePostion"] = false;
        }

        /// <summary>
        /// 价格输入框按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtPrice_KeyDown(object sender, KeyEventArgs e)
        {
            //如果键盘输入就改变跟随状态
            if (LegalInputHelper.IsNumberKey(e.Key))
            {
                // Only number keys count as manual entry; other keys such as arrows or Tab leave
                // the follow flag untouched.
                vm.IsFollow = false;
            }
        }


        /// <summary>
        /// 价格改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPrice_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal?> e)
        {
            //编辑过、选中了关注，则修改状态为不关注
            if (txtPrice.IsGotFocused && vm.IsFollow)
            {
                // Any change while the box has focus is taken as user editing. It clears the
                // follow flag, and the return skips the latest-price comparison.
                vm.IsFollow = false;
                return;
            }

            // An unfocused change that does not match the latest price also ends following. A
            // change equal to vm.latestPrice keeps it.
            if (vm.latestPrice != txtPrice.Value && vm.IsFollow)
                vm.IsFollow = false;
           
        }

        /// <summary>
        ///  关注状态改变事件
        /// </summary>
        /// <param name="isFollow"></param>
        private void isFollowChangeEvent(bool isFollow)
        {
            // While following, the price box is read-only, so only the view model changes it.
            if (isFollow)
               txtPrice.IsReadOnly = true;
            else
                txtPrice.IsReadOnly = false;
        }
        #endregion

        /// <summary>
        /// 初始化买控件显示信息
        /// </summary>
        private void InitBuyContent()
        {
            List<Tuple<string, string>> lstTemp;
            // Both branches set the same controls and differ only in label colour and INI section.
            // If the section list is null, the method returns and the labels keep their XAML
            // defaults.
            if (vm.EntrustBS == "1")    //买入
            {
                this.txtCode.LabelFontBrush = Application.Current.Resources["ssBuyColor"] as SolidColorBrush;
                lstTemp = IniOperate.GetPagePartList(enumBizType.Spec, "Buy");
                if (lstTemp == null) return;
                this.txtCode.LabelContent = IniOperate.GetContentStr(lstTemp, "Code");
                this.txtName.Text = IniOperate.GetContentStr(lstTemp, "Name");
                this.cmbAccount.LabelContent = IniOperate.GetContentStr(lstTemp, "Account");
                this.txtPrice.LabelContent = IniOperate.GetContentStr(lstTemp, "Price");
                this.txtBalance.Text = IniOperate.GetContentStr(lstTemp, "CanUseBalance");
                this.txtAmount.LabelContent = IniOperate.GetContentStr(lstTemp, "Amount");
                this.txtCanAmount.Text = IniOperate.GetContentStr(lstTemp, "CanEntrustAmount");
                this.btnAll.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmountAll");
                this.btn2.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount2");
                this.btn3.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount3");
                this.btn4.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount4");
                this.btnSubmit.Content = IniOperate.GetContentStr(lstTemp, "BtnSubmit");
                // The function list and the anonymous-name label are filled only when the shared
                // base resource list exists.
                if (CNResource.LstEntrustBase == null) return;
                
                // Items are added as Hold, Order, Asset, Deal, the same order as the DgIndex
                // values 0 to 3 set by the T+0 button handlers.
                this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Hold"));
                this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Order"));
                this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Asset"));
                this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Deal"));
                this.chkShowName.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "NoName");

                //QU:动态清空验证规则
                this.txtPrice.ValidationRules = null;

            }
            else    //卖出
            {
                this.txtCode.LabelFontBrush = Application.Current.Resources["ssSellColor"] as SolidColorBrush;
                List<Tuple<string, string>> lstSell = IniOperate.GetPagePartList(enumBizType.Spec, "Sell");
                if (lstSell == null) return;
                this.txtCode.LabelContent = IniOperate.GetContentStr(lstSell, "Code");
                this.txtName.Text = IniOperate.GetContentStr(lstSell, "Name");
                this.cmbAccount.LabelContent = IniOperate.GetContentStr(lstSell, "Account");
                this.txtPrice.LabelContent = IniOperate.GetContentStr(lstSell, "Price");
                this.txtBalance.Text = IniOperate.GetContentStr(lstSell, "CanUseBalance");
                this.txtAmount.LabelContent = IniOperate.GetContentStr(lstSell, "Amount");
                this.txtCanAmount.Text = IniOperate.GetContentStr(lstSell, "CanEntrustAmount");
                this.btnAll.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmountAll");
                this.btn2.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount2");
                this.btn3.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount3");
                this.btn4.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount4");
                this.btnSubmit.Content = IniOperate.GetContentStr(lstSell, "BtnSubmit");

                // Same guard as the buy branch; without the base list, the function list stays
                // empty.
                if (CNResource.LstEntrustBase == null) return;
                this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Hold"));
                this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Order"));
                this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Asset"));
                this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Deal"));
                this.chkShowName.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "NoName");

                //QU:动态清空验证规则
                this.txtPrice.ValidationRules = null;
            }            
        }
        #region 加载时刷新处理

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadBase(object sender, RoutedEventArgs e)
        {
            // Applies the panel visibility settings first, then loads goods accounts. Focus and
            // select-all on the code box let the first keystroke replace any existing code.
            this.Update();
            this.vm.GetGoodsAccount();
            (this.txtCode as UIElement).Focus();
            this.txtCode.SelectAll();
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void Update()
        {
            // Each quote control is shown or hidden from its own setting, so Update can be called
            // again after the settings change.
            PriceHelper.ShowHide(this.ctrlPostion, HangSettings.IsShowFivePostion);
            PriceHelper.ShowHide(this.ctrlTime, HangSettings.IsShowTimePostion);
        }

        #endregion

        /// <summary>
        /// 快捷键支持
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The base call runs first, so other preview handlers still see the key before Enter
            // is intercepted.
            base.OnPreviewKeyDown(e);

            //***********判断WPF触发元素是否是button，则不屏蔽回车***************
            UIElement element = e.OriginalSource as UIElement;
            bool container = element is Button;

            // Enter moves focus to the next element instead of doing its default action. A Button
            // keeps Enter so that it still activates, and the anonymous-name checkbox is left
            // alone. Marking the event handled stops the key going further.
            if (!container && e.Key == Key.Return && !chkShowName.IsKeyboardFocusWithin) //回车进入下一个输入框，多行文本框除外
            {
                e.Handled = true;
                element.MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// 代码框按键时显示键盘精灵
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowKeyboardWizard(object sender, KeyEventArgs e)
        {
            // The keyboard wizard opens only when the setting allows it, and it reports the chosen
            // code back through vm.Update under the Hang business type.
            if (HangSettings.IsUseKeyboard)
                TradeOperate.ShowKeyboardWizard(this.txtCode, e.Key, vm.Update, this.txtCode.Text, (int) enumBizType.Hang);
        }

        private void dgHold_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The selected hold row is passed to the view model; marking the event handled stops
            // the double-click from bubbling further.
            vm.DgDoubleClick(dgHold.SelectedItem);
            e.Handled = true;
        }

        private void cmbAccountType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a selected AccountTypeModel triggers filtering, so clearing the selection
            // leaves the account list unchanged.
            var cmbAccountType = this.cmbAccountType.SelectedItem as AccountTypeModel;
            if (cmbAccountType != null)
                AccountSelectionChanged(cmbAccountType.TypeID);
        }

        /// <summary>
        /// 切换账户
        /// </summary>
        /// <param name="type"></param>
        private void AccountSelectionChanged(string type)
        {
            // The current list is cleared first, so an empty TradeAccountList leaves no accounts.
            // Type "1" keeps accounts whose UserCode is "1"; any other type keeps all whose
            // UserCode is not "1". For example, UserCodes 1, 2, 3 give [1] for type "1" and [2, 3]
            // for type "2". A fresh list is then assigned and the first entry is selected when one
            // exists.
            vm.TradeAccount.Clear();

            if (vm.TradeAccountList.Count > 0)
            {
                if (type == "1") //1:资金账户
                {
                    List<TradeAccountModel> lstTradeAccount = new List<TradeAccountModel>();
                    foreach (TradeAccountModel item in vm.TradeAccountList)
                    {
                        if (item.UserCode == type)
                        {
                            lstTradeAccount.Add(item);
                        }
                    }
                    vm.TradeAccount = lstTradeAccount;
                }
                else
                {
                    List<TradeAccountModel> lstTradeAccount = new List<TradeAccountModel>();
                    foreach (TradeAccountModel item in vm.TradeAccountList)
                    {
                        if (item.UserCode != "1")
                        {
                            lstTradeAccount.Add(item);
                        }
                    }
                    vm.TradeAccount = lstTradeAccount;
                }
                // 若列表有数据默认选择第一个
                if(vm.TradeAccount.Count > 0)
                    vm.SelectedIndex = 0;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree until a TradeMain ancestor is found. If none exists, obj
            // ends as null and the null-conditional call does nothing.
            DependencyObject obj = VisualTreeHelper.GetParent(sender as Button);
            while (obj != null)
            {
                obj = VisualTreeHelper.GetParent(obj);
                if (obj is TradeMain)
                    break;
            }
            ((TradeMain)obj)?.ChangeSubForm(98);

        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Same ancestor search as the export button, but it requests sub-form 99.
            DependencyObject obj = VisualTreeHelper.GetParent(sender as Button);
            while (obj != null)
            {
                obj = VisualTreeHelper.GetParent(obj);
                if (obj is TradeMain)
                    break;
            }
            ((TradeMain)obj)?.ChangeSubForm(99);
        }

        /// <summary>
        /// T+0交易区块 持仓按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTradeHold_Click(object sender, RoutedEventArgs e)
        {
            // DgIndex selects which grid the T+0 block shows: 0 hold, 1 order, 2 fund, 3 deal.
            vm.DgIndex = 0;
        }

        /// <summary>
        /// T+0交易区块 订单按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTradeEntrust_Click(object sender, RoutedEventArgs e)
        {
            vm.DgIndex = 1;
        }

        /// <summary>
        /// T+0交易区块 资金按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTradeFund_Click(object sender, RoutedEventArgs e)
        {
            vm.DgIndex = 2;
        }

        /// <summary>
        /// T+0交易区块 成交按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTradeVolume_Click(object sender, RoutedEventArgs e)
        {
            vm.DgIndex = 3;
        }
    }

    /// <summary>
    /// Accepts a price only when dividing it by the step leaves no remainder, using decimal
    /// arithmetic so that fractional steps are exact.
    /// </summary>
    public class SellPriceValidationRule : System.Windows.Controls.ValidationRule
    {
        private decimal iStepPrice = 0;

        /// <summary>
        /// The step is fixed when the rule is constructed; each Validate call checks against it.
        /// </summary>
        public SellPriceValidationRule(decimal para)
        {
            iStepPrice = para;
        }

        public override System.Windows.Controls.ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            try
            {
                // For example, with step 0.5, a value of 10.5 gives remainder 0 and passes, while
                // 10.3 gives 0.3 and fails.
                if (Convert.ToDecimal(value) % iStepPrice == 0)
                {
                    return new System.Windows.Controls.ValidationResult(true, null);
                }
                else
                {
                    return new System.Windows.Controls.ValidationResult(false, "出价金额必须是" + iStepPrice + "的整数倍！");
                }
            }
            catch
            {
                // A value that Convert.ToDecimal cannot convert, or a step of 0 that makes the
                // modulo throw, gives the same invalid result and message.
                return new System.Windows.Controls.ValidationResult(false, "出价金额必须是" + iStepPrice + "的整数倍！");
            }
        }
    }
}
