/*
 * Backs a system-settings dialog by exposing the shared EconfXmlClass.Instance configuration as
 * bindable properties and writing it back to the local config file. There are two kinds of
 * property. System, display and shortcut-key settings are copied into private fields by the
 * constructor and reach the configuration only when SaveToXml copies them back. Trade and
 * continuous-trade flags read and write TradeConfig and ContinuousTradeConfig directly, so a
 * change through them is in the shared configuration at once. SaveOrdRansact reassigns the trade
 * flags, then calls SaveToXml, which copies the fields back and persists the whole instance; none
 * of the setters raises a change notification itself.
 */
using COM.Model;
using COM.QuotationDataBase;
using COM.XmlOperate;
using System.Linq;
using System.Collections.ObjectModel;
using COM.Model.Cxml;
using HSUCF.WPF.Core;
using System.Windows.Input;
using COM.Model.Cfg.a;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    /// <summary>
    /// 系统设置ViewModel
    /// </summary>
    public class SysSetViewModel:ViewModelBase
    {

        #region 属性

        /// <summary>
        /// Backing list for the shortcut-key editor, filled once in the constructor with six
        /// entries. SaveToXml does not read it, so keys edited only in this list reach the
        /// configuration only if they are also copied into KeyBuy through KeyDeal.
        /// </summary>
        private ObservableCollection<ShortcutKeySet> _ShortcutKeysCollect;
        /// <summary>
        /// 快捷键项
        /// </summary>
        public ObservableCollection<ShortcutKeySet> ShortcutKeysCollect
        {
            get { return _ShortcutKeysCollect; }
            // Only stores the reference, so replacing the list after a view is bound is not
            // announced by this setter.
            set { _ShortcutKeysCollect = value; }
        }


        /// <summary>
        /// Field-backed setting. The constructor overwrites this initializer from
        /// SystemConfig.IsLocalTime, and changes go back to the configuration only through
        /// SaveToXml.
        /// </summary>
        private bool _LocalTime = true;
        /// <summary>
        /// 本机时间
        /// </summary>
        public bool LocalTime
        {
            get { return _LocalTime; }
            set { _LocalTime = value; }
        }

        /// <summary>
        /// Loaded from SystemConfig.SystemTimeCorrect and written back by SaveToXml. The int is
        /// stored exactly as given, with no range check in this class.
        /// </summary>
        private int _LocalTimeData = 0;
        /// <summary>
        /// 校正时间
        /// </summary>
        public int LocalTimeData
        {
            get { return _LocalTimeData; }
            set { _LocalTimeData = value; }
        }

        /// <summary>
        /// Mirrors SystemConfig.SeedinessMarquee. Like LocalTimeData it is copied as is, so zero or
        /// negative values pass through unchanged in both directions.
        /// </summary>
        private int _MarqueeData = 0;
        /// <summary>
        /// 跑马灯播放频度
        /// </summary>
        public int MarqueeData
        {
            get { return _MarqueeData; }
            set { _MarqueeData = value; }
        }

        /// <summary>
        /// Mirrors SystemConfig.IsQuit, loaded in the constructor and saved in SaveToXml.
        /// </summary>
        private bool _SystemQuit = true;
        /// <summary>
        /// 系统退出
        /// </summary>
        public bool SystemQuit
        {
            get { return _SystemQuit; }
            set { _SystemQuit = value; }
        }

        /// <summary>
        /// Mirrors SystemConfig.IsJoin. This is a separate setting from IsLinkHq and from the trade
        /// flag IsPriceLinkage.
        /// </summary>
        private bool _Linkage = true;
        /// <summary>
        /// 联动
        /// </summary>
        public bool Linkage
        {
            get { return _Linkage; }
            set { _Linkage = value; }
        }

        /// <summary>
        /// Mirrors SystemConfig.IsShowBoard, loaded in the constructor and saved in SaveToXml.
        /// </summary>
        private bool _DisplayAnnounce = true;
        /// <summary>
        /// 公告栏
        /// </summary>
        public bool DisplayAnnounce
        {
            get { return _DisplayAnnounce; }
            set { _DisplayAnnounce = value; }
        }

        /// <summary>
        /// Has no initializer and so starts false, but the constructor loads it from
        /// SystemConfig.IsFiveGearPanel and SaveToXml writes it back there.
        /// </summary>
        private bool isShowFivePostion;
        /// <summary>
        /// 行情面板显示五档
        /// </summary>
        public bool IsShowFivePostion
        {
            get { return isShowFivePostion; }
            set { isShowFivePostion = value; }
        }

        /// <summary>
        /// Loaded from and saved to SystemConfig.IsTradingTimePanel. It is distinct from
        /// IsShowTime, which lives in TradeConfig.
        /// </summary>
        private bool isShowTimePostion;
        /// <summary>
        /// 下单面板显示成交时间
        /// </summary>
        public bool IsShowTimePostion
        {
            get { return isShowTimePostion; }
            set { isShowTimePostion = value; }
        }

        /// <summary>
        /// Maps to SystemConfig.IsFiveGear, not to IsFiveGearPanel. Both the constructor and
        /// SaveToXml use this pairing, so they must be changed together or the value would be read
        /// from one key and saved to another.
        /// </summary>
        private bool islinkHq;
        /// <summary>
        /// 与行情联动
        /// </summary>
        public bool IsLinkHq
        {
            get { return islinkHq; }
            set { islinkHq = value; }
        }

        /// <summary>
        /// 下单成功后进行的操作：清空数量
        /// </summary>
        public bool IsClearAmount
        {
            // Pass-through property that reads and writes TradeConfig with no local copy. A change
            // is therefore visible at once to every other reader of the shared instance, and
            // nothing in this class restores the earlier value. Every property down to
            // IsUseKeyboard works the same way.
            get { return EconfXmlClass.Instance.TradeConfig.IsClearAmount; }
            set { EconfXmlClass.Instance.TradeConfig.IsClearAmount = value; }
        }

        /// <summary>
        /// This flag and the ones below without a summary are named after the TradeConfig member
        /// they read and write.
        /// </summary>
        public bool IsDelegetClearData
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsDelegetClearData; }
            set { EconfXmlClass.Instance.TradeConfig.IsDelegetClearData = value; }
        }


        public bool IsCheckPrice
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsCheckPrice; }
            set { EconfXmlClass.Instance.TradeConfig.IsCheckPrice = value; }
        }

        public bool IsDelegetPrompt
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsDelegetPrompt; }
            set { EconfXmlClass.Instance.TradeConfig.IsDelegetPrompt = value; }
        }

        /// <summary>
        /// 行情联动到报价
        /// </summary>
        public bool IsPriceLinkage
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsPriceLinkage; }
            set { EconfXmlClass.Instance.TradeConfig.IsPriceLinkage = value; }
        }

        /// <summary>
        /// 下单成功提示
        /// </summary>
        public bool IsOrderPrompt
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsOrderPrompt; }
            set { EconfXmlClass.Instance.TradeConfig.IsOrderPrompt = value; }
        }

        public bool IsShowTime
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsShowTime; }
            set { EconfXmlClass.Instance.TradeConfig.IsShowTime = value; }
        }

        public bool IsAddToOptional
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsAddToOptional; }
            set { EconfXmlClass.Instance.TradeConfig.IsAddToOptional = value; }
        }

        public bool IsConvertSell
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsConvertSell; }
            set { EconfXmlClass.Instance.TradeConfig.IsConvertSell = value; }
        }

        public bool IsRefresh
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsRefresh; }
            set { EconfXmlClass.Instance.TradeConfig.IsRefresh = value; }
        }

        public bool IsCheckMax
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsCheckMax; }
            set { EconfXmlClass.Instance.TradeConfig.IsCheckMax = value; }
        }

        public bool IsUseKeyboard
        {
            get { return EconfXmlClass.Instance.TradeConfig.IsUseKeyboard; }
            set { EconfXmlClass.Instance.TradeConfig.IsUseKeyboard = value; }
        }

        /// <summary>
        /// The six Key fields are loaded from ShortcutKeyConfig in the constructor and written back
        /// by SaveToXml. They start from the same values as the shortcut list entries but are kept
        /// apart from that list.
        /// </summary>
        private Key keyBuy;
        public Key KeyBuy
        {
            get { return keyBuy; }
            // Accepts any Key value. Duplicates among the six shortcut keys are not checked in
            // this class.
            set { keyBuy = value; }
        }
       

        private Key keySell;
        public Key KeySell
        {
            get { return keySell; }
            set { keySell = value; }
        }

        private Key keyCancel;
        public Key KeyCancel
        {
            get { return keyCancel; }
            set { keyCancel = value; }
        }

        private Key keyHold;
        public Key KeyHold
        {
            get { return keyHold; }
            set { keyHold = value; }
        }

        private Key keyOrder;
        public Key KeyOrder
        {
            get { return keyOrder; }
            set { keyOrder = value; }
        }

        private Key keyDeal;
        public Key KeyDeal
        {
            get { return keyDeal; }
            set { keyDeal = value; }
        }

        /// <summary>
        /// 下单成功后刷新委托信息
        /// </summary>
        public bool IsRefreshEntrustInfoOfContinuous
        {

            // Pass-through to ContinuousTradeConfig, like the trade flags above. Every property
            // from here to IsShowDealDetailPanelOfContinuous follows this pattern. The
            // OfContinuous suffix keeps names such as IsUseKeyboardOfContinuous apart from the
            // TradeConfig flag IsUseKeyboard.
            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsRefreshEntrustInfo; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsRefreshEntrustInfo = value; }
        }

        /// <summary>
        /// 下单后确认框显示判购买和卖出细分
        /// </summary>
        public bool IsShowEntrustConfirmInfoOfContinuous
        {

            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsShowEntrustConfirmInfo; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsShowEntrustConfirmInfo = value; }
        }

        /// <summary>
        /// 下单成功刷新可买可卖
        /// </summary>
        public bool IsRefreshEnableInfoOfContinuous
        {

            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsRefreshEnableInfo; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsRefreshEnableInfo = value; }
        }
        /// <summary>
        /// 下单成功重置输入面板
        /// </summary>
        public bool IsResetInputAfterEntrustOkOfContinuous
        {

            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsResetInputAfterEntrustOk; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsResetInputAfterEntrustOk = value; }
        }

        /// <summary>
        /// 键盘下单
        /// </summary>
        public bool IsUseKeyboardOfContinuous
        {

            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsUseKeyboard; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsUseKeyboard = value; }
        }


        /// <summary>
        /// 检查下单价格
        /// </summary>
        public bool IsCheckUpDownPriceOfContinuous
        {

            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsCheckUpDownPrice; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsCheckUpDownPrice = value; }
        }

        /// <summary>
        /// 下单成功放在行情
        /// </summary>
        public bool IsAdd2HqAfterEntrustOkOfContinuous
        {

            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsAdd2HqAfterEntrustOk; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsAdd2HqAfterEntrustOk = value; }
        }

        /// <summary>
        /// 下单成功重置委托价
        /// </summary>
        public bool IsResetPriceAfterEntrustOkOfContinuous
        {

            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsResetPriceAfterEntrustOk; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsResetPriceAfterEntrustOk = value; }
        }

        /// <summary>
        /// 下单成功重置委托数量
        /// </summary>
        public bool IsResetAmountAfterEntrustOkOfContinuous
        {

            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsResetAmountAfterEntrustOk; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsResetAmountAfterEntrustOk = value; }
        }

        /// <summary>
        /// 显示行情报价信息栏
        /// </summary>
        public bool IsShowFiveQuoterPanelOfContinuous
        {

            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsShowFiveQuoterPanel; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsShowFiveQuoterPanel = value; }
        }

        /// <summary>
        /// 显示成交详情
        /// </summary>
        public bool IsShowDealDetailPanelOfContinuous
        {

            get { return EconfXmlClass.Instance.ContinuousTradeConfig.IsShowDealDetailPanel; }
            set { EconfXmlClass.Instance.ContinuousTradeConfig.IsShowDealDetailPanel = value; }
        }

        #endregion 

        /// <summary>
        /// 设置连续交易默认值
        /// </summary>
        private void SetContinueDefault()
        { 
            // Writes eight of the eleven continuous-trade flags straight into the shared
            // configuration; IsShowEntrustConfirmInfo, IsRefreshEnableInfo and
            // IsShowDealDetailPanel keep their current values. The OfContinuous properties report
            // the new values immediately, but nothing reaches the file until SaveToXml runs.
            EconfXmlClass.Instance.ContinuousTradeConfig.IsResetPriceAfterEntrustOk = false;//下单成功重置委托价--默认false
            EconfXmlClass.Instance.ContinuousTradeConfig.IsResetInputAfterEntrustOk = true;//连续交易下单成功重置输入面板--默认true
            EconfXmlClass.Instance.ContinuousTradeConfig.IsResetAmountAfterEntrustOk = false;//下单成功重置委托数量---默认false
            EconfXmlClass.Instance.ContinuousTradeConfig.IsShowFiveQuoterPanel = true;//显示行情报价信息栏，开启默认显示五档，关闭不默认显示五档
            EconfXmlClass.Instance.ContinuousTradeConfig.IsUseKeyboard = false;//下单方式是否使用 回车键--默认false
            EconfXmlClass.Instance.ContinuousTradeConfig.IsRefreshEntrustInfo = true;//下单成功刷新委托查询 --默认true
            EconfXmlClass.Instance.ContinuousTradeConfig.IsCheckUpDownPrice = true;//检查下单价格--默认true
            EconfXmlClass.Instance.ContinuousTradeConfig.IsAdd2HqAfterEntrustOk = false;//下单成功放在行情--默认false
        }
        #region 构造器
        /// <summary>
        /// 构造器
        /// </summary>
        public SysSetViewModel()
        {
            // Runs before the system fields are loaded. It touches only the pass-through trade and
            // continuous-trade properties, so its position does not affect the values loaded
            // below.
            InitialOrdRansact();
            // Copies the system settings into the private fields, replacing their initializers.
            // Edits to these fields stay local until SaveToXml copies them back.
            _LocalTime = EconfXmlClass.Instance.SystemConfig.IsLocalTime;
            _LocalTimeData = EconfXmlClass.Instance.SystemConfig.SystemTimeCorrect;
            _MarqueeData = EconfXmlClass.Instance.SystemConfig.SeedinessMarquee;
            _SystemQuit = EconfXmlClass.Instance.SystemConfig.IsQuit;
            _Linkage = EconfXmlClass.Instance.SystemConfig.IsJoin;
            _DisplayAnnounce = EconfXmlClass.Instance.SystemConfig.IsShowBoard;
            // Shortcut keys come from ShortcutKeyConfig. The list built below reads the same six
            // values again for its InitialKey entries, so the fields and the list start out equal.
            keyBuy = EconfXmlClass.Instance.ShortcutKeyConfig.Buy;
            keySell = EconfXmlClass.Instance.ShortcutKeyConfig.Sell;
            keyCancel = EconfXmlClass.Instance.ShortcutKeyConfig.Cancel;
            keyHold = EconfXmlClass.Instance.ShortcutKeyConfig.Hold;
            keyOrder = EconfXmlClass.Instance.ShortcutKeyConfig.Order;
            keyDeal = EconfXmlClass.Instance.ShortcutKeyConfig.Deal;
            islinkHq = EconfXmlClass.Instance.SystemConfig.IsFiveGear;
            isShowFivePostion = EconfXmlClass.Instance.SystemConfig.IsFiveGearPanel;
            isShowTimePostion = EconfXmlClass.Instance.SystemConfig.IsTradingTimePanel;
            //快捷键
            ShortcutKeysCollect = new ObservableCollection<ShortcutKeySet>()
            {
                new ShortcutKeySet() { KeyName = "买入", InitialKey = EconfXmlClass.Instance.ShortcutKeyConfig.Buy, KeyValue = 100 },
                new ShortcutKeySet() { KeyName = "卖出", InitialKey = EconfXmlClass.Instance.ShortcutKeyConfig.Sell, KeyValue = 101 },
                new ShortcutKeySet() { KeyName = "撤单", InitialKey = EconfXmlClass.Instance.ShortcutKeyConfig.Cancel, KeyValue = 102 },
                new ShortcutKeySet() { KeyName = "持仓", InitialKey = EconfXmlClass.Instance.ShortcutKeyConfig.Hold, KeyValue = 103 },
                new ShortcutKeySet() { KeyName = "下单", InitialKey = EconfXmlClass.Instance.ShortcutKeyConfig.Order, KeyValue = 104 },
                new ShortcutKeySet() { KeyName = "成交", InitialKey = EconfXmlClass.Instance.ShortcutKeyConfig.Deal, KeyValue = 105 }
            };

            // The list above holds six entries in the order buy, sell, cancel, hold, order, deal,
            // with KeyValue numbered 100 to 105 in that order. The finished list, the same
            // instance that ShortcutKeysCollect exposes, is then handed to ConfigFactory.
            ConfigFactory.RefreshQQGDefaultShortCut(ShortcutKeysCollect);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 将现货-下单交易中的配置更新到页面上
        /// </summary>
        public void InitialOrdRansact()
        {
            // Each line reads a flag and assigns it through a property whose setter writes that
            // same flag. As a result, TradeConfig and ContinuousTradeConfig hold after the call
            // exactly what they held before it.
            IsClearAmount = EconfXmlClass.Instance.TradeConfig.IsClearAmount;
            IsDelegetClearData = EconfXmlClass.Instance.TradeConfig.IsDelegetClearData;
            IsCheckPrice = EconfXmlClass.Instance.TradeConfig.IsCheckPrice;
            IsDelegetPrompt = EconfXmlClass.Instance.TradeConfig.IsDelegetPrompt;
            IsPriceLinkage = EconfXmlClass.Instance.TradeConfig.IsPriceLinkage;
            IsOrderPrompt = EconfXmlClass.Instance.TradeConfig.IsOrderPrompt;
            IsShowTime = EconfXmlClass.Instance.TradeConfig.IsShowTime;
            IsAddToOptional = EconfXmlClass.Instance.TradeConfig.IsAddToOptional;
            IsConvertSell = EconfXmlClass.Instance.TradeConfig.IsConvertSell;
            IsRefresh = EconfXmlClass.Instance.TradeConfig.IsRefresh;
            IsCheckMax = EconfXmlClass.Instance.TradeConfig.IsCheckMax;
            IsUseKeyboard = EconfXmlClass.Instance.TradeConfig.IsUseKeyboard; 

            IsRefreshEntrustInfoOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsRefreshEntrustInfo;
            IsShowEntrustConfirmInfoOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsShowEntrustConfirmInfo;
            IsRefreshEnableInfoOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsRefreshEnableInfo;
            IsResetInputAfterEntrustOkOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsResetInputAfterEntrustOk;
            IsUseKeyboardOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsUseKeyboard;
            IsCheckUpDownPriceOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsCheckUpDownPrice;
            IsAdd2HqAfterEntrustOkOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsAdd2HqAfterEntrustOk;
            IsResetPriceAfterEntrustOkOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsResetPriceAfterEntrustOk;
            IsResetAmountAfterEntrustOkOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsResetAmountAfterEntrustOk;
            IsShowFiveQuoterPanelOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsShowFiveQuoterPanel;
            IsShowDealDetailPanelOfContinuous = EconfXmlClass.Instance.ContinuousTradeConfig.IsShowDealDetailPanel;
        }

        /// <summary>
        /// 校验是否正确输入
        /// </summary>
        /// <returns></returns>
        public  bool CheckInput()
        {
            return true;
        }

        /// <summary>
        /// 保存下单交易的设置
        /// </summary>
        public void SaveOrdRansact()
        {
            // The same round trip in the other direction: each property getter reads the very flag
            // it is assigned to. The flags already hold any edits made through the pass-through
            // setters before this method runs.
            EconfXmlClass.Instance.TradeConfig.IsClearAmount = IsClearAmount;
            EconfXmlClass.Instance.TradeConfig.IsDelegetClearData = IsDelegetClearData;
            EconfXmlClass.Instance.TradeConfig.IsCheckPrice = IsCheckPrice;
            EconfXmlClass.Instance.TradeConfig.IsDelegetPrompt = IsDelegetPrompt;
            EconfXmlClass.Instance.TradeConfig.IsPriceLinkage = IsPriceLinkage;
            EconfXmlClass.Instance.TradeConfig.IsOrderPrompt = IsOrderPrompt;
            EconfXmlClass.Instance.TradeConfig.IsShowTime = IsShowTime;
            EconfXmlClass.Instance.TradeConfig.IsAddToOptional = IsAddToOptional;
            EconfXmlClass.Instance.TradeConfig.IsConvertSell = IsConvertSell;
            EconfXmlClass.Instance.TradeConfig.IsRefresh = IsRefresh;
            EconfXmlClass.Instance.TradeConfig.IsCheckMax = IsCheckMax;
            EconfXmlClass.Instance.TradeConfig.IsUseKeyboard = IsUseKeyboard;

            // Continuous-trade flags follow. IsShowEntrustConfirmInfo, IsRefreshEnableInfo and
            // IsShowDealDetailPanel are included here, although SetContinueDefault leaves them
            // alone.
            EconfXmlClass.Instance.ContinuousTradeConfig.IsRefreshEntrustInfo = IsRefreshEntrustInfoOfContinuous;
            EconfXmlClass.Instance.ContinuousTradeConfig.IsShowEntrustConfirmInfo = IsShowEntrustConfirmInfoOfContinuous;
            EconfXmlClass.Instance.ContinuousTradeConfig.IsRefreshEnableInfo = IsRefreshEnableInfoOfContinuous;
            EconfXmlClass.Instance.ContinuousTradeConfig.IsResetInputAfterEntrustOk = IsResetInputAfterEntrustOkOfContinuous;
            EconfXmlClass.Instance.ContinuousTradeConfig.IsUseKeyboard = IsUseKeyboardOfContinuous;
            EconfXmlClass.Instance.ContinuousTradeConfig.IsCheckUpDownPrice = IsCheckUpDownPriceOfContinuous;
            EconfXmlClass.Instance.ContinuousTradeConfig.IsAdd2HqAfterEntrustOk = IsAdd2HqAfterEntrustOkOfContinuous;
            EconfXmlClass.Instance.ContinuousTradeConfig.IsResetPriceAfterEntrustOk = IsResetPriceAfterEntrustOkOfContinuous;
            EconfXmlClass.Instance.ContinuousTradeConfig.IsResetAmountAfterEntrustOk = IsResetAmountAfterEntrustOkOfContinuous;
            EconfXmlClass.Instance.ContinuousTradeConfig.IsShowFiveQuoterPanel = IsShowFiveQuoterPanelOfContinuous;
            EconfXmlClass.Instance.ContinuousTradeConfig.IsShowDealDetailPanel = IsShowDealDetailPanelOfContinuous;

            // SaveToXml copies the field-backed settings and persists the configuration, so this
            // method covers both groups of properties. The instance SaveToXml passes on already
            // carries the trade flags, because they were written into it directly.
            SaveToXml();
        }
        #endregion 

        #region 保存

        /// <summary>
        /// 保存XML
        /// </summary>
        public void SaveToXml()
        {
            // Copies each field-backed property into SystemConfig and ShortcutKeyConfig.
            // ShortcutKeysCollect is not read here, so only KeyBuy through KeyDeal decide which
            // keys are saved.
            EconfXmlClass.Instance.SystemConfig.IsLocalTime = LocalTime;
            EconfXmlClass.Instance.SystemConfig.SystemTimeCorrect = LocalTimeData;
            EconfXmlClass.Instance.SystemConfig.SeedinessMarquee = MarqueeData;
            EconfXmlClass.Instance.SystemConfig.IsQuit = SystemQuit;
            EconfXmlClass.Instance.SystemConfig.IsJoin = Linkage;
            EconfXmlClass.Instance.SystemConfig.IsShowBoard = DisplayAnnounce;
            EconfXmlClass.Instance.SystemConfig.IsFiveGearPanel = IsShowFivePostion;
            EconfXmlClass.Instance.SystemConfig.IsTradingTimePanel = IsShowTimePostion;
            EconfXmlClass.Instance.ShortcutKeyConfig.Buy = KeyBuy;
            EconfXmlClass.Instance.ShortcutKeyConfig.Sell = KeySell;
            EconfXmlClass.Instance.ShortcutKeyConfig.Cancel = KeyCancel;
            EconfXmlClass.Instance.ShortcutKeyConfig.Hold = KeyHold;
            EconfXmlClass.Instance.ShortcutKeyConfig.Order = KeyOrder;
            EconfXmlClass.Instance.ShortcutKeyConfig.Deal = KeyDeal;
            // IsLinkHq goes to IsFiveGear, matching the constructor's read. It is written last,
            // but these are plain assignments, so the order of the lines does not change the
            // result.
            EconfXmlClass.Instance.SystemConfig.IsFiveGear = IsLinkHq;

            // Persists the whole shared instance. The instance handed over contains this dialog's
            // system and key settings only once the assignments above have run, so the call must
            // stay after them.
            ConfigFactory.SaveQQGLocalConfigFile(EconfXmlClass.Instance);
        }
        #endregion 
    }
}
