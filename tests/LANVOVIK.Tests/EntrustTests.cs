using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Alnonex.Framework.H5Service;
using COM.Model;
using COM.Model.TradeModel;
using COM.T2;
using COM.XmlOperate;
using EntrustAll.Model;
using EntrustAll.ViewModel;
using ExchangeServer;
using H5SDK.Connection;
using LANVOVIK.Controls.Dialog.ViewModel;
using LANVOVIK.Controls.ViewModel;
using HSUCF.WPF.Core;
using LANVOVIK.Trade.Query.Model;
using LANVOVIK.Trade.Query.ViewModel;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// EntrustAll's listing screens through their view models, against the server replacement (T2 and H5), logged in as
    /// trader01. CCER0001 trades between 46.80 and 57.20 in steps of 0.01, at least 100; trader01 holds 5000 of it
    /// and lists sells of it at 52.50 (No. 8) and 53.00 (No. 9). The confirmation and the result box are off.
    /// </summary>
    [Collection("Settings files")]
    public class EntrustTests : IDisposable
    {
        private readonly Exchange server;

        public EntrustTests()
        {
            server = TestServer.Start(initialXml: true);
            TestServer.LoginTrader01();
            Assert.True(H5ServiceCaller.H5LoginIn("YOUR_H5_APPKEY", "YOUR_H5_APPSECRET", "127.0.0.1:" + server.H5Port));
            Assert.Equal(string.Empty, SdkConnection.Instance.GetMarketList());
            if (Application.Current == null)
                new Application();
            Dictionary<string, bool> hang = XmlGlobal.OrdRansact["Hang"];
            hang[TradeSettings.KeyIsCheckPrice] = true;
            hang[TradeSettings.KeyIsCheckMaxAmount] = true;
            hang[TradeSettings.KeySumbitEntrustInfo] = false;
            hang[TradeSettings.KeyDisplayResult] = false;
            hang[TradeSettings.KeyIsClear] = false;
            hang[TradeSettings.KeyIsClearAmount] = true;
            hang[TradeSettings.KeyIsRefresh] = false;
            hang[TradeSettings.KeyIsLinkHq] = false;
            // The goods the quote screen is on.
            DB.Database.Database.QuoteStock = new CCERStock { ProdCode = "CCER0001", HqTypeCode = "CTS.SB01" };
        }

        public void Dispose()
        {
            GlobalData.UserId = "10001";
            UcfContext.T2.Disconnect();
            server.Dispose();
        }

        /// <summary>An entry view model of EntrustAll (they are internal), its side set as its page sets it.</summary>
        private static HangEntrustViewModel Create(string name, string entrustBS = null)
        {
            Type type = typeof(HangEntrustViewModel).Assembly.GetType("EntrustAll.ViewModel." + name, true);
            HangEntrustViewModel vm = (HangEntrustViewModel)Activator.CreateInstance(type, true);
            if (entrustBS != null)
                type.GetField("EntrustBS").SetValue(vm, entrustBS);
            return vm;
        }

        private static object Member(object vm, string name) => vm.GetType().GetProperty(name).GetValue(vm);

        /// <summary>The text of the last message box (the test-only shim keeps it).</summary>
        private static string LastBox => (string)typeof(MessageBox).GetProperty("LastText").GetValue(null);

        /// <summary>Runs start and waits until the view model has set the property (to a value until accepts).</summary>
        private static void Await(INotifyPropertyChanged vm, string property, Action start, Func<bool> until = null)
        {
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                PropertyChangedEventHandler handler = (s, e) => { if (e.PropertyName == property && (until == null || until())) done.Set(); };
                vm.PropertyChanged += handler;
                try
                {
                    start();
                    Assert.True(done.Wait(10000) || (until != null && until()), property + " was not set");
                }
                finally
                {
                    vm.PropertyChanged -= handler;
                }
            }
        }

        /// <summary>Runs start and gives a list query its time: its reply sets nothing when the list stays empty.</summary>
        private static void Query(INotifyPropertyChanged vm, string property, Action start)
        {
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                PropertyChangedEventHandler handler = (s, e) => { if (e.PropertyName == property) done.Set(); };
                vm.PropertyChanged += handler;
                start();
                done.Wait(2000);
                vm.PropertyChanged -= handler;
            }
        }

        private static void Poll(Func<bool> condition, string what)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition(), what);
        }

        /// <summary>The code typed in: its trade rules and the user's accounts for it come back from the server.</summary>
        private static void EnterCode(HangEntrustViewModel vm, string code)
        {
            vm.StockCode = code;
            Poll(() => vm.UpPrice > 0 && vm.TradeAccountList != null && vm.TradeAccountList.Count > 0, "goods rules and accounts");
        }

        /// <summary>The user's listing orders of today as the entry page's order tab lists them: "code|bs|price|amount".</summary>
        private static List<string> TodayOrders()
        {
            TodayOrderViewModel orders = TodayOrderViewModel.GetVm();
            Query(orders, "LstTodayEntrust", orders.Refresh);
            return (orders.LstTodayEntrust ?? new System.Collections.ObjectModel.ObservableCollection<TodayOrderModel>())
                .Select(o => $"{o.StockCode}|{o.EntrustBs}|{o.OrderPrice:F2}|{o.OrderAmount}").ToList();
        }

        [Fact]
        public void ACodeTypedInTheEntryPageTakesTheGoodsTheMarketListLoaded()
        {
            // The quote screen shows CCER0001; CCER0002 is typed in: the page and the quote screen take the goods
            // the market list loaded (the object its quotes update).
            EnterCode(Create("HangBuyViewModel", "1"), "CCER0002");
            Assert.Same(SnapShotCaches.Instance.AllmarketStockList["CTS"].Single(s => s.ProdCode == "CCER0002"), DB.Database.Database.QuoteStock);
        }

        [Fact]
        public void HangBuyIsRefusedAtEachInvalidFieldThenAValidOneIsListedInTodaysOrders()
        {
            HangEntrustViewModel vm = Create("HangBuyViewModel", "1");
            HangEntrustViewModel sell = Create("HangBuyViewModel", "2");
            List<string> focused = new List<string>();
            PropertyChangedEventHandler focus = (s, e) =>
            {
                if (e.PropertyName.StartsWith("Focus") && (bool)s.GetType().GetProperty(e.PropertyName).GetValue(s))
                    focused.Add(e.PropertyName);
            };
            vm.PropertyChanged += focus;
            sell.PropertyChanged += focus;
            Func<HangEntrustViewModel, string> submit = form =>
            {
                focused.Clear();
                form.SubmitTradeCmd.Execute(null);
                return LastBox + "|" + focused.Last();
            };
            EnterCode(vm, "CCER0001");
            Assert.Equal(new[] { 57.20m, 46.80m, 0.01m }, new[] { vm.UpPrice, vm.DownPrice, vm.StepPrice });
            // The most trader01's money buys at 52.00 (fee 0.03%), in whole hundreds, asked when the account is chosen.
            vm.Price = 52.00m;
            Await(vm, "MaxAmount", () => vm.SelectAccount = vm.TradeAccountList.Single(), () => vm.MaxAmount == 96100);

            vm.Amount = 50;
            Assert.Equal("委托数量50不能小于最小委托数量100|FocusAmount", submit(vm));
            vm.Amount = 96200;
            Assert.Equal("委托数量不能超过最大可委托数量96100|FocusAmount", submit(vm));
            TradeAccountModel account = vm.SelectAccount;
            vm.SelectAccount = null;
            vm.Amount = 100;
            Assert.Equal("交易账号不存在|FocusAccount", submit(vm));
            vm.SelectAccount = account;
            vm.Price = 57.30m;
            Assert.Equal("委托价格必须在跌停价46.80和涨停价57.20之间|FocusPrice", submit(vm));

            // The same form on the sell menu (PgEntrustBuy("2")) also keeps the price to the goods' step.
            EnterCode(sell, "CCER0001");
            sell.SelectAccount = sell.TradeAccountList.Single();
            sell.Price = 52.005m;
            sell.Amount = 100;
            Assert.Equal("出价金额必须是0.01的整数倍！|FocusPrice", submit(sell));
            Assert.DoesNotContain(TodayOrders(), o => o.StartsWith("CCER0001"));

            vm.Price = 52.00m;
            vm.SubmitTradeCmd.Execute(null);
            Poll(() => TodayOrders().Contains("CCER0001|1|52.00|100"), "the listing in today's orders");
            Poll(() => vm.Amount == 0 && !LoadingHelper.IsBusy, "the form cleared after the send");
        }

        [Fact]
        public void PickAtAClickedLevelDealsAtItsPriceWithEachSidesSideAndTheQuoteShowsIt()
        {
            Assert.True(LANVOVIK.Trade.HangT2.T2Func.SubmitHangEntrust("C10001", "CCER0001", 100, 52.00m, "1", "1", "1", "", "", out string result, out int listed), result);
            TodayDealViewModel deals = TodayDealViewModel.GetVm();
            Func<string> dealt = () =>
            {
                Await(deals, "LstTodayDeal", deals.Refresh);
                return string.Join(",", deals.LstTodayDeal.Select(d => $"{d.StockCode}|{d.TradeAccount}|{d.DealPrice:F2}|{d.DealAmount}|{d.EntrustWay}"));
            };

            // trader03 clicks the best bid on the delist sell page's five levels (PgDelistSell opens WinHangTrade with "1",
            // the level and its amount): sells into the listed buy at its price, the seller's side ("2") on the deal.
            GlobalData.UserId = "10003";
            DelistEntrustViewModel page = new DelistEntrustViewModel(false);
            page.Refresh();
            EntrustInfo level = FivePostionViewModel.GetInstance().LstFivePostion[0];
            WinHangTradeViewModel pick = new WinHangTradeViewModel(page.CurStock, "1", level.EntrustIndex, level.EntrustAmount, null);
            Poll(() => pick.LstHang != null && pick.SelectAccount != null, "the listed buys and the seller's account");
            Assert.Equal(listed.ToString(), pick.LstHang.Single(h => h.IsCheck).TargetOrderNo);
            Assert.True(pick.SendEntrust(out result), result);
            Assert.Equal("CCER0001|C10003|52.00|100|2", dealt());
            // The refresh after the pick checks nothing more (trader03's own 51.50 is left); a pick of none fails.
            Await(pick, "LstHang", pick.RefreshCurrent);
            Assert.DoesNotContain(pick.LstHang, h => h.IsCheck);
            Assert.False(pick.SendEntrust(out result));
            Assert.Equal("摘牌委托失败", pick.GetResultStr());

            GlobalData.UserId = "10001";
            Assert.Equal("CCER0001|C10001|52.00|100|1", dealt());

            // The entry page's quote refresh (H5) shows the deal's price and tick.
            HangEntrustViewModel vm = Create("HangBuyViewModel", "1");
            EnterCode(vm, "CCER0001");
            vm.GetType().GetMethod("RefreshTimeEntrust").Invoke(vm, null);
            Assert.Equal(52.00m, vm.latestPrice);
            Assert.Equal(new[] { 52.00m, 100m }, new[] { vm.LstTime.First().HqPrice, vm.LstTime.First().BusinessAmount });
        }

        [Fact]
        public void PreBuysQueuedFromTheFormAreSentAsABatchWhateverTheFormHolds()
        {
            HangEntrustViewModel vm = Create("PreBuyViewModel");
            IList queued = (IList)Member(vm, "LstPreBuy");
            queued.Clear();
            EnterCode(vm, "CCER0001");
            // A pre-buy reads the buy column of the maximum (trader01 could sell 3,500).
            vm.Price = 50.00m;
            Await(vm, "MaxAmount", () => vm.SelectAccount = vm.TradeAccountList.Single(), () => vm.MaxAmount == 99900);

            foreach (decimal price in new[] { 50.00m, 49.00m })
            {
                vm.Price = price;
                vm.Amount = 200;
                ((ICommand)Member(vm, "CmdSubmitLocal")).Execute(null);
            }
            Assert.Equal(new[] { "50.00|200", "49.00|200" }, queued.Cast<HangPreBuyModel>().Select(m => $"{m.OrderPrice:F2}|{m.OrderAmount}"));
            // 全选 checks every row, each telling the grid.
            List<string> shown = new List<string>();
            foreach (HangPreBuyModel m in queued)
                m.PropertyChanged += (s, e) => shown.Add(e.PropertyName + "=" + m.IsCheck);
            ((ICommand)Member(vm, "SelectCmd")).Execute("1");
            Assert.Equal(new[] { "IsCheck=True", "IsCheck=True" }, shown);
            // Queuing cleared the amount: the form itself would be refused now.
            Assert.Equal(0, vm.Amount);

            ((ICommand)Member(vm, "SubmitPreCmd")).Execute("all");
            Poll(() => TodayOrders().Intersect(new[] { "CCER0001|1|50.00|200", "CCER0001|1|49.00|200" }).Count() == 2, "both pre-buys in today's orders");
        }

        [Fact]
        public void CancelOfTheCheckedOrdersRevokesThemAndLeavesTheOthers()
        {
            HangCancelOrder vm = new HangCancelOrder();
            Await(vm, "LstApply", vm.RefreshCurrent);
            Assert.Equal(new[] { "8|2|52.50|1000", "9|2|53.00|500" }, vm.LstApply.Where(m => m.StockCode == "CCER0001")
                .Select(m => $"{m.EntrustNo}|{m.EntrustBs}|{m.OrderPrice:F2}|{m.OrderAmount}").OrderBy(n => n));
            int count = vm.LstApply.Count;

            vm.CancelCmd.Execute(null);
            Assert.Equal("请选择需要撤销的委托！", LastBox);

            foreach (CancelModel row in vm.LstApply.Where(m => m.StockCode == "CCER0001"))
                row.IsCheck = true;
            vm.CancelCmd.Execute(null);
            Poll(() =>
            {
                Query(vm, "LstApply", vm.RefreshCurrent);
                return vm.LstApply == null || vm.LstApply.All(m => m.StockCode != "CCER0001");
            }, "the checked orders revoked");
            Assert.Equal(count - 2, vm.LstApply?.Count ?? 0);
        }
    }
}
