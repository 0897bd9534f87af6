/*
 * Runs a WPF login window for a trading client. The constructor reads app settings and XML
 * documents (through DESCryptoService) into LANVOVIKConfig, and picks the culture and skin. The
 * Loaded handlers then connect to the H5 quote server and the T2 trading channel in parallel, and
 * the connection callbacks enable login when both report success. A login click validates the
 * input and runs CheckLogin on a thread-pool thread, which fills menus and boards into XmlGlobal;
 * the main window is then created or reused on the UI thread. Browsing market data skips the login
 * check and opens the main window in browse mode. Captcha requests are tied to a token built from
 * the operator text, and saved user and operator accounts live in Config/user/UserAccount.xml,
 * which is rewritten at a successful login and on close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using LANVOVIK.SpotSale.Main.Authorizing;
using LANVOVIK.Controls.ContrlOperate;
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Controls.Enum;
using LANVOVIK.Controls.Rules;
using LANVOVIK.Controls.View;
using LANVOVIK.Login.Window;
using LANVOVIK.Properties;
using COM.Model;
using COM.T2;
using COM.Utils;
using COM.XmlOperate;
using H5SDK.Connection;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using HSUCF.Communication;
using HSUCF.Tools;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBlock = System.Windows.Controls.TextBlock;

namespace LANVOVIK
{
    /// <summary>
    /// LoginWnd.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWndOld : HsWindow, INotifyPropertyChanged
    {
        #region 成员变量
        /// <summary>
        /// Update notice window created by AutoUpdater_OnUpdate; _updateNoticeWnd_NoticeAutoClosing
        /// closes it when this window closes.
        /// </summary>
        private UpdateNoticeWnd _updateNoticeWnd=null;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Operators the user removed from the drop-downs. Their XML entries are deleted only when
        /// XmlWriter runs at a successful login or when the window is closing, so removals are
        /// persisted at those points and not before.
        /// </summary>
        private List<Operator> listRemoveUser = new List<Operator>();
        /// <summary>
        /// Static reference to the login window that first opened the main window.
        /// btBrowshMarket_Click or initMainWindow sets it once, and later logins use it to collapse
        /// the login window.
        /// </summary>
        public static LoginWndOld reLoginWnd;
        /// <summary>
        /// Static flag set by Restart; grdMain_Closed and RestartMain relaunch the executable only
        /// when it is true.
        /// </summary>
        public static bool isNeedRestart;
        //消息
        private List<NewsList> _newsList = new List<NewsList>();
        private NewsInfo _firstInfo = new NewsInfo();
        //操作员
        private ObservableCollection<Operator> _operatorList = new ObservableCollection<Operator>();
        /// <summary>
        /// One entry per distinct userAccount from UserAccount.xml, bound to cmbUser; _operatorList
        /// holds the operators of the selected user for cmbOperator.
        /// </summary>
        private ObservableCollection<Operator> UserAccountList = new ObservableCollection<Operator>();
        /// <summary>
        /// Skin dictionaries already built, keyed by Uri, so ApplySkin reuses the same
        /// ResourceDictionary instance for a theme and can find it again among the merged
        /// dictionaries.
        /// </summary>
        Dictionary<Uri, ResourceDictionary> skinDicts = new Dictionary<Uri, ResourceDictionary>();
        /// <summary>
        /// Main window created on the first login or browse. When GlobalData.IsOpenOptional is true
        /// it is reused instead of creating another one.
        /// </summary>
        private MainWnd mainWnd;
        public static string version;
        /// <summary>
        /// Set on the UI thread by the T2 OnRegister or OnClose handlers; the connection callbacks
        /// enable login only when this and H5ConnectSuccess are both true.
        /// </summary>
        private bool T2ConnectSuccess;
        /// <summary>
        /// Set false by ConnectH5Server when the H5 login call fails, and true by onConnectSuccess
        /// before its queued UI update reads it.
        /// </summary>
        private bool H5ConnectSuccess;
        /// <summary>
        /// Update mode from the last update check. It stays Full when the check returns null, and
        /// CallbackHttpUpdata shows its notice only for Full.
        /// </summary>
        private FileUpdateMode fileupdatemode = FileUpdateMode.Full;
        /// <summary>
        /// Makes the market list request happen at most once per window, even when the H5
        /// connection succeeds again after a reconnect.
        /// </summary>
        private bool H5Dataloaded;
        //连接超时，需要先清除输入框
        private bool isCheckVerificateCode = true;
        /// <summary>
        /// One-second DispatcherTimer, created on first use by StartTimer, that clears the message
        /// lines after LoginClearCount ticks.
        /// </summary>
        private DispatcherTimer timerLogin;
        private bool loginFail;
        /// <summary>
        /// Ticks counted since the timer last stopped. It is reset only in StopTimer, so calling
        /// StartTimer on a running timer does not restart the count.
        /// </summary>
        private int counterClear = 0;
        /// <summary>
        /// Operator text for which cmbOperator_LostFocus last requested a captcha; reused to
        /// request a new captcha after a failed login.
        /// </summary>
        private string lastInputAccount;
        /// <summary>
        /// Token of the latest captcha request (account text plus "pcClient"). Replies carrying
        /// another token are ignored, and this token is sent with the login data.
        /// </summary>
        private string lastToken;
        /// <summary>
        /// ConnectH5Server checks this and appSecret for being non-empty, then passes both to
        /// H5LoginIn.
        /// </summary>
        private const string appkey = "<app-key>";
        private const string appSecret = "<app-secret>";


        #endregion
        #region 外部API
        /// <summary>
        /// Win32 imports used by ClickLeftMouse to move the cursor and raise a mouse button event
        /// at screen coordinates.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "mouse_event")]
        private static extern void mouse_event(int mouseEventFlag, int incrementX, int incrementY, uint data, UIntPtr extraInfo);

        [DllImport("user32.dll", EntryPoint = "SetCursorPos")]
        private static extern bool SetCursorPos(int x, int y);

        /// <summary>
        /// Flag values for mouse_event; ClickLeftMouse sends only the left-down flag.
        /// </summary>
        private const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        private const int MOUSEEVENTF_LEFTUP = 0x0004;
        #endregion

        #region 构造方法
        /// <summary>
        /// The order matters here. InitXml must fill LANVOVIKConfig before the GetT2Name and
        /// IsShowBlackCap checks below. The thread culture is taken from UserSettings.xml before
        /// InitializeComponent, so resources loaded by the XAML use that culture.
        /// </summary>
        public LoginWndOld()
        {
            // Assembly version, shown in txtVersion with a "V " prefix.
            version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            InitXml();
            GlobalData.InitKeys();
            HSXmlReader reader = new HSXmlReader();
            // UserSettings.xml supplies both the language, as a culture name, and the theme. When
            // the document is null, the culture is left unchanged and reader has no document for
            // the theme lookup below.
            var docuemt = COM.XmlOperate.DESCryptoService.GetDocument("Config/user/UserSettings.xml");
            if (docuemt != null)
            {
                reader.Document = docuemt;
                XmlNode xmlNode1 = reader.GetXmlNode("UserSettings/Language", 0);
                // Both CurrentCulture and CurrentUICulture are set, so formatting and resource
                // lookup follow the same language; GetCultureInfo throws for an unknown culture
                // name.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo(xmlNode1.InnerText);
                System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(xmlNode1.InnerText);
            }
            InitializeComponent();
 
            // GetT2Name decides whether the login info, bdAll and the communication-settings
            // button are shown; Hidden keeps their layout space, unlike Collapsed.
            if (LANVOVIKConfig.GetT2Name)
            {
                this.loginInfo.Visibility = System.Windows.Visibility.Visible;
                this.bdAll.Visibility = System.Windows.Visibility.Visible;
                this.btnCommu.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.loginInfo.Visibility = System.Windows.Visibility.Hidden;
                this.bdAll.Visibility = System.Windows.Visibility.Hidden;
                this.btnCommu.Visibility = System.Windows.Visibility.Hidden;
            }
            // Removing the handler before adding it keeps a single subscription of
            // Click_SoftKeyboard even if this code runs again for the same board.
            this.board.EveInputCharClick -= new Action<string, SoftKeyboardKeys>(this.Click_SoftKeyboard);
            this.board.EveInputCharClick += new Action<string, SoftKeyboardKeys>(this.Click_SoftKeyboard);
            txtVersion.Text = string.Format("V {0}", version);
            // Only the exact names Dark, Light and Blue select a skin; any other value, or a
            // missing node, keeps the resources already merged into the application.
            var nodeTheme = reader.GetXmlNode("UserSettings/CurrentTheme", 0);
            if (nodeTheme != null)
            {
                if (nodeTheme.InnerText == "Dark")
                {
                    this.ApplySkin(new Uri("Style/Dark.xaml", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    if (nodeTheme.InnerText == "Light")
                    {
                        this.ApplySkin(new Uri("Style/Light.xaml", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        if (nodeTheme.InnerText == "Blue")
                        {
                            this.ApplySkin(new Uri("Style/Blue.xaml", UriKind.RelativeOrAbsolute));
                        }
                    }
                }
            }

            // RegeditH5Event subscribes here, before any connection starts, so the H5 callbacks
            // are in place when the Loaded handlers begin connecting.
            this.Loaded += LoginWnd_Loaded;
            this.RegeditH5Event();
            // IsShowBlackCap, read from SystemSettings.xml in GetT2LicenseFrom, switches the
            // captcha to black text on a white background.
            if (LANVOVIKConfig.IsShowBlackCap)
            {
                this.captcha.Background = System.Windows.Media.Brushes.White;
                this.captcha.CaptchaFontColor = System.Windows.Media.Brushes.Black;
            }
        }

        #endregion

        #region 登录界面基础Method

        /// <summary>
        /// 当行情证书不可用时，隐藏浏览行情服务器
        /// </summary>
        private void HideBroweHQ()
        {
            // Hides the browse-market button and gives bdAll and btnCommu a left margin of 100, so
            // they move into the freed space.
            this.bdAll.Margin = new Thickness(100, 0, 0, 0);
            this.btBrowshMarket.Visibility = Visibility.Collapsed;
            this.btnCommu.Margin = new Thickness(100, 0, 0, 0);
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        private void InitXml()
        {
            // Only the exact string "1" turns development mode on. The flag later decides whether
            // account files are written encoded and how the "Type0" setting is decoded.
            LANVOVIKConfig.IsDevelopMode =
               System.Configuration.ConfigurationManager.AppSettings["DevelopMode"] == "1" ? true : false;

            // Loads the data dictionaries and T2 function parameters, then GetT2LicenseFrom reads
            // SystemSettings.xml; all of this runs before the app.config values below are read.
            COM.XmlOperate.TradeKeyValues.LoadTradeKeyValuesFromXml(@"Config/sys/DataConfig/TradeDataDictionary.xml");
            COM.XmlOperate.T2FuncPara.ReadT2Para(@"Config\sys\DataConfig\Function.xml");
            GetT2LicenseFrom();
            XMLForTxtHelper.SaveMainTxt();
            LANVOVIKConfig.MsgError = ConfigurationManager.AppSettings["MsgError"];
            LANVOVIKConfig.MsgInfo = ConfigurationManager.AppSettings["MsgInfo"];
            LANVOVIKConfig.T2Disconnect = ConfigurationManager.AppSettings["T2Disconnect"];
            LANVOVIKConfig.T2ReturnNull = ConfigurationManager.AppSettings["T2ReturnNull"];
            LANVOVIKConfig.NotSelect = ConfigurationManager.AppSettings["NotSelect"];
            LANVOVIKConfig.IsMC = ConfigurationManager.AppSettings["MC"];
            // UseBlock and GetT2Name are true unless the setting is exactly "0", so a missing key
            // turns them on.
            LANVOVIKConfig.UseBlock =
                ConfigurationManager.AppSettings["UseBlock"] == "0" ? false : true;
            LANVOVIKConfig.GetT2Name = ConfigurationManager.AppSettings["GetT2Name"] == "0" ? false : true;

            // Convert.ToInt32 returns 0 for a missing key but throws FormatException for
            // non-numeric text, which would abort the constructor.
            LANVOVIKConfig.FivePostionCount = Convert.ToInt32(ConfigurationManager.AppSettings["DelistGear"]);
            int intTemp = 0; 
            // TryParse sets intTemp to 0 on failure, so the shared variable can be reused safely.
            // A missing, non-numeric or non-positive HeartInterval gives 10.
            Int32.TryParse(ConfigurationManager.AppSettings["HeartInterval"], out intTemp);
            LANVOVIKConfig.HeartInterval = intTemp>0?intTemp:10;
            // For example, H5ServerInterval 4 becomes 12; 0 or a missing value becomes 6 directly,
            // without the multiplication.
            Int32.TryParse(ConfigurationManager.AppSettings["H5ServerInterval"], out intTemp);
            LANVOVIKConfig.H5ServerInterval = intTemp > 0 ? (intTemp*3) : 6;  //配置值需要乘以3，未配置时默认为6
            // ClearDataCount falls back to 5 only when it cannot be parsed. An explicit 0 or
            // negative value is kept, and StartTimer then returns without starting the clear
            // timer.
            LANVOVIKConfig.LoginClearCount = Int32.TryParse(System.Configuration.ConfigurationManager.AppSettings["ClearDataCount"], out intTemp) ? intTemp : 5;

            //组合数据批处理的的时间间隔
            Int32.TryParse(System.Configuration.ConfigurationManager.AppSettings["BatchTimeSpan"], out intTemp);
            LANVOVIKConfig.BatchTimeSpan = intTemp > 0 ? intTemp : 1000; //如果没有配置或者配置数据不正确，默认1s更新

            // Convert.ToBoolean accepts "True" or "False" in any letter case and returns false for
            // a missing key; any other text throws.
            LANVOVIKConfig.PickFlag = Convert.ToBoolean(ConfigurationManager.AppSettings["PickFlag"]);

            // Any non-zero integer turns ShowFollow on; a missing or non-numeric value parses to 0
            // and turns it off.
            Int32.TryParse(System.Configuration.ConfigurationManager.AppSettings["ShowFollow"], out intTemp);
            LANVOVIKConfig.ShowFollow = intTemp == 0 ? false : true;

            Int32.TryParse(System.Configuration.ConfigurationManager.AppSettings["OnceQueryAmount"], out intTemp);  //单次查询数量
            // A non-positive or unparsable value falls back to 5.
            T2Data.OnceQueryAmount = intTemp > 0 ? intTemp : 5;

            LANVOVIKConfig.PushSort = Convert.ToBoolean(ConfigurationManager.AppSettings["PushSort"]); //推送数据是否排序（推送时增加索引字段）
            // Convert.ToInt32 yields 0 for a missing SortSpan key.
            LANVOVIKConfig.SortSpan = Convert.ToInt32(ConfigurationManager.AppSettings["SortSpan"]);
        }

        /// <summary>
        /// Only 1 maps to true; 0, 2 or any other value maps to false, so flags read through it
        /// must be written as exactly 1.
        /// </summary>
        public static bool changeIntToBool(int value)
        {
            if (value == 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 从SystemSettings文件中获取许可证类型，0：Tcp；1：WebSocket
        /// </summary>
        private void GetT2LicenseFrom()
        {
            // LicenseFlag selects how ConnectT2 gets its trading license. 0 uses the local
            // t2sdk.ini; 1 fetches a license from the H5 server once it connects.
            int LicenseFlag = 0;  //默认为0，从本地普通交易文件中读取交易证书
            int isCheckCaptcha = 0;
            try
            {
                // When SystemSettings.xml is missing, the method returns before the final
                // assignments, leaving licenseFlag and isCheckVerificateCode unchanged.
                if (!File.Exists("Config/sys/Resources/SystemSettings.xml"))
                {
                    return;
                }
                // Each setting below is read from the first element with its tag name, and applied
                // only when that element exists with non-empty text; otherwise the existing value
                // is kept. Convert.ToInt32 throws on non-numeric text, which jumps to the catch
                // and skips every later setting. The assignments after the catch still run.
                XmlDocument doc = DESCryptoService.GetDocument("Config/sys/Resources/SystemSettings.xml");
                XmlNode root = doc.SelectSingleNode("SystemSetting");
                var liceList = ((XmlElement)root).GetElementsByTagName("LicenseFlag");
                if (liceList != null && liceList.Count > 0 && liceList[0].InnerText != "")
                {
                    LicenseFlag = Convert.ToInt32(liceList[0].InnerText);
                }
                var checkList = ((XmlElement)root).GetElementsByTagName("IsCheckCaptcha");
                if (checkList != null && checkList.Count > 0 && checkList[0].InnerText != "")
                {
                    isCheckCaptcha = Convert.ToInt32(checkList[0].InnerText);    
                }

                var showUpDown = ((XmlElement)root).GetElementsByTagName("ShowUpDown");
                if (showUpDown != null && showUpDown.Count > 0 && showUpDown[0].InnerText != "")
                {
                    LANVOVIKConfig.IsShowUpDown = changeIntToBool(Convert.ToInt32(showUpDown[0].InnerText));
                }

                var showLeftMenu = ((XmlElement)root).GetElementsByTagName("IsShowLeftFlyout");
                if (showLeftMenu != null && showLeftMenu.Count > 0 && showLeftMenu[0].InnerText != "")
                {
                    LANVOVIKConfig.IsShowLeftMenu = changeIntToBool(Convert.ToInt32(showLeftMenu[0].InnerText));
                }

                // boole is reused by several TryParse calls; each call overwrites it, with 0 on
                // failure.
                int boole = 0;
                var showCmd = ((XmlElement)root).GetElementsByTagName("IsShowCMDWnd");
                if (showCmd != null && showCmd.Count > 0 && showCmd[0].InnerText != "")
                {
                    Int32.TryParse(showCmd[0].InnerText, out boole);
                    if (boole != 0) { GlobalData.IsShowT2Cmd = true; }
                    else { GlobalData.IsShowT2Cmd = false; }
                }

                var psize = ((XmlElement)root).GetElementsByTagName("PageSize");
                if (psize != null && psize.Count > 0 && psize[0].InnerText != "")
                {
                    Int32.TryParse(psize[0].InnerText, out boole);
                    // Values under 10 are ignored and PageSize keeps its previous value: 5 leaves
                    // it unchanged, 20 sets it to 20.
                    if (boole >= 10) LANVOVIKConfig.PageSize = boole;
                }

                var maxCount = ((XmlElement)root).GetElementsByTagName("MaxQueryAmount");
                if (maxCount != null && maxCount.Count > 0 && maxCount[0].InnerText != "")
                {
                    Int32.TryParse(maxCount[0].InnerText, out boole);
                    // MaxQueryAmount likewise accepts only 500 or more.
                    if (boole >= 500) LANVOVIKConfig.MaxQueryAmount = boole;
                }


                var ise = ((XmlElement)root).GetElementsByTagName("IsEncrypt");
                if (ise != null && ise.Count > 0 && ise[0].InnerText != "")
                {
                    Int32.TryParse(ise[0].InnerText, out boole);
                    // EncryptStr is read only when IsEncrypt is non-zero; setting it to 0 leaves
                    // any earlier StrEncrypt in place.
                    if (boole != 0)
                    {
                        LANVOVIKConfig.IsEncrypt = true;
                        var enc = ((XmlElement)root).GetElementsByTagName("EncryptStr");
                        if (enc != null && enc.Count > 0 && enc[0].InnerText != "")
                            LANVOVIKConfig.StrEncrypt = enc[0].InnerText;
                    }
                    else { LANVOVIKConfig.IsEncrypt = false; }
                }

                var isShowCap = ((XmlElement)root).GetElementsByTagName("IsShowBlackCap");
                if (isShowCap != null && isShowCap.Count > 0 && isShowCap[0].InnerText != "")
                {
                    LANVOVIKConfig.IsShowBlackCap = changeIntToBool(Convert.ToInt32(isShowCap[0].InnerText));
                }

                // 获取动态图片更新地址
                var updateIp = ((XmlElement)root).GetElementsByTagName("UpdateIP");
                if (updateIp != null && updateIp.Count > 0 && updateIp[0].InnerText != "")
                {
                    LANVOVIKConfig.UpdateUrl= updateIp[0].InnerText;
                }


                // 获取H5服务器配置信息
                var serverPath = ((XmlElement)root).GetElementsByTagName("H5ServerPath");
                if (serverPath != null && serverPath.Count > 0 && serverPath[0].InnerText != "")
                {
                    LANVOVIKConfig.H5ServerPath = serverPath[0].InnerText;
                }
            }
            catch (System.Exception ex)
            {
                //write the error to log file.
                UcfContext.LogError(ex.ToString(), methodName: null);

            }
            // The mapping is inverted: IsCheckCaptcha 0, or a missing value, turns captcha
            // checking on, and any non-zero value turns it off.
            if (isCheckCaptcha == 0)
            {
                isCheckVerificateCode = true;
            }
            else
            {
                isCheckVerificateCode = false;
            }
            // Stored after the try block, so a parse failure still records any LicenseFlag read
            // before it, or 0.
            LANVOVIKConfig.licenseFlag = LicenseFlag;
        }
        /// <summary>
        /// 加载Xml
        /// </summary>
        private void XmlReader()
        {
            // Fills both account drop-downs from UserAccount.xml: first the distinct user
            // accounts, selecting the last one, then the operators of that user, again selecting
            // the last. A failure, such as a node missing one of the three attributes, is logged
            // and leaves the lists as filled so far.
            try
            {
                HSXmlReader reader = new HSXmlReader();

                var documet =
                    DESCryptoService.GetDocument("Config/user/UserAccount.xml");
     
                if (documet == null)
                {
                    return;
                }

                reader.Document = documet;
                XmlNodeList nodeList = reader.GetXmlNodeList("OperatorList/Operators/OperatorNo");
                UserAccountList.Clear();
                foreach (XmlNode tmpNode in nodeList)
                {
                    string userAccount = tmpNode.Attributes["userAccount"].Value;
                    // A linear search keeps only the first node for each userAccount; later nodes
                    // for the same user contribute only operators in the second pass.
                    bool isFind = false;
                    foreach (Operator op in UserAccountList)
                    {
                        if (op.userAccount == userAccount)
                        {
                            isFind = true;
                            break;
                        }
                    }
                    if (!isFind)
                    {
                        UserAccountList.Add(new Operator()
                        {
                            userAccount = tmpNode.Attributes["userAccount"].Value,
                            Account = tmpNode.Attributes["account"].Value,
                            Name = tmpNode.Attributes["name"].Value,
                        });
                    }
                }

                cmbUser.Key = "userAccount";
                // ItemsSource is the ObservableCollection itself, so later Remove calls such as
                // DeleteUserAccount's update the drop-down directly.
                cmbUser.ItemsSource = UserAccountList;
                if (UserAccountList.Count > 0)
                {
                    cmbUser.SelectedIndex = UserAccountList.Count - 1;
                }

                if (cmbUser.SelectedItem == null)
                {
                    return;
                }
                if ((Operator)cmbUser.SelectedItem == null)
                {
                    return;
                }
                // Operators are filtered by exact, case-sensitive match against the selected
                // userAccount.
                string curUserAccount = ((Operator)cmbUser.SelectedItem).userAccount;

                _operatorList.Clear();
                foreach (XmlNode tmpNode in nodeList)
                {
                    string userAccount = tmpNode.Attributes["userAccount"].Value;
                    if (curUserAccount == userAccount)
                    {
                        _operatorList.Add(new Operator()
                        {
                            userAccount = tmpNode.Attributes["userAccount"].Value,
                            Account = tmpNode.Attributes["account"].Value,
                            Name = tmpNode.Attributes["name"].Value,
                        });
                    }
                }
                cmbOperator.Key = "Account";
                cmbOperator.ItemsSource = _operatorList;
                if (_operatorList.Count > 0)
                {
                    cmbOperator.SelectedIndex = _operatorList.Count - 1;
                }
            }
            catch (System.Exception ex)
            {
                //write the error to log file.
                UcfContext.LogError(ex.ToString(), methodName: null);
            }
        }

        /// <summary>
        /// Rebuilds only the operator list for the user selected in cmbUser, rereading
        /// UserAccount.xml so the entries match the file.
        /// </summary>
        private void setCurOperlist()
        {
            try
            {
                HSXmlReader reader = new HSXmlReader();

                var documet =
                    DESCryptoService.GetDocument("Config/user/UserAccount.xml");

                if (documet == null)
                {
                    return;
                }

                reader.Document = documet;
                XmlNodeList nodeList = reader.GetXmlNodeList("OperatorList/Operators/OperatorNo");

                // The list is cleared before the selection check, so with no selected user
                // cmbOperator shows an empty list.
                _operatorList.Clear();

                if (cmbUser.SelectedItem == null)
                {
                    return;
                }
                if ((Operator)cmbUser.SelectedItem == null)
                {
                    return;
                }
                string curUserAccount = ((Operator)cmbUser.SelectedItem).userAccount;
                foreach (XmlNode tmpNode in nodeList)
                {
                    string userAccount = tmpNode.Attributes["userAccount"].Value;
                    if (curUserAccount == userAccount)
                    {
                        _operatorList.Add(new Operator()
                        {
                            userAccount = tmpNode.Attributes["userAccount"].Value,
                            Account = tmpNode.Attributes["account"].Value,
                            Name = tmpNode.Attributes["name"].Value,
                        });
                    }
                }
                cmbOperator.Key = "Account";
                cmbOperator.ItemsSource = _operatorList;
                if (_operatorList.Count > 0)
                {
                    cmbOperator.SelectedIndex = _operatorList.Count - 1;
                }
            }
            catch (System.Exception ex)
            {
                //write the error to log file.
                UcfContext.LogError(ex.ToString(), methodName: null);
            }
        }

        /// <summary>
        /// 写入Xml用户信息
        /// </summary>
        /// <param name="remmberPwd"></param>
        private void XmlWriter(bool remmberPwd)
        {
            // Saves the account that just logged in. Pending removals are applied first. Then the
            // entry matching both combo texts gets the current holder name, or a new OperatorNo
            // node is appended. The file is rewritten in one piece with WriteAllText.
            HSXmlReader reader = new HSXmlReader();
            var documet = DESCryptoService.GetDocument(AppDomain.CurrentDomain.BaseDirectory + "Config\\user\\UserAccount.xml");
            if (documet == null)
            {
                return;
            }
            reader.Document = documet;
            XmlNodeList nodeList = reader.GetXmlNodeList("OperatorList/Operators/OperatorNo");
            // Removals change the same in-memory document, so whichever WriteAllText below runs
            // also saves them.
            RemoveXmlUserInfo(listRemoveUser, reader);

            foreach (XmlNode tmpNode in nodeList)
            {
                // Entries match on the trimmed combo texts; only the first match is updated, and
                // the method returns right after writing.
                if (tmpNode.Attributes["userAccount"].Value == this.cmbUser.Text.Trim() && tmpNode.Attributes["account"].Value == this.cmbOperator.Text.Trim())
                {
                    tmpNode.Attributes["name"].Value = GlobalData.holderName;
                    // The second argument of Encode is true outside development mode.
                    var xml = DESCryptoService.Encode(documet.InnerXml, !LANVOVIKConfig.IsDevelopMode);
                    // 写入用户名和密码
 
                    File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "Config\\user\\UserAccount.xml", xml, Encoding.UTF8);
                    return;
                }
            }

            //不存在则添加
            XmlNode nodeTemp = reader.GetXmlNode("OperatorList/Operators", 0);
            XmlNode node = reader.Document.CreateElement("OperatorNo");
            var userAccount = reader.Document.CreateAttribute("userAccount");
            userAccount.Value = this.cmbUser.Text.Trim();
            var account = reader.Document.CreateAttribute("account");
            account.Value = this.cmbOperator.Text.Trim();
            var name = reader.Document.CreateAttribute("name");
            name.Value = GlobalData.holderName;

            node.Attributes.Append(userAccount);
            node.Attributes.Append(account);
            node.Attributes.Append(name);
            nodeTemp.AppendChild(node);
            var xml2 = DESCryptoService.Encode(documet.InnerXml, !LANVOVIKConfig.IsDevelopMode);
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "Config\\user\\UserAccount.xml", xml2, Encoding.UTF8);
        }
        /// <summary>
        /// Hooked to this window's Closed event in AutoUpdater_OnUpdate, so the update notice
        /// closes with the login window.
        /// </summary>
        private void _updateNoticeWnd_NoticeAutoClosing(object sender, EventArgs e)
        {
            this._updateNoticeWnd.Close();
        }
        #endregion

        #region 事件响应
        /// <summary>
        /// Both buttons start disabled, and the connection callbacks enable them once T2 and H5
        /// succeed. A captcha is requested for the operator text currently shown. The update check
        /// runs on a background thread, so it neither blocks the UI nor keeps the process alive.
        /// </summary>
        private void LoginWnd_Loaded(object sender, RoutedEventArgs e)
        {
            this.cmbUser.Focus();
            this.btn.IsEnabled = false;
            this.btBrowshMarket.IsEnabled = false;
            COM.XmlOperate.FormatterHelper.InitHorAliStyle();
            XMLForTxtHelper.SaveSpotSaleTxt();
            GetLoginCheckCode(this.cmbOperator.Text);
            // 开启检查更新的线程
            Thread checkUpdateThread = new Thread(() =>
            {
                HttpAutoUpdate();
            });
            checkUpdateThread.IsBackground = true;
            checkUpdateThread.Start();
        }


        /// <summary>
        /// Builds the progress bar on its own thread first, then starts three tasks at once:
        /// loading XML, connecting to H5 and, for licenseFlag 0, connecting to T2. With licenseFlag
        /// 1, onConnectSuccess starts T2 instead, because the license comes from H5. XmlReader runs
        /// right away on the UI thread without waiting for the tasks; the ContinueWhenAll
        /// continuation is empty.
        /// </summary>
        private void HsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //// 初始化wpf图片对象
            this.visualWrapper.Child = CreateMediaElementOnWorkerThread();
            Task[] tasks = new Task[3];
            tasks[0] = Task.Factory.StartNew(() =>
            {
                //加载所有xml
                COM.XmlOperate.XmlGlobal.InitialXml();
            });

            tasks[1] = Task.Factory.StartNew(() =>
            {
                //初始化H5服务器
                ConnectH5Server();
            });
            tasks[2] = Task.Factory.StartNew(() =>
            {
                //初始化交易
                if (LANVOVIKConfig.licenseFlag == 0)
                {
                    ConnectT2();
                }
            });
            Task.Factory.ContinueWhenAll(tasks, tasksdf =>
            {

            });
            XmlReader();
        }




        /// <summary>
        /// 普通关闭（叉）登录窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void close_Click(object sender, RoutedEventArgs e)
        {

            // After the user confirms, there are three cases. If the main window was opened but is
            // not visible, both windows close. If it is visible, only the login window hides, so
            // the main window keeps running. If it was never opened, the login window closes.
            if (HsMessageBox.Show(this, XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "InfoExitLogin"), LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                if (GlobalData.IsOpenOptional)
                {
                    if (mainWnd.Visibility != Visibility.Visible)
                    {
                        mainWnd.Close();
                        this.Close();
                    }
                    else
                    {
                        this.Hide();
                    }
                }
                else
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Relaunches after Restart only when the main window was never opened; once it was, the
        /// main window's Closed handler calls RestartMain instead.
        /// </summary>
        private void grdMain_Closed(object sender, EventArgs e)
        {
            if (isNeedRestart)
            {
                if (!GlobalData.IsOpenOptional)
                {
                    Process.Start(System.Reflection.Assembly.GetExecutingAssembly().Location);
                }
            }
        }

        /// <summary>
        /// 通信设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCommunicateClick(object sender, RoutedEventArgs e)
        {
            // The settings dialog can ask for a shutdown and relaunch through EveRestartApp;
            // removing the handler first keeps a single subscription.
            var commu = new CommunicateSet();
            commu.EveRestartApp -= this.Restart;
            commu.EveRestartApp += this.Restart;
            commu.Owner = this;
            commu.ShowDialog();
        }

        /// <summary>
        /// 回车触发登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnLoginGotFoucs(object sender, RoutedEventArgs e)
        {
            // HsButton_Click reads neither argument, so passing nulls behaves like a click on the
            // login button.
            HsButton_Click(null, null);
        }
        /// <summary>
        /// 删除下拉菜单帐号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteAcccount(object sender, RoutedEventArgs e)
        {
            Button btnDelete = sender as Button;
            if (btnDelete != null)
            {
                // The button's Tag must hold the operator account. The file changes only later,
                // through XmlWriter or Close_SaveXml.
                this.DeleteAccount(btnDelete.Tag.ToString());
            }
        }
        /// <summary>
        /// 关闭时也保存一下Xml
        /// 关闭交易通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_SaveXml(object sender, CancelEventArgs e)
        {
            // Runs while the window closes. Pending removals are written to UserAccount.xml,
            // matched on account alone, and the shared T2 connection is disconnected and disposed.
            DeleteXmlUserInfo(listRemoveUser);
            UcfContext.T2.Disconnect();
            UcfContext.T2.Dispose();
            UcfContext.LogInfo("Login Save Xml & T2 Closing Exe Finsh");
        }

        /// <summary>
        /// 浏览行情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btBrowshMarket_Click(object sender, RoutedEventArgs e)
        {
            // reLoginWnd keeps the first window that opened the main window, so later logins reuse
            // it.
            if (reLoginWnd == null)
            {
                reLoginWnd = this;
            }
            
            // The progress bar is shown before the work is queued, so it is visible while the UI
            // thread builds the main window.
            SetProgressBarVisible(true);
            ShowBrowshMarket(); //委托其他线程加载主窗口，导致mainWnd空指针异常以及提示被跨
                                //线程操作错误（The calling thread cannot access this object because a different thread owns it.）;
                                //这个问题很难解决，所以考虑：使用UI线程加载主窗口，但是会使登录界面短暂卡顿
        }

        /// <summary>
        /// 子线程触发显示主窗口
        /// </summary>
        private void ShowBrowshMarket()
        {
            // The worker thread only waits 50 ms and then hands everything to the UI thread with
            // Invoke, giving the progress bar a moment to appear. An existing main window is
            // switched to browse mode and reloaded. Otherwise market data is loaded and
            // MainWnd(true) is created; when it closes, this window closes and, after Restart, the
            // app relaunches.
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(50);
                Application.Current.Dispatcher.Invoke((Action)(() =>
                 {
                     Mouse.SetCursor(System.Windows.Input.Cursors.Wait);
                     if (GlobalData.IsOpenOptional)
                     {
                         mainWnd.isBrowshMarket = true;
                         mainWnd.ReLoginMethod();
                         mainWnd.Visibility = Visibility.Visible;
                         SetProgressBarVisible(false);
                         this.Hide();
                     }
                     else
                     {
                         MainDataGet();
                         mainWnd = new MainWnd(true);
                         GlobalData.IsOpenOptional = true;
                         mainWnd.Closed += (a, b) => this.Close();
                         mainWnd.Closed += (a, b) => RestartMain();//两种情况，1.最小化后直接关闭程序不会重启，2.直接点击关闭，会重启。
                         mainWnd.Visibility = Visibility.Visible;
                         mainWnd.Show();
                         SetProgressBarVisible(false);
                         this.Hide();
                     }
                 }));
            });
            thread.Start();
            thread.IsBackground = true;
        }
        /// <summary>
        /// 软键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSoftKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // Opens the on-screen keyboard popup, whose keys reach Click_SoftKeyboard.
            keyBoard.IsOpen = true;
        }

        /// <summary>
        /// 回车跳转下一控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HsWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            UIElement originalSource = e.OriginalSource as UIElement;
            if (originalSource == null)
                return;
            // Enter moves focus to the next control instead of reaching the focused one, except on
            // HsButton controls and in the captcha box, where the control gets the key.
            if (!(originalSource is HsButton) && e.Key == Key.Return && !this.txtCaptcha.IsFocused)
            {
                e.Handled = true;
                originalSource.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        #endregion

        #region 超时处理
        public void ClickLeftMouse()
        {
            // Aims at the centre of the login button: window Left/Top plus the button's offset in
            // the window plus half its size. For example Left 300, offset X 40 and Width 200 give
            // x = 300 + 40 + 100 = 440. Only a left-button-down event is sent.
            Point pt = btn.TransformToAncestor(this).Transform(new Point(0, 0));
            var x = (int)(Left + pt.X + btn.Width / 2);
            var y = (int)(Top + pt.Y + btn.Height / 2);
            SetCursorPos(x, y);
            mouse_event(MOUSEEVENTF_LEFTDOWN, x, y, 0, UIntPtr.Zero);
        }
        private void DoButtonClick(System.Windows.Controls.Button tagetBt)
        {
            if (tagetBt.IsEnabled)
            {

                // Raises the button's Click through the UI Automation Invoke pattern, as a user
                // click would, and only while the button is enabled.
                ButtonAutomationPeer peer =
                    new ButtonAutomationPeer(tagetBt);
                IInvokeProvider invokeProv =
                    peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                invokeProv.Invoke();
            }
        }
        #endregion

        #region 账号Method

        /// <summary>
        /// 删除帐号
        /// </summary>
        private void DeleteAccount(string account)
        {
            // Moves the first operator with this account from the visible list into
            // listRemoveUser; an unknown account changes nothing.
            var op = _operatorList.FirstOrDefault(a => a.Account == account);
            if (op != null)
            {
                this.listRemoveUser.Add(op);
                this._operatorList.Remove(op);
            }

        }
        private void DeleteUserAccount(string account)
        {
            // The loop runs once per entry present at the start, and each pass removes the first
            // entry still matching. Since matches cannot outnumber entries, every entry with this
            // userAccount ends up in listRemoveUser.
            for (int i = this.UserAccountList.Count, j = 0; j < i; j++)
            {
                var op = this.UserAccountList.FirstOrDefault(a => a.userAccount == account);
                if (op != null)
                {
                    this.listRemoveUser.Add(op);
                    this.UserAccountList.Remove(op);
                }
            }
        }

        /// <summary>
        /// 删除Xml中帐号
        /// </summary>
        /// <param name="opList"></param>
        private void DeleteXmlUserInfo(IList<Operator> opList)
        {
            // Does nothing for an empty list or a missing file. A node is removed when its account
            // attribute equals any pending operator's account, and matching stops once as many
            // nodes as pending operators have been removed.
            if (opList.Count <= 0)
            {
                return;
            }
            HSXmlReader reader = new HSXmlReader();

            var documet = DESCryptoService.GetDocument("Config/user/UserAccount.xml");

            if (documet == null)
            {
                return;
            }
            reader.Document = documet;
            XmlNode topNode = reader.GetXmlNode("OperatorList/Operators", 0);
            XmlNodeList nodeList = topNode.ChildNodes;

            var itemCount = opList.Count;
            int forCount = 0;
            // ToList takes a snapshot, so removing children from topNode does not disturb the
            // enumeration.
            foreach (XmlNode node in nodeList.Cast<XmlNode>().ToList())
            {
                if (forCount < itemCount)
                {
                    foreach (var user in opList)
                    {
                        if (node.Attributes["account"].Value == user.Account)
                        {
                            topNode.RemoveChild(node);
                            forCount += 1;
                            break;
                        }
                    }
                }

            }

            // Written back once after all removals, under the application base directory.
            var xml = DESCryptoService.Encode(documet.InnerXml, !LANVOVIKConfig.IsDevelopMode);
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "\\Config\\user\\UserAccount.xml", xml, Encoding.UTF8);
        }

        /// <summary>
        /// The first pass removes nodes matching both userAccount and account of a pending
        /// operator, at most one per pending entry. The second pass removes every remaining node
        /// whose userAccount matches any entry of listRemoveUser. As a result, deleting one
        /// operator also drops the other operators of the same user from the document.
        /// </summary>
        private void RemoveXmlUserInfo(IList<Operator> opList, HSXmlReader reader)
        {
            if (opList.Count <= 0)
            {
                return;
            }

            XmlNode topNode = reader.GetXmlNode("OperatorList/Operators", 0);
            XmlNodeList nodeList = topNode.ChildNodes;

            var itemCount = opList.Count;
            int forCount = 0;
            foreach (XmlNode node in nodeList.Cast<XmlNode>().ToList())
            {
                if (forCount < itemCount)
                {
                    foreach (var user in opList)
                    {
                        if (node.Attributes["userAccount"].Value == user.userAccount && node.Attributes["account"].Value == user.Account)
                        {
                            topNode.RemoveChild(node);
                            forCount += 1;
                            break;
                        }
                    }
                }

            }

            // A fresh snapshot is needed because the first pass already changed topNode's
            // children.
            foreach (XmlNode node in nodeList.Cast<XmlNode>().ToList())
            {

                foreach (var user in listRemoveUser)
                {
                    if (node.Attributes["userAccount"].Value == user.userAccount )
                    {
                        topNode.RemoveChild(node);
                        break;
                    }
                }
            }


        }

        #endregion

        #region 软键盘Method

        private void Click_SoftKeyboard(string arg1, SoftKeyboardKeys key)
        {

            // Character keys append to the password, Back removes its last character, and Close
            // hides the popup; other key kinds are ignored.
            switch (key)
            {
                case SoftKeyboardKeys.InputChars:
                    this.InputKeyBoard(arg1);
                    break;
                case SoftKeyboardKeys.Back:
                    this.BackInput();
                    break;
                case SoftKeyboardKeys.Close:
                    CloseSoftKeyboard();
                    break;
            }
        }

        /// <summary>
        /// 关闭软键盘
        /// </summary>
        private void CloseSoftKeyboard()
        {
            this.keyBoard.IsOpen = false;
        }

        private void PopupKeyBoard_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape or Enter closes the popup and marks the key handled, so it is not processed
            // further.
            if (e.Key == Key.Escape || e.Key == Key.Return)
            {
                keyBoard.IsOpen = false;
                e.Handled = true;
            }
        }

        private void InputKeyBoard(string str)
        {
            // The password box stores an encoded value, so the text is decoded, extended and
            // written back through SetPasswordValue.
            var pwd = HsSecureTextBox.Decode(this.txtPasswd.Value);
            pwd += str;
            this.txtPasswd.SetPasswordValue(pwd);
        }

        private void BackInput()
        {
            string value = this.txtPasswd.Value;
            // The empty check is made on the stored value, and the last character is cut from the
            // decoded text.
            if (value != string.Empty)
            {
                var pwd = HsSecureTextBox.Decode(value);
                var newPwd = pwd.Substring(0, pwd.Length - 1);
                this.txtPasswd.SetPasswordValue(newPwd);
            }
        }

        #endregion

        #region H5 Methodc
        /// <summary>
        /// 连接H5服务器
        /// </summary>
        private void ConnectH5Server()
        {
            // Runs on a worker task. The server URL comes from the "Type0" app setting, decoded by
            // DESCryptoService. A failed login clears H5ConnectSuccess and uses a synchronous
            // Invoke to show the error and disable login. Success only loads the block XML here;
            // onConnectSuccess sets the success flag.
            if (string.IsNullOrEmpty(appkey) || string.IsNullOrEmpty(appSecret))
            {
                UcfContext.LogError("请配置正确的Appkey, Appsecret!");
                return;
            }

            var serverUrl = COM.XmlOperate.DESCryptoService.Decode(ConfigurationManager.AppSettings["Type0"], LANVOVIKConfig.IsDevelopMode);


            if (!H5ServiceCaller.H5LoginIn(appkey, appSecret, serverUrl))
            {
                this.H5ConnectSuccess = false;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.msg.Text = Properties.Resources.strH5ConnectError;
                    this.tipH5msg.Text = this.msg.Text;
                    this.btn.IsEnabled = false;
                });
            }
            else
            {
                XmlGlobal.InitBlockXml();
            }
        }

        /// <summary>
        /// 注册H5相关服务
        /// </summary>
        public void RegeditH5Event()
        {
            // Each handler is removed before it is added, so calling this more than once keeps one
            // subscription per handler on the static QuoteService events. Those events hold a
            // reference to this window.
            Alnonex.Service.H5Sdk.QuoteService.ServerNameInitComplate -= this.serverNameInitComplate;
            Alnonex.Service.H5Sdk.QuoteService.ServerNameInitComplate += this.serverNameInitComplate;
            Alnonex.Service.H5Sdk.QuoteService.OnReConnectNtimesFail -= this.onReConnectNtimesFail;
            Alnonex.Service.H5Sdk.QuoteService.OnConnectFail -= this.onConnectFail;
            Alnonex.Service.H5Sdk.QuoteService.OnConnectSuccess -= this.onConnectSuccess;
            Alnonex.Service.H5Sdk.QuoteService.OnReConnectNtimesFail += this.onReConnectNtimesFail;
            Alnonex.Service.H5Sdk.QuoteService.OnConnectFail += this.onConnectFail;
            Alnonex.Service.H5Sdk.QuoteService.OnConnectSuccess += this.onConnectSuccess;
            Alnonex.Service.H5Sdk.QuoteService.OnH5ErrorData -= this.onH5ErrorData;
            Alnonex.Service.H5Sdk.QuoteService.OnH5ErrorData += this.onH5ErrorData;
        }

        /// <summary>
        /// 获取H5服务器宣告的名称
        /// </summary>
        /// <param name="serverName"></param>
        public void serverNameInitComplate(string serverName)
        {
            // BeginInvoke queues the cmbHq update on the UI thread without blocking the caller.
            Application.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                this.cmbHq.Text = serverName;
            });
        }

        /// <summary>
        /// H5连接次数达到最大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void onReConnectNtimesFail(object sender, EventArgs e)
        {
            // After the reconnect attempts are exhausted, both buttons are disabled and the
            // messages are left as they are.
            Application.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                this.btn.IsEnabled = false;
                this.btBrowshMarket.IsEnabled = false;
            });
        }

        /// <summary>
        /// H5连接失败
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void onConnectFail(object sender, EventArgs e)
        {
            // Disables both buttons, sets LoginFail to false and shows the H5 connection error in
            // msg and tipH5msg.
            Application.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                this.btn.IsEnabled = false;
                this.btBrowshMarket.IsEnabled = false;
                this.LoginFail = false;
                var msg = Properties.Resources.strH5ConnectError;
                this.msg.Text = msg;
                this.tipH5msg.Text = msg;
            });
        }

        /// <summary>
        /// H5返回错误信息
        /// </summary>
        /// <param name="str_error"></param>
        public void onH5ErrorData(string str_error)
        {
            // Same as onConnectFail, except the server's own error text goes to h5msg (which
            // TimerLogin_Tick also clears) rather than to msg.
            Application.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                this.btn.IsEnabled = false;
                this.btBrowshMarket.IsEnabled = false;
                this.LoginFail = false;
                this.h5msg.Text = str_error;
                this.tipH5msg.Text = str_error;
            });
        }

        /// <summary>
        /// H5连接成功
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void onConnectSuccess(object sender, EventArgs e)
        {
            // The flag is set before the UI update is queued, so the queued check sees it. With
            // licenseFlag 1, ConnectT2 runs here on the thread that raised this event.
            // T2ConnectSuccess may still be false when the queued check runs; the T2 OnRegister
            // handler then enables login once it fires.
            H5ConnectSuccess = true;
            if (LANVOVIKConfig.licenseFlag == 1)
            {
                ConnectT2();
            }

            Application.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                if (this.T2ConnectSuccess && this.H5ConnectSuccess)
                {
                    this.btn.IsEnabled = true;
                    this.GetLoginCheckCode(this.cmbOperator.Text);
                }
                this.LoginFail = true;
                this.btBrowshMarket.IsEnabled = true;
                // The market list is requested only if the snapshot cache does not already report
                // its market data as initialized.
                if (!H5Dataloaded)
                {
                    H5Dataloaded = true;
                    if (!SnapShotCaches.Instance.GetMarketInitFlag())
                    {
                        SdkConnection.Instance.GetMarketList();
                    }
                }
            });

        }

        #endregion

        #region T2Method
        /// <summary>
        /// Works on the shared UcfContext.T2 object. Each call adds another OnRegister and OnClose
        /// handler with += without removing earlier ones. For licenseFlag 1, the license fetched
        /// from H5 is decrypted and checked for expiry, and the configuration is rebuilt and saved
        /// before connecting. Only T2CommunicationException is caught; it shows the error and
        /// disables login.
        /// </summary>
        public void ConnectT2()
        {
            try
            {
                var t2 = UcfContext.T2;
                t2.OnRegister += (sd, e) =>
                {
                    // Marks T2 as ready, clears the message and enables login only if H5 is
                    // already connected; the work is queued to this window's dispatcher.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.T2ConnectSuccess = true;
                        this.msg.ClearValue(TextBlock.TextProperty);
                        if (this.T2ConnectSuccess && this.H5ConnectSuccess)
                        {
                            this.btn.IsEnabled = true;
                        }
                    }));
                };

                t2.OnClose += (sd, e) =>
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // On close the connection state is checked again: if it is back, T2 counts
                        // as ready; otherwise the disconnect text is shown.
                        if (!t2.Connected)
                        {
                            this.msg.Text = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "T2Disconnect");
                            this.tipMsdg.Text = this.msg.Text;
                        }
                        else
                        {
                            this.T2ConnectSuccess = true;
                            this.msg.ClearValue(TextBlock.TextProperty);
                        }
                    }));
                };

                if (LANVOVIKConfig.licenseFlag == 0)
                {
                    t2.Init(@"Config\sys\Communication\t2sdk.ini");
                }
                else if (LANVOVIKConfig.licenseFlag == 1)
                {
                    t2.Init(@"Config\sys\Communication\t2sdk.ini", false);
                    string licenseFile = H5ServiceCaller.GetLicenseFile();
                    // An empty license string stops here with a message, and Connect is not
                    // called.
                    if (licenseFile.Equals(string.Empty))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.msg.Text = "获取交易证书失败！";
                            this.tipMsdg.Text = this.msg.Text;
                        }));
                        return;
                    }
                    string testLicense = jieMiSuanFa(licenseFile); //加密后的部分

                    string licenseNo = SplitLicense(testLicense);  //拆分状态验证
                    // SplitLicense returns empty for an expired license, which stops here without
                    // a message.
                    if (licenseNo == string.Empty)
                    {
                        return;
                    }
                    // The new T2Configuration copies servers, safe level, client id, communication
                    // password and certificate settings from the current one, and changes only
                    // LicenseNo.
                    string servers = t2.Configuration.Servers;  //缓存原始的95898刷新连接参数

                    var safeLevel = UcfContext.T2.Configuration.SafeLevel;//缓存原始的90003刷新连接参数,无效

                    string clientId = t2.Configuration.ClientId;
                    string commPwd = t2.Configuration.CommPwd;
                    string certPath = t2.Configuration.CertFile;
                    string certPwd = t2.Configuration.CertPwd;

                    t2.Configuration = new T2Configuration
                    {
                        Servers = servers,
                        LicenseNo = licenseNo,  //许可证内容
                        SafeLevel = safeLevel,//新增
                        ClientId = clientId,
                        CommPwd = commPwd,
                        CertFile = certPath,//新增
                        CertPwd = certPwd

                    };
                    t2.SaveConfiguration(false); //将连接参数C写入t2sdk.ini里面
                }
                // A non-empty ProxyType sets the proxy password from the decoded "Type0" setting
                // before connecting.
                if (!string.IsNullOrEmpty(UcfContext.T2.Configuration.ProxyType))
                {
                    //远端环境时：
                    UcfContext.T2.Configuration.ProxyPassword = DESCryptoService.Decode(ConfigurationManager.AppSettings["Type0"], !LANVOVIKConfig.IsDevelopMode);
                }

                // The outcome of Connect(10000) is reported through the OnRegister and OnClose
                // handlers above.
                t2.Connect(10000);
            }
            catch (T2CommunicationException ex)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    msg.Text = ex.ErrorInfo;
                    this.btn.IsEnabled = false;
                }));
            }
        }

        #region 读取交易许可证58002

        /// <summary>
        /// 许可证拆分，即验证即将到期的方法
        /// </summary>
        /// <param name="licenseNo"></param>
        /// <returns></returns>
        private string SplitLicense(string licenseNo)
        {
            // The input must be at least 16 characters long, and at least 32 when it ends with the
            // fixed marker. With the marker, the 8 characters before it are the expiry date and
            // the 8 before those the warning date, both yyyyMMdd, and the last 32 characters are
            // cut off. For example, a 50-character string gives an 18-character license, the
            // warning date at index 18 and the expiry date at 26. Without the marker, the string
            // is returned unchanged.
            string cutDays = "";

            //需要判断最后16位是不是 DATEJIAMINEWTOOL
            if (licenseNo.Substring(licenseNo.Length - 16) == "DATEJIAMINEWTOOL")
            {
                //倒数
                string passDay = licenseNo.Substring(licenseNo.Length - 24, 8);
                string tipDay = licenseNo.Substring(licenseNo.Length - 32, 8);
                cutDays = isLicensePassDate(tipDay, passDay);

                //倒数
                if (cutDays != "")
                {
                    //肯定是到期了
                    if (cutDays.Contains("已经过期"))
                    {
                        return "";
                    }

                }

                licenseNo = licenseNo.Substring(0, licenseNo.Length - 32);
               
            }
            return licenseNo;
        }
        /// <summary>
        /// 读取证书到期时间,8位日期
        /// </summary>
        /// <param name="tipDate"></param>
        /// <param name="passDate"></param>
        /// <returns></returns>
        private string isLicensePassDate(string tipDate, string passDate)
        {
            // Returns empty before the warning date, the expired message once the current time
            // passes midnight of the expiry date, and a remaining-days message in between.
            // Example: 1.5 days before expiry midnight, passdt minus (now minus one day) is 2.5
            // days, so ts.Days is 2.
            string cutDays = "";

            //到达提示日期后开始提示证书即将过期
            DateTime tipdt = GetDateTime(tipDate);    //提示日期
            DateTime passdt = GetDateTime(passDate);    //过期日期

            //Compare()返回值为int变量,指示两个实例的相对顺序.其值和意义如下: 
            //小于零 此实例小于value。大于 此实 例大于value。

            TimeSpan ts;

            //已经过许可的日期
            if (DateTime.Compare(DateTime.Now, passdt) > 0)  //当前时间，如果这个时间已经超过了setTIme
            {
                cutDays = "交易许可证已经过期，请联系交易所客服！";
                return cutDays;
            }

            //还没到提示日期fasle  
            if (DateTime.Compare(DateTime.Now, tipdt) < 0)  //当前时间小于默认提示时间
            {
                return cutDays;
            }
            else
            {
                //剩余天数:20151222-20151225 ==》 -3
                ts = passdt - DateTime.Now.AddDays(-1);
                cutDays = "交易许可证还剩" + ts.Days + "天就到期了，请及时联系交易所客服！";
                //不关闭
                return cutDays;
            }

        }

        private DateTime GetDateTime(string date)
        {
            // ParseExact with yyyyMMdd needs exactly eight digits forming a real date; anything
            // else throws FormatException.
            return DateTime.ParseExact(date, "yyyyMMdd", null);
        }
        #endregion

        #region  解密算法
        /// <summary>
        /// 字符串反转，然后根据截取到字符，穿建8位数的字符串，当做Key去解密主体字符串
        /// 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string jieMiSuanFa(string str)
        {
            // The first 8 characters, reversed, form the DES key; the rest is hex-decoded and
            // decrypted with that key, and the result is reversed again. For example, a prefix
            // ABCDEFGH gives the key HGFEDCBA. Empty input returns empty. Any exception, such as
            // input shorter than 8 characters, bad hex or bad padding, is logged and also returns
            // empty.
            string result;
            try
            {
                if (str == "")
                {
                    return "";
                }

                string tempStr = str.Substring(0, 8);

                string reverseStr = StrReverse(tempStr);

                string tempStr2 = DESDecrypt(str.Substring(8, str.Length - 8), reverseStr);

                result = StrReverse(tempStr2);
            }
            catch (System.Exception ex)
            {
                //write the error to log file.
                UcfContext.LogError(ex.ToString(), methodName: null);

                result = "";
            }
            return result;
        }
        #region 解密方法
        /// <summary>
        /// DES解密，输入为16进制字符串
        /// </summary>
        /// <param name="pToDecrypt"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string DESDecrypt(string pToDecrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // Each pair of hex digits becomes one byte, so 2n characters give n bytes; a trailing
            // odd character is dropped.
            byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
            for (int x = 0; x < pToDecrypt.Length / 2; x++)
            {
                int i = (
                    Convert.ToInt32(
                    pToDecrypt.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }

            // The key string serves as both key and IV, so it must be exactly 8 ASCII characters
            // for DES.
            des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms,
                des.CreateDecryptor(), CryptoStreamMode.Write);

            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock decrypts the last block and strips the PKCS7 padding that
            // DESCryptoServiceProvider uses by default; a wrong key or damaged data throws
            // CryptographicException.
            cs.FlushFinalBlock();

            // Encoding.Default is the system code page on .NET Framework, so the bytes are read
            // back as text in that encoding.
            return System.Text.Encoding.Default.GetString(ms.ToArray());
        }


        /// <summary>
        /// 字符反转
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        public string StrReverse(string strText)
        {

            // Reverses the string character by character: ABCDEFGH becomes HGFEDCBA.
            char[] charArray = strText.ToCharArray();

            Array.Reverse(charArray);
            return new string(charArray);
        }
        #endregion

        #endregion

        #endregion

        #region 网络行情登入

        public bool LoginFail
        {
            get { return loginFail; }
            // PropertyChanged is raised only when the value actually changes. HsButton_Click,
            // connection failures, H5 errors and initMainWindow set it false; onConnectSuccess and
            // a failed login check set it true.
            set
            {
                if (loginFail != value)
                {
                    loginFail = value;
                    var notice = PropertyChanged;
                    if (notice != null)
                    {
                        notice(this, new PropertyChangedEventArgs("LoginFail"));
                    }
                }
            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HsButton_Click(object sender, RoutedEventArgs e)
        {
            // Clears LoginFail and starts the message-clear timer. It then checks the operator,
            // the password and, when captcha checking is on, the captcha; a missing value focuses
            // that field and shows a message.
            LoginFail = false;
            StartTimer();

            #region  输入框为空时
            if (string.IsNullOrEmpty(cmbOperator.Text.Trim()))
            {
                cmbOperator.Focus();
                msg.Text = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "InfoEmptyAccount");
                return;
            }
            if (string.IsNullOrEmpty(txtPasswd.Value))
            {
                txtPasswd.Focus();
                msg.Text = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "InfoEmptyPwd");
                return;
            }

            if (isCheckVerificateCode && string.IsNullOrEmpty(txtCaptcha.Text))
            {
                txtCaptcha.Focus();
                msg.Text = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "InfoEmptyCaptche");
                return;
            }


            #endregion

            try
            {
                // The progress bar also disables both buttons until SynccheckLogin hides it, which
                // blocks a second click while the check runs.
                SetProgressBarVisible(true);
                var account = this.cmbOperator.Text.Trim();
                var pwd = HsSecureTextBox.Decode(this.txtPasswd.Value);
                var checkCode = this.txtCaptcha.Text;
                var userAccount = cmbUser.Text.Trim();
                // The array order matters: SynccheckLogin passes element 4, the user account, as
                // rootUserId, and elements 0 to 3 as account, password, captcha and token.
                string[] strData = { account, pwd, checkCode, lastToken, userAccount };

                //加载成功之前异步线程执行登录检查
                ThreadPool.QueueUserWorkItem(SynccheckLogin, strData);
            }
            catch (Exception ex)
            {
                UcfContext.LogException(ex);
                this.Close();
            }
        }
        private void SynccheckLogin(Object obj)
        {
            // Runs on a pool thread, and each step depends on isSuccess. First come the login
            // check and the trading data queries. If the server sets isNeedCheckCode to "Y", a
            // verification dialog decides success. If isFirstLogin is "Y", a change-password
            // dialog follows, after which the login counts as not done. The dialogs run through a
            // synchronous Invoke, so isSuccess is updated before the next check.
            string[] strData = obj as string[];
            string strErrorInfo = string.Empty;
            //登陆成功之后执行初始化操作

            bool isSuccess = CheckLogin(strData[4], strData[0], strData[1], strData[2], strData[3], ref strErrorInfo);
            if (isSuccess)
            {
                LANVOVIKConfig.PickFlag = COM.T2.T2Operate.GetPickFlag();
                COM.T2.T2Operate.GetTradeTimeList();
                GlobalData.marketStatus = COM.T2.T2Operate.GetMarketStatus();
            }

            if (isSuccess)
            {
                if (GlobalData.isNeedCheckCode == "Y")
                {
                    Application.Current.Dispatcher.Invoke(
                        ()
                        =>
                        {
                            ForgetpwdWnd forgetwnd = new ForgetpwdWnd("1", ((ComboBox)cmbOperator).Text.Trim());
                            forgetwnd.Owner = this;
                            forgetwnd.ShowDialog();
                            if (forgetwnd.isCheckSuc)
                            {
                                isSuccess = true;
                            }
                            else{
                                isSuccess = false;
                            }
                        });
                }
            }

            if (isSuccess)
            {
                if (GlobalData.isFirstLogin == "Y")
                {
                    Application.Current.Dispatcher.Invoke(
                       ()
                       =>
                       {
                           LANVOVIK.Login.Window.changePasswordWindow chpw = new changePasswordWindow();
                           chpw.Owner = this;
                           chpw.ShowDialog();
                           isSuccess = false;//不报错
                       });
                }
            }

            if (isSuccess)
            {
                // initMainWindow runs on a background thread, which in turn hands the work to the
                // UI thread.
                Thread thread = new Thread(() =>
                {
                    initMainWindow();
                });
                thread.IsBackground = true;
                thread.Start();
            }
            else
            {
                // On failure, the progress bar is hidden, LoginFail is set true, the password and
                // captcha are cleared, and a new captcha is requested for lastInputAccount.
                SetProgressBarVisible(false);
                LoginFail = true;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.cmbOperator.Focus();
                    msg.Text = strErrorInfo;
                    this.txtCaptcha.Clear();
                    this.txtPasswd.Clear();
                    GetLoginCheckCode(lastInputAccount);
                }));
            }
        }

        /// <summary>
        /// 加载主页面
        /// </summary>
        private void initMainWindow()
        {
            // The 50 ms pause lets the progress bar show before Invoke occupies the UI thread.
            // Market data is loaded and the account written to UserAccount.xml before any window
            // is shown. If the main window is already open, it is reloaded in login mode and the
            // login window is collapsed; otherwise MainWnd(false) is created and the login window
            // hidden.
            Thread.Sleep(50);
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                Mouse.SetCursor(System.Windows.Input.Cursors.Wait);
                LoginFail = false;
                MainDataGet();

                XmlWriter(false);
                if (reLoginWnd == null)
                {
                    reLoginWnd = this;
                }

                if (GlobalData.IsOpenOptional)
                {
                    if (mainWnd != null)
                    {
                        XmlGlobal.InitialXml();
                        mainWnd.isBrowshMarket = false;
                        mainWnd.ReLoginMethod();
                        mainWnd.Visibility = Visibility.Visible;
                    }
                    reLoginWnd.ShowInTaskbar = false;
                    reLoginWnd.Visibility = Visibility.Collapsed;
                    SetProgressBarVisible(false);
                }
                else
                {
                    UcfContext.LogInfo("New Main");
                    mainWnd = new MainWnd(false);
                    GlobalData.IsOpenOptional = true;
                    mainWnd.Closed += (a, b) => this.Close();
                    mainWnd.Closed += (a, b) => RestartMain();//两种情况，1.最小化后直接关闭程序不会重启，2.直接点击关闭，会重启。
                    mainWnd.Show();
                    this.Hide();
                    SetProgressBarVisible(false);
                }
            }));
        }

        /// <summary>
        /// 登陆中显示进度条 
        /// </summary>
        /// <param name="isVisible"></param>
        private void SetProgressBarVisible(bool isVisible)
        {
            // Can be called from any thread; off the UI thread it re-queues itself through
            // BeginInvoke. While visible, both buttons are disabled and the progress bar replaces
            // the version text; hiding reverses this and resets the cursor.
            if (this.CheckAccess())
            {
                btn.IsEnabled = !isVisible;
                btBrowshMarket.IsEnabled = !isVisible;
                if (isVisible)
                {
                    this.visualWrapper.Visibility = Visibility.Visible;
                    this.txtVersion.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.visualWrapper.Visibility = Visibility.Collapsed;
                    this.txtVersion.Visibility = Visibility.Visible;
                    System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
                }
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SetProgressBarVisible(isVisible);
                }));
            }
        }

        /// <summary>
        /// 登录接口
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="checkCode"></param>
        /// <returns></returns>
        private bool CheckLogin(string rootUserId,string account, string pwd, string checkCode, string token, ref string msg)
        {
            // After T2Operate.CheckLogin succeeds, the follow-up queries run in order: the holder
            // name when GetT2Name is on, goods info, the menu, the system boards with their
            // stocks, the combined system group and the user's own boards. The board queries run
            // even when the menu query fails, but only the menu result decides success.
            var result = T2Operate.CheckLogin(rootUserId,account, pwd, checkCode, token, ref msg);

            if (result)
            {
                //获取姓名信息 配置了行情服务器地址就需要查询
                if (LANVOVIKConfig.GetT2Name)
                {
                    Alnonex.Service.H5Sdk.QuoteService.Querey();
                }

               LANVOVIK.Controls.Dialog.ViewModel.GoodsInfoViewModel.GetGoodsInfoVm().RefreshGoodsInfo();

                bool menuReson = GetMainMenuCallback(T2Operate.GetMenuList());

              //板块查询
                QuerySysBoardListCallback(T2Operate.QuerySysBoardList());  //查询系统板块
                // Must follow QuerySysBoardListCallback, because it reads the GB_SystemBoardList
                // that call fills.
                GetAllSystemBlockGroupNew(XmlGlobal.GB_SystemBoardList);  //把系统板块-->放到这个板块下面
                QueryUserPlateCallback(T2Operate.QueryUserBoardList(COM.Model.GlobalData.Account)); //查询自选板块# //放到“我的板块”下面

                if (menuReson)
                {
                    return true;
                }
                //获取菜单失败
                if (!menuReson)
                {
                    msg = XMLForTxtHelper.GetMainContent("MainDisplay/LoginWnd/Display", "InfoGetMenuFail");
                    return false;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        private void RestartMain()
        {
            // Relaunches only after Restart set isNeedRestart; otherwise closing the main window
            // just closes this window through the other Closed handler.
            if (isNeedRestart)
            {
                Process.Start(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
        }
        public void Restart()
        {
            // The flag is set before Shutdown, so the close handlers that run during shutdown see
            // it and relaunch the executable.
            isNeedRestart = true;
            Application.Current.Shutdown();
        }

        #region 菜单操作

        /// <summary>
        /// 查询菜单回调
        /// </summary>
        /// <param name="e"></param>
        /// <param name="dataTable"></param>
        private bool GetMainMenuCallback(DataTable dataTable)
        {
            // Turns each row into a MainMenu and passes the list on. A null or empty table returns
            // false, which CheckLogin treats as a failed login. Convert.ToInt32 on id, group_type
            // or parent_id throws for non-numeric values.
            bool isOk = false;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                List<MainMenu> mainMenuList = new List<MainMenu>();
                foreach (DataRow row in dataTable.Rows)
                {
                    MainMenu menu = new MainMenu();
                    //菜单id
                    menu.MenuId = Convert.ToInt32(row["id"]);
                    //菜单编码
                    menu.GroupCode = row["biz_group_code"].ToString();
                    //菜单名称
                    menu.GroupName = row["biz_group_name"].ToString();
                    //菜单类型
                    menu.GroupType = Convert.ToInt32(row["group_type"]);
                    //访问路径
                    menu.IndexURL = row["index_url"].ToString();
                    //父菜单id
                    menu.ParentId = Convert.ToInt32(row["parent_id"]);
                    mainMenuList.Add(menu);
                }
                this.MainMenuConvertMenuInfo(mainMenuList);
                isOk = true;
            }
            return isOk;
        }
        /// <summary>
        /// 拿到所有系统板块代码
        /// </summary>
        /// <param name="e"></param>
        /// <param name="dataTable"></param>
        private bool GetAllSystemBlockGroupCallback(DataTable dataTable)
        {

            // Adds one board group of type SS per row, keyed by plateGroupId, with an empty group
            // code.
            bool isOk = false;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string plateGroupId = row["plateGroupId"].ToString();
                    string plateGroupName = row["plateGroupName"].ToString();
                    var plateGroups = COM.Utils.JsonUtils.FromJson<List<BoardXMLIn>>(row["plateListJson"].ToString());
                    XmlGlobal.GB_SystemBoardGroup.Add(plateGroupId, new BoardGroupXMLIn()
                    {
                        BoardGroupId = plateGroupId,
                        BoardGroupCode = "",
                        BoardGroupName = plateGroupName,
                        BoardType = "SS",  //有系统板块，但是没有自选板块（废弃不维护了）
                    });
                }
                isOk = true;
            }
            return isOk;
        }

        private bool GetAllSystemBlockGroupNew(Dictionary<string, BoardXMLIn> plateinDict)
        {
            // Puts every system board into one group with id 999, listing the board ids in the
            // dictionary's key order. Nothing is added when the dictionary is null or empty.
            bool isOk = false;
            if (plateinDict != null && plateinDict.Count > 0)
            {
                string plateGroupId = "999";
                string plateGroupName = "系统板块";

                List<string> listPlateids = new List<string>();
                foreach (string key in plateinDict.Keys)
                {
                    listPlateids.Add(key);
                }

                XmlGlobal.GB_SystemBoardGroup.Add(plateGroupId, new BoardGroupXMLIn()
                {
                    BoardGroupId = plateGroupId,
                    BoardGroupCode = "",
                    BoardGroupName = plateGroupName,
                    BoardIdList = listPlateids,
                    BoardType = "SS",  //有系统板块，但是没有自选板块（废弃不维护了）
                });
                isOk = true;
            }
            return isOk;
        }
        /// <summary>
        /// 查询系统板块及板块内个股数
        /// </summary>
        /// <param name="e"></param>
        /// <param name="dataTable"></param>
        private bool QuerySysBoardListCallback(DataTable dataTable)
        {
            // Each board row triggers one more query for its stocks by plate_code, so N boards
            // cost N extra T2 calls on the login thread. Boards and stocks take the first market's
            // FinanceMic plus ".OTH" as quote type, so the H5 market list must already hold at
            // least one market. A board is stored by id, and its stocks under "id.name".
            bool isOk = false;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string id = row["id"].ToString();
                    string plateCode = row["plate_code"].ToString();
                    string plateName = row["plate_name"].ToString();
                    string sort_no = row["sort_no"].ToString();
                    //读取板块下面的个股
                    var tempStockList = new List<StockXMLIn>();
                    var dt = T2Operate.QuerySysBoardStockList(plateCode);//板块ID

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow item in dt.Rows)
                        {
                            tempStockList.Add(new StockXMLIn
                            {
                                ProdCode = item["goods_code"].ToString(),
                                HqTypeCode = H5SDK.Connection.SnapShotCaches.Instance.AllmarketList.FirstOrDefault().FinanceMic + ".OTH"//这里固定为股票
                            });
                        }
                    }
                    //GB_SystemBoardList按id进行索引
                    XmlGlobal.GB_SystemBoardList.Add(id, new COM.Model.BoardXMLIn()
                    {
                        BoardId = id,
                        BoardCode = plateCode,
                        BoardName = plateName,
                        BoardType = "SS",
                        BoardSort = COM.Utils.StringUtils.ConvertString2Int(sort_no, -1),
                        HqTypeCode = H5SDK.Connection.SnapShotCaches.Instance.AllmarketList.FirstOrDefault().FinanceMic + ".OTH",
                        StockList = tempStockList
                    });
                    XmlGlobal.GB_SystemBlock.Add(id + "." + plateName, tempStockList);
                }
                isOk = true;
            }
            return isOk;
        }
        /// <summary>
        /// 获取市场匹配系统板块栏位mock数据
        /// </summary>
        /// <param name="e"></param>
        /// <param name="dataTable"></param>
        private bool GetSysPlateMockCallback(DataTable dataTable)
        {
            // Stores each row's stock list, parsed from stockListJson, under "plateId.plateName"
            // in GB_SystemBlock.
            bool isOk = false;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string plateId = row["plateId"].ToString();
                    string plateName = row["plateName"].ToString();
                    List<StockXMLIn> stockList = COM.Utils.JsonUtils.FromJson<List<StockXMLIn>>(row["stockListJson"].ToString());
                    XmlGlobal.GB_SystemBlock.Add(plateId + "." + plateName, stockList);
                }
                isOk = true;

            }
            return isOk;
        }

        /// <summary>
        /// 获取用户自选板块个股信息
        /// </summary>
        /// <param name="e"></param>
        /// <param name="dataTable"></param>
        private bool GetUserPlateCallback(DataTable dataTable)
        {
            // Builds user boards from JSON stock lists. GB_OptionalBoard is keyed by plate name
            // here and GB_OptionalBoardList by plate id.
            bool isOk = false;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string plateName = row["plateName"].ToString();
                    string plateCode = row["plateCode"].ToString();
                    string plateId = row["plateId"].ToString();
                    List<StockXMLIn> stockList = COM.Utils.JsonUtils.FromJson<List<StockXMLIn>>(row["stockListJson"].ToString());
                    //创建该板块，存储在板块编号中
                    COM.Model.BoardXMLIn boardInfo = new COM.Model.BoardXMLIn()
                    {
                        //自选板块默认行情市场
                        BoardCode = plateCode,
                        BoardId = plateId,
                        BoardName = plateName,
                        StockList = stockList,
                    };

                    //存储自选板块
                    XmlGlobal.GB_OptionalBoard.Add(plateName, stockList);
                    XmlGlobal.GB_OptionalBoardList.Add(plateId, boardInfo);
                }
                isOk = true;
            }
            return isOk;
        }
        private bool QueryUserPlateCallback(DataTable dataTable)
        {
            // Works like QuerySysBoardListCallback, but for the user's own boards. Stocks are
            // fetched per plate with the account and plate code, and both GB_OptionalBoardList and
            // GB_OptionalBoard are keyed by the row id.
            bool isOk = false;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string plateName = row["plate_name"].ToString();
                    string plateCode = row["plate_code"].ToString();
                    string plateId = row["id"].ToString();  //这里需要转换为mySetId索引
                    string sort_no = row["sort_no"].ToString();
                    string user_id = row["user_id"].ToString();

                    #region 读取板块下面的个股
                    //读取板块下面的个股
                    var tempStockList = new List<StockXMLIn>();
                    var dt = T2Operate.QueryUserBoardStockList(COM.Model.GlobalData.Account, plateCode);//板块ID

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow item in dt.Rows)
                        {
                            tempStockList.Add(new StockXMLIn
                            {
                                ProdCode = item["goods_code"].ToString(),
                                HqTypeCode = H5SDK.Connection.SnapShotCaches.Instance.AllmarketList.FirstOrDefault().FinanceMic + ".OTH"//这里固定为股票
                            });
                        }
                    }
                    #endregion
                    //创建该板块，存储在板块编号中
                    COM.Model.BoardXMLIn boardInfo = new COM.Model.BoardXMLIn()
                    {
                        BoardId = plateId,
                        BoardCode = plateCode,
                        BoardName = plateName,
                        BoardType = "SS",
                        BoardSort = COM.Utils.StringUtils.ConvertString2Int(sort_no, -1),
                        HqTypeCode = H5SDK.Connection.SnapShotCaches.Instance.AllmarketList.FirstOrDefault().FinanceMic + ".OTH",
                        StockList = tempStockList
                    };
                   
                    XmlGlobal.GB_OptionalBoardList.Add(plateId, boardInfo);
                    XmlGlobal.GB_OptionalBoard.Add(plateId, tempStockList);
                }
                isOk = true;
            }
            return isOk;
        }


        /// <summary>
        /// 菜单转成供Wpf转换的信息
        /// </summary>
        /// <param name="mainMenuList"></param>
        private void MainMenuConvertMenuInfo(List<MainMenu> mainMenuList)
        {
            // Builds a two-level menu. Group type 1 entries become top-level items, except
            // listingTrade. Type 2 entries attach to the top-level item whose ID equals their
            // ParentId and are dropped when no such item exists. Children are handled in a second
            // loop, so the row order of parents and children does not matter.
            var isFind = false;

            List<MenuInfo> MenusList = new List<MenuInfo>();
            foreach (var item in mainMenuList)
            {
                if (item.GroupType == 1 && item.GroupCode != "listingTrade")
                {
                    MenusList.Add(new MenuInfo()
                    {
                        ID = item.MenuId,
                        Name = item.GroupName,
                        IndexURL = item.IndexURL,
                        GroupCode = item.GroupCode,
                        IconResourceKey = item.GroupCode,

                    });
                }
            }
           
            foreach (var item in mainMenuList)
            {
                if (item.GroupType == 2)
                {
                    // The type 2 entry with code 22876 is not added; its presence only decides,
                    // through isFind, whether the system menu group goes first.
                    if (item.GroupCode == "22876")
                    {
                        isFind = true;
                    }
                    if (item.GroupCode != "22876")
                    {
                      
                            MenusList.
                                Where(q => q.ID == item.ParentId)
                                .FirstOrDefault()
                                ?.Children
                                .Add(new MenuInfo()
                                {
                                    ID = item.MenuId,
                                    Name = item.GroupName,
                                    IndexURL = item.IndexURL,
                                    GroupCode = item.GroupCode,
                                    IconResourceKey = item.GroupCode,
                                });
                        

                    }
                }
            }
            // The first system menu group keeps only the children with ID 11111 and 11114, in that
            // order, and their IDs are recorded in GlobalData.MenuIdList.
            var infoMenuSpe = new XMLOperate().GetSystemMenus();


            //只保留11111与11114两个特色服务子菜单
            var infoItems = new List<MenuInfo>(infoMenuSpe[0].Children);
            infoMenuSpe[0].Children.Clear();
            GlobalData.MenuIdList.Clear();


            var itemsFind = infoItems.Where(q => q.ID == 11111).FirstOrDefault();
            if (itemsFind != null)
            {
                GlobalData.MenuIdList.Add(11111);
                //要先添加，再取出这个对象
                infoMenuSpe[0].Children.Add(itemsFind);
            }


            var itemsFind2 = infoItems.Where(q => q.ID == 11114).FirstOrDefault();
            if (itemsFind2 != null)
            {
                GlobalData.MenuIdList.Add(11114);
                //要先添加，再取出这个对象
                infoMenuSpe[0].Children.Add(itemsFind2);
            }

            //将特色服务，放到菜单的首位
            if (isFind && infoMenuSpe != null && infoMenuSpe[0].Children.Count > 0)
            {

                // With exactly one remaining child, the group is flattened: it takes the child's
                // ID, loses its children and gets icon key 111114, so it acts as a single menu
                // item.
                if (infoMenuSpe[0].Children.Count == 1)
                {
                    //如果下面只有一级菜单，就一级下方的菜单
                    var first = infoMenuSpe[0].Children.First();
                    infoMenuSpe[0].ID = first.ID;

                    //将下级菜单清空，防止截取到菜单
                    infoMenuSpe[0].Children.Clear();

                    //重命名组合 名称，直接通过构造方法中获取硬编码名称
                    infoMenuSpe[0].IconResourceKey = "111114";

                }

                MenusList.Insert(0, infoMenuSpe[0]);
            }

            // CheckLogin calls this from a pool thread, so SystemMenuList is replaced on the
            // dispatcher thread through a synchronous Invoke.
            Application.Current.Dispatcher.Invoke(() =>
            {
                //特色服务
                XmlGlobal.SystemMenuList.Clear();
                foreach (var item in MenusList)
                {

                    XmlGlobal.SystemMenuList.Add(item);
                }
            });
        }
        #endregion

        /// <summary>
        /// 用户登录成功后获取 市场名称及对应编号
        /// </summary>
        private void MainDataGet()
        {
            // Copies the session and token to UserIdentity first, because the following COM calls
            // read them. Then it loads the market ids and names and the pre-loaded XML; any
            // exception is rethrown to the caller.
            try
            {
                //特殊用处，因为系统用到了COM中非登录的方法
                UserIdentity.SessionId = GlobalData.Session;
                UserIdentity.Token = GlobalData.Token;

                GetMarketInfoCallBack(null, T2Operate.GetMarketInfo()); //通过是否登录获取市场编号和名称
                COM.XmlOperate.SpotSaleXmlHelper.LoadPreXml();   //加载xml

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        private void GetMarketInfoCallBack(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Registers each market as a MarketType entry that maps market_id to market_name; a
            // null or empty table changes nothing.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                return;
            }

            foreach (DataRow dr in dataTable.Rows)
            {
                TradeKeyValues.Add2Ex(
                    new TradeKeyValueModel
                    {
                        Key = dr["market_id"].ToString(),
                        Name = "MarketType",
                        Value = dr["market_name"].ToString()
                    });
            }
        }
        #endregion

        #region 换肤操作
        /// <summary>
        /// 换肤逻辑
        /// </summary>
        /// <param name="skinDictionaryUri"></param>
        public void ApplySkin(Uri skinDictionaryUri)
        {
            // Example with merged dictionaries [A, B, C, Old]: New is added and Old removed,
            // giving [A, B, C, New]. Then the entry just before New, C, is removed, leaving [A, B,
            // New]. The skin file must merge at least one dictionary, because Last() throws on an
            // empty collection.
            ResourceDictionary skinDict = null;
            // The cache returns the same instance for a Uri, so the Contains check below can
            // recognise the current skin.
            if (skinDicts.ContainsKey(skinDictionaryUri))
            {
                skinDict = skinDicts[skinDictionaryUri];
            }
            else
            {
                skinDict = new ResourceDictionary();
                skinDict.Source = skinDictionaryUri;
                skinDicts.Add(skinDictionaryUri, skinDict);
            }

            Collection<ResourceDictionary> mergedDicts = Application.Current.Resources.MergedDictionaries;

            // Applying the skin that is already merged does nothing.
            if (mergedDicts.Contains(skinDict))
            {
                return;
            }

            //添加皮肤
            mergedDicts.Add(skinDict);


            if (GlobalData.G_OldSkinDict != null)
            {
                //把之前的皮肤字典移除
                mergedDicts.Remove(GlobalData.G_OldSkinDict);
            }
            GlobalData.G_OldSkinDict = skinDict;
            GlobalData.G_OldColorStyleDict = skinDict.MergedDictionaries.Last();
            if (mergedDicts.Count >= 2)
            {
                //原主题为hsDefaultSkin.xaml，GenericColorStyle
                //共5项，需要删除皮肤字典之前的一项 GenericColorStyle
                //这样就只有皮肤的颜色字典 
                mergedDicts.RemoveAt(mergedDicts.Count - 2);
            }
        }


        /// <summary>
        /// Writes the theme name to SystemSetting/CurrentTheme in SystemSettings.xml and does
        /// nothing when the node is missing; it does not apply the skin.
        /// </summary>
        public void ChangeSkin(string skinName)
        {
            HSXmlReader reader = new HSXmlReader();
            reader.Load(String.Concat(AppDomain.CurrentDomain.BaseDirectory + "\\Config\\sys\\Resources\\SystemSettings.xml"));
            XmlNode nodeTheme = reader.GetXmlNode("SystemSetting/CurrentTheme", 0);
            if (nodeTheme == null)
            {
                return;
            }
            nodeTheme.InnerText = skinName;
            reader.Save(AppDomain.CurrentDomain.BaseDirectory + "\\Config\\sys\\Resources\\SystemSettings.xml");
        }
        #endregion

        #region AutoUpdate
        private void AutoUpdate()
        {
        }
         
        /// <summary>
        /// 打开升级窗口
        /// </summary>
        /// <param name="size"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        private int AutoUpdater_OnUpdate(string size, string date)
        {
            // Shows the notice on the UI thread and blocks the calling thread until the user
            // responds, returning 1 for Ok and 0 otherwise. It must not be called on the UI
            // thread: there Invoke would run inline, and WaitOne would block the thread that has
            // to deliver the response.
            int returnValue = 0;
            AutoResetEvent notify = new AutoResetEvent(false);
            this.Dispatcher.Invoke((Action)(() =>
            {
                this._updateNoticeWnd = new UpdateNoticeWnd();
                this._updateNoticeWnd.ShowActivated = false;
                this._updateNoticeWnd.ShowInTaskbar = false;
                
                this.Closed += new EventHandler(this._updateNoticeWnd_NoticeAutoClosing);
                this._updateNoticeWnd.SetMessage(size, date);
                this._updateNoticeWnd.Topmost = true;
                this._updateNoticeWnd.NoticeStateChanged += delegate (object s, UpdateNoticeStateChangedEventArgs e)
                {
                    if (e.UpdateNoticeState == UpdateNoticeState.Ok)
                    {
                        returnValue = 1;
                    }
                    notify.Set();
                };

                this._updateNoticeWnd.Show();

            }));
            notify.WaitOne();
            return returnValue;
        }

        private void HttpAutoUpdate()
        {
            try
            {
                // Runs on the background thread started in LoginWnd_Loaded. It checks for updates
                // only when UpdateUrl is not empty, and adds the exception handler on each call.
                if (LANVOVIKConfig.UpdateUrl!= "") 
                {
                    UpdaterStartInfo info = new UpdaterStartInfo();
                    info.HttpServer = LANVOVIKConfig.UpdateUrl;
                    info.UpdateMode = UpdateMode.All;
                    info.MainAppName = "LANVOVIK.Main.exe";
                    info.UpdaterAppName = "HSUCF\\HSUCF.WPF.Update.exe";
                    info.LogDir = "UpdateLog\\";
                    info.WorkingPath = ".\\";
                    info.DownLoadPath = "zxxx\\";
                    AutoUpdater.UpdateExceptionOccur += AutoUpdater_UpdateExceptionOccur;
                    UcfContext.LogInfo("Start AutoUpdate");
                    // CallbackHttpUpdata receives the check result; 30000 is passed as the last
                    // argument.
                    AutoUpdater.StartHttpUpdate(info, CallbackHttpUpdata, 30000);
                }
            }
            catch (Exception ex)
            {
                //write the error to log file.
                UcfContext.LogError(ex.ToString(), methodName: null);
            }
        }
        private void CallbackHttpUpdata(UpdateCheckResult result) {
            UcfContext.LogInfo("Auto Update Callback");
            // Only a Full update shows a notice. Choosing Cancel sets IsCanceled on the result
            // before the waiting thread is released, and the callback's thread stays blocked until
            // the user responds.
            if (result != null)
            {
                fileupdatemode = result.Version.UpdateMode;
            }
            if (result != null && fileupdatemode == FileUpdateMode.Full)
            {
                AutoResetEvent notify = new AutoResetEvent(false);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    UpdateNoticeWnd _autoUpgrade = new UpdateNoticeWnd();
                    _autoUpgrade.ShowActivated = false;
                    _autoUpgrade.ShowInTaskbar = false;
                
                    this.Closed += (o, e) =>
                    {
                        _autoUpgrade.Close();
                    };
                   
                    _autoUpgrade.Topmost = true;
                    _autoUpgrade.NoticeStateChanged += (s, e) =>
                    {
                        if (e.UpdateNoticeState == UpdateNoticeState.Cancel)
                        {
                            result.IsCanceled = true;
                        }
                        notify.Set();
                    };

                    _autoUpgrade.Show();

                }));
                notify.WaitOne();
            }
        }

        
        private void AutoUpdater_UpdateExceptionOccur(object sender, UpdateExceptionEventArgs e)
        {
            UcfContext.LogError("AutoUPdater error");
        }
        #endregion
        /// <summary>
        /// 鼠标事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // DragMove is valid only while the left button is down, hence the check; it lets the
            // window be dragged from any area that does not handle the press itself.
            base.OnMouseLeftButtonDown(e);

            // 仅当鼠标左键按下时才开始进行拖动
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void theme_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the operator whose account is in the sender's Tag, the same way
            // BtnDeleteAcccount does.
            Button btnDelete = sender as Button;
            if (btnDelete != null)
            {
                this.DeleteAccount(btnDelete.Tag.ToString());
            }
        }

        #region 注册按钮
        /// <summary>
        /// 显示注册页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            // tmp equal to "0" opens the local registration window. Any other value, including a
            // missing key, opens RegisterWnd at the URL-decoded RegisterUrl; failures there are
            // logged.
            e.Handled = true;
            if (ConfigurationManager.AppSettings["tmp"] == "0")
            {
                //旧版注册登录
                RegistorWnd regWnd = new RegistorWnd();
                regWnd.Owner = this;
                regWnd.ShowDialog();
            }
            else
            {
                //网站注册登录
                try
                {
                    var registerUrl = HttpUtility.UrlDecode(ConfigurationManager.AppSettings["RegisterUrl"], Encoding.UTF8);
                    var registerWnd = new RegisterWnd(registerUrl);
                    registerWnd.Owner = this;
                    registerWnd.ShowDialog();
                }
                catch (Exception exp)
                {
                    UcfContext.LogException(exp);
                }
            }
        }


        #endregion

        #region 计时器
        private void StartTimer()
        {
            // With LoginClearCount 5, the timer ticks every second and clears the messages on the
            // sixth tick, when counterClear reaches 6. A count below 1 disables clearing.
            var intervalSeconds = LANVOVIKConfig.LoginClearCount;
            if (intervalSeconds < 1)
            {
                return;
            }
            if (timerLogin == null)
            {
                timerLogin = new DispatcherTimer();
                timerLogin.Interval = TimeSpan.FromSeconds(1);
                timerLogin.Tick += TimerLogin_Tick;
            }
            timerLogin.Start();
        }

        private void StopTimer()
        {
            this.counterClear = 0;
            if (timerLogin == null)
            {
                return;
            }
            timerLogin.Stop();
        }

        private void TimerLogin_Tick(object sender, EventArgs e)
        {
            counterClear++;
            if (counterClear > LANVOVIKConfig.LoginClearCount)
            {
                StopTimer();
                this.msg.Text = string.Empty;
                this.h5msg.Text = string.Empty;
            }
        }
        #endregion

        #region 验证码与交易证书(密码刷新验证码、账户失去焦点刷新验证码)
        private void txtCaptcha_GotFocus(object sender, RoutedEventArgs e)
        {
            this.txtCaptcha.SelectAll();
            e.Handled = true;
        }

        /// <summary>
        /// Each time the password box gets focus, its content is cleared and a new captcha is
        /// requested for the current operator text.
        /// </summary>
        private void txtPasswd_GotFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            this.txtPasswd.Clear();//解决一旦鼠标点击密码框立马刷新验证码问题
            GetLoginCheckCode(this.cmbOperator.Text);

        }

        #endregion

        #region 忘记密码按钮

        private void btnForget_Click(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            ForgetpwdWnd forgetwnd = new ForgetpwdWnd("0",((ComboBox)cmbOperator).Text.Trim());
            forgetwnd.Owner = this;
            forgetwnd.ShowDialog();
        }

        #endregion

        #region WPF验证码
        private HostVisual CreateMediaElementOnWorkerThread()
        {
            // The progress bar lives on its own STA thread with its own dispatcher, so it keeps
            // animating while the UI thread is busy, for example while initMainWindow builds the
            // main window. The caller waits until the worker has attached the element to
            // hostVisual.
            AutoResetEvent notify = new AutoResetEvent(false);
            HostVisual hostVisual = new HostVisual();
            Thread thread = new Thread((_) => MediaWorkerThread(hostVisual, notify));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            notify.WaitOne();
            return hostVisual;
        }

        private FrameworkElement createMediaElement()
        {
            return new HsProgressBar()
            {
                Width = 240,
                Height = 11,
                BorderCornerRadius = new CornerRadius(6),
                IsIndeterminate = true
            };
        }

        private void MediaWorkerThread(HostVisual hostVisual, AutoResetEvent notify)
        {
            var source = new VisualTargetPresentationSource(hostVisual);
            source.RootVisual = createMediaElement();
            // HostVisual is ready to use. Wake up the UI thread.
            notify.Set();
            // Dispatcher.Run keeps the worker's message loop running; as a background thread it
            // does not keep the process alive.
            Dispatcher.Run();
        }
        #endregion

        private void GetLoginCheckCode(string account)
        {
            // The token is the account text plus "pcClient", so "A01" gives "A01pcClient". Storing
            // it lets CallbackGetLoginCheckCode drop replies to earlier requests.
            this.lastToken = account + "pcClient";
            LoginBiz.GetLoginCheckCode(this.lastToken, CallbackGetLoginCheckCode);
        }

        private void CallbackGetLoginCheckCode(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // A null or empty reply shows a message. A reply whose token differs from lastToken,
            // because a newer request was made, is ignored.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                ShowMessage("验证码获取失败，请稍后重试");
                return;
            }
            var row = dataTable.Rows[0];
            var checkCode = dataTable.Columns.Contains("check_code") ? row["check_code"].ToString() : string.Empty;
            var token = dataTable.Columns.Contains("token") ? row["token"].ToString() : string.Empty;
            if (token == this.lastToken)
            {
                RefreshCaptcha(checkCode);
            }
        }

        /// <summary>
        /// Sets both the captcha image and the captcha box, so the code is filled in for the user.
        /// Off the UI thread it queues itself through BeginInvoke, together with a second update of
        /// the text.
        /// </summary>
        private void RefreshCaptcha(string checkCode)
        {
            if (checkCode == null)
            {
                return;
            }

            if (this.CheckAccess())
            {
                this.captcha.SetValue(checkCode);
                this.txtCaptcha.Text = checkCode;
            }
            else
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RefreshCaptcha(checkCode);
                    }));
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.txtCaptcha.Text = checkCode;
                }));
            }
        }

        /// <summary>
        /// Shows the message and starts the clear timer; called off the UI thread, it re-queues
        /// itself.
        /// </summary>
        private void ShowMessage(string message)
        {
            if (this.CheckAccess())
            {
                msg.Text = message;
                StartTimer();
            }
            else
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        ShowMessage(message);
                    }));
            }
        }

        private void captha_Click(object sender, MouseButtonEventArgs e)
        {
            // Clicking the captcha requests a new one for the current operator text.
            string account = this.cmbOperator.Text;
            GetLoginCheckCode(account);
            e.Handled = true;
        }

        private void captcha_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled keeps it from reaching handlers later on the route.
            e.Handled = true;
        }

        private void cmbOperator_LostFocus(object sender, RoutedEventArgs e)
        {
            var account = this.cmbOperator.Text;
            // A new captcha is requested only when the operator text changed since the last
            // request from here, so leaving the field unchanged does not refresh it.
            if (account != this.lastInputAccount)
            {
                this.lastInputAccount = account;
                GetLoginCheckCode(account);
            }
        }

        private void BtnDeleteUserAcccount(object sender, RoutedEventArgs e)
        {
            Button btnDelete = sender as Button;
            if (btnDelete != null)
            {
                // Removes the user account named in the Tag from cmbUser's list; at the next
                // successful login, XmlWriter removes that user's entries from the file.
                this.DeleteUserAccount(btnDelete.Tag.ToString());
            }
        }

        //下拉菜单改变时设置当前操作员列表
        private void CmbUser_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Rebuilds cmbOperator from the file for the newly selected user.
            this.setCurOperlist();
        }
    }
}
