/*
 * Drives the trading client's login window. The constructor loads app settings, an encrypted
 * system settings file and the user's language and theme into LANVOVIKConfig and GlobalData, then
 * registers static H5 quote-service events. On load, XML set-up, the H5 quote connection and the
 * T2 trading connection start in parallel, and the login and check-code controls stay disabled
 * until both T2ConnectSuccess and H5ConnectSuccess are true. A login runs on the thread pool: it
 * verifies with T2, loads menus and boards into XmlGlobal, may show extra verification or
 * password-change dialogs, and then opens or reuses one MainWnd and hides this window. Remembered
 * users and operators live in an encrypted UserAccount.xml; deletions are queued in listRemoveUser
 * and written at login or on closing.
 */
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Controls.View;
using LANVOVIK.Login.Window;
using LANVOVIK.StartAD.Main;
using COM.Model;
using COM.T2;
using COM.Utils;
using COM.XmlOperate;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using Alnonex.Service.H5Sdk;
using H5SDK.Connection;
using HSUCF.Communication;
using HSUCF.Tools;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Xml;
using Application = System.Windows.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using MessageBox = System.Windows.MessageBox;
using System.Text;
using System.Configuration;
using System.IO;

namespace LANVOVIK
{
    public partial class LoginWndNew : HsWindow, INotifyPropertyChanged
    {
        #region 属性

        /// <summary>
        /// Notice window created by AutoUpdater_OnUpdate; it is kept in a field so dd can close it
        /// when this login window closes.
        /// </summary>
        private UpdateNoticeWnd _updateNoticeWnd;
        /// <summary>
        /// Set true by T2's OnRegister handler, or by OnClose while T2 is still connected. Together
        /// with H5ConnectSuccess it gates the login button, so whichever connection finishes second
        /// enables it.
        /// </summary>
        private bool T2ConnectSuccess;
        /// <summary>
        /// Cleared by ConnectH5Server when the H5 login fails and set by onConnectSuccess; it is
        /// read on the UI thread together with T2ConnectSuccess.
        /// </summary>
        private bool H5ConnectSuccess;
        /// <summary>
        /// Guards the market-list request in onConnectSuccess, so a later reconnect of the quote
        /// service does not request the list again for this window.
        /// </summary>
        private bool H5Dataloaded;
        /// <summary>
        /// Decides whether HsButton_Click demands a check code. GetT2LicenseFrom overwrites it: a
        /// zero or absent IsCheckCaptcha keeps it true and any other value sets it false; if
        /// SystemSettings.xml is missing, this initial true stays.
        /// </summary>
        private bool isCheckVerificateCode = true;
        /// <summary>
        /// Operators queued for deletion by DeleteAccount and DeleteUserAccount. They stay in
        /// UserAccount.xml until XmlWriter (on login) or Close_SaveXml removes them. The list is
        /// never cleared, so closing applies it again and finds nothing more to remove.
        /// </summary>
        private List<Operator> listRemoveUser = new List<Operator>();
        private readonly List<NewsList> _newsList = new List<NewsList>();
        private readonly NewsInfo _firstInfo = new NewsInfo();

        /// <summary>
        /// Operators of the user selected in cmbUser, bound to cmbOperator; XmlReader and
        /// setCurOperlist rebuild it from the file.
        /// </summary>
        private ObservableCollection<Operator> _operatorList = new ObservableCollection<Operator>();

        /// <summary>
        /// Distinct user accounts from UserAccount.xml, bound to cmbUser; when several nodes share
        /// a userAccount, only the first is kept.
        /// </summary>
        private ObservableCollection<Operator> UserAccountList = new ObservableCollection<Operator>();
        /// <summary>
        /// Loaded skin dictionaries keyed by URI. Reusing the same ResourceDictionary instance for
        /// a URI is what lets ApplySkin detect, with Contains, that a skin is already merged.
        /// </summary>
        private Dictionary<Uri, ResourceDictionary> skinDicts = new Dictionary<Uri, ResourceDictionary>();

        /// <summary>
        /// Localized texts read in the constructor; sendCheckCode is also the prefix of the
        /// countdown text in RestTime.
        /// </summary>
        private string sendCheckCodeSucess;
        private string sendCheckCode;

        /// <summary>
        /// The window that re-login and market browsing return to. The first successful login or
        /// market browse stores itself here, and initMainWindow hides it when the main window is
        /// reused.
        /// </summary>
        public static LoginWndNew reLoginWnd;
        /// <summary>
        /// Set by Restart; when true, grdMain_Closed or RestartMain starts the executable again
        /// once the windows close.
        /// </summary>
        public static bool isNeedRestart;
        #endregion

