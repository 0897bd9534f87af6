/*
 * Serves as a WPF view model for a sell-order screen. It exposes price, price step, price format,
 * balance, button visibility, accounts, holdings and focus flags to bindings. Some setters raise
 * change notifications, and the MaketId and DgIndex setters also call their change handlers. The
 * holdings, today's orders and today's deals view models are exposed through getter-only
 * properties. The export methods report success and availability without conditions.
 */
using COM.Interface;
using COM.Model;
using COM.Public;
using COM.StaticClass;
using COM.TradeCore;
using COM.XmlOperate;
using LANVOVIK.Controls.UserControlView.PickUpStock;
using HSUCF.Communication;
using LANVOVIK.SpotSale.Pickup.Views;
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.Pickup.ViewModel;
using Alnonex.Framework.H5Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Threading;

namespace LANVOVIK.SpotSale.EntrustAll.ViewModel
{
    /// <summary>
    /// 卖出操作VIEWMODEL
    /// </summary>
    public class SellViewModel : SpotSaleBase, ITradeFunc, IExport2File, ITradeViewModelSet, IUpdataUC
    {
        static object o = new object();

        #region Track
        /// <summary>
        /// Backing field for MaketId. Writing through the property stores the value and then calls
        /// OnMarketIdChange with it, but writing the field directly skips that handler.
        /// </summary>
        private string marketId;
        /// <summary>
        /// 市场
        /// </summary>
        public string MaketId { get { return marketId; } set { marketId = value; OnMarketIdChange(value); } }

        private AssetAndHoldViewModel entrustDg;
        /// <summary>
        /// 资账卡明细
        /// </summary>
        public AssetAndHoldViewModel EntrustDg { get { return entrustDg; } }

        private TodayOrderViewModel vmOrder;
        /// <summary>
        /// 当日委托
        /// </summary>
        public TodayOrderViewModel VmOrder { get { return vmOrder; } }

        private TodayDealViewModel vmDeal;
        /// <summary>
        /// 当日成交
        /// </summary>
        public TodayDealViewModel VmDeal { get { return vmDeal; } }

        /// <summary>
        /// Starts as an empty collection so bindings see a non-null list before anything is
        /// assigned. The LstTime setter replaces the whole collection and raises a notification, so
        /// views rebind to the new instance instead of tracking item changes in the old one.
        /// </summary>
        private ObservableCollection<TransactionInfo> lstTime = new ObservableCollection<TransactionInfo>();
        /// <summary>
        /// 成交明细
        /// </summary>
        public ObservableCollection<TransactionInfo> LstTime { get { return lstTime; } set { lstTime = value; OnPropertyChange("LstTime"); } }

        /// <summary>
        /// Backing field for DgIndex. The setter stores the value, raises a change notification
        /// under the name ListIndex, and then calls OnDgIndexChange, in that order.
        /// </summary>
        private int dgIndex;
        /// <summary>
        /// 选中表格
        /// </summary>
        public int DgIndex { get { return dgIndex; } set { dgIndex = value; OnPropertyChange("ListIndex"); OnDgIndexChange(value); } }

        /// <summary>
        /// 交易账号
        /// </summary>
        public List<TradeAccountModel> TradeAccount { get; set; }

        /// <summary>
        /// Backing field for PriceStep. The setter stores before notifying, so a listener that
        /// reads PriceStep during the notification already gets the new step.
        /// </summary>
        private decimal priceStep;
        /// <summary>
        /// 价格步长
        /// </summary>
        public decimal PriceStep
        {
            get { return priceStep; }
            set { priceStep = value; OnPropertyChange("PriceStep"); }
        }

        /// <summary>
        /// The field declared here is not used by any shown code. The public int that follows is
        /// the one StepAmount reads and writes.
        /// </summary>
        private decimal minVolume;
        /// <summary>
        /// 最小成交量
        /// </summary>
        public int stepAmount;

        private Visibility visBtn;
        /// <summary>
        /// 按钮可见性
        /// </summary>
        public Visibility VisBtn
        {
            get { return visBtn; }
            set { visBtn = value; OnPropertyChange("VisBtn"); }
        }

