using COM.Interface.Trade;
using LANVOVIK.Controls.Dialog.Model;
using LANVOVIK.Controls.Dialog.Resources;
using COM.Model;
using COM.Service.HSU;
using COM.TradeCore;
using COM.XmlOperate;
using HSU.CF.Core.Collection;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Controls.Message;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using HSUCF.WPF.Core.Contract;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    public partial class WinHangTradeViewModel : ViewModelBase, ISendEntrust
    {
        #region 变量

        /// <summary>
        /// 用于记录当前的查询价格
        /// </summary>
        private decimal lastQueryPrice = 0;

        /// <summary>
        /// 用于记录当前查询的下标
        /// </summary>
        private int lastQueryIndex = 0;

        /// <summary>
        /// 查价、设置最大同时挂单时的锁，查价保存满最大同时挂单时，会更新此最大数
        /// </summary>
        private object objlock = new object();

        /// <summary>
        /// 是否是最后一页
        /// </summary>
        private bool isLastPage = false;

        /// <summary>
        /// 是否买入
        /// </summary>
        private bool isBuy;

        /// <summary>
        /// Holds the hangAmount given to the constructor.
        /// </summary>
        private decimal m_hangAmount = 0;

        /// <summary>
        /// 关闭
        /// </summary>
        private bool isCloseWhenNull = false;

        /// <summary>
        /// The caller-supplied closeact, stored as passed, null included.
        /// </summary>
        private Action close;

        #endregion

        #region 属性

        /// <summary>
        /// 计算出的总的可买入的数量
        /// </summary>
        private decimal sumAmount = 0;

        private decimal[] maxEntrustAmount;

        /// <summary>
        /// 委托类型
        /// </summary>
        private int _postion;

        /// <summary>
        /// 当前股票
        /// </summary>
        private Stock _curStock;

        /// <summary>
        /// 挂单中买入是"']"卖出是"'["
        /// </summary>
        private string querybs;
        private string strMaxName;

        /// <summary>
        /// 避免切换行情时候查询可用的时候，由于行情源发生变化，从而导致期权委托的值不正确
        /// </summary>
        private string srcMarketID;

        /// <summary>
        /// 用户的委托输入方式（股票类型），用户查价的时候进行可买数据的时候，
        /// 会触发数量变动，由于查价过程用到了切换行情，而切换行情又触发了委托方式的变动，
        /// 所以需要记录用户界面输入的委托类型.
        /// </summary>
        private string entrustBs;

        private Dictionary<string, string> dic;

        private bool isOK;
        /// <summary>
        /// 最大委托数量
        /// </summary>
        private decimal maxAmount;

        /// <summary>
        /// The list area starts hidden while the loading indicator starts visible.
        /// </summary>
        private Visibility visAll = Visibility.Collapsed;

        private Visibility visloading = Visibility.Visible;

        private bool isNoName;

        private ObservableCollection<HangTradeModel> lstHang;

        private TradeAccountModel selectAccount;

        private List<TradeAccountModel> lstAccount;

        private UserCommand moreCmd;

        private UserCommand selectCmd;

        private UserCommand cmdMultiHangTrade;

        private UserCommand cmdMultiTrade;

        private RelayCommand refreshCmd;

        public decimal ChkAmount { get; set; }

        public List<TradeAccountModel> TradeAccountList { get; set; }

        public List<AccountTypeModel> AccountTypeList { get; set; }

        public List<TradeAccountModel> TradeAccount { get; set; }

        public int SelectedIndex { get; set; }

        public int SelectIndex { get; set; }

        /// <summary>
        /// This is read-only; the value changes only through the sumAmount field.
        /// </summary>
        public decimal SumAmount
        {
            get { return sumAmount; }
        }

        public decimal MaxAmount
        {
            get { return maxAmount; }
            set { maxAmount = value; }
        }

        /// <summary>
        /// This returns strMaxName, which is kept apart from MaxAmount and is not derived from it
        /// here.
        /// </summary>
        public string MaxAmountStr
        {
            get { return strMaxName; }
        }

        public Visibility VisAll
        {
            get { return visAll; }
            set { visAll = value; }
        }

        public Visibility Visloading
        {
            get { return visloading; }
            set { visloading = value; }
        }

        public bool IsNoName
        {
            get { return isNoName; }
            set { isNoName = value; }
        }

        public ObservableCollection<HangTradeModel> LstHang
        {
            get { return lstHang; }
            set { lstHang = value; }
        }

        public TradeAccountModel SelectAccount
        {
            get { return selectAccount; }
            set { selectAccount = value; }
        }

        public List<TradeAccountModel> LstAccount
        {
            get { return lstAccount; }
            set { lstAccount = value; }
        }

        #region 命令

        public UserCommand MoreCmd
        {
            // Each command is created on first read and the same instance is returned afterwards,
            // so every binding shares one command.
            get { return moreCmd ?? (moreCmd = new UserCommand(GetMore)); }
        }

        public UserCommand SelectCmd
        {
            get { return selectCmd ?? (selectCmd = new UserCommand(SelectCancel)); }
        }

        public UserCommand CmdMultiHangTrade
        {
            get { return cmdMultiHangTrade ?? (cmdMultiHangTrade = new UserCommand(MultiHangTrade)); }
        }

        private UserCommand CmdMultiTrade
        {
            get { return cmdMultiTrade ?? (cmdMultiTrade = new UserCommand(MultiTrade)); }
        }

        public RelayCommand RefreshCmd
        {
            get { return refreshCmd; }
        }

        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// Builds the dialog state for one product and side. account may be omitted and is then
        /// left null. postionIndex goes to SelectedIndex, not to SelectIndex.
        /// </summary>
        public WinHangTradeViewModel(Stock stock, string entrustWay, int postionIndex, decimal hangAmount, Action closeact, TradeAccountModel account = null)
        {
            SelectedIndex = postionIndex;
            // The buy side is chosen only when entrustWay equals EntrustWay.MNRC; any other value,
            // null included, means sell.
            isBuy = entrustWay == EntrustWay.MNRC;
            m_hangAmount = hangAmount;
            close = closeact;

            // With no product, the side is still pushed to the UI, and isCloseWhenNull records
            // that the dialog was opened with nothing to load.
            if (stock == null)
            {
                isBuy = entrustWay == EntrustWay.MNRC;
                SetEntrustWayUI(isBuy);

                isCloseWhenNull = true;
            }
            else
            {
                // The field is set before SetStock runs, so SetStock can already read _curStock.
                _curStock = stock;

                SetStock(_curStock);
            }

            // The account is assigned last, after either branch has run. The setter only stores
            // the field, so OnSelectAccountChange is not called from here.
            SelectAccount = account;
        } 
        #endregion

        #region 方法

        public void GetGoodsAccount()
        {
        }

        private void CallbackGoodsAccount(IT2ESBMessage esbmsg, DataTable dataTable)
        {
        }

        protected void GetBalance(string code, string account)
        {
        }

        private void CallbackBalance(IT2ESBMessage esbmsg, DataTable dataTable)
        {
        }

        private void OnSelectAccountChange(TradeAccountModel value)
        {
        }

        internal void SetStock(Stock srcStock)
        {
        }

        private decimal GetPrice()
        {
            return 0;
        }

        private void ChangeMarketID(string marketID)
        {
        }

        private void CallbackHangTrade(IT2ESBMessage esbmsg, DataTable dataTable)
        {
        }

        public void getChkAmount()
        {
        }

        private void CallbackSpliteHangTrade(IT2ESBMessage esbmsg, DataTable dataTable)
        {
        }

        private ObservableCollection<HangTradeModel> DealDt(DataTable dt, bool initSum = true)
        {
            return null;
        }

        public bool IsShowMsg()
        {
            return true;
        }

        public string GetMsg()
        {
            return null;
        }

        public bool SendEntrust(out string result)
        {
            result = null;
            return true;
        }

        public string GetResultStr()
        {
            return null;
        }

        public void SetBusy(bool isBusy)
        {
        }

        public bool IsShowResult()
        {
            return true;
        }

        public bool IsClearData()
        {
            return true;
        }

        public void ClearData()
        {
        }

        public bool IsRefresh()
        {
            return true;
        }

        public void RefreshCurrent()
        {
        }

        private void SelectCancel(object obj)
        {
        }

        private void UnSelectAll()
        {
        }

        private void ReverseAll()
        {
        }

        private void SelectAll()
        {
        }

        private void GetMore(object obj)
        {
        }

        private bool ShowMsg(string msg)
        {
            return true;
        }

        private bool SyncShowMsg(string msg)
        {
            return true;
        }

        private void MultiTrade(object obj)
        {
        }

        private void MultiHangTrade(object obj)
        {
        }

        #endregion
    }
}
