/*
 * Drives the listing-trade query view models against an in-process exchange server. Each test gets
 * its own server and a trader01 login from the constructor, and Dispose disconnects the T2 link
 * before disposing that server. Helpers place deals or listings through T2 calls before a query,
 * so the expected rows are the seeded March 2024 records plus what the test added today. Await
 * subscribes to PropertyChanged before starting a query and blocks until the named property is
 * raised. Colour and LastText turn a row's brush and the last message box into strings that
 * assertions can compare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using ExchangeServer;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.Trade.Query.Model;
using LANVOVIK.Trade.Query.ViewModel;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// LANVOVIK.Trade.Query's listing-trade queries through their view models, against the server replacement, logged in as
    /// trader01 (the seed's March 2024 deals and transfers). A view model's reply comes on a T2 worker
    /// thread and is seen by the property it sets.
    /// </summary>
    [Collection("Settings files")]
    public class QueryTests : IDisposable
    {
        /// <summary>
        /// The server of the current test, disposed in Dispose.
        /// </summary>
        private readonly Exchange server;

        public QueryTests()
        {
            server = TestServer.Start();
            TestServer.LoginTrader01();
        }

        public void Dispose()
        {
            // Disconnects before the server is disposed, so the shared T2 link is closed before
            // its server goes away.
            UcfContext.T2.Disconnect();
            server.Dispose();
        }

        /// <summary>Runs start and waits until the view model has set the property.</summary>
        private static T Await<T>(T vm, string property, Action start) where T : INotifyPropertyChanged
        {
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                // Any raise of the property counts, including one that sets it to null, as an
                // empty reply may do.
                PropertyChangedEventHandler handler = (s, e) => { if (e.PropertyName == property) done.Set(); };
                // Subscribing before start() matters: a reply that lands on the worker before the
                // handler is attached would be missed, and the wait would time out.
                vm.PropertyChanged += handler;
                try
                {
                    start();
                    // Waits up to ten seconds, then fails with the name of the property that never
                    // came.
                    Assert.True(done.Wait(10000), property + " was not set");
                }
                finally
                {
                    // Detached in finally, so a later raise on the same view model cannot call Set
                    // on this event after it is disposed.
                    vm.PropertyChanged -= handler;
                }
            }
            return vm;
        }

        /// <summary>trader01 sells 200 CCER0002 today into trader02's listed buy (No. 12) at 67.00.</summary>
        private static void SellIntoListedBuy()
        {
            // Side "2" sells. The order names trader02's listed buy No. 12 and account C10002, and
            // the price 0 is passed while the deal comes at 67.00.
            Assert.True(LANVOVIK.Trade.HangT2.T2Func.SubmitHangEntrust("C10001", "CCER0002", 200, 0, "2", "1", "1", "12", "C10002", out string result, out int no), result);
        }

        /// <summary>trader02 lists 100 CCER0002 for sale at 67.50 and trader01 picks it: trader01 buys today.</summary>
        private static void BuyFromAListedSale()
        {
            T2Exception t2ex = null;
            string info = string.Empty;
            // Sent as trader02 (user 10002). The price is in hundredths, so "6750" lists at 67.50.
            DataTable listed = T2Operate.SyncSendT2(T2FuncPara.HangTrade, "test", new List<string> { "user_id", "trade_account", "goods_code", "entrust_amount", "entrust_price", "entrust_bs" },
                new List<object> { "10002", "C10002", "CCER0002", "100", "6750", "2" }, ref t2ex, ref info);
            // The listing's entrust_no from the reply is the order trader01's buy names, so the
            // buy deals against that listing.
            Assert.True(LANVOVIK.Trade.HangT2.T2Func.SubmitHangEntrust("C10001", "CCER0002", 100, 0, "1", "1", "1", listed.Rows[0]["entrust_no"].ToString(), "C10002", out string result, out int no), result);
        }

        /// <summary>trader01 lists 100 CCER0001 for sale at 53.00, above every buy: it stays open.</summary>
        private static void ListASale()
        {
            // No order number or counterparty is named, so this is a new listing at 53.00 rather
            // than a pick.
            Assert.True(LANVOVIK.Trade.HangT2.T2Func.SubmitHangEntrust("C10001", "CCER0001", 100, 53.00m, "2", "1", "1", "", "", out string result, out int no), result);
        }

        /// <summary>A row's colour as the quote colour it is.</summary>
        private static string Colour(Brush brush)
        {
            Color color = ((SolidColorBrush)brush).Color;
            // A colour that matches none of the three gives "?", so the assertion fails with a
            // readable row instead of throwing.
            return Equals(color, StockExtension.UpColor) ? "up" : Equals(color, StockExtension.DownColor) ? "down" : Equals(color, StockExtension.EqualColor) ? "equal" : "?";
        }

        private static string LastText() => (string)typeof(MessageBox).GetProperty("LastText").GetValue(null);

        [Fact]
        public void HoldingsAndFundsAfterADeal()
        {
            HangAssetAndHoldViewModel vm = HangAssetAndHoldViewModel.GetHoldVm();
            // Before any deal the balance is the seed's 5,000,000.
            Assert.Equal(5000000m, Await(vm, "LstAsset", vm.RefreshAsset).LstAsset.Single().CurBalance);

            SellIntoListedBuy();

            // 13,400.00 dealt, a fee of 4.02.
            AssetModel funds = Await(vm, "LstAsset", vm.RefreshAsset).LstAsset.Single();
            // Worked example: 200 × 67.00 = 13,400.00 and a fee of 4.02, so 5,000,000 + 13,400 −
            // 4.02 = 5,013,395.98. Nothing stays frozen.
            Assert.Equal(new[] { 5013395.98m, 5013395.98m, 0m }, new[] { funds.CurBalance, funds.AvailableFunds, funds.FrozenBalance });
            Assert.True(vm.CanExprotAsset());

            // What is left of the goods sold, its cost and worth; each row coloured by the sign of its income.
            Await(vm, "LstHold", vm.QueryHold);
            // CCER0002 worked example: 2,000 − 200 = 1,800 left, 1,800 × 67 = 120,600 worth, (67 −
            // 68) × 1,800 = −1,800 income, and −1,800 / (1,800 × 68) gives −1.47%. A zero income
            // is "equal" and a negative one is "down".
            Assert.Equal(new[] { "1|CEA|CCER0003|P10001|200|200|0|45.00|45.00|9000.00|0.00|0|equal", "2|CCER|CCER0002|C10001|1800|1800|0|68.00|67.00|120600.00|-1800.00|-1.47|down",
                    "3|CCER|CCER0001|C10001|5000|3500|1500|52.00|51.50|257500.00|-2500.00|-0.96|down" }, vm.LstHold.Select(h => $"{h.Index}|{h.StockType}|{h.StockCode}|{h.TradeAccount}|{h.InitAmount}|{h.EnableSellAmount}|{h.FrozenAmount}|{h.CostPrice:0.00}|{h.CurrentPrice}|{h.MarketValue:0.00}|{h.FloatValue:0.00}|{h.FloatRate}|{Colour(h.RowForeground)}"));
        }

        [Fact]
        public void TodaysOrdersByStateAndTodaysDeals()
        {
            SellIntoListedBuy();
            SellIntoListedBuy();
            ListASale();
            TodayOrderViewModel orders = TodayOrderViewModel.GetVm();
            Func<int, string[]> byState = state =>
            {
                orders.SelectEntrustState = state;
                Await(orders, "LstTodayEntrust", orders.RefreshCurrent);
                // Rows are sorted by entrust number, so the comparison does not depend on the
                // order of the reply. The totals row is appended last.
                return orders.LstTodayEntrust.OrderBy(o => o.EntrustNO).Select(o => $"{o.OrderNo}|{o.StockCode}|{o.EntrustBs}|{o.OrderPrice:0.00}|{o.OrderAmount}|{o.DealAmount}|{o.OrderStatus}|{Colour(o.RowForeground)}")
                    .Concat(orders.LstSummery.Select(t => $"{t.OrderAmount}|{t.DealAmount}|{t.RevokeAmount}")).ToArray();
            };
            // All, then the open ones (index 1), then the filled ones (index 5); the totals are of the rows shown.
            Assert.Equal(new[] { "13|CCER0002|2|67.00|200|200|8|up", "14|CCER0002|2|67.00|200|200|8|up", "15|CCER0001|2|53.00|100|0|2|up", "500|400|0" }, byState(0));
            // Only listing 15 is open. The two sells dealt at once, so they are absent from the
            // open filter.
            Assert.Equal(new[] { "15|CCER0001|2|53.00|100|0|2|up", "100|0|0" }, byState(1));
            // With the filled filter the totals cover only the two dealt sells: 400 ordered and
            // 400 dealt.
            Assert.Equal(new[] { "13|CCER0002|2|67.00|200|200|8|up", "14|CCER0002|2|67.00|200|200|8|up", "400|400|0" }, byState(5));
            // Put back to all orders.
            orders.SelectEntrustState = 0;

            TodayDealViewModel deals = TodayDealViewModel.GetVm();
            Await(deals, "LstTodayDeal", deals.RefreshCurrent);
            // Every column the grid shows names a member its rows fill.
            Assert.Empty(FormatterHelper.GetGrid(T2FuncPara.QueryTodayDeal, "dgvHangDeal").ColumnList.Where(c => c.Visible && typeof(LANVOVIK.Trade.Query.Model.TodayDealModel).GetProperty(c.ColName) == null).Select(c => c.ColName));
            // Each deal is 200 × 67.00 = 13,400.00 with a 4.02 fee, so the totals are 400 and
            // 26,800.00.
            Assert.Equal(new[] { "4|13|CCER0002|C10001|67.00|200|13400.00|4.02|4.02|西南林业", "5|14|CCER0002|C10001|67.00|200|13400.00|4.02|4.02|西南林业", "400|26800.00" },
                deals.LstTodayDeal.OrderBy(d => d.DealNo).Select(d => $"{d.DealNo}|{d.OrderNo}|{d.StockCode}|{d.TradeAccount}|{d.DealPrice:0.00}|{d.DealAmount}|{d.DealBalance:0.00}|{d.BusinessFare:0.00}|{d.FarexCommission:0.00}|{d.OppUserName}")
                .Concat(deals.LstSummery.Select(t => $"{t.DealAmount}|{t.DealBalance:0.00}")));
        }

        [Fact]
        public void DoubleClickCancelsAnOpenOrderOnceConfirmedAndRefusesAFilledOne()
        {
            // Reloads the settings, then turns on the hang settings that ask for a confirmation
            // and refresh after an order.
            XmlGlobal.InitialXml();
            XmlGlobal.OrdRansact["Hang"][TradeSettings.KeySumbitEntrustInfo] = true;
            XmlGlobal.OrdRansact["Hang"][TradeSettings.KeyIsRefresh] = true;
            // The double-click path needs a WPF Application. One is made only if none exists,
            // since WPF allows one per AppDomain.
            if (Application.Current == null)
                new Application();
            SellIntoListedBuy();
            ListASale();
            TodayOrderViewModel vm = TodayOrderViewModel.GetVm();
            vm.SelectEntrustState = 0;
            Func<string[]> rows = () => vm.LstTodayEntrust.OrderBy(o => o.EntrustNO).Select(o => $"{o.OrderNo}|{o.OrderStatus}|{o.RevokeAmount}").ToArray();
            Await(vm, "LstTodayEntrust", vm.RefreshCurrent);
            // Status "8" is the dealt sell and "2" the open listing, as the rows below show.
            TodayOrderModel filled = vm.LstTodayEntrust.Single(o => o.OrderStatus == "8"), open = vm.LstTodayEntrust.Single(o => o.OrderStatus == "2");
            // The test message box's Result property sets the answer. Null gives its default
            // button.
            var answer = typeof(MessageBox).GetProperty("Result");
            try
            {
                // The settings ask to confirm: answered No, nothing is sent.
                answer.SetValue(null, MessageBoxResult.No);
                vm.MouseDoubleClick(open);
                // The confirmation names the account, order number, code, goods name and price
                // before anything is sent.
                Assert.Equal(string.Join(Environment.NewLine, "撤单", "交易账户：C10001", "委托编号：14", "商品代码：CCER0001", "商品名称：内蒙风电减排量2021", "委托价格：53", "是否确认撤单？"), LastText());
                // A filled order is refused before anything is asked or sent.
                vm.MouseDoubleClick(filled);
                Assert.Equal("当前委托单状态不能撤单", LastText());
                Await(vm, "LstTodayEntrust", vm.RefreshCurrent);
                // Neither the declined cancel nor the refused one revoked anything.
                Assert.Equal(new[] { "13|8|0", "14|2|0" }, rows());

                // Answered Yes: revoked, the result shown, today's orders read again.
                answer.SetValue(null, null);
                Await(vm, "LstTodayEntrust", () => vm.MouseDoubleClick(open));
                Assert.StartsWith("撤单成功！", LastText());
                // The open listing becomes status 6 with all 100 revoked.
                Assert.Equal(new[] { "13|8|0", "14|6|100" }, rows());
            }
            finally
            {
                // Reset in finally so other tests see the default answer.
                answer.SetValue(null, null);
            }
        }

        [Fact]
        public void HistoryDealsOfTheRangeAndAStartAfterTheEndIsAWeekBeforeIt()
        {
            // The start is after the end on purpose.
            HistoryDealViewModel vm = new HistoryDealViewModel { StartDate = new DateTime(2024, 3, 20), EndDate = new DateTime(2024, 3, 12) };
            Await(vm, "LstHistoryDeal", vm.RefreshCurrent);

            // Worked example: an end of 12 March minus seven days is 5 March, so the start is
            // moved there.
            Assert.Equal(new DateTime(2024, 3, 5), vm.StartDate);
            // Fees are 0.03% of the money: 33,500 × 0.0003 = 10.05 and 51,500 × 0.0003 = 15.45.
            Assert.Equal(new[] { "1|20240311|CCER0002|2|500|67.00|33500.00|10.05|西南林业", "2|20240312|CCER0001|2|1000|51.50|51500.00|15.45|匿名" },
                vm.LstHistoryDeal.Select(d => $"{d.Index}|{d.DealDate:yyyyMMdd}|{d.ProdCode}|{d.EntrustBs}|{d.DealAmount}|{d.DealPrice:0.00}|{d.DealMoney:0.00}|{d.FarexCommission:0.00}|{d.oppUserName}"));
        }

        [Fact]
        public void HistoryDealsAreGroupedByGoodsAndSideOrByGoodsSideAndDay()
        {
            SellIntoListedBuy();
            BuyFromAListedSale();
            HistoryDealViewModel vm = new HistoryDealViewModel { StartDate = new DateTime(2024, 3, 1), EndDate = DateTime.Now.Date };
            Await(vm, "LstHistoryDeal", vm.RefreshCurrent);
            // The seed's two March deals plus the two made today.
            Assert.Equal(4, vm.LstHistoryDeal.Count);

            // A buy and a sell of one goods are two rows, each with its side (the grid's EntrustBs column).
            vm.CmdGather.Execute("2");
            // CCER0002 sells sum 500 + 200 = 700 for 33,500 + 13,400 = 46,900, an average of
            // 67.00. The buy stays apart at 67.50. The strings are sorted, so grouping order does
            // not matter.
            Assert.Equal(new[] { "CCER0001|2|1000|51500.00|51.50", "CCER0002|1|100|6750.00|67.50", "CCER0002|2|700|46900.00|67.00" },
                vm.LstGatherCodeOp.Select(g => $"{g.StockCode}|{g.EntrustBs}|{g.DealAmount}|{g.DealBalance:0.00}|{g.AvgBalance:0.00}").OrderBy(g => g));

            vm.CmdGather.Execute("3");
            string today = DateTime.Now.ToString("yyyyMMdd");
            // Grouping by day keeps today's buy and sell of CCER0002 as two rows.
            Assert.Equal(new[] { "20240311|CCER0002|2|500", "20240312|CCER0001|2|1000", today + "|CCER0002|1|100", today + "|CCER0002|2|200" },
                vm.LstGatherOpDate.Select(g => $"{g.DealDate:yyyyMMdd}|{g.StockCode}|{g.EntrustBs}|{g.DealAmount}").OrderBy(g => g));
            Assert.Equal(System.Windows.Visibility.Visible, vm.VisGatherOpDate);
        }

        [Fact]
        public void MoreHistoryDealsAreTheNextPage()
        {
            SellIntoListedBuy();
            int pageSize = T2Data.OnceQueryAmount;
            // A page size of 2 against three deals makes the first page full, which HasMore reads
            // as more to come.
            T2Data.OnceQueryAmount = 2;
            try
            {
                HistoryDealViewModel vm = new HistoryDealViewModel { StartDate = new DateTime(2024, 3, 1), EndDate = DateTime.Now.Date };
                Await(vm, "LstHistoryDeal", vm.RefreshCurrent);
                Assert.True(vm.HasMore());

                // The third deal alone is a short page, the last; its rows are added through the dispatcher.
                if (Application.Current == null)
                    new Application();
                vm.GetMore();
                // GetMore returns before its reply, so the test spins until the fetch ends, up to
                // ten seconds.
                Assert.True(SpinWait.SpinUntil(() => !vm.IsMoreGetting(), 10000));
                Assert.False(vm.HasMore());
                // The next page is appended after the first, keeping date order.
                Assert.Equal(new[] { "20240311", "20240312", DateTime.Now.ToString("yyyyMMdd") }, vm.LstHistoryDeal.Select(d => d.DealDate.ToString("yyyyMMdd")));
            }
            finally
            {
                // The page size is static, so it is restored for the other tests even if an
                // assertion fails.
                T2Data.OnceQueryAmount = pageSize;
            }
        }

        [Fact]
        public void HistoryOrdersOfTheRange()
        {
            HistoryOrderViewModel vm = new HistoryOrderViewModel { StartDate = new DateTime(2024, 3, 11), EndDate = new DateTime(2024, 3, 13) };
            Await(vm, "LstHistoryOrder", vm.RefreshCurrent);
            // Order 5 dealt nothing and had all 300 revoked (status 6).
            Assert.Equal(new[] { "1|20240311|CCER0002|2|67.00|500|500|0|8", "4|20240312|CCER0001|2|51.00|1000|1000|0|8", "5|20240313|CCER0003|1|44.00|300|0|300|6" },
                vm.LstHistoryOrder.Select(o => $"{o.OrderNo}|{o.OrderDate:yyyyMMdd}|{o.StockCode}|{o.EntrustBs}|{o.OrderPrice:0.00}|{o.OrderAmount}|{o.DealAmount}|{o.RevokeAmount}|{o.OrderStatus}"));
        }

        [Fact]
        public void PendingTransfersAndTheTransfersOfARange()
        {
            TransferMallViewModel pending = new TransferMallViewModel();
            Await(pending, "LstData", pending.RefreshCurrent);
            // The seed's one pending transfer.
            Assert.Equal(new[] { "C10001|CCER0001|0|500" }, pending.LstData.Select(t => $"{t.TradeAccount}|{t.StockCode}|{t.AllotStatus}|{t.Amount}"));

            // Nothing in this version opens the history of transfers (an internal class): made as its screen would.
            DatagridWithDateViewModel history = (DatagridWithDateViewModel)Activator.CreateInstance(
                typeof(TransferMallViewModel).Assembly.GetType("LANVOVIK.Trade.Query.ViewModel.HistoryTransferViewModel"));
            history.StartDate = new DateTime(2024, 3, 1);
            history.EndDate = new DateTime(2024, 3, 20);
            Await(history, "LstData", history.RefreshCurrent);
            // LstData is read by reflection because the view model's type is internal.
            IEnumerable rows = (IEnumerable)history.GetType().GetProperty("LstData").GetValue(history);
            Assert.Equal(new[] { "CCER0002|1|300" }, rows.Cast<TransferMallModel>().Select(t => $"{t.StockCode}|{t.AllotStatus}|{t.Amount}"));
        }
    }
}