        /// <summary>
        /// 是否跟随
        /// </summary>
        public bool IsFollow { get; set; }
        /// <summary>
        /// 涨价限制
        /// </summary>
        public decimal UpPrice { get; set; }
        /// <summary>
        /// 跌价限制
        /// </summary>
        public decimal DownPrice { get; set; }
        /// <summary>
        /// 可用
        /// </summary>
        public bool EnableAmount { set; get; }
        public TradeAccountModel SelectAccount { get; set; }
        /// <summary>
        /// 选中账户的持仓
        /// </summary>
        public ObservableCollection<HoldModel> LstHold { get; set; }

        /// <summary>
        /// Backing field for FormatPrice. Views bound to it are notified on every assignment,
        /// including one that repeats the same format.
        /// </summary>
        private string formatPrice;
        /// <summary>
        /// 价格格式
        /// </summary>
        public string FormatPrice
        {
            get { return formatPrice; }
            set { formatPrice = value; OnPropertyChange("FormatPrice"); }
        }

        /// <summary>
        /// Price is stored exactly as given. The setter neither rounds it to PriceStep nor checks
        /// it against UpPrice and DownPrice.
        /// </summary>
        private decimal price;
        /// <summary>
        /// 委托价格
        /// </summary>
        public decimal Price
        {
            get { return price; }
            set { price = value; OnPropertyChange("Price"); }
        }

        private decimal canUseBalance;
        /// <summary>
        /// 可用余额
        /// </summary>
        public decimal CanUseBalance
        {
            get { return canUseBalance; }
            set
            {
                // The field is set before the notification, so listeners reading CanUseBalance see
                // the new amount. Assigning an unchanged value still raises the notification.
                canUseBalance = value;
                OnPropertyChange("CanUseBalance");
            }
        }
        /// <summary>
        /// Wraps the public stepAmount field with no change notification. Views bound to StepAmount
        /// are not told when it or the field changes, and outside code can bypass the property by
        /// writing the field itself.
        /// </summary>
        public int StepAmount { get { return stepAmount; } set { stepAmount = value; } }
        /// <summary>
        /// Plain auto-property with no notification, so a bound view shows only the value it read
        /// at binding time unless something else refreshes it.
        /// </summary>
        public decimal ChineseAmount { get; set; }
        /// <summary>
        /// Each of the three focus helpers sets exactly one of FocusAccount, FocusPrice and
        /// FocusAmount to true and the other two to false, so at most one input is flagged at a
        /// time. The flags are auto-properties that raise no notification.
        /// </summary>
        private void SetPriceFocus()
        {
            FocusAccount = false;
            FocusPrice = true;
            FocusAmount = false;
        }
        private void SetAmountFocus()
        {
            FocusAccount = false;
            FocusPrice = false;
            FocusAmount = true;
        }
        private void SetAccountFocus()
        {
            FocusAccount = true;
            FocusPrice = false;
            FocusAmount = false;
        }
        /// <summary>
        /// 焦点自动跳转到账户代码下拉菜单
        /// </summary>
        public bool FocusAccount { get; set; }
        /// <summary>
        /// 焦点自动跳转到委托价格
        /// </summary>
        public bool FocusPrice { get; set; }
        /// <summary>
        /// 焦点自动跳转到委托数量
        /// </summary>
        public bool FocusAmount { get; set; }






        /// <summary>
        /// Each command is exposed only through a getter-only property, so code outside this class
        /// cannot replace it.
        /// </summary>
        private UserCommand quickPriceCmd;
        /// <summary>
        /// 价格增减份数
        /// </summary>
        public UserCommand QuickPriceCmd { get { return quickPriceCmd; } }

        private UserCommand quickAmountCmd;
        /// <summary>
        /// 数量快捷增减
        /// </summary>
        public UserCommand QuickAmountCmd { get { return quickAmountCmd; } }

        private UserCommand submitCmd;
        /// <summary>
        /// 自定交易下单
        /// </summary>
        public UserCommand SubmitCmd { get { return submitCmd; } }

        private UserCommand queryReceiptCmd;
        /// <summary>
        /// 查询当日回执
        /// </summary>
        public UserCommand QueryReceiptCmd { get { return queryReceiptCmd; } }

        #endregion


        /// <summary>
        /// 构造函数
        /// </summary>
        public SellViewModel()
        {

        }

        /// <summary>
        /// 深度菜单点击
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        internal void DealClick(EntrustParaType arg1, decimal arg2)
        {

          
        }

