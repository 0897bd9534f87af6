using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using COM.Model;
using COM.XmlOperate;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using Alnonex.Service.H5Sdk;
using HSUCF.WPF.WebBrowser;
using LANVOVIK.Continuous.Main;
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.SpotSale.Main;

namespace LANVOVIK
{
    /// <summary>
    /// The main window's constructor, state and the members its parts call that no part declares.
    /// </summary>
    public partial class MainWnd
    {
        #region 状态

        /// <summary>Browse quotes only (the login's 浏览行情, no account).</summary>
        public bool isBrowshMarket;

        /// <summary>Ticks of the clock since the last server-time sync; 0 makes the next tick sync (session
        /// switch, resume).</summary>
        public int TimeCount;

        private Dictionary<Uri, ResourceDictionary> skinDicts = new Dictionary<Uri, ResourceDictionary>();
        private SpotSaleMain spotSaleMain;
        private ContinuousMain continuousTradeMain;
        private double minheight = 100;
        private bool isWeb;
        private GridLength marketHeight;
        private GridLength pre_gridHeight;
        private List<MenuInfo> Menus = new List<MenuInfo>();
        private MenuInfo CurMenuInfo;
        private HsButton curMenuButton;
        private double leftMenuShowWidth = 30;
        private double leftMenuHideWidth = 0;

        private bool _deferAnnounceUntilGuideDone;
        private bool _isEnterClientGuide;
        private bool _firstAnnounceDetailReady;
        private bool _guideBlurActive;
        private Action _clientGuideOnEnded;
        private Effect _savedMainContentEffect;

        private bool _isLClose;
        private bool shrink;
        private bool _isHideQuotesButtons;
        private int _toprightBtnType;
        private bool IsNeedRefreshLogin;
        private bool isEnable = true;
        private bool enableInfo;
        private bool enableT2 = true;
        private bool isFistTimenotice = true;
        private bool FromQuickKey;
        private bool _h5Flag;
        private bool _t2Flag;
        private bool _isDelistRefreshRequestRegistered;
        private bool isFirstTime = true;

        private List<NewsList> _mainNewsList = new List<NewsList>();
        private NewsInfo _mainFirstNews;
        private Welcome _welcome;
        private WinT2Message debugWnd;
        private MarketKey marketKey = new MarketKey();

        private StackPanel sp_continuenmae;
        private TextBlock tb_clientName;
        private Border spTitlePanelCtrl;
        private Rectangle rtlogo;
        private List<HsButton> bt_Browsers = new List<HsButton>();

        private DispatcherTimer mousePositionTimer;
        private DispatcherTimer timeTimer;
        private Point mousePosition;
        private HsWebBrowser _wb;
        private Stock browshLastStock;
        private System.Timers.Timer timerToken;
        private System.Timers.Timer timerRefreshToken;
        private System.Timers.Timer timerScroll;

        private string _latestNotifyId;
        private string _h5Status;
        private string _t2Status;
        private string urlbase;

        /// <summary>The e-mail icon blinks for this many ticks.</summary>
        private int _cntBeat = 10;
        private int _mqCounter;
        private int _nCounter;
        /// <summary>The announcements and the system notices are asked every this many ticks of one second: the
        /// system settings' SysAnnounceInterval and QueryNotifyInterval, 60 where one is not set.</summary>
        private int _mqMax => SystemSetting("SysAnnounceInterval", 60);
        private int _nMax => SystemSetting("QueryNotifyInterval", 60);

        #endregion

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out MPoint pt);

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// The main window, for a logged-in user or (isBrowshMarket) for browsing the quotes without login.
        /// </summary>
        public MainWnd(bool isBrowshMarket)
        {
            this.isBrowshMarket = isBrowshMarket;
            InitializeComponent();
            // The quote area's plugins (Config/sys/Resources/Menus.xml): PluginIdChanged looks each plugin id up there.
            SetTestMenus();
            this.Loaded += MainWnd_Loaded;

            DateTimeIntial();
            if (!isBrowshMarket)
            {
                StartTimerToken();
                StartRefreshTimerToken();
                InitMCSub();
            }

            // The auto-lock minutes the system settings keep (0: never).
            LockWindowService.AutoLockMinutes = (uint)SystemSetting("AutoLockdTime", 0);
            LockWindowService.AutoLockEvent += LockWindowService_AutoLockEvent;
            LockWindowService.LockWindowCloseEvent += LockWindowService_LockWindowCloseEvent;
            UcfContext.T2.OnRegister += T2_OnRegister;
            UcfContext.T2.OnClose += T2_OnClose;
            _t2Flag = UcfContext.T2.Connected;
            QuoteService.OnConnectSuccess += H5_OnConnectSuccess;
            QuoteService.OnConnectSuccess += ServerInit_Success;
            QuoteService.OnConnectFail += H5_OnConnectFail;
            QuoteService.OnReConnectNtimesFail += H5_OnConnectFail;
            UcfContext.EventAggregator.Subscribe(this);
            GlobalData.AccountChanged += ChangeAccount;
            LoadingHelper.BusyChanged += ShowOrHideRect;
        }

        /// <summary>A whole number the system settings keep (UserSettings.xml's System list), or unset.</summary>
        private static int SystemSetting(string name, int unset)
        {
            int value;
            return XmlGlobal.OperateSystem.ContainsKey(name) && int.TryParse(XmlGlobal.OperateSystem[name], out value) ? value : unset;
        }

        /// <summary>
        /// Whether the menu is one of the native (listing) trade menus of the user's menus: the listing parent,
        /// the spot-sale, continuous, discontinuous and listing menus and the listing's entries.
        /// </summary>
        private bool GetExistIdFlag(int menuId)
        {
            bool native = menuId == Const.CONTINUE_MAIN || menuId == Const.CONTINU_SALE || menuId == Const.CONTINU_SE
                || menuId == Const.DIS_CONTINUOUS || menuId == Const.TRADE_HANG || menuId / 10 == Const.TRADE_HANG;
            return native && XmlGlobal.SystemMenuList.Any(m => m.ID == menuId || m.Children.Any(c => c.ID == menuId));
        }

        /// <summary>
        /// Shows the trade buttons for a logged-in user and hides them while only browsing the quotes.
        /// </summary>
        private void IsBrowshMarketEvent()
        {
            Visibility trade = isBrowshMarket ? Visibility.Collapsed : Visibility.Visible;
            this.btnTrade.Visibility = trade;
            this.btnQuotesTrade.Visibility = trade;
            this.btnQuotes.Visibility = trade;
        }

        /// <summary>
        /// After a new login: the user shown and the open trade view's data read again for the new account.
        /// </summary>
        private void UpdataTradeUI()
        {
            DisplayCurrentUser();
            RefreshTradeData();
            RefreshTimeEntrustData();
            if (!isBrowshMarket)
            {
                StartTimerToken();
                StartRefreshTimerToken();
            }
        }
    }
}
