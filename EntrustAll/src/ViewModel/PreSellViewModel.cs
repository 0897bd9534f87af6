/*
 * Keeps a queue of pending sell orders built from the entry form and sends them to the trading
 * counter, either every row or only the checked rows. Rows are HangPreBuyModel snapshots added by
 * SubmitLocal and kept in LstPreBuy; the select and cancel commands act on their IsCheck flag.
 * SubmitAll and SubmitSelectPre store the mode in isSubmitAll and the row count in selectCounter,
 * then pass the view model to SingleTradeCore as an ISendEntrust. GetMsg, SendEntrust and
 * RefreshCurrent read those fields afterwards. The queue is read through SpotSaleXmlHelper under
 * the "Sell" key, and every counter call passes "2" as its side.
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
    class PreSellViewModel : HangSellViewModel
    {
        /// <summary>
        /// Rows covered by the pending send: the full list size in SubmitAll, or the checked count
        /// in SubmitSelectPre.
        /// </summary>
        private int selectCounter = 0;
        private bool isAllSuccess = false;
        private ObservableCollection<HangPreBuyModel> lstPreBuy;
        private RelayCommand cmdSubmitLocal;
        private UserCommand selectCmd;
        private UserCommand cancelCmd;

        private RelayCommand<object> submitPreCmd;
        /// <summary>
        /// True sends and removes every row; false acts only on checked rows. It starts as true.
        /// </summary>
        private bool isSubmitAll = true;
        private bool enableLocal = true;
        /// <summary>
        /// Collapsed while idle; SetBusy switches it to Visible while a single row is being
        /// submitted.
        /// </summary>
        private Visibility visBusy = System.Windows.Visibility.Collapsed;
        public PreSellViewModel()
            : base()
        {
            GlobalData.RegesitorUpdateVm(this);
            this.lstPreBuy = SpotSaleXmlHelper.GetPreLst("Sell");
        }

        /// <summary>
        /// Sends one row at once. The row leaves the queue on the calling thread before the worker
        /// task calls the counter, so a failed order is not kept. The outcome appears only when
        /// DisplayResult is set.
        /// </summary>
        internal void SubmitSelect(HangPreBuyModel model)
        {
            lstPreBuy.Remove(model);
            SetBusy(true);
            Task.Factory.StartNew(() =>
            {
                string result;
                // IsNoName true maps to "2" and false maps to "1", the same mapping used by every
                // submit path here.
                string isNoNameStr = model.IsNoName ? "2" : "1";
                int sellAmount;
                bool isOK = T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "2", "1", isNoNameStr, string.Empty, string.Empty, out result, out sellAmount);
                if (HangSettings.DisplayResult)
                {
                    string msgHead;
                    if (isOK)
                    {
                        msgHead = IniOperate.GetDisplaySetting("PreSell", "EntrustOK", enumBizType.Spot);
                    }
                    else
                    {
                        msgHead = IniOperate.GetDisplaySetting("PreSell", "EntrustFail", enumBizType.Spot);
                    }
                    // Header text from the PreSell display settings, then the counter's message on
                    // a new line.
                    MsgHelper.ShowMsg(string.Format("{0}\r\n{1}", msgHead, result));
                }
                // Runs on the worker task once the call has returned, clearing the form and hiding
                // the busy overlay for both outcomes.
                ClearData();
                SetBusy(false);

            });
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
        /// <summary>
        /// Joins two PreSell display settings with PriceHelper.LinkString into a format string and
        /// fills its placeholder with selectCounter, for example 2 when two rows are checked.
        /// </summary>
        public override string GetMsg()
        {
            return string.Format(PriceHelper.LinkString(
                IniOperate.GetDisplaySetting("PreSell", "SubmitMultyEntrustInfo", enumBizType.Spot),
                 IniOperate.GetDisplaySetting("PreSell", "ConfirmEntrust", enumBizType.Spot)), selectCounter);
        }

        /// <summary>
        /// Sends each chosen row in list order and does not stop at a failure. Returns true only
        /// when every call succeeded. result keeps the last failure message, so with rows A
        /// failing, B succeeding and C succeeding it returns false with A's message. When no row is
        /// chosen, it returns true with an empty result.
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
                    isOK = T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "2", "1", isNoNameStr,string.Empty,  string.Empty, out resultStr,out sellAmount);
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
                        isOK = T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "2", "1", isNoNameStr, string.Empty, string.Empty, out resultStr, out sellAmount);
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
        /// Removes the rows that were just sent, either all of them or only the checked ones, by
        /// posting the change to the UI dispatcher. In select mode, the rows checked when the
        /// action runs are removed, including any whose send failed.
        /// </summary>
        public override void RefreshCurrent()
        {
            if (isSubmitAll)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(()=> 
                    {
                        this.lstPreBuy.Clear();
                    }));
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(this.RemoveSelect));
            }
        }

        #region ITradePage成员
        /// <summary>
        /// Calls SubHQ(false), then, if an account is selected, re-queries its balance for the
        /// current stock on the sell side ("2").
        /// </summary>
        public override void Refresh()
        {
            this.SubHQ(false);
            if (base.SelectAccount != null)
            {
                base.GetBalance(base.StockCode, base.SelectAccount.TradeAccount, "2");
            }
        }
        #endregion
        #region ITradePage成员

        /// <summary>
        /// Reloads the stored sell queue through the property, so the change notification reaches
        /// the view before the base page loads.
        /// </summary>
        public override void LoadPage()
        {
            LstPreBuy = SpotSaleXmlHelper.GetPreLst("Sell");
            base.LoadPage();
        }
        #endregion

        #region IExcelExportable成员

        /// <summary>
        /// Export is available only when at least one row is queued.
        /// </summary>
        public override bool CanExport()
        {
            return this.lstPreBuy != null && this.lstPreBuy.Count > 0;
        }

        public override string GetUseFor()
        {
            return "预卖出";
        }

        public override bool Export2Excel(string file, out string result)
        {
            // Writes the queued rows to the given file; result carries the outcome text.
            return ExcelHelper.GetExprotLst(990000, "dgvHangPreEntrust", lstPreBuy, file, out result);
        }
        #endregion

        #region ITradePage成员

        /// <summary>
        /// The whole queue is held as one list, so no further page can be fetched.
        /// </summary>
        public override bool CanGetMore()
        {
            return false;
        }

        #endregion
        #region IEntrustSetter成员

        /// <summary>
        /// Set to false during SubmitLocal and restored on both its success and failure paths.
        /// </summary>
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
        #endregion

        #region 命令

        /// <summary>
        /// Commands are built on the first read of their property and reused from the backing field
        /// afterwards.
        /// </summary>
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
        /// The parameter picks the bulk check action handled in SelectCancel.
        /// </summary>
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
        /// A null parameter removes the checked rows; any other value clears the queue.
        /// </summary>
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
        /// A null parameter sends only the checked rows; any other value sends the whole queue.
        /// </summary>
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
        /// Validates the form with CheckXHTYInput, which writes the reason into msgStr on failure,
        /// then queues a snapshot and confirms it. Nothing reaches the counter at this point.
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
            HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("PreSell", "AddPreOk", enumBizType.Spot), LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
            // Clears the form only after a successful add, and does so before EnableLocal is
            // restored; a rejected input is left for correction.
            this.ClearData();
            this.EnableLocal = true;
        }
        /// <summary>
        /// Snapshots the form values into a new row, so later edits to the form do not affect it.
        /// SelectAccount must be non-null because its TradeAccount is read.
        /// </summary>
        private void Add2Lst()
        {
            HangPreBuyModel model = new HangPreBuyModel
            {
                StockCode = this.StockCode,
                StockName = this.StockName,
                OrderAmount = this.Amount,
                OrderPrice = this.Price,
                IsNoName = this.IsNoName,
                TradeAccount = this.SelectAccount.TradeAccount
            };
            Add2LstInternal(model);
        }

        /// <summary>
        /// Creates the collection if none was loaded. It writes the field directly, so no LstPreBuy
        /// notification is raised.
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
        /// 1 checks every row, 0 unchecks every row, and 10 inverts each row. A null parameter, any
        /// other number or an empty queue leaves the rows as they are.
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
        /// Drops queued rows without sending them; a null or empty queue is ignored.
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
        /// Steps i back after each removal because RemoveAt moves the following row into slot i.
        /// Example: with [A, B checked, C checked], i=1 removes B, i returns to 1 and removes C,
        /// and the loop then ends.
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
        /// Returns early on a null or empty queue, so no send starts with zero rows.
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
        /// Stores the mode and count before SingleTradeCore receives control, because GetMsg,
        /// SendEntrust and RefreshCurrent read them.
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
        /// Counts the checked rows. With none checked it returns without sending and leaves
        /// isSubmitAll unchanged.
        /// </summary>
        private void SubmitSelectPre()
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
            // Switched only after at least one checked row is found.
            isSubmitAll = false;
            // The rows were checked when they were queued (SubmitLocal): the batch is sent without
            // checking the entry form, which may be empty by now.
            SingleTradeCore.SendSingleEntrust((ISendEntrust)this);
        }
        #endregion
    }
}
