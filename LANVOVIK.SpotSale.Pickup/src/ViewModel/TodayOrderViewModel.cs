/*
 * Backs the grid of today's orders: it queries the day's orders over T2, turns the returned rows
 * into models with running totals, and lets the user cancel or amend one order. A query resets the
 * single summary row and starts an asynchronous request. Callback caches the returned table,
 * parses it on a task, then publishes the list and hides the loading indicator. Cancel and amend
 * store the chosen order in shared fields and pass this instance to SingleTradeCore as its
 * ISendEntrust. The ISendEntrust methods read isSubmitOrder to choose between the revoke-only path
 * and the revoke-then-enter path for the confirmation text, the submission and the result text.
 */
using LANVOVIK.Controls.BizHelper;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.Pickup.View;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using COM.Model;
using COM.T2;
using COM.TradeCore;
using COM.XmlOperate;
using HSUCF.Communication;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using LANVOVIK.Controls.Converter;
using HSUCF.WPF.Controls;

namespace LANVOVIK.SpotSale.Pickup.ViewModel
{
    public class TodayOrderViewModel : DataGridViewModelBase, ISendEntrust, COM.Interface.TradeSP.IDoubleClick
    {
        #region 单例模式
        /// <summary>
        /// The single shared instance, created on the first GetVm call. The constructor is private,
        /// so GetVm is the only way to obtain it.
        /// </summary>
        static TodayOrderViewModel vm;
        TodayOrderViewModel()
        { }
        public static TodayOrderViewModel GetVm()
        {
            if (vm == null)
            {
                vm = new TodayOrderViewModel();
            }
            return TodayOrderViewModel.vm;
        }
       
        #endregion
        #region  字段
        Visibility visOrder = Visibility.Collapsed;
        /// <summary>
        /// Holds exactly one summary row, created lazily by LstSummery. Every total reads and
        /// writes index 0.
        /// </summary>
        ObservableCollection<TodayEntrustSumModel> lstSummery;
        /// <summary>
        /// The order being cancelled or amended. GetMsg and SendEntrust read it, so it must be set
        /// before SendSingleEntrust is called.
        /// </summary>
        TodayEntrustModel cancelModel = null;
        /// <summary>
        /// The amended code, price, amount, account and side, taken from the dialog. It is only
        /// read while isSubmitOrder is true.
        /// </summary>
        ChangeOrderModel changModel;
        bool isSubmitOrder = false;
        /// <summary>
        /// Result of the last SendEntrust. GetResultStr reads it to choose between the success and
        /// failure text.
        /// </summary>
        bool isOK = false;
        /// <summary>
        /// 当日委托表头-字段名
        /// </summary>
        Dictionary<string, string> dicTodayEntrust;
      
        #endregion
        #region 方法

        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="model"></param>
        public void CancelOrder(TodayEntrustModel model)
        {
            // A null model returns before any field changes, so the previous order's state is left
            // as it was.
            if (model == null)
            {
                return;
            }
            cancelModel = model;
            // Forces the cancel branch in the ISendEntrust callbacks, even if a declined amend
            // left the flag set.
            isSubmitOrder = false;
            SingleTradeCore.SendSingleEntrust(this);
        }
        /// <summary>
        /// 改单
        /// </summary>
        /// <param name="model"></param>
        public void ChangeOrder(TodayEntrustModel model)
        {
            // cancelModel is set before the dialog opens, so it changes even when the user closes
            // the dialog without confirming.
            cancelModel = model;
            ChangeOrderWnd wnd = new ChangeOrderWnd(model);
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            bool? rst = wnd.ShowDialog();
            if (rst.HasValue && rst.Value)
            {
                changModel = wnd.changeModel;
                // This flag switches GetMsg, SendEntrust and GetResultStr to the amend branch. IsRefresh
                // clears it after a send, CancelOrder before a cancel (a declined amend leaves it set).
                isSubmitOrder = true;
                SingleTradeCore.SendSingleEntrust(this);
            }
        }
      
