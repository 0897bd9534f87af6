using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using COM.T2;
using COM.XmlOperate;
using ExchangeServer;
using HSUCF.WPF.Core;
using LANVOVIK.SpotSale.Pickup.Model;
using LANVOVIK.SpotSale.ViewModelBase;
using LANVOVIK.Trade.Query.Model;
using LANVOVIK.Trade.Query.ViewModel;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// 012's listing-trade queries through their view models, against the server replacement, logged in as
    /// trader01 (the seed's March 2024 deals and transfers). A view model's reply comes on a T2 worker
    /// thread and is seen by the property it sets.
    /// </summary>
    [Collection("Settings files")]
    public class QueryTests : IDisposable
    {
        private readonly Exchange server;

        public QueryTests()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            WindowsPaths.LinkShippedFiles();
            T2FuncPara.ReadT2Para(@"Config\sys\DataConfig\Function.xml");
            server = Exchange.Start(0, 0);
            UcfContext.T2.Init(@"Config\sys\Communication\t2sdk.ini", false);
            UcfContext.T2.Configuration.Servers = "127.0.0.1:" + server.T2Port;
            UcfContext.T2.Connect(10000);
            string msg = string.Empty;
            Assert.True(T2Operate.CheckLogin("", "trader01", "Trade#2024a", "", "trader01pcClient", ref msg), msg);
        }

        public void Dispose()
        {
            UcfContext.T2.Disconnect();
            server.Dispose();
        }

        /// <summary>Runs start and waits until the view model has set the property.</summary>
        private static T Await<T>(T vm, string property, Action start) where T : INotifyPropertyChanged
        {
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                PropertyChangedEventHandler handler = (s, e) => { if (e.PropertyName == property) done.Set(); };
                vm.PropertyChanged += handler;
                try
                {
                    start();
                    Assert.True(done.Wait(10000), property + " was not set");
                }
                finally
                {
                    vm.PropertyChanged -= handler;
                }
            }
            return vm;
        }

        /// <summary>trader01 sells 200 CCER0002 today into trader02's listed buy (No. 12) at 67.00.</summary>
        private static void SellIntoListedBuy()
        {
            Assert.True(LANVOVIK.Trade.HangT2.T2Func.SubmitHangEntrust("C10001", "CCER0002", 200, 0, "2", "1", "1", "12", "C10002", out string result, out int no), result);
        }

        [Fact]
        public void FundsAfterADealAreShownInYuan()
        {
            HangAssetAndHoldViewModel vm = HangAssetAndHoldViewModel.GetHoldVm();
            Assert.Equal(5000000m, Await(vm, "LstAsset", vm.RefreshAsset).LstAsset.Single().CurBalance);

            SellIntoListedBuy();

            // 13,400.00 dealt, a fee of 4.02.
            AssetModel funds = Await(vm, "LstAsset", vm.RefreshAsset).LstAsset.Single();
            Assert.Equal(new[] { 5013395.98m, 5013395.98m, 0m }, new[] { funds.CurBalance, funds.AvailableFunds, funds.FrozenBalance });
            Assert.True(vm.CanExprotAsset());
        }

        [Fact]
        public void HistoryDealsOfTheRangeAndAStartAfterTheEndIsAWeekBeforeIt()
        {
            HistoryDealViewModel vm = new HistoryDealViewModel { StartDate = new DateTime(2024, 3, 20), EndDate = new DateTime(2024, 3, 12) };
            Await(vm, "LstHistoryDeal", vm.RefreshCurrent);

            Assert.Equal(new DateTime(2024, 3, 5), vm.StartDate);
            Assert.Equal(new[] { "1|20240311|CCER0002|2|500|67.00|33500.00|10.05|西南林业", "2|20240312|CCER0001|2|1000|51.50|51500.00|15.45|匿名" },
                vm.LstHistoryDeal.Select(d => $"{d.Index}|{d.DealDate:yyyyMMdd}|{d.ProdCode}|{d.EntrustBs}|{d.DealAmount}|{d.DealPrice:0.00}|{d.DealMoney:0.00}|{d.FarexCommission:0.00}|{d.oppUserName}"));
        }

        [Fact]
        public void HistoryDealsAreGroupedByGoodsOrByGoodsAndDay()
        {
            SellIntoListedBuy();
            HistoryDealViewModel vm = new HistoryDealViewModel { StartDate = new DateTime(2024, 3, 1), EndDate = DateTime.Now.Date };
            Await(vm, "LstHistoryDeal", vm.RefreshCurrent);
            Assert.Equal(3, vm.LstHistoryDeal.Count);

            vm.CmdGather.Execute("2");
            Assert.Equal(new[] { "CCER0002|700|46900.00|67.00", "CCER0001|1000|51500.00|51.50" },
                vm.LstGatherCodeOp.Select(g => $"{g.StockCode}|{g.DealAmount}|{g.DealBalance:0.00}|{g.AvgBalance:0.00}"));

            vm.CmdGather.Execute("3");
            Assert.Equal(new[] { "20240311|CCER0002|500", "20240312|CCER0001|1000", DateTime.Now.ToString("yyyyMMdd") + "|CCER0002|200" },
                vm.LstGatherOpDate.OrderBy(g => g.DealDate).Select(g => $"{g.DealDate:yyyyMMdd}|{g.StockCode}|{g.DealAmount}"));
            Assert.Equal(System.Windows.Visibility.Visible, vm.VisGatherOpDate);
        }

        [Fact]
        public void MoreHistoryDealsAreTheNextPage()
        {
            SellIntoListedBuy();
            int pageSize = T2Data.OnceQueryAmount;
            T2Data.OnceQueryAmount = 2;
            try
            {
                HistoryDealViewModel vm = new HistoryDealViewModel { StartDate = new DateTime(2024, 3, 1), EndDate = DateTime.Now.Date };
                Await(vm, "LstHistoryDeal", vm.RefreshCurrent);
                Assert.True(vm.HasMore());

                // The third deal alone is a short page, the last. (Its rows are added through the dispatcher,
                // which Mono has not got: the page is seen by the end of paging.)
                vm.GetMore();
                Assert.True(SpinWait.SpinUntil(() => !vm.HasMore(), 10000));
            }
            finally
            {
                T2Data.OnceQueryAmount = pageSize;
            }
        }

        [Fact]
        public void HistoryOrdersOfTheRange()
        {
            HistoryOrderViewModel vm = new HistoryOrderViewModel { StartDate = new DateTime(2024, 3, 11), EndDate = new DateTime(2024, 3, 13) };
            Await(vm, "LstHistoryOrder", vm.RefreshCurrent);
            Assert.Equal(new[] { "1|20240311|CCER0002|2|67.00|500|500|0|8", "4|20240312|CCER0001|2|51.00|1000|1000|0|8", "5|20240313|CCER0003|1|44.00|300|0|300|6" },
                vm.LstHistoryOrder.Select(o => $"{o.OrderNo}|{o.OrderDate:yyyyMMdd}|{o.StockCode}|{o.EntrustBs}|{o.OrderPrice:0.00}|{o.OrderAmount}|{o.DealAmount}|{o.RevokeAmount}|{o.OrderStatus}"));
        }

        [Fact]
        public void PendingTransfersAndTheTransfersOfARange()
        {
            TransferMallViewModel pending = new TransferMallViewModel();
            Await(pending, "LstData", pending.RefreshCurrent);
            Assert.Equal(new[] { "C10001|CCER0001|0|500" }, pending.LstData.Select(t => $"{t.TradeAccount}|{t.StockCode}|{t.AllotStatus}|{t.Amount}"));

            // Nothing in this version opens the history of transfers (an internal class): made as its screen would.
            DatagridWithDateViewModel history = (DatagridWithDateViewModel)Activator.CreateInstance(
                typeof(TransferMallViewModel).Assembly.GetType("LANVOVIK.Trade.Query.ViewModel.HistoryTransferViewModel"));
            history.StartDate = new DateTime(2024, 3, 1);
            history.EndDate = new DateTime(2024, 3, 20);
            Await(history, "LstData", history.RefreshCurrent);
            IEnumerable rows = (IEnumerable)history.GetType().GetProperty("LstData").GetValue(history);
            Assert.Equal(new[] { "CCER0002|1|300" }, rows.Cast<TransferMallModel>().Select(t => $"{t.StockCode}|{t.AllotStatus}|{t.Amount}"));
        }
    }
}
