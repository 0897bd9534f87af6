using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Alnonex.Framework.H5Service;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using ExchangeServer;
using H5SDK.Connection;
using HSUCF.WPF.Core;
using LANVOVIK.Controls.Dialog.Model;
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Controls.Dialog.ViewModel;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// LANVOVIK.Controls's dialogs through the code they run, against the server replacement started in-process: the
    /// message center's date rule, query and read mark (on a window that is not shown: Mono has no WPF to
    /// build one), the keyboard wizard's search and the pick window's view model.
    /// </summary>
    [Collection("Settings files")]
    public class DialogTests : IDisposable
    {
        private readonly Exchange server;

        public DialogTests()
        {
            server = TestServer.Start(initialXml: true);
            TestServer.LoginTrader01();
        }

        public void Dispose()
        {
            UcfContext.T2.Disconnect();
            server.Dispose();
        }

        private static object Call(object target, string method, params object[] args)
        {
            MethodInfo info = typeof(MsgCenter).GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
            return info.Invoke(target, args);
        }

        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
            Assert.True(done());
        }

        [Fact]
        public void MessageCenterQueriesAtMost90DaysFromStartToEnd()
        {
            DateTime start = new DateTime(2024, 3, 1, 15, 0, 0);
            Assert.Equal("查询起始时间不能为空", Call(null, "CheckQueryDate", null, start));
            Assert.Equal("查询截止时间必须大于等于开始时间，请选择日期", Call(null, "CheckQueryDate", start, start.AddDays(-1)));
            Assert.Equal("查询区间范围不能大于90天", Call(null, "CheckQueryDate", start, start.AddDays(91)));
            // Only the dates count: the same day, or 90 days on at an earlier time of day, may be queried.
            Assert.Null(Call(null, "CheckQueryDate", start, start.Date));
            Assert.Null(Call(null, "CheckQueryDate", start, start.Date.AddDays(90)));
        }

        [Fact]
        public void MessageCenterListsTheRangesNoticesAndReadingOneMarksItRead()
        {
            object center = FormatterServices.GetUninitializedObject(typeof(MsgCenter));
            int refreshed = 0;
            typeof(MsgCenter).GetField("Refresh").SetValue(center, (RefreshDelegate)(() => refreshed++));

            object[] args = { "20240215", "20240315", string.Empty, 10, 0, 0 };
            List<MsgInfo> notices = (List<MsgInfo>)Call(center, "ConvertNotice", args);
            Assert.Equal(new[] { "X20240315|0", "N20240301|0" }, notices.Select(n => n.Index + "|" + n.Read));
            Assert.Equal(2, args[5]);

            NewsList row = new NewsList { InfoNo = "N20240301", Read = "0" };
            NewsInfo info = (NewsInfo)Call(center, "ReadNotice", row, new List<NewsList> { row });
            Assert.Equal("关于调整交易手续费的公告", info.NoticeTitle);
            Assert.Equal("1", row.Read);
            Assert.Equal(1, refreshed);

            // The server keeps the mark: the next query lists the notice read.
            notices = (List<MsgInfo>)Call(center, "ConvertNotice", args);
            Assert.Equal(new[] { "X20240315|0", "N20240301|1" }, notices.Select(n => n.Index + "|" + n.Read));
        }

        [Fact]
        public void KeyboardWizardFindsGoodsOfTheMarketListByTheStartOfTheirCode()
        {
            // The goods the market list loads from the quote server's boards (SB01: CCER0001, CCER0004; SB02:
            // CCER0002 四川林业碳汇2022, CCER0003).
            Assert.True(H5ServiceCaller.H5LoginIn("YOUR_H5_APPKEY", "YOUR_H5_APPSECRET", "127.0.0.1:" + server.H5Port));
            Assert.Equal(string.Empty, SdkConnection.Instance.GetMarketList());

            KeyboardViewModel wizard = new KeyboardViewModel(0);
            wizard.SearchStocks("ccer0");
            Assert.Equal(new[] { "CCER0001", "CCER0004", "CCER0002", "CCER0003" }, wizard.StockList.Select(s => s.ProdCode));
            wizard.SearchStocks("CCER0002");
            Assert.Equal(new[] { "CCER0002" }, wizard.StockList.Select(s => s.ProdCode));
            wizard.SearchStocks("0002");
            Assert.Empty(wizard.StockList);
            wizard.SearchStocks("sc");
            Assert.Equal(new[] { "CCER0002" }, wizard.StockList.Select(s => s.ProdCode));
        }

        [Fact]
        public void PickWindowListsTheListedBuyAndSellsIntoIt()
        {
            // From a sell page ("1"): trader02's listed buy of CCER0002 (500 at 67.00) takes 200 of trader01's; trader01's
            // own better buy is listed but not usable, and takes none.
            Assert.True(LANVOVIK.Trade.HangT2.T2Func.SubmitHangEntrust("C10001", "CCER0002", 100, 67.50m, "1", "1", "1", "", "", out string result, out int own), result);
            WinHangTradeViewModel vm = new WinHangTradeViewModel(new Stock { ProdCode = "CCER0002", ProdName = "四川林业碳汇2022" }, "1", 0, 200, null);
            WaitFor(() => vm.LstHang != null && vm.SelectAccount != null);
            Assert.Equal(own + "|False|False", $"{vm.LstHang[0].TargetOrderNo}|{vm.LstHang[0].Enable}|{vm.LstHang[0].IsCheck}");
            HangTradeModel listed = vm.LstHang[1];
            Assert.Equal(new object[] { "12", "10002", 67.00m, 500m, true, 200m, true },
                new object[] { listed.TargetOrderNo, listed.TargetId, listed.HangPrice, listed.HangAmount, listed.IsCheck, listed.DelistAmount, listed.Enable });
            Assert.Equal("C10001", vm.SelectAccount.TradeAccount);

            Assert.True(vm.SendEntrust(out result), result);

            DataTable deals = null;
            Assert.True(LANVOVIK.Trade.HangT2.T2Func.QueryTodayDeal((msg, dt) => deals = dt, 0, "2"));
            WaitFor(() => deals != null);
            Assert.Equal(new[] { "6700|200|C10001|C10002" }, deals.Rows.Cast<DataRow>().Select(r => $"{r["business_price"]}|{r["business_amount"]}|{r["trade_account"]}|{r["opp_trade_account"]}"));
        }
    }
}
