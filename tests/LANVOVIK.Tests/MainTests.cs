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
using Alnonex.Framework.H5Service;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using ExchangeServer;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using Xunit;
using Application = System.Windows.Application;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The main window's jobs (LANVOVIK MainWnd), run on a window object that is not shown (Mono has no WPF to build
    /// one; the test WPF shim lets its class load), against the server replacement, behind the licence check
    /// (the T2 client is connected as ConnectT2 does once a licence passed).
    /// </summary>
    [Collection("Settings files")]
    public class MainTests : IDisposable
    {
        private readonly Exchange server;

        public MainTests()
        {
            server = TestServer.Start(initialXml: true);
            if (Application.Current == null)
                new Application();
            GlobalData.IsLock = false;
            // A login elsewhere (another test) locks the trade parts.
            LoadingHelper.UnLockAllTrade();
        }

        public void Dispose()
        {
            UcfContext.T2.Disconnect();
            server.Dispose();
            GlobalData.IsLock = false;
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        private static object Run(object target, string method, params object[] args)
        {
            // Found by the arguments' types, else by name and count (a null argument has no type); called once.
            return (target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                args.Select(a => a?.GetType() ?? typeof(object)).ToArray(), null)
                ?? target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .First(m => m.Name == method && m.GetParameters().Length == args.Length)).Invoke(target, args);
        }

        /// <summary>A main window object with this thread's dispatcher (its queued UI work waits, as no loop runs).</summary>
        private static MainWnd Window()
        {
            MainWnd window = (MainWnd)FormatterServices.GetUninitializedObject(typeof(MainWnd));
            // Mono's DispatcherObject finds its dispatcher by the thread it was made on.
            typeof(DispatcherObject).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .First(f => f.FieldType == typeof(Thread)).SetValue(window, Thread.CurrentThread);
            // Makes this thread's dispatcher, which the window's queued UI work goes to.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            return window;
        }

        private static string LogFile => Path.Combine(UcfContext.LogFolder, DateTime.Now.ToString("yyyyMMdd") + ".log");

        private static long LogLength() => File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;

        /// <summary>The first line the log took after <paramref name="seen"/> bytes that holds the text, or null after 5 s.</summary>
        private static string LogLine(long seen, string text)
        {
            string line = null;
            for (int i = 0; i < 50 && line == null; i++)
            {
                Thread.Sleep(100);
                using (var stream = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    stream.Seek(seen, SeekOrigin.Begin);
                    line = new StreamReader(stream).ReadToEnd().Split('\n').FirstOrDefault(l => l.Contains(text));
                }
            }
            return line;
        }

        private static void Login()
        {
            string msg = string.Empty;
            Assert.True(T2Operate.CheckLogin("", "trader01", "Trade#2024a", "", "trader01pcClient", ref msg), msg);
            GlobalData.Account = "trader01";
        }

        [Fact]
        public void TheStatusBarAndTheReportViewShowTheMarketStatusTheServerGives()
        {
            MainWnd window = Window();
            TextBlock status = new TextBlock();
            SetField(window, "lbTradeStatus", status);
            SetField(window, "_t2Flag", true);
            // Read once before the report view is there (as at login): the view, once made, shows it.
            server.Clock = () => new DateTime(2026, 12, 14, 10, 0, 0);
            Run(window, "SetTradeFlag");
            var report = new H5SDK.QuotaModule.View.ReportMainCtrl();
            Assert.Equal("交易", ((TextBlock)report.Content).Text);
            SetField(window, "reportMain", report);
            // A Monday, trading 09:30-11:30 and 13:00-15:00, ready 30 minutes before.
            var expected = new Dictionary<DateTime, string>
            {
                { new DateTime(2026, 12, 14, 10, 0, 0), "交易" },
                { new DateTime(2026, 12, 14, 12, 0, 0), "休市" },
                { new DateTime(2026, 12, 14, 9, 10, 0), "就绪" },
                { new DateTime(2026, 12, 14, 20, 0, 0), "闭市" },
            };
            foreach (var time in expected)
            {
                server.Clock = () => time.Key;
                Run(window, "SetTradeFlag");
                Run(window, "ChangeStatus");
                Assert.Equal(time.Value, status.Text);
                Assert.Equal(time.Value, ((TextBlock)report.Content).Text);
            }
            SetField(window, "_t2Flag", false);
            Run(window, "ChangeStatus");
            Assert.Equal("网络异常", status.Text);
        }

        [Fact]
        public void TheClockTakesTheQuoteServersTimeOfDay()
        {
            Assert.True(H5ServiceCaller.H5LoginIn("YOUR_H5_APPKEY", "YOUR_H5_APPSECRET", "127.0.0.1:" + server.H5Port));
            server.Clock = () => new DateTime(2024, 3, 15, 9, 30, 5);
            DateTime time = (DateTime)Run(Window(), "GetDateTimeFromH5");
            Assert.Equal(new TimeSpan(9, 30, 5), time.TimeOfDay);
        }

        [Fact]
        public void ALogoutStopsTheHeartbeatAndTokenTimers()
        {
            // The minutes the login reads from App.config (HeartInterval 10, H5ServerInterval 2 x 3).
            LANVOVIKConfig.HeartInterval = 10;
            LANVOVIKConfig.H5ServerInterval = 6;
            MainWnd window = Window();
            // A logged-in user's window starts both.
            Run(window, "StartTimerToken");
            Run(window, "StartRefreshTimerToken");
            // Every logout (ReLogin, the logged-out trade and quick buy/sell clicks) ends in the login window.
            Run(window, "ReLoginWindow");
            foreach (string timer in new[] { "timerToken", "timerRefreshToken" })
                Assert.False(((System.Timers.Timer)typeof(MainWnd).GetField(timer, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).Enabled, timer);
        }

        [Fact]
        public void TheSystemNoticesAreAskedAtTheIntervalTheSettingsKeep()
        {
            Login();
            MainWnd window = Window();
            SetField(window, "enableT2", true);
            SetField(window, "dateTime", new TextBlock());
            PropertyInfo shown = typeof(System.Windows.Window).GetProperty("LastShown");
            shown.SetValue(null, null);
            // The system settings dialog keeps the notice interval (seconds) under this name.
            XmlGlobal.OperateSystem["QueryNotifyInterval"] = "2";
            Run(window, "timer_Tick", null, EventArgs.Empty);
            Assert.Null(shown.GetValue(null));
            Run(window, "timer_Tick", null, EventArgs.Empty);
            Assert.Equal("关于调整交易手续费的公告", Assert.IsType<LANVOVIK.Controls.Dialog.View.SysNotice>(shown.GetValue(null)).NTitle);
        }

        [Fact]
        public void TheSettingsDialogKeepsTheIntervalsTheMainWindowTakesWhenNoneIsSet()
        {
            XmlGlobal.OperateSystem.Remove("QueryNotifyInterval");
            XmlGlobal.OperateSystem.Remove("SysAnnounceInterval");
            // 系统选项 opened and closed with OK, nothing typed (a window not shown: its named parts set as its XAML makes them).
            var dialog = (LANVOVIK.Controls.Dialog.View.SysSettings)FormatterServices.GetUninitializedObject(typeof(LANVOVIK.Controls.Dialog.View.SysSettings));
            foreach (string box in new[] { "txtAnnounceInterval", "txtTopN", "txtNotifyInterval", "txtAutoLockTime", "marqueSpeed" })
                SetField(dialog, box, new HsNumericUpDown());
            SetField(dialog, "chkDisplay", new HsCheckBox());
            SetField(dialog, "lblWelcomeInfoRemark", new Label { Content = "显示" });
            Run(dialog, "OnOptions_Loaded", null, null);
            Run(dialog, "OnBtnOk_Click", null, null);
            Assert.Equal(new object[] { 60, 60 }, new[] { "_mqMax", "_nMax" }.Select(n => typeof(MainWnd).GetProperty(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Window())));
        }

        [Fact]
        public void AFailedHeartbeatLocksTheScreen()
        {
            // No live session (never logged in, or replaced by a later login): the server refuses the heartbeat.
            GlobalData.UserId = "10001";
            GlobalData.Token = "expired";
            MainWnd window = Window();
            GlobalData.WndLockData = null;
            Run(window, "UpdateTradeInfo", null, null);
            Assert.True(GlobalData.IsLock);
            Assert.Equal("屏幕已锁定，请输入登录密码重新登录", GlobalData.WndLockData);
        }

        [Fact]
        public void ALoginElsewhereReachesTheAccountNoticeHandler()
        {
            Login();
            LANVOVIKConfig.IsMC = "0";
            MCHelper.CancelAllTopic();
            MainWnd window = Window();
            Run(window, "InitMCSub");

            // The same user logs in from another address: the server pushes the account-state notice to this client.
            long seen = LogLength();
            T2DataHandler other = new T2DataHandler();
            TestServer.Connect(other, server);
            try
            {
                List<object> values = new List<object> { "", "trader01", "Trade#2024a", "10.0.0.9", "0", "pcClient", "7", "", "" };
                other.GetDataTable(other.GetT2Esbmsg(T2FuncPara.Login), T2FuncPara.GetT2Para(T2FuncPara.Login), values);
                Assert.NotNull(LogLine(seen, "异地登录提醒：IP -[10.0.0.9]"));
            }
            finally
            {
                other.Disconnect();
                MCHelper.CancelAllTopic();
            }
        }

        private static string Trade(params object[] keysAndValues)
        {
            T2Exception t2ex = null;
            string info = string.Empty;
            var dt = T2Operate.SyncSendT2(T2FuncPara.HangTrade, "test", keysAndValues.Where((k, i) => i % 2 == 0).Cast<string>().ToList(), keysAndValues.Where((v, i) => i % 2 == 1).ToList(), ref t2ex, ref info);
            Assert.True(dt != null, t2ex?.ErrorInfo);
            return dt.Rows[0]["entrust_no"].ToString();
        }

        [Fact]
        public void ADealReachesTheDealNoticeHandlerOfItsOwnSideOnly()
        {
            Login();
            LANVOVIKConfig.IsMC = "0";
            MCHelper.CancelAllTopic();
            MainWnd window = Window();
            Run(window, "InitMCSub");

            // trader01 (10001) lists 500 of CCER0002 at 68.00; trader02 (10002) picks 200 of it.
            try
            {
                string listed = Trade("user_id", "10001", "trade_account", "C10001", "goods_code", "CCER0002", "entrust_amount", "500", "entrust_price", "6800", "entrust_bs", "2", "biz_type", "10");
                Trade("user_id", "10002", "trade_account", "C10002", "goods_code", "CCER0002", "entrust_amount", "200", "entrust_price", "0", "entrust_bs", "1",
                    "target_entrust_no", listed, "biz_type", "10");
                // The notice shown is the seller's: the buyer's goes to trader02's user only.
                object notice = null;
                for (int i = 0; i < 50 && notice == null; i++, Thread.Sleep(100))
                    notice = typeof(System.Windows.Window).GetProperty("LastShown").GetValue(null);
                string text = Assert.IsType<LANVOVIK.Controls.Dialog.View.SysNotice>(notice).NContent;
                Assert.Contains("委托单号：" + listed + "</h5><h5>成交价格：68</h5><h5>成交数量：200</h5><h5>交易账号：C10001", text);
            }
            finally
            {
                MCHelper.CancelAllTopic();
            }
        }
    }
}