        /// <summary>
        /// 双击当日委托: the user picks cancel (Yes) or amend (No) of the order; Cancel leaves it.
        /// </summary>
        public void MouseDoubleClick(object obj)
        {
            TodayEntrustModel model = obj as TodayEntrustModel;
            if (model == null)
            {
                return;
            }
            // The prompt template comes from the display settings, with the order's EntrustNo
            // inserted into its placeholder.
            MessageBoxResult choice = HsMessageBox.Show(Application.Current.MainWindow, string.Format(IniOperate.GetDisplaySetting("TodayOrder", "DoubleClick", enumBizType.Trade), model.EntrustNo), LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNoCancel);
            if (choice == MessageBoxResult.Yes)
            {
                CancelOrder(model);
            }
            else if (choice == MessageBoxResult.No)
            {
                ChangeOrder(model);
            }
        }

        /// <summary>
        /// 当日委托查询
        /// </summary>
        void QueryTodayOrder()
      {
            Visloading = Visibility.Visible;
            // Totals are zeroed before the request. If the query returns no table, DealDt skips
            // the summing and the row stays at zero.
            LstSummery[0].EntrustAmount = 0;
            LstSummery[0].DealAmount = 0;
            LstSummery[0].RevokeAmount = 0;
          // When the request cannot be sent, the cached table and the grid list are cleared and
          // the indicator is hidden here, because Callback will not run.
          if (!T2Func.QueryTodayOrder("19", Callback, 0, "", ""))
          {
              T2Helper.ChangeCMDDateTable(T2FuncCons.QueryTodayOrder, null);//清除原来数据
              LstTodayEntrust = null;
              Visloading = Visibility.Collapsed;
          }
      }
      void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
      {
          // The raw result table is cached under the query's function id before parsing. Export
          // and other T2Helper users can then see it.
          T2Helper.ChangeCMDDateTable(T2FuncCons.QueryTodayOrder, dataTable); //t2查询的结果
          // Parsing runs on a task. The continuation assigns the parsed list and hides the
          // indicator only after DealDt has finished and the totals are written.
          Task.Factory.StartNew(() => DealDt(dataTable)).ContinueWith(t =>
          {
              LstTodayEntrust = t.Result;
              Visloading = Visibility.Collapsed;
          });
      }
      ObservableCollection<TodayEntrustModel> DealDt(DataTable dt)
      {
          ObservableCollection<TodayEntrustModel> observe = new ObservableCollection<TodayEntrustModel>();
          if (dt != null)
          {
              // The map from logical field names to result columns is built on the first non-null
              // table and then reused for every later query.
              if (dicTodayEntrust == null)
              {
                  dicTodayEntrust = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryTodayOrder, "dgvSpotSaleQueryOrder", 
                      new List<string> { "EntrustTime", "ProdCode", "ProdName", "EntrustPrice", "EntrustBs", "EntrustWay", "TradeAccount", "EntrustStatus", "EntrustNo", "EntrustAmount", "DealAmount", "RevokeAmount", "MarketID", "ContractNo", "StrEntrustNo", "ExtraStr1", "ExtraStr2", "ExtraStr3", "ExtraStr4", "ExtraStr5" });
              }

              // Row numbers start at 1. For example, the third row has Index 3.
              var index = 0;
              decimal amountsum = 0, dealsum = 0, revokesum = 0;
              foreach (DataRow dataRow in dt.Rows)
              {
                  index += 1;
                  TodayEntrustModel model = new TodayEntrustModel();
                  model.Index = index;
                  model.EntrustTime = FormatterHelper.DealTime(FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["EntrustTime"]));
                  model.ProdCode = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["ProdCode"]);
                  model.ProdName = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["ProdName"]);
                  model.TradeAccount = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["TradeAccount"]);
                  model.ContractNo = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["ContractNo"]);
                  // The price field is divided by 100. For example, a raw value of 123450 is shown
                  // as 1234.50.
                  model.EntrustPrice = FormatterHelper.GetColDecimalValue(dt, dataRow, dicTodayEntrust["EntrustPrice"]) / 100;
                  model.EntrustBs = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["EntrustBs"]);
                  model.EntrustWay = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["EntrustWay"]);
                  model.EntrustStatus = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["EntrustStatus"]);
                  model.EntrustNo = FormatterHelper.GetColIntValue(dt, dataRow, dicTodayEntrust["EntrustNo"], 0, false);
                  model.EntrustAmount = FormatterHelper.GetColDecimalValue(dt, dataRow, dicTodayEntrust["EntrustAmount"]);
                  model.DealAmount = FormatterHelper.GetColDecimalValue(dt, dataRow, dicTodayEntrust["DealAmount"]);
                  model.RevokeAmount = FormatterHelper.GetColDecimalValue(dt, dataRow, dicTodayEntrust["RevokeAmount"]);
                  model.MarketID = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["MarketID"]);
                  model.StrEntrustNo = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["StrEntrustNo"]);
                  amountsum += model.EntrustAmount;
                  dealsum += model.DealAmount;
                  revokesum += model.RevokeAmount;
                  // The row colour is derived from the buy/sell flag through SpotSellConvert.
                  model.RowForeground = SpotSellConvert.String2Foreground(model.EntrustBs);
                  model.ExtraStr1 = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["ExtraStr1"]);
                  model.ExtraStr2 = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["ExtraStr2"]);
                  model.ExtraStr3 = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["ExtraStr3"]);
                  model.ExtraStr4 = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["ExtraStr4"]);
                  model.ExtraStr5 = FormatterHelper.GetColStringValue(dt, dataRow, dicTodayEntrust["ExtraStr5"]);
                  observe.Add(model);
              }
              // The sums are written only after every row has been read. For example, amounts 10
              // and 5 give an EntrustAmount total of 15.
              LstSummery[0].EntrustAmount = amountsum;
              LstSummery[0].DealAmount = dealsum;
              LstSummery[0].RevokeAmount = revokesum;
          }
          // A null table gives an empty collection, not null, so the grid is cleared rather than
          // left unset.
          return observe;
      }


        #endregion

         #region 重写方法
   
         /// <summary>
         /// A refresh and a query both run the same full reload.
         /// </summary>
         public override void RefreshCurrent()
         {
             QueryTodayOrder();
         }
         protected override void Query(object obj)
         {
             QueryTodayOrder();
         }

         public override bool Export2Excel(string file, out string result)
         {
             // Exports the current list, using the same function id and grid name that DealDt uses
             // to map columns.
             return ExcelHelper.GetExprotLst(T2FuncCons.QueryTodayOrder, "dgvSpotSaleQueryOrder", LstTodayEntrust,file, out result);
         }

         public override bool CanExport()
         {
             // Export is offered only when the list exists and holds at least one order.
             if (LstTodayEntrust == null || LstTodayEntrust.Count <= 0)
             {
                 return false;
             }
             return true;
         }

         #endregion
         #region ISendEntrust 成员

         public bool IsShowMsg()
         {
             return true;
         }

         /// <summary>
         /// Returns an empty string when the settings section is missing. Otherwise it joins the
         /// configured parts into one format string and fills in the code, price and amount.
         /// </summary>
         public string GetMsg()
         {
             List<Tuple<string, string>> tuples = null;
             if (isSubmitOrder)
             {
                 tuples = IniOperate.GetPagePartList(enumBizType.Trade, "ChangeOrder");
                 if (tuples == null)
                 {
                     return string.Empty;
                 }
                 // The amend confirmation shows the new values from changModel, not the original
                 // order.
                 return string.Format(PriceHelper.LinkString(new string[] { 
                   IniOperate.GetContentStr(tuples, "Title"),
                   IniOperate.GetContentStr(tuples, "Code"),
                 IniOperate.GetContentStr(tuples, "Price"), 
                 IniOperate.GetContentStr(tuples,"Amount"),
                 IniOperate.GetContentStr(tuples, "ConfirmEntrust")}),
                    changModel.StockCode, changModel.Price, changModel.Amount);
             }
             else
             {
                 tuples = IniOperate.GetPagePartList(enumBizType.Trade, "CancelOrder");
                 if (tuples == null)
                 {
                     return string.Empty;
                 }
                 // The cancel confirmation shows the original order's code, price and amount from
                 // cancelModel.
                 return string.Format(PriceHelper.LinkString(new string[] { IniOperate.GetContentStr(tuples, "ConfirmEntrust"), 
                 IniOperate.GetContentStr(tuples, "Code"),
                IniOperate.GetContentStr(tuples, "EntrustPrice"), 
                IniOperate.GetContentStr(tuples, "EntrustAmount"),
                IniOperate.GetContentStr(tuples, "ConfirmEntrust")}),
                  cancelModel.ProdCode, cancelModel.EntrustPrice, cancelModel.EntrustAmount);

             }
         }
      

         public bool SendEntrust(out string result)
         {
             if (isSubmitOrder)
             {
                 // An amend revokes the original order and then enters a new one with the dialog's
                 // values. When the revoke fails, no new order is entered and result and isOK
                 // come from the revoke.
                 isOK = T2Func.SubmitRevoke(cancelModel.TradeAccount, cancelModel.EntrustNo.ToString(), out result, cancelModel.ProdCode);
                 if (isOK)
                 {
                     // The new order takes every value from the dialog. Only the two literal flags
                     // are fixed.
                     isOK = T2Func.SubmitEntrust(changModel.Account, changModel.StockCode, changModel.Amount, changModel.Price, "0", "1", changModel.EntrustBs, out result);
                 }
             }
             else
             {
                 // The revoke is sent with the account, the order number as text, and the product
                 // code of the selected order.
                 isOK = T2Func.SubmitRevoke(cancelModel.TradeAccount, cancelModel.EntrustNo.ToString(), out result, cancelModel.ProdCode);
             }
             return isOK;
         }


         public bool IsShowResult()
         {
             return true;
         }
         public bool IsClearData()
         {
             return false;
         }
         public void ClearData()
         {


         }
         /// <summary>
         /// Always returns true. As a side effect it ends amend mode, so the next send defaults to
         /// cancel until ChangeOrder sets the flag again.
         /// </summary>
         public bool IsRefresh()
         {
             if (isSubmitOrder)
             {
                 isSubmitOrder = false;
             }
             return true;
         }

         public void SetBusy(bool isBusy)
         {
             // The busy state goes to the shared LoadingHelper, not to this instance's Visloading.
             LoadingHelper.IsBusy = isBusy;
         }


         /// <summary>
         /// The amend texts are chosen only while isSubmitOrder is still set. Once IsRefresh has
         /// reset the flag, the cancel texts are returned.
         /// </summary>
         public string GetResultStr()
         {
             if (isSubmitOrder)
             {
                 if (isOK)
                 {
                     return IniOperate.GetDisplaySetting("ChangeOrder", "EntrustOK", enumBizType.Trade);
                 }
                 else
                 {
                     return IniOperate.GetDisplaySetting("ChangeOrder", "EntrustFail", enumBizType.Trade);
                 }
             }
             else
             {
                 if (isOK)
                 {
                     return IniOperate.GetDisplaySetting("CancelOrder", "CancelOk", enumBizType.Trade);
                 }
                 else
                 {
                     return IniOperate.GetDisplaySetting("CancelOrder", "CancelFail", enumBizType.Trade);
                 }
             }
         }

         #endregion

        #region 属性
         /// <summary>
         /// Built on first access with a single zeroed row. QueryTodayOrder and DealDt depend on
         /// that row existing at index 0.
         /// </summary>
         public ObservableCollection<TodayEntrustSumModel> LstSummery
         {
             get
             {
                 if (lstSummery == null)
                 {
                     lstSummery = new ObservableCollection<TodayEntrustSumModel>();
                     lstSummery.Add(new TodayEntrustSumModel { EntrustAmount = 0, DealAmount = 0 });
                 }
                 return lstSummery;
             }
         }
        public System.Windows.Visibility VisOrder
        {
            get { return visOrder; }
            set
            {
                // A change notification is raised only when the value actually changes.
                if (visOrder != value)
                {
                    visOrder = value;
                    OnPropertyChanged("VisOrder");
                }
            }
        }
        public ObservableCollection<TodayEntrustModel> LstTodayEntrust
        {
            // The value is stored and read through the base class helpers, keyed by this property.
            get { return GetValue(() => LstTodayEntrust); }
            set { SetValue(() => LstTodayEntrust, value); }
        }
        #endregion
    }
}
