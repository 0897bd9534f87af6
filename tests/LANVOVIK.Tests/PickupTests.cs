using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using COM.Model;
using COM.T2;
using COM.TradeCore;
using COM.XmlOperate;
using ExchangeServer;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.Pickup.ViewModel;
using LANVOVIK.SpotSale.T2;
using LANVOVIK.SpotSale.ViewModelBase;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The spot-sale query screens of LANVOVIK.SpotSale.Pickup, logged in as trader01 against the server
    /// replacement in-process: each view model sends its query, its callback (on a worker) fills the rows, which
    /// are read when the view model hides its loading spinner. Most of these view models are internal to LANVOVIK.SpotSale.Pickup:
    /// they are made and read by reflection, through their public base (DatagridWithDateViewModel).
    /// A row's colour is read as the quote colour it is (up, down, equal).
    /// </summary>
    [Collection("Settings files")]
    public class PickupTests : IDisposable
    {
        private static readonly Assembly Pickup = typeof(AssetModel).Assembly;
        private readonly Exchange server;

        public PickupTests()
        {
            server = TestServer.Start();
            TestServer.LoginTrader01();
        }

        public void Dispose()
        {
            UcfContext.T2.Disconnect();
            server.Dispose();
        }

        private static DatagridWithDateViewModel Make(string viewModel, params object[] args)
        {
            return (DatagridWithDateViewModel)Activator.CreateInstance(Pickup.GetType("LANVOVIK.SpotSale.Pickup.ViewModel." + viewModel), args);
        }

        private static DatagridWithDateViewModel Range(DatagridWithDateViewModel vm, DateTime start, DateTime end)
        {
            vm.StartDate = start;
            vm.EndDate = end;
            return vm;
        }

        /// <summary>Runs a query and waits until the view model hides its spinner (set when the reply has been shown).</summary>
        private static void Await(DataGridViewModelBase vm, Action query)
        {
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    if (e.PropertyName == "Visloading" && vm.Visloading != Visibility.Visible)
                        done.Set();
                };
                vm.PropertyChanged += handler;
                try
                {
                    query();
                    Assert.True(done.Wait(10000), "no reply shown");
                }
                finally
                {
                    vm.PropertyChanged -= handler;
                }
            }
        }

        /// <summary>The text of the last box shown (the test WPF's message box keeps it).</summary>
        private static string LastText() => (string)typeof(MessageBox).GetProperty("LastText").GetValue(null);

        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        /// <summary>The named cells of each row of a list property ("a|b|c"), null when the list is null.</summary>
        private static string[] Rows(object vm, string list, params string[] cells)
        {
            IEnumerable rows = (IEnumerable)Get(vm, list);
            return rows?.Cast<object>().Select(r => string.Join("|", cells.Select(c => Text(Get(r, c))))).ToArray();
        }

        private static string Text(object value)
        {
            if (value is decimal d)
                return d.ToString("0.####", CultureInfo.InvariantCulture);
            if (value is DateTime t)
                return t.ToString("yyyyMMdd");
            if (value is SolidColorBrush brush)
                return new[] { ("up", StockExtension.UpColor), ("down", StockExtension.DownColor), ("equal", StockExtension.EqualColor) }.First(c => Equals(c.Item2, brush.Color)).Item1;
            return value?.ToString();
        }

        /// <summary>A spot-sale order of another user, sent as the server takes it (the user named in the request).</summary>
        private static void OtherUsersOrder(string userId, string account, string code, string bs, string price, string amount)
        {
            T2Exception t2ex = null;
            string info = string.Empty;
            Assert.NotNull(T2Operate.SyncSendT2(T2FuncPara.SubmitEntrust, "test", new List<string> { "user_id", "trade_account", "goods_code", "entrust_amount", "entrust_price", "entrust_bs" },
                new List<object> { userId, account, code, amount, price, bs }, ref t2ex, ref info));
        }

        /// <summary>trader01 buys 100 CCER0003 from trader02 at 45.00 and at 45.10 (spot sale, today).</summary>
        private static void TwoBuysToday()
        {
            foreach (decimal price in new[] { 45.00m, 45.10m })
            {
                OtherUsersOrder("10002", "P10002", "CCER0003", "2", ((int)(price * 100)).ToString(), "100");
                Assert.True(T2Func.SubmitEntrust("P10001", "CCER0003", 100, price, "0", "1", "1", out string result), result);
            }
        }

        [Fact]
        public void RecordQueriesFillTheirRowsForTheDateRange()
        {
            DateTime start = new DateTime(2024, 3, 1);
            DateTime end = new DateTime(2024, 3, 31);

            var orders = Range(Make("HistoryOrderViewModel"), start, end);
            Await(orders, orders.RefreshCurrent);
            Assert.Equal(new[] { "7|20240315|10:00:00|CCER0003|1|45|200|200|8|P10001" },
                Rows(orders, "LstHistoryOrder", "EntrustNo", "EntrustDate", "EntrustTime", "ProdCode", "EntrustBs", "EntrustPrice", "EntrustAmount", "DealAmount", "EntrustStatus", "TradeAccount"));
            // The range is the days asked for: the order of the 15th is outside the 16th to the 31st.
            Await(orders, Range(orders, new DateTime(2024, 3, 16), end).RefreshCurrent);
            Assert.Null(Rows(orders, "LstHistoryOrder", "EntrustNo"));

            var deals = Range(Make("HistoryDealViewModel"), start, end);
            deals.ProdCode = "CCER0003";
            Await(deals, deals.RefreshCurrent);
            Assert.Equal(new[] { "3|7|20240315|CCER0003|1|45|200|9000|2.7|10002|10001|10002" },
                Rows(deals, "LstHistoryDeal", "DealNo", "EntrustNo", "DealDate", "ProdCode", "EntrustBs", "DealPrice", "DealAmount", "DealMoney", "Farex", "oppUserId", "BuyerId", "SellId"));
            // A refresh sends the goods code the query sent.
            deals.ProdCode = "CCER0001";
            Await(deals, deals.RefreshCurrent);
            Assert.Null(Rows(deals, "LstHistoryDeal", "DealNo"));

            // Prices and money come in hundredths, as in every other grid.
            var luck = Range(Make("LuckViewModel"), start, end);
            Await(luck, luck.RefreshCurrent);
            Assert.Equal(new[] { "CCER0002|2023-03-10|2024-03-22|68|300|20400|C10001" },
                Rows(luck, "LstLuck", "ProdCode", "ListDate", "TradeDate", "DealPrice", "DealAmount", "DealBalance", "TradeAccount"));

            var match = Range(Make("MatchViewModel"), start, end);
            Await(match, match.RefreshCurrent);
            Assert.Equal(new[] { "P20240320001|CCER0002|2024-03-20|已配号|1000|68000|100001|100010" },
                Rows(match, "LstMatch", "ApplyNo", "ProdCode", "ApplyDate", "ApplyStatus", "ApplyAmount", "ApplyMoney", "StartMatch", "EndMatch"));

            var finance = Range(Make("QueryFinanceViewModel"), start, end);
            Await(finance, finance.RefreshCurrent);
            Assert.Equal(new[] { "2024-03-25|30|人民币|4.35|100000" }, Rows(finance, "LstData", "Date", "Days", "MoneyType", "Rate", "Balance"));

            var delivery = Range(Make("DeliveryViewModel", "19"), start, end);
            Await(delivery, () => delivery.QueryCommand.Execute("CCER0003"));
            Assert.Equal(new[] { "1|CCER0003|P10001|2024-03-18|200|已交收|买入交收" },
                Rows(delivery, "LstDelivery", "Index", "ProdCode", "TradeAccount", "DeliveyDate", "DeliveryAmount", "DeliveryStatus", "Remarks"));
        }

        [Fact]
        public void EachSpotSaleMenuIsAPageWhoseViewModelFillsTheRowsOfItsGridsColumns()
        {
            TwoBuysToday();
            // The pages of the shipped SpotSaleMenus.xml as the spot-sale view builds them (its page's WPF part cannot run here).
            MethodInfo pageOf = typeof(LANVOVIK.SpotSale.Main.SpotSaleMain).GetMethod("PageOf", BindingFlags.Static | BindingFlags.NonPublic);
            int[] ids = SpotSaleXmlHelper.GetMenus().SelectMany(m => m.Children).Select(m => m.ID).ToArray();
            Assert.Equal(new[] { 111, 112, 113, 114, 115, 116, 120, 121, 18 }, ids);
            foreach (int id in ids)
            {
                var (vm, rows, grid, funcID) = ((DataGridViewModelBase, string, string, int))pageOf.Invoke(null, new object[] { id });
                if (vm is DatagridWithDateViewModel dated)
                    Range(dated, new DateTime(2024, 3, 1), DateTime.Now.Date);
                Await(vm, vm.RefreshCurrent);
                object row = ((IEnumerable)Get(vm, rows))?.Cast<object>().FirstOrDefault();
                Assert.True(row != null, id + ": no rows");
                Assert.Empty(FormatterHelper.GetGrid(funcID, grid).ColumnList.Where(c => c.Visible && row.GetType().GetProperty(c.ColName) == null).Select(c => id + ": " + c.ColName));
            }
        }

        [Fact]
        public void AnEmptyReplyLeavesNoRows()
        {
            // Matching and finance stop at an empty reply as the other grids do: no rows, nothing to export.
            foreach (var (vm, list) in new[] { (Make("MatchViewModel"), "LstMatch"), (Make("QueryFinanceViewModel"), "LstData") })
            {
                Await(vm, Range(vm, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)).RefreshCurrent);
                Assert.True(vm.CanExport());
                Await(vm, Range(vm, new DateTime(2023, 1, 1), new DateTime(2023, 1, 31)).RefreshCurrent);
                Thread.Sleep(300);
                Assert.Null(Get(vm, list));
                Assert.False(vm.CanExport());
            }
        }

        [Fact]
        public void FundsFlowIsGroupedByCodeAndSideAndByDay()
        {
            TwoBuysToday();
            DateTime today = DateTime.Now.Date;
            var flow = Range(Make("FundsDetailViewModel"), new DateTime(2024, 3, 1), today);
            Await(flow, flow.RefreshCurrent);
            string day = today.ToString("yyyyMMdd");
            Assert.Equal(new[] { "20240301|||0|0|4924028.2|4924028.2", "20240315|CCER0003|1|200|9000|-9002.7|5000000",
                    $"{day}|CCER0003|1|100|4500|-4501.35|4995498.65", $"{day}|CCER0003|1|100|4510|-4511.35|4990987.3" },
                Rows(flow, "LstFundsDetail", "DealDate", "ProdCode", "EntrustBs", "DealAmount", "DealMoney", "OccurMoney", "CurrentMoney"));

            object gather = Get(flow, "CmdGather");
            ((System.Windows.Input.ICommand)gather).Execute("2");
            Assert.Equal(Visibility.Visible, Get(flow, "VisGatherOp"));
            Assert.Equal(Visibility.Collapsed, Get(flow, "VisNormal"));
            Assert.Equal(new[] { "||0|0|0", "CCER0003|1|400|18010|45.025" },
                Rows(flow, "LstGatherCodeOp", "StockCode", "EntrustBs", "DealAmount", "DealBalance", "AvgBalance"));

            ((System.Windows.Input.ICommand)gather).Execute("3");
            Assert.Equal(Visibility.Visible, Get(flow, "VisGatherOpDate"));
            Assert.Equal(new[] { "20240301|||0|0", "20240315|CCER0003|1|200|9000", $"{day}|CCER0003|1|200|9010" },
                Rows(flow, "LstGatherOpDate", "DealDate", "StockCode", "EntrustBs", "DealAmount", "DealBalance"));

            ((System.Windows.Input.ICommand)gather).Execute("0");
            Assert.Equal(Visibility.Visible, Get(flow, "VisNormal"));
            Assert.Equal(Visibility.Collapsed, Get(flow, "VisGatherOpDate"));

            // A new query (March only) grouped by day and then by code: the code totals are the new rows'.
            Await(flow, Range(flow, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)).RefreshCurrent);
            ((System.Windows.Input.ICommand)gather).Execute("3");
            ((System.Windows.Input.ICommand)gather).Execute("2");
            Assert.Equal(new[] { "||0|0|0", "CCER0003|1|200|9000|45" }, Rows(flow, "LstGatherCodeOp", "StockCode", "EntrustBs", "DealAmount", "DealBalance", "AvgBalance"));
            // A query while the grouping is shown groups its reply.
            Await(flow, Range(flow, new DateTime(2024, 3, 1), today).RefreshCurrent);
            Assert.Equal(new[] { "||0|0|0", "CCER0003|1|400|18010|45.025" }, Rows(flow, "LstGatherCodeOp", "StockCode", "EntrustBs", "DealAmount", "DealBalance", "AvgBalance"));
        }

        [Fact]
        public void HoldingsAndTodaysDealsFillTheirRowsAndTotals()
        {
            AssetAndHoldViewModel hold = AssetAndHoldViewModel.GetHoldVm();
            Func<string[]> holdings = () =>
            {
                Await(hold, () => hold.RefreshHold());
                return Rows(hold, "LstHold", "Index", "ProdCode", "CurAmount", "CanUseAmount", "FreezeAmount", "IncomeBalance", "LastPrice", "RowForeground")
                    .Concat(Rows(hold, "LstSummery", "CurAmount", "CanUseAmount", "FreezeAmount", "IncomeBalance")).ToArray();
            };
            // Each row is coloured by the sign of its income; the totals row is of the last reply alone.
            Assert.Equal(new[] { "1|CCER0001|5000|3500|1500|-2500|51.5|down", "2|CCER0002|2000|2000|0|-2000|67|down", "3|CCER0003|200|200|0|0|45|equal", "7200|5700|1500|-4500" }, holdings());
            TwoBuysToday();
            Assert.Equal(new[] { "1|CCER0001|5000|3500|1500|-2500|51.5|down", "2|CCER0002|2000|2000|0|-2000|67|down", "3|CCER0003|400|400|0|27.3|45.1|up", "7400|5900|1500|-4472.7" }, holdings());

            TodayDealViewModel deals = TodayDealViewModel.GetVm();
            Await(deals, deals.RefreshCurrent);
            Assert.Equal(new[] { "1|4|14|CCER0003|1|45|100|4500|1.35|10002|up", "2|5|16|CCER0003|1|45.1|100|4510|1.35|10002|up", "200|9010|2.7" }, Rows(deals, "LstTodayDeal", "Index", "DealNo", "EntrustNo", "ProdCode", "EntrustBs", "DealPrice", "DealAmount", "DealMoney", "Farex", "oppUserId", "RowForeground")
                .Concat(Rows(deals, "LstSummery", "DealAmount", "DealMoney", "Farex")));
        }

        [Fact]
        public void FundsQueryFillsTheAccountsFundsInYuan()
        {
            AssetAndHoldViewModel vm = AssetAndHoldViewModel.GetHoldVm();
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                vm.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "AssetVis" && vm.AssetVis != Visibility.Visible)
                        done.Set();
                };
                vm.RefreshAsset();
                Assert.True(done.Wait(10000), "no reply shown");
            }
            Assert.Equal(new[] { "F10001|人民币|5000000|5000000|5400500" }, Rows(vm, "LstAsset", "CalcAccount", "Currency", "CurBalance", "AvailableFunds", "TotalAsset"));
        }

        [Fact]
        public void CancelRevokesAnOpenOrderRefusesAFilledOneAndAmendReplacesAnOrder()
        {
            if (Application.Current == null)
                new Application();
            TwoBuysToday();
            Assert.True(T2Func.SubmitEntrust("P10001", "CCER0003", 300, 44.00m, "0", "1", "1", out string result), result);
            Assert.True(T2Func.SubmitEntrust("P10001", "CCER0003", 200, 44.20m, "0", "1", "1", out result), result);
            // Today's orders, each coloured by its side, and their totals (amount, dealt, revoked).
            TodayOrderViewModel vm = TodayOrderViewModel.GetVm();
            Func<string[]> orders = () => Rows(vm, "LstTodayEntrust", "Index", "EntrustNo", "EntrustPrice", "EntrustAmount", "DealAmount", "RevokeAmount", "EntrustStatus", "RowForeground")
                .Concat(Rows(vm, "LstSummery", "EntrustAmount", "DealAmount", "RevokeAmount")).ToArray();
            Await(vm, vm.RefreshCurrent);
            Assert.Equal(new[] { "1|14|45|100|100|0|8|up", "2|16|45.1|100|100|0|8|up", "3|17|44|300|0|0|2|up", "4|18|44.2|200|0|0|2|up", "700|200|0" }, orders());
            TodayEntrustModel Row(int no, decimal price, decimal amount) =>
                new TodayEntrustModel { EntrustNo = no, TradeAccount = "P10001", ProdCode = "CCER0003", EntrustBs = "1", EntrustPrice = price, EntrustAmount = amount };

            // A double-click asks cancel (Yes) or amend (No); Yes (the test box's default button), then the confirmation
            // answered Yes: the result is shown, then the orders are read again.
            Await(vm, () => vm.MouseDoubleClick(Row(17, 44.00m, 300)));
            Assert.StartsWith("撤单成功！", LastText());
            Await(vm, () => vm.CancelOrder(Row(14, 45.00m, 100)));
            Assert.StartsWith("撤单失败！", LastText());
            Assert.Equal(new[] { "1|14|45|100|100|0|8|up", "2|16|45.1|100|100|0|8|up", "3|17|44|300|0|300|6|up", "4|18|44.2|200|0|0|2|up", "700|200|300" }, orders());

            // Answered No, the double-click amends the order: the amend window cannot open under Mono; what its OK hands
            // over is set as ChangeOrder sets it, then sent as ChangeOrder sends it.
            var answer = typeof(MessageBox).GetProperty("Result");
            answer.SetValue(null, MessageBoxResult.No);
            try
            {
                Assert.ThrowsAny<Exception>(() => vm.MouseDoubleClick(Row(18, 44.20m, 200)));
            }
            finally
            {
                answer.SetValue(null, null);
            }
            Assert.Equal("委托18：撤单请选“是”，改单请选“否”", LastText());
            Type changeModel = Pickup.GetType("LANVOVIK.SpotSale.Pickup.Model.ChangeOrderModel");
            object change = Activator.CreateInstance(changeModel);
            foreach (var (name, value) in new (string, object)[] { ("Account", "P10001"), ("StockCode", "CCER0003"), ("Amount", 100m), ("Price", 44.50m), ("EntrustBs", "1"), ("EntrustMode", "1") })
                changeModel.GetProperty(name).SetValue(change, value);
            BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(TodayOrderViewModel).GetField("changModel", field).SetValue(vm, change);
            typeof(TodayOrderViewModel).GetField("isSubmitOrder", field).SetValue(vm, true);
            Assert.Equal(string.Join(Environment.NewLine, "改单：撤销原委托后按新价格和数量委托", "商品代码：CCER0003", "委托价格：44.50", "委托数量：100", "是否确认改单？"), vm.GetMsg());
            Await(vm, () => SingleTradeCore.SendSingleEntrust(vm));
            Assert.StartsWith("改单委托成功！", LastText());
            Assert.Equal(new[] { "1|14|45|100|100|0|8|up", "2|16|45.1|100|100|0|8|up", "3|17|44|300|0|300|6|up", "4|18|44.2|200|0|200|6|up", "5|19|44.5|100|0|0|2|up", "800|200|500" }, orders());
            // An amend of a filled order: its revoke fails, so no new order is entered.
            typeof(TodayOrderViewModel).GetField("cancelModel", field).SetValue(vm, Row(14, 45.00m, 100));
            typeof(TodayOrderViewModel).GetField("isSubmitOrder", field).SetValue(vm, true);
            Await(vm, () => SingleTradeCore.SendSingleEntrust(vm));
            Assert.StartsWith("改单委托失败！", LastText());
            Assert.Equal(new[] { "1|14|45|100|100|0|8|up", "2|16|45.1|100|100|0|8|up", "3|17|44|300|0|300|6|up", "4|18|44.2|200|0|200|6|up", "5|19|44.5|100|0|0|2|up", "800|200|500" }, orders());
            // An amend declined at its confirmation sends nothing; a cancel after it is a cancel: a revoke only.
            typeof(TodayOrderViewModel).GetField("isSubmitOrder", field).SetValue(vm, true);
            answer.SetValue(null, MessageBoxResult.No);
            try
            {
                SingleTradeCore.SendSingleEntrust(vm);
            }
            finally
            {
                answer.SetValue(null, null);
            }
            Assert.StartsWith("改单：撤销原委托后按新价格和数量委托", LastText());
            Await(vm, () => vm.CancelOrder(Row(19, 44.50m, 100)));
            Assert.StartsWith("撤单成功！", LastText());
            Assert.Equal(new[] { "1|14|45|100|100|0|8|up", "2|16|45.1|100|100|0|8|up", "3|17|44|300|0|300|6|up", "4|18|44.2|200|0|200|6|up", "5|19|44.5|100|0|100|6|up", "800|200|600" }, orders());
        }
    }
}
