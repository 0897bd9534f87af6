/*
 * Backs a dialog that submits a delist order against one hung-trade record. The constructor copies
 * fields from a HangTradeModel into bindable properties, fixes the entry mode (defSelectedIndex)
 * and the starting maximum from the multi-select arguments, and then starts a goods-info query.
 * Query callbacks from TradeXhdyInterface filter LstAccount, pick SelectAccount and set
 * MinAmount/MaxAmount; the max-entrust callback then runs the caller's action so the view can
 * recompute quantity. SendEntrust runs CmdDelist, which packs an "ENTRUST" HSAction for
 * H5Business.H5Send, and judges success from ComConvert's message text.
 */
using COM.Model;
using COM.TradeCore;
using LANVOVIK.Controls.Dialog.Model;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    /// <summary>
    /// Implements the shared trade-dialog interfaces so a common entrust flow can drive the dialog.
    /// Of those members, only SendEntrust and IsShowResult do real work; the rest return fixed
    /// values or do nothing.
    /// </summary>
    public class HangDetailViewModel : ViewModelBase, ISendEntrust, IXHTYCheckInput, ICheckInput, IXHTYSetFocus, ISetTradeFocus
    {
        #region 交易账号变化
        public List<TradeAccountModel> TradeAccountList { get; set; }

        public List<AccountTypeModel> AccountTypeList { get; set; }

        public List<TradeAccountModel> TradeAccount { get; set; }

        public int SelectedIndex { get; set; }

        public int SelectIndex { get; set; }
        #endregion

        private bool canContinue;
        /// <summary>
        /// Set to "--" whenever a non-null account is passed to OnSelectAccountChange.
        /// </summary>
        string _strMax;

        bool isBuy;
        bool isOK;
        /// <summary>
        /// The record passed to the constructor. DelistGood refuses to send while it is null, and
        /// GetGoodsAccount reads its StockCode and Market.
        /// </summary>
        HangTradeModel targetModel;
        /// <summary>
        /// Copied from the model and sent as the "entrustBs" action parameter. The account and
        /// max-entrust queries pass CommunicationHelper.EntrustBs instead of this field.
        /// </summary>
        string entrustBs;
        decimal upPrice;
        decimal downPrice;
        decimal minAmount;
        /// <summary>
        /// Invoked at the end of CallbackMaxEmtrust whenever the reply has at least one row.
        /// </summary>
        Action _action;  //添加action的目的是因为这个页面的价格输入后会计算委托数量
        /// <summary>
        /// When true, MaxAmount keeps the totalAmount given to the constructor, and
        /// CallbackMaxEmtrust does not replace it.
        /// </summary>
        bool m_isMulty = false;

        #region 入参model
        public decimal MinAmount
        {
            get { return minAmount; }
            set { SetProperty(ref minAmount, value); }
        }

        private decimal maxAmount;
        public decimal MaxAmount
        {
            get { return maxAmount; }
            set { SetProperty(ref maxAmount, value); }
        }

        private bool isNoname;
        public bool IsNoName
        {
            get { return isNoname; }
            set { SetProperty(ref isNoname, value); }
        }

        private string stockCode;
        public string StockCode
        {
            get { return stockCode; }
            set { SetProperty(ref stockCode, value); }
        }

        private string stockName;
        public string StockName
        {
            get { return stockName; }
            set { SetProperty(ref stockName, value); }
        }

        private decimal hangAmount;
        public decimal HangAmount
        {
            get { return hangAmount; }
            set { SetProperty(ref hangAmount, value); }
        }

        private decimal delistAmount;
        public decimal DelistAmount
        {
            get { return delistAmount; }
            set { SetProperty(ref delistAmount, value); }
        }

        List<TradeAccountModel> lstAccount;
        public List<TradeAccountModel> LstAccount
        {
            get { return lstAccount; }
            set { SetProperty(ref lstAccount, value); }
        }

        TradeAccountModel selectAccount;
        public TradeAccountModel SelectAccount
        {
            get { return selectAccount; }
            set { SetProperty(ref selectAccount, value); }
        }

        private bool enableOK;
        public bool EnableOK
        {
            get { return enableOK; }
            set { SetProperty(ref enableOK, value); }
        }

        
        private bool focusAccount;
        public bool FocusAccount
        {
            get { return focusAccount; }
            set { SetProperty(ref focusAccount, value); }
        }

        
        private bool focusAmount;
        public bool FocusAmount
        {
            get { return focusAmount; }
            set { SetProperty(ref focusAmount, value); }
        }

        private int stepAmount;   //委托步长
        public int StepAmount
        {
            get { return stepAmount; }
            set { SetProperty(ref stepAmount, value); }
        }
        #endregion
        /// <summary>
        /// 代表点击接受调用的是哪个入口
        /// </summary>
        private int defSelectedIndex;

        /// <summary>
        /// Example: with isMulty true, selectedindex 2 and totalAmount -500, the mode becomes 1 and
        /// the maximum 500. With selectedindex 0 and totalAmount 300, the mode is 0 and the maximum
        /// 300, sign kept. When isMulty is false, the maximum is 0 whatever totalAmount is.
        /// </summary>
        public HangDetailViewModel(HangTradeModel model, string entrsutWay, Action action, bool isMulty = false, decimal totalAmount = 0, int selectedindex = 0)
        {
            LstAccount = new List<TradeAccountModel>();
            targetModel = model;
            entrustBs = model.EntrustBs;
            m_isMulty = isMulty;

            StockName = model.CodeName;
            StockCode = model.StockCode;
            IsNoName = model.IsNoName;
            downPrice = model.DownPrice;
            upPrice = model.UpPrice;

            HangAmount = model.HangAmount;
            DelistAmount = model.DelistAmount;

            if (m_isMulty)
            {
                //如果是多选，commandparam 里会传一个totalamount过来
                if (selectedindex == 0)
                {
                    defSelectedIndex = 0;
                    // Writes the backing field, not MaxAmount, so no property-change notification
                    // is raised during construction. The same holds for minAmount further down.
                    maxAmount = totalAmount;
                }
                else
                {
                    defSelectedIndex = 1;
                    maxAmount = Math.Abs(totalAmount);
                }
            }
            else
            {
                defSelectedIndex = 0;
                maxAmount = 0;
            }

            minAmount = model.MinAmount;
            StepAmount = model.StepAmount; //委托步长
            // Keeps the raw index, while defSelectedIndex collapses any nonzero value to 1 and
            // only does so when isMulty is true.
            SelectIndex = selectedindex;
            #region 发请求读取当前登录账户信息
            // Runs before _action is assigned. CallbackGoodInfo does not use _action, so that
            // order does not matter for it.
            GetGoodInfo(model.StockCode);
            #endregion

            _action = action;
        }

        #region 发送请求
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStockChanged(string stockCode)
        {
        }

        /// <summary>
        /// 交易账号选择变动
        /// </summary>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSelectAccountChange(TradeAccountModel value)
        {
            // A null selection leaves the current limits untouched.
            if (value == null)
                return;

            #region 不存在开仓 变更选中账户时，需重新取委托最大最小
            // Changing account clears both limits through the properties, so bound views see 0
            // until a new max-entrust reply arrives.
            _strMax = "--";
            MinAmount = 0;
            MaxAmount = 0;
            #endregion
        }
        #endregion

        #region 请求
        #region 获取这个标的下所有账户信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetGoodInfo(string code)
        {
            List<object> lstParam = new List<object>();
            lstParam.Add(code);

            // The first delegate issues the request and the reply is routed to CallbackGoodInfo.
            // The second delegate is left empty.
            this.CallTridNoLoading(
               delegate
               {
                   TradeXhdyInterface.QueryGoodsInfo(CallbackGoodInfo, lstParam);
               },
               delegate
               {
               }
           );
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CallbackGoodInfo(HSUCF.Communication.IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Only the first row is inspected, and an empty or null table leaves LstAccount
            // unchanged.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                if (defSelectedIndex == 1)
                {
                    if (dataTable.Rows[0]["1081"].ToString() == "1") // 1081    禁止卖出  1-禁止
                    {
                        // List.Remove returns false without throwing when the active account is
                        // not in the list.
                        LstAccount.Remove(H5Business.Activeaccount);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 获取账号信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetGoodsAccount()
        {
            List<object> lstParam = new List<object>();
            lstParam.Add(defSelectedIndex); // 1表示拟买入获取买入可用账户，2获取卖出可用账户，不输入表示获取持仓账户信息
            lstParam.Add(""); //拟买卖，待会根据这个取最大可委托数量
            lstParam.Add(targetModel.StockCode);   //委托代码
            lstParam.Add(0);  //委托价格
            lstParam.Add(targetModel.Market);

            // The reply goes to CallbackGoodsAccount, which maps rows to LstAccount by position.
            this.CallTridNoLoading(
                delegate
                {
                    TradeXhdyInterface.QueryGoodsAccount(CallbackGoodsAccount, CommunicationHelper.EntrustBs, lstParam);
                },
                delegate
                {
                }
            );
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CallbackGoodsAccount(HSUCF.Communication.IT2ESBMessage esbmsg, DataTable dataTable)
        {
            object obj = new object();
            lock (obj)
            {
                var rows = dataTable.Rows;
                // Stops at the first row whose "1001" column reads "1". It selects the LstAccount
                // entry at the same index, so rows and list entries are expected to be in the same
                // order and the list must be at least as long as the matched row index.
                for (int initNumber = 0; initNumber < rows.Count; initNumber++)
                {
                    if (rows[initNumber]["1001"].ToString() == "1")
                    {
                        // Assigning through the property raises a change notification. The next
                        // line then sets MaxAmount on that same account object from column "1077".
                        SelectAccount = LstAccount[initNumber];
                        selectAccount.MaxAmount = rows[initNumber]["1077"].ObjToDecimal();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 获得账户余额
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetBalance(string code, string account, decimal price)
        {
            List<object> lstParam = new List<object>();
            lstParam.Add(code);
            lstParam.Add(account);
            lstParam.Add(price);    //查拟买入可用账户，不用传价格，如果要查拟卖出可用账户，传必填

            // The reply goes to CallbackBalance.
            this.CallTridNoLoading(
                delegate
                {
                    TradeXhdyInterface.QueryBalance(CallbackBalance, lstParam);
                },
                delegate
                {
                }
            );
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CallbackBalance(HSUCF.Communication.IT2ESBMessage esbmsg, DataTable dataTable)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetMaxEntrust(TradeAccountModel model, string code, decimal price)
        {
            List<object> lstParam = new List<object>();
            // Sends the fixed code "3". The inline note lists the meanings of 1, 2 and an empty
            // value only.
            lstParam.Add("3");              //1表示拟买入获取买入最大可委托数量，2获取卖出最大可委托数量，不输入表示获取选中账户的买入卖出委托数量信息
            lstParam.Add(model.SecuFlag);       //账户类型
            lstParam.Add("");             //拟买卖，待会根据这个取最大可委托数量
            lstParam.Add(model.MainFlag);   //对方账户类型 深A YA （对方账户代表证券的类型， 看版本机制， 附加信息都已经带出来了）
            lstParam.Add(code);             //委托代码
            lstParam.Add(price);            //委托价格
            lstParam.Add(model.StockType);  //标的类型
            lstParam.Add(model.StkBiz);

            this.CallTridNoLoading(
                delegate
                {
                    TradeXhdyInterface.QueryMaxEntrust(CallbackMaxEmtrust, CommunicationHelper.EntrustBs, lstParam);
                },
                delegate
                {
                }
            );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CallbackMaxEmtrust(HSUCF.Communication.IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // A null or empty reply returns before _action runs, so the view is not told to
            // recompute quantity.
            if (dataTable == null || dataTable.Rows.Count == 0)
                return;

            // Limits change only when the status column "1001" converts to 0. Example: in multi
            // mode with a constructor total of 500, a reply with "1003" = 800 updates MinAmount
            // but leaves MaxAmount at 500.
            if (dataTable.Rows[0]["1001"].ObjToInt() == 0)
            {
                MinAmount = dataTable.Rows[0]["1002"].ObjToDecimal();

                if (!m_isMulty)
                {
                    MaxAmount = dataTable.Rows[0]["1003"].ObjToDecimal();
                }
                
            }

            // Runs whether or not the status was 0, so the caller recomputes quantity even when
            // the limits were left unchanged.
            _action?.Invoke();
        }
        #endregion

        #region 提交
        private UserCommand cmdDelist;
        /// <summary>
        /// 委托命令
        /// </summary>
        public UserCommand CmdDelist
        {
            // Created lazily on first access and reused afterwards, so SendEntrust always gets a
            // non-null command.
            get { return cmdDelist ?? (cmdDelist = new UserCommand(DelistGood)); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelistGood(object obj)
        {
            if (null == targetModel)
            {
                // Reports through ComConvert, so SendEntrust sees a message other than the pass
                // text and returns false with it.
                ComConvert.ShowMessage("错误", "没有输入<标的代码>！");
            }
            else
            {
                HSAction action = new HSAction("ENTRUST");
                action.SetParm("entrustBs", entrustBs);
                action.SetParm("username", "");
                action.SetParm("target", targetModel);
                // The "LstAccount" key carries the single selected account, not the list.
                action.SetParm("LstAccount", SelectAccount);
                // Exact decimal comparison. Example: Delist 100 against Hang 100 sends "0", while
                // 40 against 100 sends "1".
                action.SetParm("isAuto", DelistAmount == HangAmount ? "0" : "1"); // 0：一键清仓 1：部分平仓
                action.SetParm("delistAmount", DelistAmount);
                action.SetParm("hangAmount", HangAmount);
                H5Business.H5Send(action);
            }
        }
        #endregion

        #region 接口实现
        #region ISendEntrust
        /// <summary>
        /// 是否显示信息提示窗口
        /// </summary>
        /// <returns></returns>
        public bool IsShowMsg()
        {
            return true;
        }
        /// <summary>
        /// 乾坤版客户端信息输出内容
        /// </summary>
        /// <returns></returns>
        public string GetMsg()
        {
            return null;
        }
        /// <summary>
        /// 发送委托
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool SendEntrust(out string result)
        {
            // Clears the message before the command runs, because success is judged afterwards
            // solely by comparing that message with a fixed pass text.
            ComConvert.ClearMessage();
            UserCommand cmd = null;
            result = null;
            cmd = CmdDelist;
            if (null != cmd)
            {
                cmd.Execute("");
                // Any other text, including an error shown by DelistGood, is copied into result
                // and makes the call return false.
                if (ComConvert.GetMessage() != "执行通过！")
                {
                    result = ComConvert.GetMessage();
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 为指定操作设置忙标志
        /// <param name="isBusy">是否忙的标记</param>
        /// </summary>
        public void SetBusy(bool isBusy)
        {

        }
        /// <summary>
        /// 是否显示结果窗口
        /// </summary>
        /// <returns></returns>
        public bool IsShowResult()
        {
            // A result window is shown only in mode 1, meaning the constructor received isMulty
            // true with a nonzero selectedindex.
            switch (defSelectedIndex)
            {
                case 0:
                    return false;
                default:
                    return true;
            }
        }
        /// <summary>
        /// 是否清除输入数据
        /// </summary>
        /// <returns></returns>
        public bool IsClearData()
        {
            // Always false, so the shared flow keeps the dialog's inputs after sending.
            return false;
        }
        /// <summary>
        /// 清除输入数据
        /// </summary>
        public void ClearData()
        {

        }
        /// <summary>
        /// 是否刷新查询数据
        /// </summary>
        /// <returns></returns>
        public bool IsRefresh()
        {
            // Always false, so RefreshCurrent's empty body is not relied on after a send.
            return false;
        }
        /// <summary>
        /// 刷新查询数据
        /// </summary>
        public void RefreshCurrent()
        {
        }
        #endregion

        #region ICheckInput
        /// <summary>
        /// 检查代码输入合法性
        /// </summary>
        /// <param name="result">错误信息</param>
        /// <returns>是否合法</returns>
        public bool CheckCode(ref string result)
        {
            // All four checks always pass. Limits such as MinAmount, MaxAmount and StepAmount are
            // not enforced here.
            return true;
        }
        /// <summary>
        /// 检查价格输入合法性
        /// </summary>
        /// <param name="result">错误信息</param>
        /// <returns>是否合法</returns>
        public bool CheckPrice(ref string result)
        {
            return true;
        }
        /// <summary>
        /// 检查数量输入合法性
        /// </summary>
        /// <param name="result">错误信息</param>
        /// <returns>是否合法</returns>
        public bool CheckAmount(ref string result)
        {
            return true;
        }
        /// <summary>
        /// 检查交易账户合法性
        /// </summary>
        /// <param name="result">错误信息</param>
        /// <returns>是否合法</returns>
        public bool CheckTradeAccount(ref string result)
        {
            return true;
        }
        #endregion

        #region ISetTradeFocus
        /// <summary>
        /// 设置代码输入焦点
        /// </summary>
        public void SetCodeFocus()
        {
        }
        /// <summary>
        /// 设置价格输入焦点
        /// </summary>
        public void SetPriceFocus()
        {
        }
        /// <summary>
        /// 设置数量输入焦点
        /// </summary>
        public void SetAmountFocus()
        {
        }
        /// <summary>
        /// 设置交易账户输入焦点
        /// </summary>
        public void SetTradeAccountFocus()
        {
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public string GetResultStr()
        {
            return null;
        }
        #endregion
        #endregion
    }
}