        /// <summary>
        /// 市场ID发生变化，重新划分代码集 
        /// </summary>
        /// <param name="value">市场ID：1,2</param>
        private void OnMarketIdChange(string value)
        {

         
        }

        #region EventHandlers
        private void QuickAmount(object obj)
        {

           
        }

        private void QuickPrice(object obj)
        {

            
        }
        //查询当日回执
        private void QueryReceipt(object obj)
        {
        }

        #endregion


        #region 处理委托信息
        public void GetEntrustInfo()
        {

          
        }

        private void CallbackEntrustInfo(IT2ESBMessage esbmsg, DataTable dataTable)
        {
          
        }

        public int SelectedIndex { get; set; }
        //资方账户的交易账户behavior
        public List<TradeAccountModel> TradeAccountList { get; set; }
        public int SelectIndex { get; set; }

        /// <summary>
        /// 账户类型集合
        /// </summary>
        public List<AccountTypeModel> AccountTypeList { get; set; }
        /// <summary>
        /// 获取卖出商品账户信息
        /// </summary>
        public void GetGoodsAccount()
        {

            
        }
        /// <summary>
        /// 商品账户信息回调
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void CallbackGoodsAccount(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {

         
        }

        /// <summary>
        /// 获取代码详情
        /// </summary>
        /// <param name="code"></param>
        private void GetGoodsInfo(string code)
        {

            
        }

        /// <summary>
        /// 获取代码详情回调
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        void CallbackGoodsInfo(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {

        }
        /// <summary>
        /// 提交下单
        /// </summary>
        /// <param name="obj"></param>
        private void SubmitTrade(object obj)
        {

           
        }

        #endregion

        /// <summary>
        /// 更新成交明细和买卖价
        /// </summary>
        /// <param name="stock"></param>
        private void UpdataTimeAndFive(SpotData stock, bool isFirst)
        {
          
        }

        /// <summary>
        /// 更新右侧买卖价、挂单明细和成交明细
        /// </summary>
        /// <param name="stock"></param>
        public void UpdatePirce(SpotData stock, bool isFirst)
        {
           


        }

        //表格双击事件
        public void DgDoubleClick(object obj)
        {
            // The double-click argument is ignored. ToFenTime receives the current TrackCode
            // value, not anything taken from the clicked row.
            ToFenTime(TrackCode);
        }
        //成交里页跳转
        public void ToFenTime(string stockCode)
        {
           

        }

        private void OnFollowChange(bool follow)
        {
           
        }
        private void OnDgIndexChange(int value)
        {
           
        }

        /// <summary>
        /// Overrides the base class hook for a code change. Whatever the base does before or after
        /// calling it is decided there.
        /// </summary>
        protected override void OnCodeChange(string code)
        {
           

        }

        #region ITradeFunc Members

        #region ITradeViewModelSet Members

        public void SetIsLatest(bool set)
        {
           
        }

        /// <summary>
        /// Field paired with SetIsLatest. Nothing shown here reads or writes it.
        /// </summary>
        private bool _isLatest;
        private decimal totalBalance;
        #endregion

        public void Update()
        {
           

        }

        public void Refresh()
        {

        }

        public void LoadPage()
        {

        }

        public void UnLoadPage()
        {

        }

        /// <summary>
        /// Reports success in every case, because isSuccess starts true and nothing changes it. The
        /// result is the fixed success text with the file path and a newline appended: a file value
        /// of "a.xlsx" yields the success prefix, the path label, a.xlsx and a trailing newline.
        /// </summary>
        public bool Export2Excel(string file, out string result)
        {
            var isSuccess = true;
            result = "导出数据成功:" + "文件路径为：" + file + "\n";
            
            return isSuccess;
        }

        /// <summary>
        /// Export is offered unconditionally: callers get true whatever the screen's state.
        /// </summary>
        public bool CanExport()
        {
            return true;
        }

        #endregion

        #region IUpdataUC
        /// <summary>
        /// These fields are declared in the IUpdataUC region, but no shown member reads or writes
        /// them.
        /// </summary>
        private string jqNoInfo;
        private string jqNumInfo;
        private string strInfo;
        private decimal minAmount;
        private decimal latestPrice;
        private Stock curStock;
        #endregion
    }
}
