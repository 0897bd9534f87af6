/*
 * Runs LANVOVIK.Mkt.AnalyseStock's chart view models against an in-process exchange server and
 * checks the bars and minute points they load, then checks its real-time text export. The
 * constructor gives each test a fresh server and H5 login, and Dispose closes the static T2 link
 * before the server goes. Trades go through T2 with the server's clock set by hand: Deal moves the
 * clock and sends a matching pair of orders, and TradeTheMorning makes the seven deals both chart
 * tests read. The export test reaches the non-public ExportRealTime by reflection and hands it a
 * plain object shaped like the window it reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using ExchangeServer;
using H5SDK.Connection;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using LANVOVIK.Mkt.AnalyseStock.Helper;
using LANVOVIK.Mkt.AnalyseStock.ViewModel;
using ModulusFE;
using ModulusFE.Indicators;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// LANVOVIK.Mkt.AnalyseStock's chart view models on the quote server replacement (in-process, free loopback ports), and its
    /// export. The server's clock stands on Monday 2024-03-18 of the seed, where trader01 lists and
    /// trader02 picks CCER0002 through T2, minute by minute: 5-minute bars (09:35) 68.00 68.50 67.80
    /// 68.20 x500, (09:40) 69.00 69.00 68.90 68.90 x200, (09:45) 68.60 x100, after the seed's deal of
    /// 2024-03-11 (67.00 x500).
    /// </summary>
    [Collection("Settings files")]
    public class ChartTests : IDisposable
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 18);
        private readonly Exchange server;
        /// <summary>
        /// The goods that every deal and chart request names.
        /// </summary>
        private readonly CCERStock goods = new CCERStock { ProdCode = "CCER0002", ProdName = "四川林业碳汇2022", HqTypeCode = "CTS.SB01" };

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a new server, login and
        /// quote init; the Application is made only once, because WPF allows one per AppDomain and
        /// Application.Current stays set for later tests.
        /// </summary>
        public ChartTests()
        {
            server = TestServer.Start(initialXml: true);
            Assert.True(H5ServiceCaller.H5LoginIn("YOUR_H5_APPKEY", "YOUR_H5_APPSECRET", "127.0.0.1:" + server.H5Port));
            // The quote init registers the market numbers the chart requests name.
            Assert.Equal(string.Empty, SdkConnection.Instance.GetMarketList());
            // The view models read the application's resources (the test-only shim's, empty).
            if (Application.Current == null)
                new Application();
        }

        /// <summary>
        /// UcfContext.T2 is static and outlives this instance, so it is disconnected here, before
        /// the server it talks to is disposed.
        /// </summary>
        public void Dispose()
        {
            UcfContext.T2.Disconnect();
            server.Dispose();
        }

        /// <summary>trader01 lists price (hundredths) x amount at time, trader02 picks it at once.</summary>
        private void Deal(string time, int price, int amount)
        {
            // The clock is set first so both orders carry this time; the listing is sent before
            // the pick so the pick has an order to match.
            server.Clock = () => Day + TimeSpan.Parse(time);
            Hang("10001", "C10001", "2", price, amount);
            Hang("10002", "C10002", "1", price, amount);
        }

        private void Hang(string userId, string account, string bs, int price, int amount)
        {
            T2Exception error = null;
            string info = string.Empty;
            List<string> keys = new List<string> { "user_id", "trade_account", "goods_code", "entrust_amount", "entrust_price", "entrust_bs", "biz_type" };
            // Every value goes as a string, with the price in hundredths: 6850 is 68.50.
            List<object> values = new List<object> { userId, account, goods.ProdCode, amount.ToString(), price.ToString(), bs, "10" };
            // A null reply fails the test with the server's error text as its message.
            Assert.True(T2Operate.SyncSendT2(T2FuncPara.HangTrade, "test", keys, values, ref error, ref info) != null, error?.ErrorInfo);
        }

        /// <summary>
        /// The 5-minute bars follow: 09:30:10 to 09:34:10 make the 09:35 bar (open 68.00, high
        /// 68.50, low 67.80, close 68.20, volume 500), 09:36:10 and 09:38:10 make the 09:40 bar,
        /// and 09:41:10 makes the 09:45 bar.
        /// </summary>
        private void TradeTheMorning()
        {
            Deal("09:30:10", 6800, 100);
            Deal("09:31:10", 6850, 200);
            Deal("09:33:10", 6780, 100);
            Deal("09:34:10", 6820, 100);
            Deal("09:36:10", 6900, 100);
            Deal("09:38:10", 6890, 100);
            Deal("09:41:10", 6860, 100);
            // Leaving the clock at 09:42 ends the minute chart's day at 09:42.
            server.Clock = () => Day + new TimeSpan(9, 42, 0);
        }

        /// <summary>
        /// Orders a bar as open, high, low, close, volume so one assertion compares a whole bar.
        /// </summary>
        private static decimal[] Bar(Kentity bar)
        {
            return new[] { bar["open"].AsMoney(), bar["high"].AsMoney(), bar["low"].AsMoney(), bar["close"].AsMoney(), bar["volume"].AsMoney() };
        }

        [Fact]
        public void ThePeriodChosenLoadsTheGoodsBarsIntoTheViewModel()
        {
            TradeTheMorning();
            KLineViewModel vm = new KLineViewModel();
            int drawn = 0;
            vm.initialComplete += () => drawn++;

            vm.RefreshCurrentStock(goods);
            // The default period is the day.
            Assert.Equal(Peroid.Peroid_Day, vm.KlineType);
            Assert.Equal(new[] { 67.00m, 67.00m, 67.00m, 67.00m, 500m }, Bar(vm.StockKLineInfo.KentityList[vm.StockKLineInfo.Count - 2]));
            // Today's day bar takes all seven deals: first price 68.00, high 69.00, low 67.80,
            // last 68.60, volume 100+200+100+100+100+100+100 = 800.
            Assert.Equal(new[] { 68.00m, 69.00m, 67.80m, 68.60m, 800m }, Bar(vm.StockKLineInfo.KentityList.Last()));

            // The period menu's 5-minute item.
            vm.OblistPeriod.Single(p => p.Header == "5分钟").Command.Execute(null);
            Assert.Equal(Peroid.Peroid_Minute5, vm.KlineType);
            // initialComplete fires once for the load and once for the period change.
            Assert.Equal(2, drawn);
            List<Kentity> bars = vm.StockKLineInfo.KentityList;
            // The seed's 2024-03-11 bar comes right before today's three, with no empty bars
            // between them.
            Assert.Equal(new long[] { 202403111015, 202403180935, 202403180940, 202403180945 }, bars.Skip(bars.Count - 4).Select(b => b.date_time));
            Assert.Equal(new[] { 68.00m, 68.50m, 67.80m, 68.20m, 500m }, Bar(bars[bars.Count - 3]));
            Assert.Equal(new[] { 69.00m, 69.00m, 68.90m, 68.90m, 200m }, Bar(bars[bars.Count - 2]));
            Assert.Equal(new[] { 68.60m, 68.60m, 68.60m, 68.60m, 100m }, Bar(bars[bars.Count - 1]));

            // A goods the server does not know draws no bars.
            vm.RefreshCurrentStock(new CCERStock { ProdCode = "NOSUCH", HqTypeCode = "CTS.SB01" });
            Assert.Equal(0, vm.StockKLineInfo.Count);
            // Even the empty load fires initialComplete, so the count reaches 3.
            Assert.Equal(3, drawn);
        }

        [Fact]
        public void TheTimeChartHasAPointEachMinuteOfTheDaySoFar()
        {
            TradeTheMorning();
            TrendChartViewModel vm = new TrendChartViewModel { MarketDate = Day };
            int drawn = 0;
            vm.initialComplete += () => drawn++;

            vm.RefreshCurrentStock(goods);
            Assert.Equal(1, drawn);
            // For a clock at 09:42 the view model gives 12 points, stamped at 09:31 through 09:42.
            Assert.Equal(Enumerable.Range(0, 12).Select(i => Day.AddHours(9).AddMinutes(31 + i)), vm.StockTrendInfo.Select(p => p.Time));
            // Each point holds the deals of the minute before its stamp: 09:32 holds the 09:31:10
            // deal at 68.50 x200. A minute without deals repeats the last price with amount 0, as
            // at 09:33.
            Assert.Equal(new[] { 68.00m, 68.50m, 68.50m, 67.80m, 68.20m, 68.20m, 69.00m, 69.00m, 68.90m, 68.90m, 68.90m, 68.60m },
                vm.StockTrendInfo.Select(p => p.Quotation.Last));
            Assert.Equal(new[] { 100m, 200m, 0m, 100m, 100m, 0m, 100m, 0m, 100m, 0m, 0m, 100m }, vm.StockTrendInfo.Select(p => p.Minute.business_amount));
        }

        [Fact]
        public void TheRealTimeExportWritesEachGridRow()
        {
            var grid = new GridWindow.Grid
            {
                Columns = { new GridWindow.Column("Last"), new GridWindow.Column(null), new GridWindow.Column("Change") },
                Items = { new GridWindow.Row { Last = "68.60", Change = "+1.60" }, new GridWindow.Row { Last = "52.00", Change = null } }
            };
            string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "realtime.txt");
            // ExportRealTime is static and non-public, so it is found by reflection through the
            // assembly that holds QFormula.
            MethodInfo export = typeof(QFormula).Assembly.GetType("LANVOVIK.Mkt.AnalyseStock.Helper.ExportHelper")
                .GetMethod("ExportRealTime", BindingFlags.NonPublic | BindingFlags.Static);

            export.Invoke(null, new object[] { new GridWindow { dg = grid }, file });
            string[] lines = File.ReadAllLines(file);
            // The header is a fixed fourteen titles plus _row, whatever columns the grid has.
            Assert.Equal("现价\t涨跌幅\t涨跌额\t昨收\t涨速\t振幅\t总市值\t市盈率\t流通市值\t股本\t流通股\tROE\t规模\tEPS\t_row", lines[0]);
            // The values follow the bound columns in order. The column without a binding adds no
            // field, twelve empty fields pad the row to the header, and the row's index comes
            // last.
            Assert.Equal("68.60\t+1.60\t\t\t\t\t\t\t\t\t\t\t\t\t0", lines[1]);
            // A null Change is written as an empty field.
            Assert.Equal("52.00\t\t\t\t\t\t\t\t\t\t\t\t\t\t1", lines[2]);
            Assert.Equal(3, lines.Length);
        }

        /// <summary>A real-time window as ExportRealTime reads it: its grid (dg), the grid's rows and its columns' binding paths.</summary>
        public class GridWindow
        {
            public Grid dg { get; set; }

            public class Grid { public List<object> Items { get; } = new List<object>(); public List<Column> Columns { get; } = new List<Column>(); }
            /// <summary>
            /// A null path gives a column with no Binding, the case the export passes over.
            /// </summary>
            public class Column { public Column(string path) { Binding = path == null ? null : new ColumnBinding { Path = new BindingPath { Path = path } }; } public ColumnBinding Binding { get; } }
            public class ColumnBinding { public BindingPath Path { get; set; } }
            public class BindingPath { public string Path { get; set; } }
            /// <summary>
            /// The property names match the column paths Last and Change.
            /// </summary>
            public class Row { public string Last { get; set; } public string Change { get; set; } }
        }
    }
}