        public LoginWndNew()
        {
            // Shown as "V" plus the four-part assembly version; CallbackHttpUpdata reads the same
            // version again for its update comparison.
            version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // InitXml must run before InitializeComponent and the code after it, because the
            // GetT2Name flag it loads decides control visibility a few lines below.
            InitXml();
            GlobalData.InitKeys();
            HSXmlReader reader = new HSXmlReader();

            //设置当前界面语言
            XmlDocument xmlDoc = DESCryptoService.GetDocument("Config/user/UserSettings.xml");
            // If the user settings file cannot be read, the thread keeps its current culture.
            // GetCultureInfo throws CultureNotFoundException for an unknown name, which would stop
            // the constructor.
            if (xmlDoc != null)
            {
                reader.Document = xmlDoc;
                XmlNode xmlLanguage = reader.GetXmlNode("UserSettings/Language", 0);
                // Both cultures are set before InitializeComponent so resources looked up while
                // the XAML loads come in the chosen language.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo(xmlLanguage.InnerText);
                Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(xmlLanguage.InnerText);
            }

            InitializeComponent();

            // GetT2Name is off only when the setting is exactly "0"; then these controls are
            // Hidden, which keeps their layout space, rather than Collapsed.
            if (LANVOVIKConfig.GetT2Name)
            {
                loginInfo.Visibility = Visibility.Visible;
                bdAll.Visibility = Visibility.Visible;
                btnCommu.Visibility = Visibility.Visible;
            }
            else
            {
                loginInfo.Visibility = Visibility.Hidden;
                bdAll.Visibility = Visibility.Hidden;
                btnCommu.Visibility = Visibility.Hidden;
            }

            // Removing before adding keeps exactly one subscription even if the handler had
            // already been attached.
            board.EveInputCharClick -= Click_SoftKeyboard;
            board.EveInputCharClick += Click_SoftKeyboard;
            txtVersion.Text = $"{"V"} {version}";   //设置版本
            // Reads the theme from the user settings document loaded above; any value other than
            // Dark, Light or Blue leaves the skin as it is.
            XmlNode xmlNode = reader.GetXmlNode("UserSettings/CurrentTheme", 0);
            if (xmlNode != null)
            {
                if (xmlNode.InnerText == "Dark")
                {
                    ApplySkin(new Uri("Style/Dark.xaml", UriKind.RelativeOrAbsolute));
                }
                else if (xmlNode.InnerText == "Light")
                {

                    ApplySkin(new Uri("Style/Light.xaml", UriKind.RelativeOrAbsolute));

                }
                else if (xmlNode.InnerText == "Blue")
                {
                    ApplySkin(new Uri("Style/Blue.xaml", UriKind.RelativeOrAbsolute));
                }
            }
            // LoginWnd_Loaded disables the login controls on load; the connection handlers enable
            // them again once both services are up.
            Loaded += LoginWnd_Loaded;
            // Registered in the constructor, before HsWindow_Loaded starts the H5 connection, so
            // the connection events have a listener from the start.
            RegeditH5Event();

            bool isShowBlackCap = LANVOVIKConfig.IsShowBlackCap;

            sendCheckCodeSucess = XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "SendCheckCodeSucess");
            sendCheckCode = XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "SendCheckCode");
            // Binding targets in the XAML resolve against this window's own properties such as
            // BtnEnable, RestTime and LoginFail.
            this.DataContext = this;
            // A Timer built from only a callback has no due time, so it stays idle until
            // CallbackGetCheckCode calls Change(0, -1); UpdateUi then re-arms it one second at a
            // time.
            timerCheckCode = new Timer(new TimerCallback(UpdateUi));


        }

        /// <summary>
        /// Collapses the market browsing button and shifts the border and the communication button
        /// 100 units to the right.
        /// </summary>
        private void HideBroweHQ()
        {
            bdAll.Margin = new Thickness(100, 0, 0, 0);
            btBrowshMarket.Visibility = Visibility.Collapsed;
            btnCommu.Margin = new Thickness(100, 0, 0, 0);

        }

        /// <summary>
        /// Copies App.config settings and data dictionaries into static configuration. Integer
        /// settings read with TryParse fall back to defaults because TryParse yields 0 on failure.
        /// DelistGear and SortSpan use Convert.ToInt32 and PickFlag and PushSort use
        /// Convert.ToBoolean, so a missing key gives 0 or false, but malformed text throws out of
        /// the constructor.
        /// </summary>
        private void InitXml()
        {
            // Only the exact value "1" turns these on; any other text or a missing key means off.
            LANVOVIKConfig.IsDevelopMode = ConfigurationManager.AppSettings["DevelopMode"] == "1";
            LANVOVIKConfig.ShowClientGuide = System.Configuration.ConfigurationManager.AppSettings["ShowClientGuide"] == "1";

            TradeKeyValues.LoadTradeKeyValuesFromXml("Config/sys/DataConfig/TradeDataDictionary.xml");
            T2FuncPara.ReadT2Para(@"Config\sys\DataConfig\Function.xml");
            // Loads SystemSettings.xml, which sets licenseFlag and the check-code flag later read
            // by HsWindow_Loaded, onConnectSuccess and HsButton_Click.
            GetT2LicenseFrom();
            XMLForTxtHelper.SaveMainTxt();
            LANVOVIKConfig.MsgError = ConfigurationManager.AppSettings["MsgError"];
            LANVOVIKConfig.MsgInfo = ConfigurationManager.AppSettings["MsgInfo"];
            LANVOVIKConfig.T2Disconnect = ConfigurationManager.AppSettings["T2Disconnect"];
            LANVOVIKConfig.T2ReturnNull = ConfigurationManager.AppSettings["T2ReturnNull"];
            LANVOVIKConfig.NotSelect = ConfigurationManager.AppSettings["NotSelect"];
            LANVOVIKConfig.IsMC = ConfigurationManager.AppSettings["MC"];
            // These two are on unless the value is exactly "0", so a missing key leaves them on.
            LANVOVIKConfig.UseBlock = ConfigurationManager.AppSettings["UseBlock"] != "0";
            LANVOVIKConfig.GetT2Name = ConfigurationManager.AppSettings["GetT2Name"] != "0";
            LANVOVIKConfig.FivePostionCount = Convert.ToInt32(ConfigurationManager.AppSettings["DelistGear"]);
            int heartInterval = 0;
            int.TryParse(ConfigurationManager.AppSettings["HeartInterval"], out heartInterval);
            int h5ServerInterval = 0;
            int.TryParse(ConfigurationManager.AppSettings["H5ServerInterval"], out h5ServerInterval);

            // Example: "0", "abc" or a missing key all give 10.
            LANVOVIKConfig.HeartInterval = heartInterval > 0 ? heartInterval : 10;
            // The configured value is tripled: "4" gives 12, while a missing or non-positive value
            // gives 6.
            LANVOVIKConfig.H5ServerInterval = h5ServerInterval > 0 ? h5ServerInterval * 3 : 6;

            // heartInterval is reused as scratch from here on; every TryParse overwrites it, with
            // 0 on failure, so no earlier value leaks through. Here any parseable number is kept,
            // including 0 or a negative, which StartTimer treats as turning the message-clearing
            // timer off; only unparseable text gives 5.
            LANVOVIKConfig.LoginClearCount = int.TryParse(ConfigurationManager.AppSettings["ClearDataCount"], out heartInterval) ? heartInterval : 5;
            int.TryParse(ConfigurationManager.AppSettings["BatchTimeSpan"], out heartInterval);
            // A missing, zero or negative BatchTimeSpan gives 1000.
            LANVOVIKConfig.BatchTimeSpan = heartInterval > 0 ? heartInterval : 1000;
            //自选股
            LANVOVIKConfig.PickFlag = Convert.ToBoolean(ConfigurationManager.AppSettings["PickFlag"]);
            int.TryParse(ConfigurationManager.AppSettings["ShowFollow"], out heartInterval);
            // Any non-zero integer turns ShowFollow on; unparseable text parses as 0 and turns it
            // off.
            LANVOVIKConfig.ShowFollow = heartInterval != 0;
            int.TryParse(ConfigurationManager.AppSettings["OnceQueryAmount"], out heartInterval);

            // A missing or non-positive OnceQueryAmount gives 5.
            T2Data.OnceQueryAmount = heartInterval > 0 ? heartInterval : 5;


            LANVOVIKConfig.PushSort = Convert.ToBoolean(ConfigurationManager.AppSettings["PushSort"]);
            LANVOVIKConfig.SortSpan = Convert.ToInt32(ConfigurationManager.AppSettings["SortSpan"]);
        }

        /// <summary>
        /// Only exactly 1 maps to true: 2 or -1 give false, unlike the non-zero tests used for
        /// IsShowCMDWnd and IsEncrypt.
        /// </summary>
        public static bool changeIntToBool(int value)
        {
            if (value == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads optional switches from the encrypted SystemSettings.xml; each tag is applied only
        /// when present and non-empty, otherwise the static setting keeps its current value. A
        /// missing file returns before the tail assignments, so licenseFlag and
        /// isCheckVerificateCode keep their earlier values. Any exception while parsing is logged,
        /// and the tail still runs with whatever had been read up to that point.
        /// </summary>
        private void GetT2LicenseFrom()
        {
            int licenseFlag = 0;
            int IsCheckCaptcha = 0;
            try
            {
                if (!File.Exists("Config/sys/Resources/SystemSettings.xml"))
                {
                    return;
                }
                // A null document makes the next lines throw; the catch below logs it and the tail
                // runs with defaults of 0.
                var doc = DESCryptoService.GetDocument("Config/sys/Resources/SystemSettings.xml");
                XmlNode xmlNode = doc.SelectSingleNode("SystemSetting");
                XmlNodeList xmllicenseFlag = ((XmlElement)xmlNode).GetElementsByTagName("LicenseFlag");
                // Convert.ToInt32 throws FormatException on non-numeric text, which jumps to the
                // catch and skips every tag after this one.
                if (xmllicenseFlag != null && xmllicenseFlag.Count > 0 && xmllicenseFlag[0].InnerText != "")
                    licenseFlag = Convert.ToInt32(xmllicenseFlag[0].InnerText);

                XmlNodeList xmlIsCheckCaptcha = ((XmlElement)xmlNode).GetElementsByTagName("IsCheckCaptcha");
                if (xmlIsCheckCaptcha != null && xmlIsCheckCaptcha.Count > 0 && xmlIsCheckCaptcha[0].InnerText != "")
                    IsCheckCaptcha = Convert.ToInt32(xmlIsCheckCaptcha[0].InnerText);

                XmlNodeList xmlShowUpDown = ((XmlElement)xmlNode).GetElementsByTagName("ShowUpDown");
                if (xmlShowUpDown != null && xmlShowUpDown.Count > 0 && xmlShowUpDown[0].InnerText != "")
                    LANVOVIKConfig.IsShowUpDown = changeIntToBool(Convert.ToInt32(xmlShowUpDown[0].InnerText));

                XmlNodeList xmlIsShowLeftFlyout = ((XmlElement)xmlNode).GetElementsByTagName("IsShowLeftFlyout");
                if (xmlIsShowLeftFlyout != null && xmlIsShowLeftFlyout.Count > 0 && xmlIsShowLeftFlyout[0].InnerText != "")
                    LANVOVIKConfig.IsShowLeftMenu = changeIntToBool(Convert.ToInt32(xmlIsShowLeftFlyout[0].InnerText));

                int isShowCmd = 0;
                XmlNodeList xmlIsShowCMDWnd = ((XmlElement)xmlNode).GetElementsByTagName("IsShowCMDWnd");
                if (xmlIsShowCMDWnd != null && xmlIsShowCMDWnd.Count > 0 && xmlIsShowCMDWnd[0].InnerText != "")
                {
                    // isShowCmd is reused as scratch for the following tags; non-numeric text
                    // parses as 0 and hides the command window.
                    int.TryParse(xmlIsShowCMDWnd[0].InnerText, out isShowCmd);
                    if (isShowCmd != 0)
                    {
                        GlobalData.IsShowT2Cmd = true;
                    }
                    else
                    {
                        GlobalData.IsShowT2Cmd = false;
                    }
                }

                XmlNodeList xmlPageSize = ((XmlElement)xmlNode).GetElementsByTagName("PageSize");
                if (xmlPageSize != null && xmlPageSize.Count > 0 && xmlPageSize[0].InnerText != "")
                {
                    int.TryParse(xmlPageSize[0].InnerText, out isShowCmd);

                    // A PageSize below 10 or non-numeric is ignored and LANVOVIKConfig.PageSize
                    // keeps its value.
                    if (isShowCmd >= 10)
                    {
                        LANVOVIKConfig.PageSize = isShowCmd;
                    }
                }
                XmlNodeList xmlMaxQueryAmount = ((XmlElement)xmlNode).GetElementsByTagName("MaxQueryAmount");
                if (xmlMaxQueryAmount != null && xmlMaxQueryAmount.Count > 0 && xmlMaxQueryAmount[0].InnerText != "")
                {
                    int.TryParse(xmlMaxQueryAmount[0].InnerText, out isShowCmd);
                    // A MaxQueryAmount under 500 is ignored in the same way.
                    if (isShowCmd >= 500)
                    {
                        LANVOVIKConfig.MaxQueryAmount = isShowCmd;
                    }

                }
                XmlNodeList xmlIsEncrypt = ((XmlElement)xmlNode).GetElementsByTagName("IsEncrypt");
                if (xmlIsEncrypt != null && xmlIsEncrypt.Count > 0 && xmlIsEncrypt[0].InnerText != "")
                {
                    int.TryParse(xmlIsEncrypt[0].InnerText, out isShowCmd);

                    // EncryptStr is read only when IsEncrypt is non-zero; with IsEncrypt 0,
                    // StrEncrypt keeps whatever it held.
                    if (isShowCmd != 0)
                    {
                        LANVOVIKConfig.IsEncrypt = true;

                        XmlNodeList xmlEncryptStr = ((XmlElement)xmlNode).GetElementsByTagName("EncryptStr");
                        if (xmlEncryptStr != null && xmlEncryptStr.Count > 0 && xmlEncryptStr[0].InnerText != "")
                        {
                            LANVOVIKConfig.StrEncrypt = xmlEncryptStr[0].InnerText;
                        }
                    }
                    else
                    {
                        LANVOVIKConfig.IsEncrypt = false;
                    }
                }
                XmlNodeList datas = ((XmlElement)xmlNode).GetElementsByTagName("IsShowBlackCap");
                if (datas != null && datas.Count > 0 && datas[0].InnerText != "")
                {
                    LANVOVIKConfig.IsShowBlackCap = changeIntToBool(Convert.ToInt32(datas[0].InnerText));
                }

                var updates = ((XmlElement)xmlNode).GetElementsByTagName("UpdateIP");
                if (updates != null && updates.Count > 0 && updates[0].InnerText != "")
                {
                    LANVOVIKConfig.UpdateUrl = updates[0].InnerText;
                }

                var h5ServerPath = ((XmlElement)xmlNode).GetElementsByTagName("H5ServerPath");
                if (h5ServerPath != null && h5ServerPath.Count > 0 && h5ServerPath[0].InnerText != "")
                {
                    LANVOVIKConfig.H5ServerPath = h5ServerPath[0].InnerText;
                }
            }
            catch (Exception exception)
            {
                UcfContext.LogError(exception.ToString());
            }

            // This tail runs after both the normal path and the logged exception, with the values
            // read so far.
            if (IsCheckCaptcha != 0)
            {
                isCheckVerificateCode = false;
            }
            else
            {
                isCheckVerificateCode = true;

            }

            // With 0, HsWindow_Loaded connects T2 directly; with 1, onConnectSuccess connects T2
            // after the quote service is up, using a license fetched from that service.
            LANVOVIKConfig.licenseFlag = licenseFlag;
        }
        /// <summary>
        /// Loads remembered users and operators from UserAccount.xml into the two combo boxes,
        /// preselecting the last user and that user's last operator. A node missing one of the
        /// three attributes throws, the error is logged, and the lists stay as far as they had been
        /// filled.
        /// </summary>
        private void XmlReader()
        {
            try
            {
                var reader = new HSXmlReader();

                var doc = DESCryptoService.GetDocument("Config/user/UserAccount.xml");
                if (doc == null)
                {
                    return;
                }
                reader.Document = doc;
                var xmlNodeList = reader.GetXmlNodeList("OperatorList/Operators/OperatorNo");


                //读取用户组
                UserAccountList.Clear();
                // For each node, a linear scan of the accounts already added keeps only the first
                // node of each userAccount.
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    var userAccount = xmlNode.Attributes["userAccount"].Value;
                    bool exists = false;
                    foreach (var item in UserAccountList)
                    {
                        if (item.userAccount == userAccount)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        UserAccountList.Add(new Operator
                        {
                            userAccount = xmlNode.Attributes["userAccount"].Value,
                            Account = xmlNode.Attributes["account"].Value,
                            Name = xmlNode.Attributes["name"].Value
                        });
                    }
                }
                cmbUser.Key = "userAccount";
                cmbUser.ItemsSource = UserAccountList;

                if (UserAccountList.Count > 0)
                {
                    // The last entry in file order is preselected; XmlWriter appends newly seen
                    // pairs at the end of the file.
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

                var op = ((Operator)cmbUser.SelectedItem).userAccount;

                _operatorList.Clear();
                // A second pass over the same nodes collects every operator under the selected
                // user, duplicates included.
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    var userAccount = xmlNode.Attributes["userAccount"].Value;
                    if (userAccount != op)
                    {
                        continue;
                    }
                    _operatorList.Add(new Operator
                    {
                        userAccount = xmlNode.Attributes["userAccount"].Value,
                        Account = xmlNode.Attributes["account"].Value,
                        Name = xmlNode.Attributes["name"].Value
                    });
                }
                cmbOperator.Key = "Account";
                cmbOperator.ItemsSource = _operatorList;
                if (_operatorList.Count > 0)
                {
                    cmbOperator.SelectedIndex = _operatorList.Count - 1;
                }


            }
            catch (Exception exception)
            {
                UcfContext.LogError(exception.ToString());
            }
        }

        /// <summary>
        /// Rebuilds cmbOperator for the user now selected in cmbUser by reading UserAccount.xml
        /// again, and preselects that user's last operator.
        /// </summary>
        private void setCurOperlist()
        {
            try
            {
                var reader = new HSXmlReader();

                var doc = DESCryptoService.GetDocument("Config/user/UserAccount.xml");
                if (doc == null)
                {
                    return;
                }
                reader.Document = doc;
                var xmlNodeList = reader.GetXmlNodeList("OperatorList/Operators/OperatorNo");

                // Cleared before the selection check, so with no user selected the operator list
                // ends up empty.
                _operatorList.Clear();
                if (cmbUser.SelectedItem == null)
                {
                    return;
                }
                if ((Operator)cmbUser.SelectedItem == null)
                {
                    return;
                }
                var userinfo = ((Operator)cmbUser.SelectedItem).userAccount;
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    var userAccount = xmlNode.Attributes["userAccount"].Value;
                    if (userinfo == userAccount)
                    {
                        _operatorList.Add(new Operator
                        {
                            userAccount = xmlNode.Attributes["userAccount"].Value,
                            Account = xmlNode.Attributes["account"].Value,
                            Name = xmlNode.Attributes["name"].Value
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
            catch (Exception exception)
            {
                UcfContext.LogError(exception.ToString());
            }
        }


        /// <summary>
        /// Saves the pair just logged in with, the cmbUser and cmbOperator texts, into
        /// UserAccount.xml. Queued deletions are applied to the same document first. If the pair is
        /// already present only its name is refreshed from GlobalData.holderName; otherwise a new
        /// OperatorNo node is appended. The document is encoded with DESCryptoService and written
        /// back as UTF-8.
        /// </summary>
        private void XmlWriter(bool remmberPwd)
        {
            var reader = new HSXmlReader();

            var doc = DESCryptoService.GetDocument(AppDomain.CurrentDomain.BaseDirectory + @"Config\user\UserAccount.xml");
            if (doc == null)
            {
                return;
            }
            reader.Document = doc;
            var nodeList = reader.GetXmlNodeList("OperatorList/Operators/OperatorNo");
            // Deletions are applied before the search, so a pair that was queued for deletion and
            // then logs in again is appended as a new node instead of being updated.
            RemoveXmlUserInfo(listRemoveUser, reader);
            foreach (XmlNode node in nodeList)
            {
                //当当前登录的账户，存在于账户列表中时，只更新姓名
                if (node.Attributes["userAccount"].Value == cmbUser.Text.Trim() && node.Attributes["account"].Value == cmbOperator.Text.Trim())
                {
                    // Only the name changes for a known pair; its position in the file stays, so
                    // it is not moved to the end.
                    node.Attributes["name"].Value = GlobalData.holderName;

                    //追加加密功能，对DOC进行加密
                    var encodeStr = DESCryptoService.Encode(doc.InnerXml, !LANVOVIKConfig.IsDevelopMode);
                    File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"Config\user\UserAccount.xml", encodeStr, Encoding.UTF8);

                    // Returning here skips the append below, so this method never writes a second
                    // node for the same pair.
                    return;
                }
            }
            // Expects the OperatorList/Operators element to exist; the new node becomes its last
            // child.
            var parentNode = reader.GetXmlNode("OperatorList/Operators", 0);
            var optNode = reader.Document.CreateElement("OperatorNo");
            var xmlAttributeUserAccount = reader.Document.CreateAttribute("userAccount");
            xmlAttributeUserAccount.Value = cmbUser.Text.Trim();
            var xmlAttributeAccount = reader.Document.CreateAttribute("account");
            xmlAttributeAccount.Value = cmbOperator.Text.Trim();
            var xmlAttributeName = reader.Document.CreateAttribute("name");
            xmlAttributeName.Value = GlobalData.holderName;
            optNode.Attributes.Append(xmlAttributeUserAccount);
            optNode.Attributes.Append(xmlAttributeAccount);
            optNode.Attributes.Append(xmlAttributeName);
            parentNode.AppendChild(optNode);

            //追加加密功能，对DOC进行加密
            var xmlStr = DESCryptoService.Encode(reader.Document.OuterXml, !LANVOVIKConfig.IsDevelopMode);
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"Config\user\UserAccount.xml", xmlStr, Encoding.UTF8);
        }

        #region 界面方法

        /// <summary>
        /// 登录界面
        /// </summary>
        private void LoginWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // Disables login, market browsing, forgot-password and the check-code button until
            // onConnectSuccess or T2's OnRegister enables them, then asks for a first check code
            // and starts the update check.
            cmbUser.Focus();
            btnLogin.IsEnabled = false;
            btBrowshMarket.IsEnabled = false;
            txtForget.IsEnabled = false;
            BtnEnable = false;

            FormatterHelper.InitHorAliStyle();
            XMLForTxtHelper.SaveSpotSaleTxt();
            GetLoginCheckCode(cmbOperator.Text);

            //执行更新问题
            Thread thread = new Thread(() =>
            {
                HttpAutoUpdate();
            });
            thread.IsBackground = true;
            thread.Start();

        }


        /// <summary>
        /// 主界面
        /// </summary>
        private void HsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The indeterminate progress bar is rendered by its own thread (see
            // CreateMediaElementOnWorkerThread), so it keeps moving while the UI thread is busy
            // with login work.
            visualWrapper.Child = CreateMediaElementOnWorkerThread();

            // Three independent start-up jobs run in parallel. The continuation is empty, so
            // nothing waits for them here; success and failure reach the window through the H5 and
            // T2 event handlers instead.
            Task.Factory.ContinueWhenAll(new Task[]
            {
                Task.Factory.StartNew(() =>
                {
                    XmlGlobal.InitialXml();
                }),
                Task.Factory.StartNew(ConnectH5Server),

                Task.Factory.StartNew(() =>
                {
                    // With licenseFlag 1, T2 is not started here; onConnectSuccess starts it once
                    // the quote service is connected, because the license comes from that service.
                    if (LANVOVIKConfig.licenseFlag == 0)
                    {
                        ConnectT2();
                    }
                })
            },
            (tasksdf) =>
            {
            });
            // Runs on the UI thread at once, without waiting for the tasks.
            XmlReader();

        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void close_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation, with Yes as default. When a main window exists and is
            // visible, only this window is hidden so the main window keeps running; when it exists
            // but is hidden, both windows close.
            if (HsMessageBox.Show(this, XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "InfoExitLogin"),LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes) == MessageBoxResult.Yes)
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
        /// 关闭
        /// </summary>
        private void grdMain_Closed(object sender, EventArgs e)
        {
            // Relaunches only when no main window was ever opened; once one was, RestartMain on
            // the main window's Closed event does it, so the executable is not started twice.
            if (isNeedRestart && !GlobalData.IsOpenOptional)
            {
                System.Diagnostics.Process.Start(Assembly.GetExecutingAssembly().Location);
            }
        }
        /// <summary>
        /// 最小化
        /// </summary>
        private void minimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 通讯设置
        /// </summary>
        private void BtnCommunicateClick(object sender, RoutedEventArgs e)
        {
            // CommunicateSet can request a restart through EveRestartApp; Restart then sets
            // isNeedRestart and shuts the application down, and the Closed handlers relaunch it.
            CommunicateSet communicateSet = new CommunicateSet();
            communicateSet.EveRestartApp -= Restart;
            communicateSet.EveRestartApp += Restart;
            communicateSet.Owner = this;
            communicateSet.ShowDialog();
        }

        /// <summary>
        /// 登录Button获得鼠标焦点时触发
        /// </summary>
        private void BtnLoginGotFoucs(object sender, RoutedEventArgs e)
        {
            // Runs the full login path with null arguments; if focus reaches the login button, for
            // example through the Enter handling in HsWindow_PreviewKeyDown, a login starts.
            HsButton_Click(null, null);
        }

        /// <summary>
        /// 删除此用户 
        /// </summary>
        private void BtnDeleteAcccount(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the operator Account; the removal is kept in memory and
            // queued until it is saved.
            var bt = sender as Button;
            if (bt != null)
            {
                DeleteAccount(bt.Tag.ToString());
            }

        }

        /// <summary>
        /// 执行保存操作
        /// </summary>
        private void Close_SaveXml(object sender, CancelEventArgs e)
        {

            // On closing, queued deletions are written to the file and the T2 connection is
            // disconnected and disposed.
            DeleteXmlUserInfo(listRemoveUser);
            UcfContext.T2.Disconnect();
            UcfContext.T2.Dispose();

            UcfContext.LogInfo("Login Save Xml & T2 Closing Exe Finsh");
        }

        /// <summary>
        /// Raises PropertyChanged only on a real change; SynccheckLogin also sets it from a
        /// thread-pool thread.
        /// </summary>
        public bool LoginFail
        {
            get { return loginFail; }
            set
            {
                if (loginFail != value)
                {
                    loginFail = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("LoginFail"));
                    }
                }
            }
        }

        /// <summary>
        /// Raises the change for RestTime, the bound countdown text, not for its own name. UpdateUi
        /// resets the backing field to 60 directly, which raises nothing.
        /// </summary>
        private int TimeDelay
        {
            get
            {
                return timeDelay;
            }
            set
            {
                if (timeDelay == value)
                {
                    return;
                }
                timeDelay = value;
                RaiseChange("RestTime");
            }
        }

        /// <summary>
        /// Example: at 45 it shows sendCheckCode followed by "45s"; at 60 or 0, the idle states,
        /// only the plain text.
        /// </summary>
        public string RestTime
        {
            get
            {
                if (timeDelay == 60 || timeDelay == 0)
                {
                    return sendCheckCode;
                }
                return $"{sendCheckCode}{timeDelay}s";
            }
        }

        /// <summary>
        /// Enables the check-code button; the connection-failure handlers clear it together with
        /// the login button.
        /// </summary>
        public bool BtnEnable
        {
            get
            {
                return btnEnable;
            }
            set
            {
                if (btnEnable == value)
                {
                    return;
                }
                btnEnable = value;
                RaiseChange("BtnEnable");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Shared notifier for the bound properties.
        /// </summary>
        private void RaiseChange(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }


        /// <summary>
        /// The first window to browse the market records itself as reLoginWnd if no login did so
        /// before.
        /// </summary>
        private void btBrowshMarket_Click(object sender, RoutedEventArgs e)
        {
            if (reLoginWnd == null)
            {
                reLoginWnd = this;
            }

            SetProgressBarVisible(true);
            ShowBrowshMarket();
        }

        /// <summary>
        /// 显示行情界面
        /// </summary>
        private void ShowBrowshMarket()
        {
            // Switches to quote browsing without a trading login, on a worker thread that hands
            // all window work back to the UI thread.
            Thread thread = new Thread(() =>
            {
                // The short pause lets the UI thread show the pending progress state before the
                // synchronous Invoke below occupies it.
                Thread.Sleep(50);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Wait);
                    // When a main window already exists it is put into market-only mode with
                    // ReLoginMethod and shown. Otherwise MainDataGet loads market names first,
                    // then a new MainWnd(true) is created and marked as open.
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
                        // Closing the main window closes this one too and, if isNeedRestart is
                        // set, relaunches the executable.
                        mainWnd.Closed += (a, b) => { this.Close(); };
                        mainWnd.Closed += (a, b) => { this.RestartMain(); };
                        mainWnd.Visibility = Visibility.Visible;
                        mainWnd.Show();
                        SetProgressBarVisible(false);
                        this.Hide();
                    }
                });

            });
            thread.Start();
            thread.IsBackground = true;
        }




        /// <summary>
        /// 软键盘
        /// </summary>
        private void BtnSoftKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // Opens the soft keyboard popup, whose keys feed the password box through
            // Click_SoftKeyboard.
            keyBoard.IsOpen = true;
        }

        /// <summary>
        /// 发送验证码
        /// </summary>
        private void btGetCheckCode_Click(object sender, RoutedEventArgs e)
        {
            // Requests a check code for the typed operator under the "sendCodeS" type. An empty
            // account re-enables the button and shows a message; otherwise the button is disabled
            // before the request so it cannot be sent twice while waiting.
            string userAccount = cmbOperator.Text.Trim();
            if (string.IsNullOrEmpty(userAccount))
            {
                BtnEnable = true;
                cmbOperator.Focus();
                string msg = XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "InfoEmptyAccount");
                ShowMsg(msg);
                return;
            }
            BtnEnable = false;
            T2Operate.GetForgetPWDCheckcode(userAccount, "sendCodeS", CallbackGetCheckCode);
        }

        /// <summary>
        /// 获取验证码callback
        /// </summary>
        private void CallbackGetCheckCode(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // A null or empty reply re-enables the button without any message.
            bool result = false;
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                result = true;
            }

            if (result)
            {
                BtnEnable = true;
                return;
            }

            // Success needs is_success to be exactly "1"; then the countdown starts at once and
            // the button stays disabled until UpdateUi reaches 0.
            if (dataTable.Columns.Contains("is_success"))
            {
                if (dataTable.Rows[0]["is_success"].ToString() == "1")
                {
                    ShowMsg(sendCheckCodeSucess);
                    timerCheckCode.Change(0, -1);
                    return;
                }


            }
            // Any other reply shows error_msg; if that column is missing, the DataRow indexer
            // throws ArgumentException.
            ShowMsg(dataTable.Rows[0]["error_msg"].ToString());

            BtnEnable = true;
        }

        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="msg"></param>
        private void ShowMsg(string msg)
        {
            // Nothing is shown while this window is hidden, for example once the main window has
            // opened. Invoke makes the calling thread wait until the delegate, including the
            // message box call, completes.
            if (!IsVisible)
            {
                return;
            }
            Dispatcher.Invoke(() =>
            {
                HsMessageBox.Show(this, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
            });
        }
        /// <summary>
        /// Countdown tick on a timer thread. Starting from 60, the immediate first tick gives 59;
        /// each later tick re-arms the timer for one second, and when the value reaches 0 it is
        /// reset to 60 and the button enabled, so the button stays off for about 59 seconds.
        /// </summary>
        private void UpdateUi(object obj)
        {
            TimeDelay--;
            if (timeDelay == 0)
            {
                timeDelay = 60;
                BtnEnable = true;
                return;
            }
            timerCheckCode.Change(1000, -1);
        }



        /// <summary>
        /// Enter on a non-button element moves focus to the next control instead of reaching that
        /// element. The check-code box is excluded, and buttons keep Enter so it still activates
        /// them.
        /// </summary>
        private void HsWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var t = e.OriginalSource as UIElement;
            if (t == null)
            {
                return;
            }
            if (!(t is HsButton))
            {
                if (e.Key == Key.Return && !txtCaptcha.IsFocused)
                {
                    e.Handled = true;
                    t.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }


        /// <summary>
        /// 右边按钮特殊处理
        /// </summary>
        public void ClickLeftMouse()
        {
            // Transforming (0,0) gives the button's top-left corner inside the window; adding the
            // window position and half the button size gives the screen point of its centre. The
            // cursor is moved there and only a left-button-down event is sent.
            var centerOfBtn = btnLogin.TransformToAncestor(this).Transform(new Point(0, 0));
            var x = (int)(this.Left + centerOfBtn.X + btnLogin.Width / 2);
            var y = (int)(this.Top + centerOfBtn.Y + btnLogin.Height / 2);
            SetCursorPos(x, y);
            mouse_event(MOUSEEVENTF_LEFTDOWN, x, y, 0, UIntPtr.Zero);
        }


        /// <summary>
        /// Win32 input calls used by ClickLeftMouse.
        /// </summary>
        [DllImport("user32.dll")]
        static extern void mouse_event(int mouseEventFlag, int incrementX, int incrementY, uint data, UIntPtr extraInfo);
        [DllImport("user32.dll")]
        static extern bool SetCursorPos(int x, int y);
        /// <summary>
        /// Win32 mouse_event flags for left button down and up.
        /// </summary>
        private const int MOUSEEVENTF_LEFTDOWN = 0x02;//模拟按下鼠标
        private const int MOUSEEVENTF_LEFTUP = 0x04;//模拟放开鼠标
        /// <summary>
        /// ConnectH5Server refuses to connect and logs an error when either of these is empty.
        /// </summary>
        const string appkey = "YOUR_H5_APPKEY";//H5的appkey. 通过服务器分发
        const string appSecret = "YOUR_H5_APPSECRET";//H5的appSecret. 通过服务器分发

        /// <summary>
        /// 执行普通按钮点击动作
        /// </summary>
        private void DoButtonClick(Button tagetBt)
        {
            // Raises the button's Click through its automation Invoke pattern, as if it were
            // pressed. Disabled buttons are skipped, since invoking a disabled peer throws
            // ElementNotEnabledException.
            if (!tagetBt.IsEnabled)
            {
                return;
            }
            var btAutomationPeer = new ButtonAutomationPeer(tagetBt);
            var invokeProv = btAutomationPeer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
            invokeProv.Invoke();
        }


        /// <summary>
        /// 删除账户
        /// </summary>
        private void DeleteAccount(string account)
        {
            // Only the first operator with that Account among the current user's operators is
            // queued and removed from the list.
            var op = _operatorList.FirstOrDefault(a => a.Account == account);

            if (op != null)
            {
                listRemoveUser.Add(op);
                _operatorList.Remove(op);

            }
        }
        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="account"></param>
        private void DeleteUserAccount(string account)
        {
            // UserAccountList holds each userAccount once, so only the first pass can remove
            // anything. RemoveXmlUserInfo's second loop later deletes every operator node under
            // that userAccount.
            int index = UserAccountList.Count;
            for (int i = 0; i < index; i++)
            {
                Operator op = UserAccountList.FirstOrDefault(a => a.userAccount == account);
                if (op != null)
                {
                    listRemoveUser.Add(op);
                    UserAccountList.Remove(op);
                }
            }

        }

        /// <summary>
        /// 更新XML中用户信息,(保存一次写,非在用户修改或删除时操作)
        /// </summary>
        /// <param name="opList"></param>
        private void DeleteXmlUserInfo(IList<Operator> opList)
        {
            // Applies queued deletions on close. It matches by account alone, so an account listed
            // under two users is removed under both. The scan stops once as many nodes were
            // removed as entries were queued, and the file is rewritten even if nothing matched.
            if (opList.Count <= 0)
            {
                return;
            }
            var reader = new HSXmlReader();
            var doc = DESCryptoService.GetDocument("Config/user/UserAccount.xml");
            if (doc == null)
            {
                return;
            }
            reader.Document = doc;

            var parentNode = reader.GetXmlNode("OperatorList/Operators", 0);
            var nodeList = parentNode.ChildNodes;
            var listCount = opList.Count;
            var deleteCount = 0;
            // ToList takes a snapshot of the children, so removing nodes does not disturb the loop
            // over the live ChildNodes.
            foreach (XmlNode node in nodeList.Cast<XmlNode>().ToList())
            {
                // Example: with two queued operators, the scan stops after the second removed
                // node, so a third node with a queued account stays.
                if (deleteCount >= listCount)
                {
                    break;
                }

                foreach (var op in opList)
                {
                    if (node.Attributes["account"].Value == op.Account)
                    {
                        parentNode.RemoveChild(node);
                        deleteCount++;
                        break;
                    }
                }
            }

            //追加加密功能，对DOC进行加密
            var xmlStr = DESCryptoService.Encode(doc.InnerXml, !LANVOVIKConfig.IsDevelopMode);
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"\Config\user\UserAccount.xml", xmlStr, Encoding.UTF8);
        }

        /// <summary>
        /// 移除所有被标记为删除的节点
        /// </summary>
        /// <param name="opList"></param>
        /// <param name="reader"></param>
        private void RemoveXmlUserInfo(IList<Operator> opList, HSXmlReader reader)
        {
            // Removes queued entries from the caller's document without saving it; XmlWriter
            // writes the file afterwards.
            if (opList.Count <= 0)
            {
                return;
            }
            var parentNode = reader.GetXmlNode("OperatorList/Operators", 0);
            var nodeList = parentNode.ChildNodes;
            var listCount = opList.Count;
            var deleteCount = 0;
            foreach (XmlNode node in nodeList.Cast<XmlNode>().ToList())
            {
                if (deleteCount >= listCount)
                {
                    break;
                }
                foreach (var op in opList)
                {
                    // The first pass removes a node only when both userAccount and account match a
                    // queued entry.
                    if (node.Attributes["userAccount"].Value == op.userAccount && node.Attributes["account"].Value == op.Account)
                    {
                        parentNode.RemoveChild(node);
                        deleteCount++;
                        break;
                    }
                }
            }
            // The second pass reads the field listRemoveUser, not opList, and drops every node
            // whose userAccount matches any queued entry. So queuing one operator through
            // DeleteAccount also removes every other operator node of that same user.
            foreach (XmlNode node in nodeList.Cast<XmlNode>().ToList())
            {
                foreach (var op in listRemoveUser)
                {
                    if (node.Attributes["userAccount"].Value == op.userAccount)
                    {
                        parentNode.RemoveChild(node);
                        break;
                    }
                }
            }
        }

        #endregion

        #region 软键盘操作

        /// <summary>
        /// 提供软键盘事件动作响应
        /// </summary>
        private void Click_SoftKeyboard(string arg1, Controls.Rules.SoftKeyboardKeys arg2)
        {
            // Routes soft keyboard events: a character key appends to the password, Back deletes
            // its last character and Close hides the popup; other keys are ignored.
            switch (arg2)
            {
                case Controls.Rules.SoftKeyboardKeys.Key:
                    InputKeyBoard(arg1);
                    break;
                case Controls.Rules.SoftKeyboardKeys.Back:
                    BackInput();
                    break;
                case Controls.Rules.SoftKeyboardKeys.Close:
                    CloseSoftKeyboard();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 关闭软键盘
        /// </summary>
        private void CloseSoftKeyboard()
        {
            keyBoard.IsOpen = false;
        }

        /// <summary>
        /// 软键盘按键处理(Esc或回车关闭)
        /// </summary>
        private void PopupKeyBoard_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape or Enter closes the popup, and the key is marked handled so it goes no
            // further.
            if (e.Key == Key.Escape || e.Key == Key.Return)
            {
                keyBoard.IsOpen = false;
                e.Handled = true;
            }
        }


        /// <summary>
        /// 软键盘输入单位处理
        /// </summary>
        private void InputKeyBoard(string str)
        {
            // The password box stores an encoded value, so each key decodes it, appends the
            // character and sets the whole password again.
            string charValue = HsSecureTextBox.Decode(this.txtPasswd.Value);
            charValue += str;
            this.txtPasswd.SetPasswordValue(charValue);


        }

        /// <summary>
        /// 软键盘回退处理
        /// </summary>
        private void BackInput()
        {
            // The empty check is made on the encoded value; the last character is removed from the
            // decoded text before it is set back.
            string charValue = txtPasswd.Value;
            if (charValue != string.Empty)
            {
                var str1 = HsSecureTextBox.Decode(charValue);
                var str2 = str1.Substring(0, str1.Length - 1);
                this.txtPasswd.SetPasswordValue(str2);
            }
        }



        #endregion

        #region H5连接
        /// <summary>
        /// 连接H5服务器
        /// </summary>
        private void ConnectH5Server()
        {
            // Logs into the H5 quote service with the app key and secret. On failure it shows the
            // H5 error and disables the login controls on the UI thread; on success it loads the
            // block XML. H5ConnectSuccess is set true only by onConnectSuccess, not here.
            if (string.IsNullOrEmpty(appkey) || string.IsNullOrEmpty(appSecret))
            {
                UcfContext.LogError("请配置正确的Appkey, Appsecret!");
                return;
            }

            //扰码
            string appkeyStr = DESCryptoService.Decode(ConfigurationManager.AppSettings["Type0"], LANVOVIKConfig.IsDevelopMode);

            //使用H5Service方式连接H5服务器
            if (!H5ServiceCaller.H5LoginIn(appkey, appSecret, appkeyStr))
            {
                H5ConnectSuccess = false;

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    string tmpResult = Properties.Resources.strH5ConnectError;
                    msg.Text = tmpResult;
                    tipH5msg.Text = msg.Text;
                    btnLogin.IsEnabled = false;
                    BtnEnable = false;
                    txtForget.IsEnabled = false;
                }));
                return;
            }

            XmlGlobal.InitBlockXml();

        }

        /// <summary>
        /// 初始化时注册连接状态事件
        /// </summary>
        public void RegeditH5Event()
        {
            // The events are static and outlive this window, so removing before adding keeps each
            // handler subscribed once however often this runs.
            Alnonex.Service.H5Sdk.QuoteService.ServerNameInitComplate -= serverNameInitComplate;
            Alnonex.Service.H5Sdk.QuoteService.OnReConnectNtimesFail -= onReConnectNtimesFail;
            Alnonex.Service.H5Sdk.QuoteService.OnConnectFail -= onConnectFail;
            Alnonex.Service.H5Sdk.QuoteService.OnConnectSuccess -= onConnectSuccess;

            Alnonex.Service.H5Sdk.QuoteService.ServerNameInitComplate += serverNameInitComplate;
            Alnonex.Service.H5Sdk.QuoteService.OnReConnectNtimesFail += onReConnectNtimesFail;
            Alnonex.Service.H5Sdk.QuoteService.OnConnectFail += onConnectFail;
            Alnonex.Service.H5Sdk.QuoteService.OnConnectSuccess += onConnectSuccess;
            Alnonex.Service.H5Sdk.QuoteService.OnH5ErrorData -= onH5ErrorData;
            Alnonex.Service.H5Sdk.QuoteService.OnH5ErrorData += onH5ErrorData;
        }

        /// <summary>
        /// May be raised off the UI thread, so the server name reaches cmbHq through BeginInvoke.
        /// </summary>
        public void serverNameInitComplate(string serverName)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.cmbHq.Text = serverName;
            }));
        }

        /// <summary>
        /// 连接失败
        /// </summary>
        public void onReConnectNtimesFail(object sender, EventArgs e)
        {
            // After repeated reconnect failures every login control is disabled; no message is
            // shown and the connection flags are left as they are.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.btnLogin.IsEnabled = false;
                this.btBrowshMarket.IsEnabled = false;
                this.BtnEnable = false;
                this.txtForget.IsEnabled = false;
            }));
        }

        /// <summary>
        /// 连接失败
        /// </summary>
        public void onConnectFail(object sender, EventArgs e)
        {
            // Disables the controls, sets LoginFail to false and shows the H5 connection error in
            // both message fields.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.btnLogin.IsEnabled = false;
                this.btBrowshMarket.IsEnabled = false;
                this.txtForget.IsEnabled = false;
                this.BtnEnable = false;
                LoginFail = false;
                string tmpResult = Properties.Resources.strH5ConnectError;
                msg.Text = tmpResult;
                tipH5msg.Text = tmpResult;

            }));
        }

        /// <summary>
        /// Shows the error text from the quote service in h5msg and its tooltip and disables the
        /// controls, like a connection failure.
        /// </summary>
        public void onH5ErrorData(string str_error)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.btnLogin.IsEnabled = false;
                this.btBrowshMarket.IsEnabled = false;
                this.txtForget.IsEnabled = false;
                this.BtnEnable = false;
                LoginFail = false;
                h5msg.Text = str_error;
                tipH5msg.Text = str_error;
            }));
        }


        /// <summary>
        /// 连接成功
        /// </summary>
        public void onConnectSuccess(object sender, EventArgs e)
        {
            // Runs on the quote SDK's thread. With licenseFlag 1, ConnectT2 runs synchronously
            // here before the UI update is queued; if T2 registers later, its OnRegister handler
            // enables login instead.
            H5ConnectSuccess = true;

            if (LANVOVIKConfig.licenseFlag == 1)
            {
                ConnectT2();
            }


            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (T2ConnectSuccess && H5ConnectSuccess)
                {
                    this.btnLogin.IsEnabled = true;
                    BtnEnable = true;
                    txtForget.IsEnabled = true;
                    btnLogin.Content = "登录";
                    GetLoginCheckCode(cmbOperator.Text);
                }
                // LoginFail becomes true and market browsing is enabled whatever the state of T2,
                // so quotes can be browsed without a trading connection.
                LoginFail = true;

                btBrowshMarket.IsEnabled = true;
                if (!H5Dataloaded)
                {
                    H5Dataloaded = true;
                    // The market list is requested only once per window and only if the snapshot
                    // cache has not been initialised yet.
                    if (!SnapShotCaches.Instance.GetMarketInitFlag())
                    { 
                        SdkConnection.Instance.GetMarketList();
                    }
                }

            }));
        }

        #endregion

        #region 连接T2系统
        /// <summary>
        /// 连接T2
        /// </summary>
        public void ConnectT2()
        {
            // Sets up and starts the T2 trading connection. Its handlers report registration and
            // disconnection to the UI thread. With licenseFlag 1 the configuration is rebuilt
            // around a license fetched and decrypted from the quote service. Only
            // T2CommunicationException is caught here; other exceptions go to the caller, the
            // start-up task or onConnectSuccess.
            try
            {
                IT2DataHandler t2 = UcfContext.T2;
                // On registration T2 counts as ready, the message is cleared, and login is enabled
                // if H5 is already connected.
                t2.OnRegister += (sd, e) =>
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        T2ConnectSuccess = true;
                        msg.ClearValue(TextBlock.TextProperty);

                        if (T2ConnectSuccess && H5ConnectSuccess)
                        {
                            this.btnLogin.IsEnabled = true;
                            this.BtnEnable = true;
                            this.txtForget.IsEnabled = true;
                        }
                    }));
                };

                // If T2 reports itself connected after a close, it is treated as ready again;
                // otherwise the disconnect text is shown.
                t2.OnClose += new OnCloseEventHandler((object sd, EventArgs e) =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (!t2.Connected)
                        {
                            msg.Text = XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "T2Disconnect");
                            tipMsdg.Text = msg.Text;
                        }
                        else
                        {
                            T2ConnectSuccess = true;
                            msg.ClearValue(TextBlock.TextProperty);
                        }

                    }));
                });


                // Init gets true for licenseFlag 0 and false for licenseFlag 1.
                if (LANVOVIKConfig.licenseFlag == 0)
                {
                    t2.Init(@"Config\sys\Communication\t2sdk.ini", true);
                }
                else if (LANVOVIKConfig.licenseFlag == 1)
                {
                    t2.Init(@"Config\sys\Communication\t2sdk.ini", false);

                    // An empty license means the fetch failed; T2 is then never connected and
                    // login stays disabled.
                    var licenseFile = H5ServiceCaller.GetLicenseFile();
                    if (licenseFile.Equals(string.Empty))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            msg.Text = "获取交易证书失败！";
                            tipMsdg.Text = msg.Text;
                        }));
                        return;
                    }

                    // The license is decrypted, then SplitLicense strips its date tail; an empty
                    // result, including an expired license, logs a warning and stops here.
                    string licenseNo = jieMiSuanFa(licenseFile);

                    licenseNo = SplitLicense(licenseNo);
                    if (licenseNo == string.Empty)
                    {
                        UcfContext.LogWarn("从行情服务器获取的交易证书，无序列号内容");
                        return;
                    }

                    //取出register.ini中的服务器配置
                    string servers = UcfContext.T2.Configuration.Servers;
                    // Only these fields, plus LicenseNo and CertPwd, are carried into the new
                    // T2Configuration before it is saved.
                    string safeLevel = UcfContext.T2.Configuration.SafeLevel;
                    string clientId = UcfContext.T2.Configuration.ClientId;
                    string commPwd = UcfContext.T2.Configuration.CommPwd;
                    string certFile = UcfContext.T2.Configuration.CertFile;

                    t2.Configuration = new T2Configuration();
                    t2.Configuration.Servers = servers;
                    t2.Configuration.LicenseNo = licenseNo;
                    t2.Configuration.SafeLevel = safeLevel;
                    t2.Configuration.ClientId = clientId;
                    t2.Configuration.CommPwd = commPwd;
                    t2.Configuration.CertFile = certFile;
                    t2.Configuration.CertPwd = "YOUR_CERT_PASSWORD";

                    t2.SaveConfiguration(false);
                }       
                //取加解码时标识
                if (!string.IsNullOrEmpty(UcfContext.T2.Configuration.ProxyType))
                {
                    // A proxy password is set only when a proxy type is configured.
                    UcfContext.T2.Configuration.ProxyPassword = DESCryptoService.Decode(ConfigurationManager.AppSettings["Type0"], !LANVOVIKConfig.IsDevelopMode);
                }
                // Connect is given 10000; success is reported through OnRegister, not by a return
                // value.
                t2.Connect(10000);
            }
            catch (T2CommunicationException exception)
            {
                // The T2 error text is shown and the login controls disabled.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    msg.Text = exception.ErrorInfo;
                    btnLogin.IsEnabled = false;
                    BtnEnable = false;
                    txtForget.IsEnabled = false;
                }));
            }
        }

        /// <summary>
        /// A license ending in the 16-character marker carries two 8-digit yyyyMMdd dates just
        /// before it. Example with 40 characters: characters 16 to 23 are the expiry date, 8 to 15
        /// the warning date, and the first 8 the license returned. An expired license gives an
        /// empty string; the near-expiry warning text is not used here. Strings under 32 characters
        /// or without the marker come back unchanged.
        /// </summary>
        private string SplitLicense(string licenseNo)
        {

            //最后16位为“DATEJIAMINEWTOOL”
            if (licenseNo.Length >= 32 && licenseNo.Substring(licenseNo.Length - 16) == "DATEJIAMINEWTOOL")
            {
                string datePassStr = licenseNo.Substring(licenseNo.Length - 24, 8);
                string dateDownTip = licenseNo.Substring(licenseNo.Length - 32, 8);

                string stTemp = isLicensePassDate(dateDownTip, datePassStr);
                if (stTemp != "" && stTemp.Contains("已经过期"))
                {
                    return "";
                }
                licenseNo = licenseNo.Substring(0, licenseNo.Length - 32);
            }
            return licenseNo;
        }

        /// <summary>
        /// Returns an expiry message, a days-left message or an empty string. A parsed date is
        /// midnight, so the license counts as expired from the start of the expiry day. Example: at
        /// 10:00 the day before expiry, the expiry date minus (now minus one day) is 1 day 14
        /// hours, so the message says 1 day.
        /// </summary>
        private string isLicensePassDate(string tipDate, string passDate)
        {
            string tempValue = "";
            //20180225    20180226    
            DateTime dateDownTip = GetDateTime(tipDate);
            DateTime datePass = GetDateTime(passDate);
            if (System.DateTime.Compare(System.DateTime.Now, datePass) > 0)
            {
                tempValue = "交易许可证已经过期，请联系交易所客服！";
                return tempValue;
            }

            if (System.DateTime.Compare(System.DateTime.Now, dateDownTip) >= 0)
            {
                TimeSpan ts = datePass - System.DateTime.Now.AddDays(-1);

                tempValue = "交易许可证还剩" + ts.Days + "天就到期了，请及时联系交易所客服！";
                return tempValue;
            }
            return tempValue;
        }

        private DateTime GetDateTime(string date)
        {
            // A null provider means the current culture; a date that is not exactly eight digits
            // in yyyyMMdd throws FormatException, which ConnectT2's catch does not handle.
            return DateTime.ParseExact(date, "yyyyMMdd", null);
        }


        /// <summary>
        /// The first 8 characters, reversed, form the DES key; the rest is hex ciphertext, and the
        /// decrypted text is reversed once more. Example: a prefix "12345678" gives the key
        /// "87654321". Empty input gives an empty string, and any failure, such as input shorter
        /// than 8 characters, is logged and also gives an empty string.
        /// </summary>
        private string jieMiSuanFa(string str)
        {
            try
            {
                if (str == "")
                {
                    return "";
                }


                string keyStr = str.Substring(0, 8);
                string key = StrReverse(keyStr);
                string deriString = DESDecrypt(str.Substring(8, str.Length - 8), key);
                return StrReverse(deriString);
            }
            catch (Exception error)
            {
                UcfContext.LogError(error.ToString());
                return "";
            }
        }


        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="pToDecrypt"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string DESDecrypt(string pToDecrypt, string sKey)
        {
            // Each pair of hex digits becomes one byte, so a trailing odd digit is ignored. Key
            // and IV are both the ASCII bytes of sKey, which must be exactly 8 bytes for DES. The
            // provider's default CBC mode and PKCS7 padding apply, and the plain bytes are read
            // with Encoding.Default.
            var v_des_provider = new DESCryptoServiceProvider();
            byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
            for (int x = 0; x < pToDecrypt.Length / 2; x++)
            {
                int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }

            v_des_provider.Key = Encoding.ASCII.GetBytes(sKey);
            v_des_provider.IV = Encoding.ASCII.GetBytes(sKey);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, v_des_provider.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            var aStr = Encoding.Default.GetString(ms.ToArray());
            return aStr;
        }

        public string StrReverse(string strText)
        {
            // Reverses the string char by char.
            char[] ch = strText.ToCharArray();
            Array.Reverse(ch);
            return new string(ch);
        }




        #endregion

        #region 交易相关动作

        #region 登陆相关
        /// <summary>
        /// 点击【登录】按钮,登录系统
        /// </summary>
        private void HsButton_Click(object sender, RoutedEventArgs e)
        {

            // LoginFail is cleared and the message-clearing timer started before the checks, so a
            // validation message shown below is also cleared later.
            LoginFail = false;
            StartTimer();

            bool checkScreenSize = false;
            double width = SystemParameters.WorkArea.Width;
            double height = SystemParameters.WorkArea.Height;
            // The login is blocked only when both work-area dimensions are small; for example,
            // 1100 by 700 passes.
            if (width < 1200 && height < 620)
            {
                HsMessageBox.Show("您的屏幕实际像素低于1200x600，无法显示主界面！请修改后再使用！");
            }
            else
            {
                checkScreenSize = true;

            }

            if (!checkScreenSize)
            {
                return;
            }

            if (string.IsNullOrEmpty(cmbOperator.Text.Trim()))
            {
                cmbOperator.Focus();
                msg.Text = XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "InfoEmptyAccount");
                return;
            }
            if (string.IsNullOrEmpty(txtPasswd.Value))
            {
                txtPasswd.Focus();
                msg.Text = XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "InfoEmptyPwd");
                return;
            }

            // The check code is required only when isCheckVerificateCode is true.
            if (isCheckVerificateCode)
            {
                if (string.IsNullOrEmpty(txtCaptcha.Text))
                {
                    txtCaptcha.Focus();
                    msg.Text = XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "InfoEmptyCaptche");
                    return;
                }
            }


            try
            {
                SetProgressBarVisible(true);
                var userAccount = cmbOperator.Text.Trim();
                // The password is decoded from the secure box only here, just before it is handed
                // to the worker.
                var pwd = HsSecureTextBox.Decode(txtPasswd.Value);
                var checkCode = txtCaptcha.Text;
                var rootUserId = cmbUser.Text.Trim();
                // Order matters: SynccheckLogin reads [0] account, [1] password, [2] check code,
                // [3] token and [4] root user ID.
                var strArray = new string[] { userAccount, pwd, checkCode, lastToken, rootUserId };

                // The T2 calls are synchronous, so the login runs on a thread-pool thread to keep
                // the window responsive.
                ThreadPool.QueueUserWorkItem(SynccheckLogin, strArray);
            }
            catch (Exception error)
            {
                // Errors while preparing the login are logged and close the window.
                UcfContext.LogException(error);
                base.Close();
            }
        }

        private void SynccheckLogin(object obj)
        {
            // Runs the blocking login sequence on a pool thread and sends every window change back
            // to the UI thread.
            var strArray = (string[])obj;
            var strErrorInfo = string.Empty;


            //判断交易员是否是自贸区交易员
            GlobalData.IsPayFees = T2Operate.GetPayFees(strArray[0]);
            // IsPayFees is fetched before CheckLogin because MainMenuConvertMenuInfo, reached
            // through CheckLogin, reads it.
            bool loginResult = CheckLogin(strArray[4], strArray[0], strArray[1], strArray[2], strArray[3], ref strErrorInfo);
            if (loginResult)
            {
                LANVOVIKConfig.PickFlag = T2Operate.GetPickFlag();
                T2Operate.GetTradeTimeList();
                GlobalData.marketStatus = T2Operate.GetMarketStatus();
                // When the server asks for extra verification, a ForgetpwdWnd in mode "1" is shown
                // modally; Invoke blocks this pool thread until it closes, and only a successful
                // check keeps the login.
                if (GlobalData.isNeedCheckCode == "Y")
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var resduan = new LANVOVIK.Login.Window.ForgetpwdWnd("1", cmbOperator.Text.Trim());
                        resduan.Owner = this;
                        resduan.ShowDialog();
                        if (resduan.isCheckSuc)
                        {
                            loginResult = true;
                        }
                        else
                        {
                            loginResult = false;
                        }
                    })
                    );
                }
            }

            // On a first login the password-change dialog is shown and the attempt then counts as
            // failed, so the user logs in again afterwards.
            if (loginResult && GlobalData.isFirstLogin == "Y")
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                var changePWD = new LANVOVIK.Login.Window.changePasswordWindow();
                changePWD.Owner = this;
                changePWD.ShowDialog();
                loginResult = false;
                })
                );

            }

            // The main window is built on another background thread, which hands the work to the
            // UI thread.
            if (loginResult)
            {
                Thread thread = new Thread(() =>
                {
                    initMainWindow();
                });
                thread.IsBackground = true;
                thread.Start();
            }
            else
            {
                // On failure the error is shown, the check-code box cleared and a new check code
                // fetched for the last account typed.
                SetProgressBarVisible(false);
                LoginFail = true;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.cmbOperator.Focus();
                    this.msg.Text = strErrorInfo;
                    this.txtCaptcha.Clear();
                    this.btnLogin.Content = "登录";
                    //获取验证码
                    GetLoginCheckCode(lastInputAccount);
                }));
            }
        }

        /// <summary>
        /// Builds or reuses the main window on the UI thread after a successful login, then saves
        /// the user and operator pair.
        /// </summary>
        private void initMainWindow()
        {
            Thread.Sleep(50);
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Wait);
                LoginFail = false;
                MainDataGet();
                // The pair is saved only now, after the login has fully succeeded.
                XmlWriter(false);
                if (reLoginWnd == null)
                {
                    reLoginWnd = this;

                }

                // Reuse branch: the menu XML is loaded again and the existing main window switched
                // out of market-only mode.
                if (GlobalData.IsOpenOptional)
                {
                    if (mainWnd != null)
                    {
                        // 重新加载启动透明背景窗口的菜单 配置文件
                        XmlGlobal.InitialXml();
                        mainWnd.isBrowshMarket = false;
                        mainWnd.ReLoginMethod();
                        mainWnd.Visibility = Visibility.Visible;
                        mainWnd.ClientGuideIfNeeded(AppConfigHelper.MarkClientGuideShown);
                    }
                    // This window leaves the taskbar and collapses, where the new-window branch
                    // only hides it.
                    reLoginWnd.ShowInTaskbar = false;
                    reLoginWnd.Visibility = Visibility.Collapsed;
                    SetProgressBarVisible(false);
                }
                else
                {
                    UcfContext.LogInfo("New Main");
                    mainWnd = new MainWnd(false);
                    GlobalData.IsOpenOptional = true;
                    mainWnd.Closed += (a, b) => { this.Close(); };
                    mainWnd.Closed += (a, b) => { this.RestartMain(); };

                    mainWnd.Show();
                    this.Hide();
                    mainWnd.ClientGuideIfNeeded(AppConfigHelper.MarkClientGuideShown);

                    // Cutting the countdown to 2 makes the check-code button return within about
                    // two timer ticks.
                    if (timeDelay > 2)
                    {
                        timeDelay = 2;
                    }
                    btnLogin.Content = "登录";
                    SetProgressBarVisible(false);
                }
            }));
        }


        private void SetProgressBarVisible(bool isVisible)
        {
            // Called from several threads; off the UI thread it posts itself to the dispatcher.
            // The login and market buttons are disabled while the progress state is shown. The
            // login button's text is not reset when hiding; callers set it back themselves.
            if (CheckAccess())
            {
                btnLogin.IsEnabled = !isVisible;
                btBrowshMarket.IsEnabled = !isVisible;
                if (isVisible)
                {
                    txtVersion.Visibility = Visibility.Collapsed;
                    btnLogin.Content = "登录中 . . .";
                }
                else
                {
                    txtVersion.Visibility = Visibility.Visible;
                    System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
                }
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    SetProgressBarVisible(isVisible);
                }));
            }
        }

        private bool CheckLogin(string rootUserId, string account, string pwd, string checkCode, string token, ref string msg)
        {
            // On a valid T2 login the menus, system boards, the group built from them and the
            // user's boards are loaded in that order. Only the menu load decides the result; a
            // failure there returns false with the menu-failure message in msg.
            if (T2Operate.CheckLogin(rootUserId, account, pwd, checkCode, token, ref msg))
            {
                if (LANVOVIKConfig.GetT2Name == true)
                {
                    //向服务端查询一次
                    Alnonex.Service.H5Sdk.QuoteService.Querey();
                }
                //刷新商品信息
                Controls.Dialog.ViewModel.GoodsInfoViewModel.GetGoodsInfoVm().RefreshGoodsInfo();
                var resultMenuList = GetMainMenuCallback(T2Operate.GetMenuList());
                QuerySysBoardListCallback(T2Operate.QuerySysBoardList());
                GetAllSystemBlockGroupNew(XmlGlobal.GB_SystemBoardList);
                QueryUserPlateCallback(T2Operate.QueryUserBoardList(GlobalData.UserId));
                // The market list loaded before the login: the user's boards take its live goods now.
                OptionalStockRemapper.RemapOptionalStockRefs();
                if (resultMenuList)
                {
                    return true;
                }
                if (!resultMenuList)
                {
                    msg = XMLForTxtHelper.GetMainContent(@"MainDisplay/LoginWnd/Display", "InfoGetMenuFail");
                    return false;
                }
                return false;
            }
            return false;
        }

        private void RestartMain()
        {
            // Relaunches the executable after the main window closes when a restart was requested.
            if (isNeedRestart)
            {
                System.Diagnostics.Process.Start(Assembly.GetExecutingAssembly().Location);
            }
        }

        public void Restart()
        {
            // Flags the restart and shuts the whole application down; the Closed handlers start
            // the new process.
            isNeedRestart = true;
            Application.Current.Shutdown();
        }

        private bool GetMainMenuCallback(DataTable dataTable)
        {
            // Converts menu rows into MainMenu objects and passes them to MainMenuConvertMenuInfo;
            // a null or empty table returns false without touching the menus.
            bool result = false;
            List<MainMenu> listMenus = new List<MainMenu>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow dr in dataTable.Rows)
                {
                    MainMenu menu = new MainMenu();
                    menu.MenuId = Convert.ToInt32(dr["id"]);
                    menu.GroupCode = dr["biz_group_code"].ToString();
                    menu.GroupName = dr["biz_group_name"].ToString();
                    menu.GroupType = Convert.ToInt32(dr["group_type"]);
                    menu.IndexURL = dr["index_url"].ToString();
                    menu.ParentId = Convert.ToInt32(dr["parent_id"]);
                    listMenus.Add(menu);
                }
                MainMenuConvertMenuInfo(listMenus);
                result = true;
            }
            return result;
        }

        private bool GetAllSystemBlockGroupCallback(DataTable dataTable)
        {
            // Adds one system board group per row; Dictionary.Add throws if a group ID is already
            // present, for example on a second pass in the same process.
            bool result = false;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow dr in dataTable.Rows)
                {
                    string currBoardGroupId = dr["plateGroupId"].ToString();
                    string currBoardGroupName = dr["plateGroupName"].ToString();
                    var BoardInfoList = JsonUtils.FromJson<List<BoardXMLIn>>(dr["plateListJson"].ToString());
                    XmlGlobal.GB_SystemBoardGroup.Add(currBoardGroupId, new BoardGroupXMLIn()
                    {
                        BoardGroupId = currBoardGroupId,
                        BoardGroupCode = "",
                        BoardGroupName = currBoardGroupName,
                        BoardType = "SS"
                    });
                }
                result = true;
            }
            return result;
        }

        private bool GetAllSystemBlockGroupNew(Dictionary<string, BoardXMLIn> plateinDict)
        {
            // Adds the system group with ID "999", listing every system board ID in the order of
            // the given dictionary. It is added only once per process, so later board changes do
            // not update its list.
            bool result = false;
            if (plateinDict != null && plateinDict.Count > 0)
            {
                var currBoardGroupId = "999";
                var currBoardGroupName = "行业领域";
                if (!XmlGlobal.GB_SystemBoardGroup.Keys.Contains(currBoardGroupId))
                {
                    List<string> idLlist = new List<string>();
                    foreach (var item in plateinDict.Keys)
                    {
                        idLlist.Add(item);
                    }
                    XmlGlobal.GB_SystemBoardGroup.Add(currBoardGroupId, new BoardGroupXMLIn()
                    {
                        BoardGroupId = currBoardGroupId,
                        BoardGroupCode = "",
                        BoardGroupName = currBoardGroupName,
                        BoardIdList = idLlist,
                        BoardType = "SS"
                    });
                }
                result = true;
            }
            return result;
        }



        private bool QuerySysBoardListCallback(DataTable dataTable)
        {
            // Loads system boards and their goods from T2 into XmlGlobal. Nothing happens until
            // the quote market list is loaded, because every entry takes its quote type from the
            // first market. Example: a FinanceMic of "ABC" gives "ABC.OTH". Boards whose ID is
            // already present are skipped, so a second login does not add them twice.
            bool result = false;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                if (SnapShotCaches.Instance.AllmarketList.Count > 0)
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        string currPlateId = dr["id"].ToString();
                        string currPlateCode = dr["plate_code"].ToString();
                        string currPlateName = dr["plate_name"].ToString();
                        string sortNo = dr["sort_no"].ToString();
                        if (!XmlGlobal.GB_SystemBoardList.Keys.Contains(currPlateId))
                        {
                            List<StockXMLIn> currPlateStocks = new List<StockXMLIn>();
                            DataTable PlateStockDt = T2Operate.QuerySysBoardStockList(currPlateCode);
                            if (PlateStockDt != null && PlateStockDt.Rows.Count > 0)
                            {
                                foreach (DataRow drEx in PlateStockDt.Rows)
                                {
                                    currPlateStocks.Add(new StockXMLIn()
                                    {
                                        ProdCode = drEx["goods_code"].ToString(),
                                        HqTypeCode = SnapShotCaches.Instance.AllmarketList.FirstOrDefault().FinanceMic + ".OTH"
                                    });
                                }
                            }
                            XmlGlobal.GB_SystemBoardList.Add(currPlateId, new BoardXMLIn()
                            {
                                BoardId = currPlateId,
                                BoardCode = currPlateCode,
                                BoardName = currPlateName,
                                BoardType = "SS",
                                BoardSort = StringUtils.ConvertString2Int(sortNo, -1),
                                HqTypeCode = SnapShotCaches.Instance.AllmarketList.FirstOrDefault().FinanceMic + ".OTH",
                                StockList = currPlateStocks
                            });
                            XmlGlobal.GB_SystemBlock.Add(currPlateId + "." + currPlateName, currPlateStocks);
                        }
                    }
                    // The dictionary is rebuilt in BoardSort order; a sort_no that cannot be
                    // converted falls back to -1 and puts that board ahead of the others.
                    XmlGlobal.GB_SystemBoardList = XmlGlobal.GB_SystemBoardList.OrderBy(q => q.Value.BoardSort).ToDictionary(p => p.Key, o => o.Value);
                    result = true;
                }
            }
            return result;
        }

        private bool QueryUserPlateCallback(DataTable dataTable)
        {
            // Loads the user's own boards and their goods the same way; it also needs the market
            // list, and boards already present are skipped.
            bool result = false;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                if (SnapShotCaches.Instance.AllmarketList.Count > 0)
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        string boardName = dr["plate_name"].ToString();
                        string boardCode = dr["plate_code"].ToString();
                        string boardId = dr["id"].ToString();
                        string sortNo = dr["sort_no"].ToString();
                        string userId = dr["user_id"].ToString();
                        if (!XmlGlobal.GB_OptionalBoardList.Keys.Contains(boardId))
                        {
                            List<StockXMLIn> StockList = new List<StockXMLIn>();
                            DataTable dt = T2Operate.QueryUserBoardStockList(GlobalData.UserId, boardCode);
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                foreach (DataRow drEx in dt.Rows)
                                {
                                    StockList.Add(new StockXMLIn()
                                    {
                                        ProdCode = drEx["goods_code"].ToString(),
                                        HqTypeCode = SnapShotCaches.Instance.AllmarketList.FirstOrDefault().FinanceMic + ".OTH"
                                    });
                                }
                            }

                            XmlGlobal.GB_OptionalBoardList.Add(boardId, new BoardXMLIn()
                            {
                                BoardId = boardId,
                                BoardCode = boardCode,
                                BoardName = boardName,
                                BoardType = "SS",
                                BoardSort = StringUtils.ConvertString2Int(sortNo, -1),
                                HqTypeCode = SnapShotCaches.Instance.AllmarketList.FirstOrDefault().FinanceMic + ".OTH",
                                StockList = StockList
                            });

                            XmlGlobal.GB_OptionalBoard.Add(boardId, StockList);
                        }
                    }
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Builds the menu tree from the menu rows and the system menus from XML, then replaces
        /// XmlGlobal.SystemMenuList on the UI thread. GroupType 1 rows become top-level entries and
        /// GroupType 2 rows their children by ParentId. The three listing codes never become
        /// children; when the trader pays fees and a listing code is present, they come back under
        /// the system menu instead.
        /// </summary>
        private void MainMenuConvertMenuInfo(List<MainMenu> mainMenuList)
        {
            //1、是否存在投资者服务菜单项
            bool isContains = false;

            //2、解析投资者菜单
            ObservableCollection<MenuInfo> MenusList = new ObservableCollection<MenuInfo>();

            foreach (var item in mainMenuList)
            {
                // Top-level entries are GroupType 1 rows except the "listingTrade" group.
                if (item.GroupType == 1 && item.GroupCode != "listingTrade")

                {
                    MenusList.Add(new MenuInfo
                    {
                        ID = item.MenuId,
                        Name = item.GroupName,
                        IndexURL = item.IndexURL,
                        GroupCode = item.GroupCode,
                        IconResourceKey = item.GroupCode
                    });
                }
            }

            //3、解析投资者子菜单

            foreach (var item in mainMenuList)
            {
                if (item.GroupType != 2)
                {
                    continue;
                }

                //是否付费会员
                if (GlobalData.IsPayFees)
                {
                    //是否存在场外会员菜单
                    if (item.GroupCode == "22876" || item.GroupCode == "22877" || item.GroupCode == "22878")
                    {
                        isContains = true;
                    }
                }

                // These three codes are always skipped as children; isContains above records
                // whether to rebuild them under the system menu.
                if (item.GroupCode == "22876" || item.GroupCode == "22877" || item.GroupCode == "22878")
                {
                    continue;
                }

                // A child whose parent is not a top-level entry is dropped.
                var mainMenu = MenusList.Where(q => q.ID == item.ParentId).FirstOrDefault();
                if (mainMenu != null)
                {
                    mainMenu.Children.Add(new MenuInfo
                    {
                        ID = item.MenuId,
                        Name = item.GroupName,
                        IndexURL = item.IndexURL,
                        GroupCode = item.GroupCode,
                        IconResourceKey = item.GroupCode
                    });
                }

            }


            //4、解析系统菜单

            List<MenuInfo> menusSystem = new XMLOperate().GetSystemMenus();

            //4.1、系统菜单待优化
            var menusSystemChildren = new List<MenuInfo>(menusSystem[0].Children);
            // The first system menu keeps only the children with IDs 11111 and 11114, in that
            // order; all others are dropped, and MenuIdList lists what was kept.
            menusSystem[0].Children.Clear();

            GlobalData.MenuIdList.Clear();

            //4.1.1、市场行情菜单到前面
            var menuTemp1 = menusSystemChildren.FirstOrDefault(q => q.ID == 11111);
            if (menuTemp1 != null)
            {
                GlobalData.MenuIdList.Add(11111);
                menusSystem[0].Children.Add(menuTemp1);
            }

            var menuTemp2 = menusSystemChildren.FirstOrDefault(q => q.ID == 11114);
            if (menuTemp2 != null)
            {
                GlobalData.MenuIdList.Add(11114);
                menusSystem[0].Children.Add(menuTemp2);
            }

            // The system menu is added to the tree only when isContains is true.
            if (isContains && menusSystem != null && menusSystem[0].Children.Count > 0)
            {
                // With exactly one child, the system menu takes that child's ID and gets one entry
                // per listing code present. Example: a child with ID 11111 yields IDs 111111,
                // 111112 and 111113.
                if (menusSystem[0].Children.Count == 1)
                {
                    var systemMenu = menusSystem[0].Children.First();
                    menusSystem[0].ID = systemMenu.ID;
                    menusSystem[0].Children.Clear();
                    menusSystem[0].IconResourceKey = "111114";
                    if (mainMenuList.Exists(q => "22876".Equals(q.GroupCode)))
                    {
                        menusSystem[0].Children.Add(new MenuInfo
                        {
                            ID = systemMenu.ID * 10 + 1,
                            Name = "挂牌买入",
                            FuncType = FuncType.URL,
                            IndexURL = string.Empty,
                            GroupCode = "22876",
                            IconResourceKey = "111114"
                        });
                    }

                    if (mainMenuList.Exists(q => "22877".Equals(q.GroupCode)))
                    {
                        menusSystem[0].Children.Add(new MenuInfo
                        {
                            ID = systemMenu.ID * 10 + 2,
                            Name = "挂牌卖出",
                            FuncType = FuncType.URL,
                            IndexURL = string.Empty,
                            GroupCode = "22877",
                            IconResourceKey = "111114"
                        });
                    }

                    if (mainMenuList.Exists(q => "22878".Equals(q.GroupCode)))
                    {
                        menusSystem[0].Children.Add(new MenuInfo
                        {
                            ID = systemMenu.ID * 10 + 3,
                            Name = "挂牌撤销",
                            FuncType = FuncType.URL,
                            IndexURL = string.Empty,
                            GroupCode = "22878",
                            IconResourceKey = "111114"
                        });
                    }
                }
                // The system menu is placed first in the tree.
                MenusList.Insert(0, menusSystem[0]);
            }



            // The list is replaced on the UI thread, since this runs on the login worker thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                XmlGlobal.SystemMenuList.Clear();
                foreach (var item in MenusList)
                {
                    XmlGlobal.SystemMenuList.Add(item);
                }
            }));
        }

        private void MainDataGet()
        {
            try
            {
                // Copies the session and token into UserIdentity, then loads market names and the
                // spot sale XML. Any exception is rethrown to the caller.
                UserIdentity.SessionId = GlobalData.Session;
                UserIdentity.Token = GlobalData.Token;

                GetMarketInfoCallBack(null, T2Operate.GetMarketInfo(null));

                SpotSaleXmlHelper.LoadPreXml();                
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// 市场列表查询callBack
        /// </summary>
        /// <param name="esbmsg"></param>
        /// <param name="dataTable"></param>
        private void GetMarketInfoCallBack(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Each market row adds a "MarketType" entry mapping market_id to market_name; a null
            // or empty table adds nothing.
            if (dataTable == null)
            {
                return;
            }
            if (dataTable.Rows.Count < 1)
            {
                return;
            }
            foreach (DataRow dr in dataTable.Rows)
            {
                TradeKeyValues.Add2Ex(new TradeKeyValueModel()
                {
                    Key = dr["market_id"].ToString(),
                    Name = "MarketType",
                    Value = dr["market_name"].ToString()
                });
            }
        }

        #endregion 登陆相关

        #region 换肤相关

        /// <summary>
        /// 改变皮肤
        /// </summary>
        /// <param name="skinDictionaryUri"></param>
        public void ApplySkin(Uri skinDictionaryUri)
        {
            // Merges the skin dictionary for a URI into the application resources. Dictionaries
            // are cached per URI, and a skin already merged is left alone.
            ResourceDictionary skinDict = null;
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
            Collection<ResourceDictionary> dicts = Application.Current.Resources.MergedDictionaries;
            if (dicts.Contains(skinDict))
            {
                return;
            }
            //伪造 AppResource.xaml 目的为改变配色
            dicts.Add(skinDict);
            if (GlobalData.G_OldSkinDict != null)
            {
                dicts.Remove(GlobalData.G_OldSkinDict);
            }
            GlobalData.G_OldSkinDict = skinDict;
            // The skin file must merge at least one dictionary, because Last() throws on an empty
            // collection.
            GlobalData.G_OldColorStyleDict = skinDict.MergedDictionaries.Last() as ResourceDictionary;
            if (dicts.Count >= 2)
            {
                // Also drops the dictionary just before the new skin. Example: merged [A, Old],
                // add New gives [A, Old, New], removing Old gives [A, New], and RemoveAt(0) leaves
                // [New].
                dicts.RemoveAt(dicts.Count - 2);
            }
        }

        /// <summary>
        /// 换肤
        /// </summary>
        /// <param name="skinName"></param>
        public void ChangeSkin(string skinName)
        {
            // Writes the skin name into CurrentTheme in SystemSettings.xml; nothing is saved if
            // that node is missing. The skin is not applied here.
            var reader = new HSXmlReader();
            reader.Load(AppDomain.CurrentDomain.BaseDirectory + @"\Config\sys\Resources\SystemSettings.xml");
            XmlNode title = reader.GetXmlNode("SystemSetting/CurrentTheme", 0);
            if (title == null)
            {
                return;
            }

            title.InnerText = skinName;

            reader.Save(AppDomain.CurrentDomain.BaseDirectory + @"\Config\sys\Resources\SystemSettings.xml");
        }

        #endregion

        #region 新版升级

        private void AutoUpdate()
        {
        }


        private int AutoUpdater_OnUpdate(string size, string date)
        {
            // Shows the update notice and blocks the calling thread until the user responds; it
            // returns 1 only for Ok. It must not be called on the UI thread, where WaitOne would
            // block the dispatcher that the notice needs.
            int returnValue = 0;

            var autoReset = new AutoResetEvent(false);

            Dispatcher.Invoke(new Action(() =>
            {
                _updateNoticeWnd = new UpdateNoticeWnd();
                _updateNoticeWnd.ShowActivated = false;
                _updateNoticeWnd.ShowInTaskbar = false;
                // Closing this window also closes the notice window.
                this.Closed += dd;
                _updateNoticeWnd.SetMessage(size, date);

                _updateNoticeWnd.Topmost = true;
                _updateNoticeWnd.NoticeStateChanged += (s, e) =>
                {
                    if (e.UpdateNoticeState == UpdateNoticeState.Ok)
                    {
                        returnValue = 1;
                    }
                    autoReset.Set();
                };
                _updateNoticeWnd.Show();

            }));

            autoReset.WaitOne();
            return returnValue;
        }

        private void dd(object s, EventArgs ee)
        {
            // Closes the update notice when this window closes.
            _updateNoticeWnd.Close();
        }

        private void HttpAutoUpdate()
        {
            try
            {
                // An empty UpdateUrl, the value left when SystemSettings.xml has no UpdateIP,
                // skips the check.
                if (LANVOVIKConfig.UpdateUrl != "")
                {
                    //执行检测升级程序
                    //指定启动参数
                    var startInfo = new UpdaterStartInfo();
                    startInfo.HttpServer = LANVOVIKConfig.UpdateUrl;
                    startInfo.UpdateMode = UpdateMode.Auto;
                    startInfo.MainAppName = "LANVOVIK.Main.exe";
                    startInfo.UpdaterAppName = @"HSUCF\HSUCF.WPF.Update.exe";
                    startInfo.LogDir = @"UpdateLog\";
                    startInfo.WorkingPath = @".\";
                    startInfo.DownLoadPath = @"zxxx\";
                    // The error handler only logs the failure.
                    AutoUpdater.UpdateExceptionOccur += AutoUpdater_UpdateExceptionOccur;
                    //开始升级
                    UcfContext.LogInfo("Start AutoUpdate");
                    // The result arrives in CallbackHttpUpdata; 30 * 1000 is passed as the last
                    // argument.
                    AutoUpdater.StartHttpUpdate(startInfo, CallbackHttpUpdata, 30 * 1000);

                }

            }
            catch (Exception error)
            {
                UcfContext.LogError(error.ToString());
            }

        }


        void timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                // Ticks every second; once the external updater process is running, the timer
                // stops and this process kills itself so its files can be replaced.
                if (Process.GetProcessesByName("HSUCF.WPF.Update").Length <= 0)
                {
                    return;
                }
                mytimeTimer.Stop();
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        private DispatcherTimer mytimeTimer = null;
        /// <summary>
        /// Recorded from the update check result in CallbackHttpUpdata.
        /// </summary>
        private FileUpdateMode fileupdatemode = FileUpdateMode.Degradable;

        private void KillMainProcess()
        {
            // A DispatcherTimer runs on the thread that creates it, so CallbackHttpUpdata creates
            // it through the UI dispatcher.
            mytimeTimer = new DispatcherTimer();
            mytimeTimer.Tick += new EventHandler(timer_Elapsed);
            mytimeTimer.Interval = new TimeSpan(0, 0, 1);
            mytimeTimer.Start();
        }


        private void CallbackHttpUpdata(UpdateCheckResult result)
        {
            // Decides whether to go ahead with an update.
            UcfContext.LogInfo("Auto Update Callback");
            if (result != null)
            {
                fileupdatemode = result.Version.UpdateMode;
                string currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string targetVersion = result.Version.CurrentVersion;
                Version vCurrent = new Version(currentVersion);
                Version vTarget = new Version(targetVersion);
                if (vCurrent >= vTarget)//主程序版本大于等于升级目标版本则退出升级
                {
                    result.IsCanceled = true;
                    return;
                }
                // An existing update folder under the base directory is deleted before the updater
                // runs.
                var removepath = AppDomain.CurrentDomain.BaseDirectory + "//update";
                if (Directory.Exists(removepath))
                {
                    DeleteDir(removepath);
                }
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The kill timer starts on the UI thread and ends this process once the
                    // updater is running.
                    KillMainProcess();
                }));
            }

        }

        #region 删除文件夹

        /// <summary>
        /// 删除指定文件夹中的所有文件和子文件夹
        /// </summary>
        /// <param name="file">文件夹全路径包括后缀</param>
        private void DeleteDir(string file)
        {
            // Deletes a folder tree depth first: files directly, subfolders by recursion, then the
            // empty folder. Errors are logged by message and stop the current level, so the
            // deletion may be partial.
            try
            {
                //去除文件夹和子文件的只读属性
                //去除文件夹的只读属性
                DirectoryInfo fileInfo = new DirectoryInfo(file);
                fileInfo.Attributes = FileAttributes.Normal & FileAttributes.Directory;
                //去除文件的只读属性
                System.IO.File.SetAttributes(file, System.IO.FileAttributes.Normal);
                //判断文件夹是否还存在
                if (Directory.Exists(file))
                {
                    foreach (string f in Directory.GetFileSystemEntries(file))
                    {
                        if (System.IO.File.Exists(f))
                        {
                            //如果有子文件删除文件
                            System.IO.File.Delete(f);
                        }
                        else
                        {
                            //循环递归删除子文件夹
                            DeleteDir(f);
                        }
                    }
                    //删除空文件夹
                    Directory.Delete(file);
                }
            }
            catch (Exception ex) // 异常处理
            {
                UcfContext.LogError(ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// 升级失败事件处理
        /// </summary>
        private void AutoUpdater_UpdateExceptionOccur(object sender, UpdateExceptionEventArgs e)
        {
            UcfContext.LogError("AutoUPdater error");
        }
        #endregion

        /// <summary>
        /// 鼠标左键移动
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Lets the borderless window be dragged with the left mouse button.
            base.OnMouseLeftButtonDown(e);
            //鼠标左键按下时移动窗体
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove throws unless the left button is pressed; this check guards it.
                DragMove();
            }
        }
        /// <summary>
        /// 删除账户
        /// </summary>
        private void theme_Click(object sender, RoutedEventArgs e)
        {
            // Queues the operator in the button's Tag for deletion, the same as BtnDeleteAcccount.
            var bt = sender as Button;
            if (bt != null)
            {
                DeleteAccount(bt.Tag.ToString());
            }
        }

        /// <summary>
        /// 注册
        /// </summary>
        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            // Opens the built-in registration window when the "tmp" setting is "0". Any other
            // value, a missing key included, opens the URL-decoded RegisterUrl in a web
            // registration window, where errors are logged.
            e.Handled = true;
            var isCanRegister = System.Configuration.ConfigurationManager.AppSettings["tmp"];
            if (isCanRegister == "0")
            {
                Window registorWnd = new LANVOVIK.Login.Window.RegistorWnd();
                registorWnd.Owner = this;
                registorWnd.ShowDialog();
            }
            else
            {
                try
                {
                    var registorurl = HttpUtility.UrlDecode(ConfigurationManager.AppSettings["RegisterUrl"], Encoding.UTF8);
                    Window registorHttpWnd = new RegisterWnd(registorurl);
                    registorHttpWnd.Owner = this;
                    registorHttpWnd.ShowDialog();
                }
                catch (Exception err)
                {
                    UcfContext.LogException(err);
                }

            }



        }

        /// <summary>
        /// 开启计时器
        /// </summary>
        private void StartTimer()
        {
            // A LoginClearCount below 1 turns the feature off. The timer is created once and only
            // restarted afterwards; counterClear is not reset here.
            if (LANVOVIKConfig.LoginClearCount < 1)
            {
                return;//配置文件中为0则不开此功能
            }
            if (timerLogin == null)
            {
                timerLogin = new DispatcherTimer();
                timerLogin.Interval = TimeSpan.FromSeconds(1);
                timerLogin.Tick += TimerLogin_Tick;
            }
            timerLogin.Start();
        }

        /// <summary>
        /// 关闭计时器
        /// </summary>
        private void StopTimer()
        {
            // Resets the tick counter so the next start counts from zero again.
            counterClear = 0;
            if (timerLogin == null)
            {
                return;
            }
            timerLogin.Stop();
        }

        /// <summary>
        /// timerLogin间隔到时处理
        /// </summary>
        private void TimerLogin_Tick(object sender, EventArgs e)
        {
            // Example: with LoginClearCount 5, the messages clear on the sixth tick, about six
            // seconds after the start.
            counterClear++;
            if (counterClear > LANVOVIKConfig.LoginClearCount)
            {
                StopTimer();
                msg.Text = string.Empty;
                h5msg.Text = string.Empty;

            }
        }

        private void txtCaptcha_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all the text lets a new check code simply be typed over the old one.
            txtCaptcha.SelectAll();
            e.Handled = true;
        }


        private void txtPasswd_GotFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            // Each time the password box gets focus, a fresh check code is fetched for the current
            // operator text.
            GetLoginCheckCode(cmbOperator.Text);
        }

        private void btnForget_Click(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // Mode "0" opens the forgot-password flow; SynccheckLogin uses mode "1" for the extra
            // login verification.
            Window forgetWnd = new LANVOVIK.Login.Window.ForgetpwdWnd("0", cmbOperator.Text.Trim());
            forgetWnd.Owner = this;
            forgetWnd.ShowDialog();

        }


        private HostVisual CreateMediaElementOnWorkerThread()
        {
            // Builds the progress bar on a separate STA thread with its own dispatcher and hosts
            // it in this window through a HostVisual. The caller waits until the worker has
            // attached the bar.
            AutoResetEvent notify = new AutoResetEvent(false);
            HostVisual hostVisual = new HostVisual();
            Thread thread = new Thread(param => MediaWorkerThread(hostVisual, notify));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // Blocks until MediaWorkerThread has set the bar as the root visual.
            notify.WaitOne();
            return hostVisual;
        }

        private FrameworkElement createMediaElement()
        {
            // An indeterminate 240 by 11 progress bar with rounded ends.
            HsProgressBar bar = new HsProgressBar();
            bar.Width = 240;
            bar.Height = 11;
            bar.BorderCornerRadius = new CornerRadius(6);
            bar.IsIndeterminate = true;

            return bar;
        }

        private void MediaWorkerThread(HostVisual hostVisual, AutoResetEvent notify)
        {
            // Connects the HostVisual to a presentation source owned by this worker thread.
            PresentationSource source = new Controls.ContrlOperate.VisualTargetPresentationSource(hostVisual);
            FrameworkElement element = createMediaElement();
            source.RootVisual = element;
            notify.Set();
            // Runs this thread's dispatcher loop so the bar keeps rendering; the thread is a
            // background one and ends with the process.
            Dispatcher.Run();
        }

        private void GetLoginCheckCode(string account)
        {
            // The token is the account plus "pcClient" and is stored in lastToken, which the login
            // also sends. Example: account "A" gives "ApcClient".
            lastToken = account + "pcClient";
            COM.T2.LoginBiz.GetLoginCheckCode(lastToken, this.CallbackGetLoginCheckCode);
        }

        private void CallbackGetLoginCheckCode(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // A missing table or row shows a retry message; missing columns give empty strings.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                ShowMessage("验证码获取失败，请稍后重试");
                return;
            }
            DataRow dr = dataTable.Rows[0];
            string checkCode = dataTable.Columns.Contains("check_code") ? dr["check_code"].ToString() : string.Empty;
            string token = dataTable.Columns.Contains("token") ? dr["token"].ToString() : string.Empty;
            // Only a reply whose token matches the latest request fills the box, so a late reply
            // for an account typed earlier is ignored.
            if (token == lastToken)
            {
                Dispatcher.BeginInvoke(new Action(() => { txtCaptcha.Text = checkCode; }));
            }
        }

        private void ShowMessage(string message)
        {
            // Marshals to the UI thread, shows the message and starts the timer that clears it.
            if (this.CheckAccess())
            {
                this.msg.Text = message;
                this.StartTimer();
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() =>
                 {
                     this.ShowMessage(message);
                 }));
            }
        }

        /// <summary>
        /// 获取验证码属性
        /// </summary>
        private void captha_Click(object sender, MouseButtonEventArgs e)
        {
            // Clicking the check code fetches a new one for the operator text.
            var account = cmbOperator.Text;
            GetLoginCheckCode(account);
            e.Handled = true;
        }

        private void captcha_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the press handled so it is not routed any further.
            e.Handled = true;
        }

        //当账户发生了变动后，重新获取验证码属性
        private void cmbOperator_LostFocus(object sender, RoutedEventArgs e)
        {
            // A new check code is fetched only when the operator text changed since the last time;
            // SynccheckLogin also reuses lastInputAccount after a failed login.
            var account = cmbOperator.Text;
            if (account != lastInputAccount)
            {
                lastInputAccount = account;
                GetLoginCheckCode(account);
            }

        }
        private void BtnDeleteUserAcccount(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the userAccount to queue for deletion.
            var bt = sender as Button;
            if (bt != null)
            {
                DeleteUserAccount(bt.Tag.ToString());
            }

        }

        private void CmbUser_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Rebuilds the operator list whenever a different user is selected.
            setCurOperlist();
        }

        #endregion

        #region 字段

        /// <summary>
        /// The single main window; it is created on the first login or market browse and reused
        /// after that.
        /// </summary>
        private MainWnd mainWnd;
        /// <summary>
        /// One-shot timer driving the check-code countdown in UpdateUi.
        /// </summary>
        private Timer timerCheckCode;
        /// <summary>
        /// Static, so other code can read the version set in the constructor.
        /// </summary>
        public static string version;
        /// <summary>
        /// One-second timer that clears the message fields after LoginClearCount ticks.
        /// </summary>
        private DispatcherTimer timerLogin;
        /// <summary>
        /// Ticks counted since the last StopTimer.
        /// </summary>
        private int counterClear;
        /// <summary>
        /// The operator text at the last check-code request from cmbOperator_LostFocus.
        /// </summary>
        private string lastInputAccount;
        //用于检查变量是否已经被获取。其值在当前登录操作完成之前或登录账户完成更改之前不变。
        private string lastToken;
        /// <summary>
        /// Backing field of LoginFail.
        /// </summary>
        private bool loginFail;
        /// <summary>
        /// Seconds left on the check-code countdown; 60 means idle.
        /// </summary>
        private int timeDelay = 60;
        /// <summary>
        /// Backing field of BtnEnable.
        /// </summary>
        private bool btnEnable = true;
        #endregion
    }
}
