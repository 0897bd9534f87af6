/*
 * Base for batch-order grids. It holds a list of checkable rows and a select command that clears,
 * checks or inverts every row by numeric code. Its submit command sends through SingleTradeCore's
 * ISendEntrust-only path. GetMsg, SendEntrust, SetBusy and GetResultStr are virtual and do nothing
 * by default, for subclasses to fill in. The other ISendEntrust members are fixed: confirmation
 * and results are shown, and data is never cleared or refreshed.
 */
namespace COM.TradeCore.DatagridCore
{
    using HSUCF.WPF.Core;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 批量委托基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DatagridCheckedBase<T> : ViewModelBase, ISendEntrust where T : ModelCheckBase
    {
        /// <summary>
        /// Both commands are created on first read of their property and reused afterwards.
        /// </summary>
        private RelayCommand<int> cmdSelect = null;
        private RelayCommand<object> cmdSubmit = null;
        private List<T> lstData;

        public List<T> LstData
        {
            get
            {
                return this.lstData;
            }
            set
            {
                if (this.lstData != value)
                {
                    this.lstData = value;
                    base.OnPropertyChanged("LstData");
                }
            }
        }

        public RelayCommand<int> CmdSelect
        {
            get
            {
                if (this.cmdSelect == null)
                {
                    this.cmdSelect = new RelayCommand<int>(new Action<int>(this.SelectLst));
                }
                return this.cmdSelect;
            }
        }

        public RelayCommand<object> CmdSubmit
        {
            get
            {
                if (this.cmdSubmit == null)
                {
                    this.cmdSubmit = new RelayCommand<object>(new Action<object>(this.SubmitEntrust));
                }
                return this.cmdSubmit;
            }
        }

        /// <summary>
        /// Codes: 0 unchecks all rows, 1 checks all, and 10 inverts each row. Any other value, and
        /// a null or empty list, does nothing. Example: rows [checked, unchecked] with code 10
        /// become [unchecked, checked].
        /// </summary>
        private void SelectLst(int obj)
        {
            if ((this.lstData != null) && (this.lstData.Count >= 1))
            {
                switch (obj)
                {
                    case 0:
                        this.ClearAll();
                        break;

                    case 1:
                        this.SelectAll();
                        break;

                    case 10:
                        this.ReverseAll();
                        break;
                }
            }
        }

        private void SelectAll()
        {
            // Repeats SelectLst's guard, so a direct call on a null or empty list returns without
            // iterating.
            if (this.CheckLst())
            {
                foreach (T local in this.lstData)
                {
                    local.IsChecked = true;
                }
            }
        }

        private void ReverseAll()
        {
            if (this.CheckLst())
            {
                foreach (T local in this.lstData)
                {
                    local.IsChecked = !local.IsChecked;
                }
            }
        }

        private void ClearAll()
        {
            if (this.CheckLst())
            {
                foreach (T local in this.lstData)
                {
                    local.IsChecked = false;
                }
            }
        }

        private void SubmitEntrust(object obj)
        {
            // This overload runs no code, price or amount check. It goes straight to confirmation
            // with GetMsg, then calls SendEntrust on a background task with SetBusy around it.
            SingleTradeCore.SendSingleEntrust(this);
        }

        private bool CheckLst()
        {
            return ((this.lstData != null) && (this.lstData.Count >= 1));
        }

        #region 虚方法
        public virtual string GetMsg()
        {
            return string.Empty;
        }


        /// <summary>
        /// The default reports failure with an empty result; a subclass overrides this to send the
        /// checked rows.
        /// </summary>
        public virtual bool SendEntrust(out string result)
        {
            result = string.Empty;
            return false;
        }


        /// <summary>
        /// Does nothing by default, so no busy indicator appears during sending unless a subclass
        /// overrides this.
        /// </summary>
        public virtual void SetBusy(bool isBusy)
        {
        }


        public virtual string GetResultStr()
        {
            return string.Empty;
        }

        #endregion

        #region ISendEntrust Members


        /// <summary>
        /// Because this returns true, SendSingleEntrust sends only after the user answers Yes to
        /// the GetMsg dialog.
        /// </summary>
        public bool IsShowMsg()
        {
            return true;
        }

        public bool IsShowResult()
        {
            return true;
        }

        /// <summary>
        /// Returning false here and in IsRefresh means SingleTradeCore never calls ClearData or
        /// RefreshCurrent for grids.
        /// </summary>
        public bool IsClearData()
        {
            return false;
        }

        public void ClearData()
        {
           
        }

        public bool IsRefresh()
        {
            return false;
        }

        public void RefreshCurrent()
        {
            
        }

        #endregion
    }
}
