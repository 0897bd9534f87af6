/*
 * Keeps a queue of pending buy orders that the user builds from the entry form and later sends to
 * the trading counter, either every row or only the checked rows. SubmitLocal validates the form
 * and appends a HangPreBuyModel snapshot to LstPreBuy. The select and cancel commands check,
 * uncheck or drop rows by their IsCheck flag. SubmitAll and SubmitSelectPre record the mode in
 * isSubmitAll and the row count in selectCounter, then pass the view model to SingleTradeCore as
 * an ISendEntrust. GetMsg, SendEntrust and RefreshCurrent read those two fields, so they must be
 * set first. The queue is read through SpotSaleXmlHelper under the "Buy" key, both on construction
 * and in LoadPage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using COM.Layout;
using COM.Model;
using COM.Model.TradeModel;
using COM.TradeCore;
using COM.XmlOperate;
using LANVOVIK.Controls.BizHelper;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using LANVOVIK.Trade.Query;
using LANVOVIK.Trade.HangT2;
using HangSettings = COM.XmlOperate.TradeSettings;

namespace EntrustAll.ViewModel
{
    class PreBuyViewModel : HangBuyViewModel
    {
        public PreBuyViewModel()
            : base()
        {
            GlobalData.RegesitorUpdateVm(this);
            // A buy: the balance queries of HangBuyViewModel read the buy column.
            this.EntrustBS = "1";
            this.lstPreBuy = SpotSaleXmlHelper.GetPreLst("Buy");
        }

        #region 属性

        /// <summary>
        /// Collapsed while idle; SetBusy makes it Visible while a single row is being submitted by
        /// SubmitSelect.
        /// </summary>
        private Visibility visBusy = System.Windows.Visibility.Collapsed;
        public Visibility VisBusy
        {
            get { return visBusy; }
            set
            {
                if (visBusy == value)
                {
                    return;
                }
                visBusy = value;
                OnPropertyChanged("VisBusy");
            }
        }

        /// <summary>
        /// Cleared while SubmitLocal validates and queues a row, and set again on both of its exit
        /// paths.
        /// </summary>
        private bool enableLocal = true;

        public bool EnableLocal
        {
            get { return enableLocal; }
            set
            {
                if (enableLocal == value)
                {
                    return;
                }
                enableLocal = value;
                OnPropertyChanged("EnableLocal");
            }
        }
        private ObservableCollection<HangPreBuyModel> lstPreBuy;

        public ObservableCollection<HangPreBuyModel> LstPreBuy
        {
            get { return lstPreBuy; }
            set
            {
                if (lstPreBuy == value)
                {
                    return;
                }
                lstPreBuy = value;
                OnPropertyChanged("LstPreBuy");
            }
        }
        /// <summary>
        /// Sends one queued row at once. The row leaves the list first, on the calling thread, and
        /// the counter call then runs on a worker task. Because the row is removed before the
        /// outcome is known, a failed order does not stay in the queue. The outcome is shown only
        /// when DisplayResult is set.
        /// </summary>
        internal void SubmitSelect(HangPreBuyModel model)
        {
            lstPreBuy.Remove(model);
            SetBusy(true);
            Task.Factory.StartNew(() =>
            {
                string result;
                // IsNoName true maps to "2" and false maps to "1"; every submit path in this class
                // uses the same mapping.
                string isNoNameStr = model.IsNoName ? "2" : "1";
                int sellAmount;
                // Both "1" arguments are the same in every buy submit; the sell view model passes
                // "2" as the first of them.
                bool isOK = T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "1", "1", isNoNameStr,  string.Empty,  string.Empty, out result,out sellAmount);
                if (HangSettings.DisplayResult)
                {
                    string msgHead;
                    if (isOK)
                    {
                        msgHead = IniOperate.GetDisplaySetting("PreBuy", "EntrustOK", enumBizType.Spot);
                    }
                    else
                    {
                        msgHead = IniOperate.GetDisplaySetting("PreBuy", "EntrustFail", enumBizType.Spot);
                    }
                    // Shows the header text from the PreBuy display settings, then the counter's
                    // message on the next line.
                    MsgHelper.ShowMsg(string.Format("{0}\r\n{1}",msgHead,result));
                }
                
                // Runs on the worker thread after the call returns, clearing the entry form and
                // hiding the busy overlay whatever the outcome.
                ClearData();
                SetBusy(false);

            });
        }
        #endregion

        #region IExcelExportable成员

        /// <summary>
        /// Export is offered only when at least one row is queued.
        /// </summary>
        public override bool CanExport()
        {
            return this.lstPreBuy != null && this.lstPreBuy.Count > 0;
        }

        public override string GetUseFor()
        {
            return "预买入";
        }

        public override bool Export2Excel(string file, out string result)
        {
            // Writes the queued rows to the file, not the entry form; result receives the outcome
            // text.
            return ExcelHelper.GetExprotLst(990000, "dgvHangPreEntrust", lstPreBuy, file, out result);
        }
        #endregion
       
        #region ITradePage成员

        /// <summary>
        /// Re-reads the stored queue and assigns it through the property, so LstPreBuy change
        /// notification is raised before the base page loads.
        /// </summary>
        public override void LoadPage()
        {
            LstPreBuy = SpotSaleXmlHelper.GetPreLst("Buy");
            base.LoadPage();
        }

        public override void SetBusy(bool isBusy)
        {
            if (isBusy)
            {
                VisBusy = Visibility.Visible;
            }
            else
            {
                VisBusy = Visibility.Collapsed;
            }
        }
        #endregion
        #region IEntrustSetter成员
        /// <summary>
        /// Builds the confirmation text: two PreBuy display settings joined by
        /// PriceHelper.LinkString form a format string, and selectCounter fills its placeholder,
        /// for example 3 when three rows are checked.
        /// </summary>
        public override string GetMsg()
        {
            return string.Format(PriceHelper.LinkString(
                IniOperate.GetDisplaySetting("PreBuy", "SubmitMultyEntrustInfo", enumBizType.Spot),
                 IniOperate.GetDisplaySetting("PreBuy", "ConfirmEntrust", enumBizType.Spot)), selectCounter);
        }

        /// <summary>
        /// Number of rows the pending send covers: the full list size for SubmitAll, or the checked
        /// count for SubmitSelectPre.
        /// </summary>
        private int selectCounter = 0;
        private bool isAllSuccess = false;
        /// <summary>
        /// Selects all rows (true) or only checked rows (false) for both SendEntrust and
        /// RefreshCurrent; it starts as true.
        /// </summary>
        private bool isSubmitAll = true;
        /// <summary>
        /// Sends each chosen row in list order and carries on after a failure. Returns true only if
        /// every call succeeded; result holds the message of the last failed call, or stays empty.
        /// Example: A fails, B succeeds, C fails, so it returns false with C's message. When no row
        /// is chosen, it returns true with an empty result.
        /// </summary>
        public override bool SendEntrust(out string result)
        {
            this.isAllSuccess = true;
            string resultLoc = string.Empty;
            string resultStr;
            if (isSubmitAll)
            {
                foreach (HangPreBuyModel model in this.lstPreBuy)
                {
                    string isNoNameStr = model.IsNoName ? "2" : "1";
                    int sellAmount;
                    isOK = T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "1", "1", isNoNameStr,  string.Empty,  string.Empty, out resultStr, out sellAmount);
                    if (!isOK)
                    {
                        resultLoc = resultStr;
                        this.isAllSuccess = false;
                    }
                }
            }
            else
            {
                foreach (HangPreBuyModel model in this.lstPreBuy)
                {
                    if (model.IsCheck)
                    {
                        string isNoNameStr = model.IsNoName ? "2" : "1";
                        int sellAmount;
                        isOK = T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice,"1", "1", isNoNameStr, string.Empty, string.Empty, out resultStr, out sellAmount);
                        if (!isOK)
                        {
                            resultLoc = resultStr;
                            this.isAllSuccess = false;
                        }
                    }
                }
            }
            result = resultLoc;
            return isAllSuccess;
        }

        /// <summary>
        /// Drops the rows that were just sent: all of them, or only the checked ones. The change is
        /// posted to the UI dispatcher so the bound collection is modified on the UI thread. In
        /// select mode, rows are removed by their IsCheck state when the posted action runs,
        /// whether or not their send succeeded.
        /// </summary>
        public override void RefreshCurrent()
        {
            if (isSubmitAll)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(()=> 
                    {
                      lstPreBuy.Clear();
                    }));
               
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(this.RemoveSelect));
            }
        }

        /// <summary>
        /// Calls SubHQ(false), then, if an account is selected, queries the balance for the current
        /// stock on the buy side ("1").
        /// </summary>
        public override void Refresh()
        {
            this.SubHQ(false);
            if (base.SelectAccount != null)
            {
                base.GetBalance(base.StockCode, base.SelectAccount.TradeAccount, "1");
            }
        }

        /// <summary>
        /// The queue is not paged, so there is nothing more to fetch.
        /// </summary>
        public override bool CanGetMore()
        {
            return false;
        }
        #endregion

        #region 命令
        /// <summary>
        /// Each command is created on the first read of its property and cached in its field after
        /// that.
        /// </summary>
        private RelayCommand cmdSubmitLocal;
        public RelayCommand CmdSubmitLocal
        {
            get
            {
                if (cmdSubmitLocal == null)
                {
                    cmdSubmitLocal = new RelayCommand(SubmitLocal);
                }
                return cmdSubmitLocal;
            }
        }

        /// <summary>
        /// The parameter picks the bulk check action; see SelectCancel.
        /// </summary>
        private UserCommand selectCmd;

        public UserCommand SelectCmd
        {
            get
            {
                if (selectCmd == null)
                {
                    selectCmd = new UserCommand(SelectCancel);
                }
                return selectCmd;
            }
        }

        /// <summary>
        /// A null parameter removes only the checked rows; any other value clears the queue.
        /// </summary>
        private UserCommand cancelCmd;

        public UserCommand CancelCmd
        {
            get
            {
                if (cancelCmd == null)
                {
                    cancelCmd = new UserCommand(CancelOrder);
                }
                return cancelCmd;
            }
        }

        /// <summary>
        /// A null parameter submits only the checked rows; any other value submits every queued
        /// row.
        /// </summary>
        private RelayCommand<object> submitPreCmd;

        public RelayCommand<object> SubmitPreCmd
        {
            get
            {
                if (submitPreCmd == null)
                {
                    submitPreCmd = new RelayCommand<object>(SubmitPre);
                }
                return submitPreCmd;
            }
        }
        /// <summary>
        /// Validates the entry form with CheckXHTYInput, which fills msgStr on failure, then queues
        /// a snapshot and confirms it with a message box. Nothing is sent to the counter here.
        /// </summary>
        private void SubmitLocal()
        {
            this.EnableLocal = false;
            string msgStr = string.Empty;
            if (!CheckInputCore.CheckXHTYInput(this, this, ref msgStr))
            {
                HsMessageBox.Show(Application.Current.MainWindow, msgStr, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                this.EnableLocal = true;
                return;
            }
            Add2Lst();
            HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("PreBuy", "AddPreOk", enumBizType.Spot), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
            this.EnableLocal = true;

            // Runs only after a successful add, so a rejected input stays in the form to be
            // corrected.
            this.ClearData();
        }

        /// <summary>
        /// Copies the current form values into a new row, so later edits to the form do not change
        /// it. It reads SelectAccount.TradeAccount, so an account must be selected.
        /// </summary>
        private void Add2Lst()
        {
            HangPreBuyModel model = new HangPreBuyModel
            {
                StockCode=this.StockCode,
                StockName=this.StockName,
                OrderAmount=this.Amount,
                OrderPrice=this.Price,
                IsNoName=this.IsNoName,
                TradeAccount=this.SelectAccount.TradeAccount
            };
            Add2LstInternal(model);
        }

        /// <summary>
        /// Creates the collection on first use if none was loaded. It sets the field directly, so
        /// no LstPreBuy notification is raised.
        /// </summary>
        private void Add2LstInternal(HangPreBuyModel model)
        {
            if (lstPreBuy == null)
            {
                lstPreBuy = new ObservableCollection<HangPreBuyModel>();
            }
            lstPreBuy.Add(model);
        }

        /// <summary>
        /// Applies a bulk check change: 1 checks every row, 0 unchecks every row, and 10 inverts
        /// each row. A null parameter, any other value or an empty queue changes nothing.
        /// </summary>
        private void SelectCancel(object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (lstPreBuy == null || lstPreBuy.Count < 1)
            {
                return;
            }
            int type = Convert.ToInt32(obj);
            switch (type)
            {
                case 1:
                    SelectAll();
                    break;
                case 0:
                    UnSelectAll();
                    break;
                case 10:
                    ReverseAll();
                    break;
                default:
                    break;
            }
        }

        private void ReverseAll()
        {
            foreach (HangPreBuyModel t in lstPreBuy)
            {
                t.IsCheck = !t.IsCheck;
            }
        }

        private void UnSelectAll()
        {
            foreach (HangPreBuyModel t in lstPreBuy)
            {
                t.IsCheck = false;
            }
        }

        private void SelectAll()
        {
            foreach (HangPreBuyModel t in lstPreBuy)
            {
                t.IsCheck = true;
            }
        }

        /// <summary>
        /// Removes rows from the queue without sending them; an empty or null queue is left as it
        /// is.
        /// </summary>
        private void CancelOrder(object obj)
        {
            if (lstPreBuy == null || lstPreBuy.Count < 1)
            {
                return;
            }

            if (obj == null)
            {
                RemoveSelect();
            }
            else
            {
                RemoveAll();
            }
        }

        /// <summary>
        /// Walks by index and steps i back after each removal, because RemoveAt shifts the next row
        /// into slot i. Example: with [A checked, B checked, C], i=0 removes A, i returns to 0 and
        /// removes B, and then C stays.
        /// </summary>
        private void RemoveSelect()
        {
            for (int i = 0; i < lstPreBuy.Count; i++)
            {
                if (lstPreBuy[i].IsCheck)
                {
                    lstPreBuy.RemoveAt(i);
                    i--;
                }
            }
        }

        private void RemoveAll()
        {
            lstPreBuy.Clear();
        }

        /// <summary>
        /// Nothing happens when the queue is null or empty, so SubmitAll never starts a send with
        /// zero rows.
        /// </summary>
        private void SubmitPre(object obj)
        {
            if (lstPreBuy == null || lstPreBuy.Count < 1)
            {
                return;
            }
            if (obj == null)
            {
                SubmitSelectPre();
            }
            else
            {
                SubmitAll();
            }
        }
        /// <summary>
        /// Sets the mode and count read by GetMsg, SendEntrust and RefreshCurrent before control
        /// passes to SingleTradeCore.
        /// </summary>
        private void SubmitAll()
        {
            isSubmitAll = true;
            this.selectCounter = lstPreBuy.Count;
            // The rows were checked when they were queued (SubmitLocal): the batch is sent without
            // checking the entry form, which may be empty by now.
            SingleTradeCore.SendSingleEntrust((ISendEntrust)this);
        }

        /// <summary>
        /// Counts the checked rows. If none are checked, nothing is sent and isSubmitAll keeps its
        /// previous value.
        /// </summary>
        internal void SubmitSelectPre()
        {
            this.selectCounter = 0;
            foreach (HangPreBuyModel t in lstPreBuy)
            {
                if (t.IsCheck)
                {
                    selectCounter++;
                }
            }
            if (selectCounter < 1)
            {
                return;
            }
            // Set only once a non-empty selection is found, so SendEntrust and RefreshCurrent act
            // on the checked rows alone.
            isSubmitAll = false;
            // The rows were checked when they were queued (SubmitLocal): the batch is sent without
            // checking the entry form, which may be empty by now.
            SingleTradeCore.SendSingleEntrust((ISendEntrust)this);
        }
        #endregion
    }
}
