using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using Alnonex.Framework.H5Service;
using ExchangeServer;
using H5SDK.Connection;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using Xunit;
using Application = System.Windows.Application;
using TextBlock = System.Windows.Controls.TextBlock;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The login window's own methods (LANVOVIK LoginWndNew), run on a window object that is not shown (Mono has no
    /// WPF to build one; the test WPF shim lets its class load): the account list, and the loads after a login.
    /// </summary>
    [Collection("Settings files")]
    public class LoginWindowTests
    {
        private static object Field(object window, string name)
        {
            return typeof(LoginWndNew).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(window);
        }

        private static void SetField(object window, string name, object value)
        {
            typeof(LoginWndNew).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(window, value);
        }

        private static object Run(object window, string method, params object[] args)
        {
            return typeof(LoginWndNew).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, args);
        }

        /// <summary>A window with the fields its constructor and XAML would give the methods under test.</summary>
        private static object Window()
        {
            object window = FormatterServices.GetUninitializedObject(typeof(LoginWndNew));
            SetField(window, "cmbUser", new HsComboBox());
            SetField(window, "cmbOperator", new HsComboBox());
            SetField(window, "listRemoveUser", new List<Operator>());
            SetField(window, "_operatorList", new ObservableCollection<Operator>());
            SetField(window, "UserAccountList", new ObservableCollection<Operator>());
            return window;
        }

        [Fact]
        public void TheAccountListKeepsEveryUserThatLoggedIn()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            WindowsPaths.LinkShippedFiles();
            // The accounts are written under the application base ("base + path").
            WindowsPaths.RunWithSeparatedBase("Accounts", WriteReadAndDeleteAccounts);
        }

        private static void WriteReadAndDeleteAccounts()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "user", "UserAccount.xml");
            string shipped = File.ReadAllText(file);
            try
            {
                // Two users log in one after the other: each login writes the user (XmlWriter, as initMainWindow does).
                object window = Window();
                foreach (string[] user in new[] { new[] { "trader01", "张三" }, new[] { "trader02", "李四" } })
                {
                    ((HsComboBox)Field(window, "cmbUser")).Text = user[0];
                    ((HsComboBox)Field(window, "cmbOperator")).Text = user[0];
                    GlobalData.holderName = user[1];
                    Run(window, "XmlWriter", true);
                }

                // The next start reads both back; the last one is offered.
                object next = Window();
                Run(next, "XmlReader");
                var users = (ObservableCollection<Operator>)Field(next, "UserAccountList");
                Assert.Equal(new[] { "trader01/张三", "trader02/李四" }, users.Select(u => u.Account + "/" + u.Name).ToArray());
                Assert.Equal("trader02", Assert.Single((ObservableCollection<Operator>)Field(next, "_operatorList")).Account);

                // One is deleted and the window closes (Close_SaveXml): the other stays.
                Run(next, "DeleteUserAccount", "trader01");
                Run(next, "DeleteXmlUserInfo", Field(next, "listRemoveUser"));
                object last = Window();
                Run(last, "XmlReader");
                Assert.Equal("trader02", Assert.Single((ObservableCollection<Operator>)Field(last, "UserAccountList")).Account);
            }
            finally
            {
                File.WriteAllText(file, shipped);
            }
        }

        [Fact]
        public void TheLoginLoadsTheMenusAndTheBoardsOfTheLiveGoods()
        {
            // What the login button runs (SynccheckLogin), after the licence check: the window's CheckLogin, which
            // logs in and loads the goods, the menus (the server's and the system menus) and the boards.
            Exchange server = TestServer.Start(initialXml: true);
            try
            {
                Assert.True(H5ServiceCaller.H5LoginIn("YOUR_H5_APPKEY", "YOUR_H5_APPSECRET", "127.0.0.1:" + server.H5Port));
                Assert.Equal(string.Empty, SdkConnection.Instance.GetMarketList());
                if (Application.Current == null)
                    new Application();
                XmlGlobal.GB_SystemBoardList.Clear();
                XmlGlobal.GB_SystemBlock.Clear();
                XmlGlobal.GB_SystemBoardGroup.Clear();
                XmlGlobal.GB_OptionalBoardList.Clear();
                XmlGlobal.GB_OptionalBoard.Clear();

                GlobalData.IsPayFees = T2Operate.GetPayFees("trader01");
                object[] login = { "", "trader01", "Trade#2024a", "", "trader01pcClient", string.Empty };
                Assert.True((bool)Run(Window(), "CheckLogin", login), (string)login[5]);

                Assert.Equal("10001", GlobalData.UserId);
                // The system menus of SystemMenu.xml (for a paying member with the over-the-counter groups 22876 to
                // 22878) before the server's menu groups with their entries.
                Assert.Equal(new[] { "系统菜单", "现货交易", "交易查询" }, XmlGlobal.SystemMenuList.Select(m => m.Name).ToArray());
                Assert.Equal(new[] { 11111, 11114 }, XmlGlobal.SystemMenuList[0].Children.Select(m => m.ID).ToArray());
                Assert.Equal(new[] { "挂牌买入", "挂牌卖出", "摘牌交易" }, XmlGlobal.SystemMenuList[1].Children.Select(m => m.Name).ToArray());
                Assert.Equal(new[] { 11111, 11114 }, GlobalData.MenuIdList);
                // The system boards with their goods, grouped under "999", and the user's own board.
                Assert.Equal(new[] { "风电:2", "林业与光伏:2" }, XmlGlobal.GB_SystemBoardList.Values.Select(b => b.BoardName + ":" + b.StockList.Count).ToArray());
                Assert.Equal(XmlGlobal.GB_SystemBoardList.Keys, XmlGlobal.GB_SystemBoardGroup["999"].BoardIdList);
                Assert.Contains(XmlGlobal.GB_SystemBlock.Values.SelectMany(s => s), s => s.ProdCode == "CCER0002" && s.HqTypeCode == "CTS.OTH");
                BoardXMLIn mine = Assert.Single(XmlGlobal.GB_OptionalBoardList.Values);
                Assert.Equal("我的自选", mine.BoardName);
                // The board holds the goods the quotes update, the market list's own, also after a reload of it
                // (a quote reconnect, the listing grid's request).
                Func<CCERStock> live = () => SnapShotCaches.Instance.AllsnapshotList["CTS.SB01"].Single(s => s.ProdCode == "CCER0001");
                Assert.Same(live(), Assert.Single(mine.StockList));
                Assert.Equal(string.Empty, SdkConnection.Instance.GetMarketList());
                Assert.Same(live(), Assert.Single(mine.StockList));
            }
            finally
            {
                UcfContext.T2.Disconnect();
                server.Dispose();
            }
        }

        [Fact]
        public void TheStartStopsAtTheLicenceCheckWithNoTradeLink()
        {
            // The start's licence step: the shipped LicenseFlag 1 read as the constructor reads it, then, once the
            // quote link is up (onConnectSuccess), ConnectT2 asks the quote server for the licence, which it refuses.
            Exchange server = TestServer.Start();
            UcfContext.T2.Disconnect();
            try
            {
                Assert.True(H5ServiceCaller.H5LoginIn("YOUR_H5_APPKEY", "YOUR_H5_APPSECRET", "127.0.0.1:" + server.H5Port));
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                object window = Window();
                typeof(DispatcherObject).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(window, null);
                TextBlock msg = new TextBlock();
                SetField(window, "msg", msg);
                SetField(window, "tipMsdg", new TextBlock());
                SetField(window, "btBrowshMarket", new HsButton());
                Run(window, "GetT2LicenseFrom");
                Assert.Equal(1, LANVOVIKConfig.licenseFlag);

                ((LoginWndNew)window).onConnectSuccess(null, EventArgs.Empty);
                Assert.Equal("获取交易证书失败！", msg.Text);
                Assert.False(UcfContext.T2.Connected);
            }
            finally
            {
                // The window's link handlers go with it.
                typeof(T2DataHandler).GetField("OnRegister", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(UcfContext.T2, null);
                typeof(T2DataHandler).GetField("OnClose", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(UcfContext.T2, null);
                server.Dispose();
            }
        }

        [Fact]
        public void WithLicenseFlag0TheLoginOpensNoTradeLink()
        {
            // SystemSettings.xml changed to LicenseFlag 0: the window's T2 step (as HsWindow_Loaded runs it) takes the
            // local licence, which the link refuses, though a trade server listens at the ini's address.
            Exchange server = TestServer.Start();
            string settings = "Config/sys/Resources/SystemSettings.xml", ini = "Config/sys/Communication/t2sdk.ini";
            string shippedSettings = File.ReadAllText(settings), shippedIni = File.ReadAllText(ini);
            // The window's link handlers come off the shared T2 client afterwards.
            FieldInfo[] events = { typeof(T2DataHandler).GetField("OnRegister", BindingFlags.Instance | BindingFlags.NonPublic), typeof(T2DataHandler).GetField("OnClose", BindingFlags.Instance | BindingFlags.NonPublic) };
            object[] handlers = events.Select(e => e.GetValue(UcfContext.T2)).ToArray();
            try
            {
                UcfContext.T2.Disconnect();
                File.WriteAllText(settings, DESCryptoService.Encode(DESCryptoService.Decode(shippedSettings).Replace("<LicenseFlag>1<", "<LicenseFlag>0<")));
                File.WriteAllText(ini, "servers=127.0.0.1:" + server.T2Port);
                object window = Window();
                SetField(window, "msg", new TextBlock());
                SetField(window, "btnLogin", new HsButton());
                SetField(window, "txtForget", new TextBlock());
                typeof(DispatcherObject).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .First(f => f.FieldType == typeof(Thread)).SetValue(window, Thread.CurrentThread);
                Run(window, "GetT2LicenseFrom");
                Assert.Equal(0, LANVOVIKConfig.licenseFlag);

                ((LoginWndNew)window).ConnectT2();
                Assert.False(UcfContext.T2.Connected);
                Assert.NotEmpty(((TextBlock)Field(window, "msg")).Text);
            }
            finally
            {
                for (int i = 0; i < events.Length; i++)
                    events[i].SetValue(UcfContext.T2, handlers[i]);
                File.WriteAllText(settings, shippedSettings);
                File.WriteAllText(ini, shippedIni);
                UcfContext.T2.Disconnect();
                server.Dispose();
            }
        }
    }
}
