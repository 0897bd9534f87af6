using LANVOVIK.Controls.Dialog.Model;
using COM.Model;
using COM.T2;
using COM.TradeCore;
using COM.XmlOperate;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using LANVOVIK.SpotSale.T2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    /// <summary>
    /// 摘牌: lists the open listings of a goods on the other side (the listing hall, T2 QueryHangList),
    /// spreads the amount asked for over them from the chosen price level on, and picks the checked
    /// ones with the user's trade account (T2 HangTrade with the listing's entrust number), one order each.
    /// </summary>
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
            set { SetProperty(ref maxAmount, value); }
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
            set { SetProperty(ref visAll, value); }
        }

        public Visibility Visloading
        {
            get { return visloading; }
            set { SetProperty(ref visloading, value); }
        }

        public bool IsNoName
        {
            get { return isNoName; }
            set { isNoName = value; }
        }

        public ObservableCollection<HangTradeModel> LstHang
        {
            get { return lstHang; }
            set { SetProperty(ref lstHang, value); }
        }

        /// <summary>The account to pick with; a new one asks for its maximum.</summary>
        public TradeAccountModel SelectAccount
        {
            get { return selectAccount; }
            set
            {
                if (SetProperty(ref selectAccount, value))
                {
                    OnSelectAccountChange(value);
                }
            }
        }

        public List<TradeAccountModel> LstAccount
        {
            get { return lstAccount; }
            set { SetProperty(ref lstAccount, value); }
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
            get { return refreshCmd ?? (refreshCmd = new RelayCommand(RefreshCurrent)); }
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
            // The buy side is chosen only when entrustWay is "2", as the buy pages (PickBuy,
            // PgDelistBuy) pass it; any other value, null included, means sell.
            isBuy = entrustWay == "2";
            m_hangAmount = hangAmount;
            close = closeact;

            // The account is assigned first: the goods' account list, asked for below, keeps it
            // chosen when it lists it. No goods is set yet, so no maximum is asked for here.
            SelectAccount = account;

            // With no product, the side is still pushed to the UI, and isCloseWhenNull records
            // that the dialog was opened with nothing to load.
            if (stock == null)
            {
                isBuy = entrustWay == "2";
                SetEntrustWayUI(isBuy);

                isCloseWhenNull = true;
            }
            else
            {
                // The field is set before SetStock runs, so SetStock can already read _curStock.
                _curStock = stock;

                SetStock(_curStock);
            }
        } 
        #endregion

        #region 方法

        /// <summary>
        /// The pick's side and the side of the listings it picks: buying picks the listed sells.
        /// </summary>
        private void SetEntrustWayUI(bool buy)
        {
            entrustBs = buy ? "1" : "2";
            querybs = buy ? "2" : "1";
            strMaxName = buy ? "可买" : "可卖";
        }

        public void GetGoodsAccount()
        {
            T2Func.GetGoodsAccount(_curStock.ProdCode, CallbackGoodsAccount);
        }

        /// <summary>
        /// The user's usable accounts for the goods. The account the window was given stays chosen
        /// when it is listed, else the first is taken.
        /// </summary>
        private void CallbackGoodsAccount(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            List<TradeAccountModel> accounts = new List<TradeAccountModel>();
            if (dataTable != null)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    if (row["account_status"].ToString() != "0")
                    {
                        continue;
                    }
                    accounts.Add(new TradeAccountModel
                    {
                        UserID = row["user_id"].ToString(),
                        UserCode = row["user_code"].ToString(),
                        TradeAccount = row["trade_account"].ToString(),
                        Prop = row["account_property"].ToString(),
                        MarketID = row["market_id"].ToString(),
                        SettlementAccount = row["settlement_account"].ToString(),
                        ShowAccount = row["trade_account"].ToString()
                    });
                }
            }
            TradeAccountList = accounts;
            LstAccount = accounts;
            SelectAccount = accounts.FirstOrDefault(a => selectAccount != null && a.TradeAccount == selectAccount.TradeAccount) ?? accounts.FirstOrDefault();
        }

        /// <summary>用户最大交易量: what the account can buy or sell at the pick's price.</summary>
        protected void GetBalance(string code, string account)
        {
            T2Func.QueryInfo(account, "10", code, GetPrice(), CallbackBalance);
        }

        private void CallbackBalance(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryInfo, dataTable);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                MaxAmount = Convert.ToDecimal(dataTable.Rows[0][isBuy ? "enable_buy" : "enable_sell"]);
                OnPropertyChanged("MaxAmountStr");
            }
        }

        private void OnSelectAccountChange(TradeAccountModel value)
        {
            if (value != null && _curStock != null)
            {
                GetBalance(_curStock.ProdCode, value.TradeAccount);
            }
        }

        /// <summary>
        /// A goods to pick in: its side, the user's accounts for it and the first page of its listings.
        /// </summary>
        internal void SetStock(Stock srcStock)
        {
            _curStock = srcStock;
            SetEntrustWayUI(isBuy);
            GetGoodsAccount();
            RefreshCurrent();
        }

        /// <summary>The price of the first checked listing, else the goods' last price.</summary>
        private decimal GetPrice()
        {
            HangTradeModel first = LstHang?.FirstOrDefault(r => r.IsCheck);
            return first != null ? first.HangPrice : _curStock.LastPx;
        }

        private void ChangeMarketID(string marketID)
        {
        }

        /// <summary>
        /// A page of the listings: the first replaces the list and spreads the amount, a further one
        /// (GetMore) is added to it.
        /// </summary>
        private void CallbackHangTrade(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryHangList, dataTable);
            bool first = lastQueryIndex == 0;
            ObservableCollection<HangTradeModel> rows = DealDt(dataTable, first);
            // The list is replaced, not changed in place, so the window takes it on its own thread.
            LstHang = first ? rows : new ObservableCollection<HangTradeModel>(LstHang.Concat(rows));
            lastQueryIndex += rows.Count;
            isLastPage = rows.Count < T2Data.OnceQueryAmount;
            getChkAmount();
            VisAll = Visibility.Visible;
            Visloading = Visibility.Collapsed;
        }

        /// <summary>The amount of the checked listings.</summary>
        public void getChkAmount()
        {
            ChkAmount = LstHang == null ? 0 : LstHang.Where(r => r.IsCheck).Sum(r => r.DelistAmount);
            OnPropertyChanged("ChkAmount");
        }

        private void CallbackSpliteHangTrade(IT2ESBMessage esbmsg, DataTable dataTable)
        {
        }

        /// <summary>
        /// The listing rows (prices in hundredths become yuan). With initSum the amount asked for is
        /// spread from the first listing of the clicked price level on (SelectedIndex, the level's
        /// number as the five levels give it: 1 the best; 0, no level clicked, also the best), each
        /// taking what it has left. The user's own listings are not usable (Enable) and take none.
        /// </summary>
        private ObservableCollection<HangTradeModel> DealDt(DataTable dt, bool initSum = true)
        {
            ObservableCollection<HangTradeModel> rows = new ObservableCollection<HangTradeModel>();
            if (dt == null)
            {
                return rows;
            }
            foreach (DataRow row in dt.Rows)
            {
                rows.Add(new HangTradeModel
                {
                    HangDate = row["entrust_date"] + " " + row["entrust_time"],
                    StockCode = row["goods_code"].ToString(),
                    StockName = row["goods_name"].ToString(),
                    TargetName = row["user_name"].ToString(),
                    TargetId = row["user_id"].ToString(),
                    HangAmount = Convert.ToDecimal(row["entrust_amount"]),
                    HangPrice = Convert.ToDecimal(row["entrust_price"]) / 100,
                    TradeAccount = row["trade_account"].ToString(),
                    UserId = row["user_id"].ToString(),
                    MarketID = row["market_id"].ToString(),
                    TargetOrderNo = row["entrust_no"].ToString(),
                    EntrustNoStr = row["entrust_no"].ToString(),
                    Enable = row["user_id"].ToString() != GlobalData.UserId
                });
            }
            if (initSum)
            {
                decimal left = m_hangAmount;
                foreach (HangTradeModel row in rows.GroupBy(r => r.HangPrice).Skip(SelectedIndex - 1).SelectMany(g => g).Where(r => r.Enable))
                {
                    if (left <= 0)
                    {
                        break;
                    }
                    row.DelistAmount = Math.Min(left, row.HangAmount);
                    row.IsCheck = true;
                    left -= row.DelistAmount;
                }
                sumAmount = m_hangAmount - left;
            }
            return rows;
        }

        public bool IsShowMsg()
        {
            return TradeSettings.SumbitEntrustInfo;
        }

        public string GetMsg()
        {
            return string.Format("委托方向：摘牌{0}\r\n商品：{1} {2}\r\n账户：{3}\r\n数量：{4}\r\n确认摘牌？", isBuy ? "买入" : "卖出", _curStock.ProdCode, _curStock.ProdName,
                SelectAccount?.TradeAccount, ChkAmount);
        }

        /// <summary>
        /// Picks each checked listing with its amount, at its price, with the chosen account; result
        /// lists each listing's order number or the server's reason. With none checked nothing is sent
        /// and the pick fails; what is picked is taken off the amount asked for, so a refresh does not
        /// spread it again.
        /// </summary>
        public bool SendEntrust(out string result)
        {
            List<string> lines = new List<string>();
            List<HangTradeModel> picks = LstHang.Where(r => r.IsCheck && r.DelistAmount > 0).ToList();
            bool allOK = picks.Count > 0;
            foreach (HangTradeModel row in picks)
            {
                string reason;
                int entrustNo;
                bool ok = LANVOVIK.Trade.HangT2.T2Func.SubmitHangEntrust(SelectAccount?.TradeAccount, row.StockCode, row.DelistAmount, row.HangPrice, entrustBs, "1",
                    IsNoName ? "2" : "1", row.TargetOrderNo, row.TradeAccount, out reason, out entrustNo);
                lines.Add(string.Format("挂牌{0} 摘{1}：{2}", row.TargetOrderNo, row.DelistAmount, ok ? "委托编号" + entrustNo : reason));
                allOK &= ok;
                m_hangAmount -= ok ? row.DelistAmount : 0;
            }
            isOK = allOK;
            result = string.Join("\r\n", lines);
            return allOK;
        }

        public string GetResultStr()
        {
            return isOK ? "摘牌委托已提交" : "摘牌委托失败";
        }

        public void SetBusy(bool isBusy)
        {
            Visloading = isBusy ? Visibility.Visible : Visibility.Collapsed;
        }

        public bool IsShowResult()
        {
            return TradeSettings.DisplayResult;
        }

        public bool IsClearData()
        {
            return TradeSettings.IsClear;
        }

        public void ClearData()
        {
            UnSelectAll();
        }

        public bool IsRefresh()
        {
            return TradeSettings.IsRefresh;
        }

        /// <summary>The first page of the listings again.</summary>
        public void RefreshCurrent()
        {
            lastQueryIndex = 0;
            Visloading = Visibility.Visible;
            LANVOVIK.Trade.HangT2.T2Func.QueryHangList(_curStock.ProdCode, querybs, CallbackHangTrade, 0);
        }

        /// <summary>A listing's check turns over (its whole amount when it had none); without one, all turn on, or off when all were on.</summary>
        private void SelectCancel(object obj)
        {
            HangTradeModel row = obj as HangTradeModel;
            if (row != null)
            {
                if (row.Enable)
                {
                    row.IsCheck = !row.IsCheck;
                    if (row.IsCheck && row.DelistAmount <= 0)
                    {
                        row.DelistAmount = row.HangAmount;
                    }
                }
                getChkAmount();
            }
            else if (LstHang != null && LstHang.Where(r => r.Enable).All(r => r.IsCheck))
            {
                UnSelectAll();
            }
            else
            {
                SelectAll();
            }
        }

        private void UnSelectAll()
        {
            foreach (HangTradeModel row in LstHang ?? new ObservableCollection<HangTradeModel>())
            {
                row.IsCheck = false;
            }
            getChkAmount();
        }

        private void ReverseAll()
        {
            foreach (HangTradeModel row in (LstHang ?? new ObservableCollection<HangTradeModel>()).Where(r => r.Enable))
            {
                SelectCancel(row);
            }
        }

        private void SelectAll()
        {
            foreach (HangTradeModel row in (LstHang ?? new ObservableCollection<HangTradeModel>()).Where(r => r.Enable && !r.IsCheck))
            {
                SelectCancel(row);
            }
        }

        /// <summary>The next page of the listings, while there is one.</summary>
        private void GetMore(object obj)
        {
            if (!isLastPage)
            {
                LANVOVIK.Trade.HangT2.T2Func.QueryHangList(_curStock.ProdCode, querybs, CallbackHangTrade, lastQueryIndex);
            }
        }

        private bool ShowMsg(string msg)
        {
            return MsgHelper.ShowMsg(msg, null) == MessageBoxResult.Yes;
        }

        private bool SyncShowMsg(string msg)
        {
            MsgHelper.ShowMsg(msg);
            return true;
        }

        /// <summary>Picks the checked listings: confirm, send, result, clear and refresh as set.</summary>
        private void MultiTrade(object obj)
        {
            SingleTradeCore.SendSingleEntrust(this);
        }

        private void MultiHangTrade(object obj)
        {
            MultiTrade(obj);
        }

        #endregion
    }
}
