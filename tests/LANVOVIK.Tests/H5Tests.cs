using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using COM.Model;
using COM.T2;
using COM.XmlOperate;
using ExchangeServer;
using H5SDK.Connection;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// H5SDK.Connection's snapshot copy and the program's H5 calls, against the quote server replacement
    /// started in-process on free loopback ports. Each test connects as the program does once its
    /// licence check has passed: the settings files (MarketMic.xml gives the market numbers), the T2
    /// client (Init + Connect), through which the users trade, and the H5 login with the program's app
    /// key and secret.
    /// </summary>
    [Collection("Settings files")]
    public class H5Tests : IDisposable
    {
        private readonly Exchange server;

        public H5Tests()
        {
            server = TestServer.Start(initialXml: true);
            Assert.True(H5ServiceCaller.H5LoginIn("YOUR_H5_APPKEY", "YOUR_H5_APPSECRET", "127.0.0.1:" + server.H5Port));
        }

        public void Dispose()
        {
            UcfContext.T2.Disconnect();
            server.Dispose();
        }

        /// <summary>A listing order of a user in the listing (hang) trade; it deals with the crossing open orders.</summary>
        private static void Hang(string userId, string account, string goods, string bs, int price, int amount)
        {
            T2Exception error = null;
            string info = string.Empty;
            List<string> keys = new List<string> { "user_id", "trade_account", "goods_code", "entrust_amount", "entrust_price", "entrust_bs", "biz_type" };
            List<object> values = new List<object> { userId, account, goods, amount.ToString(), price.ToString(), bs, "10" };
            Assert.True(T2Operate.SyncSendT2(T2FuncPara.HangTrade, "test", keys, values, ref error, ref info) != null, error?.ErrorInfo);
        }

        [Fact]
        public void GetMarketListFillsTheCachesFromTheServersGoodsAndBoards()
        {
            Assert.Equal(string.Empty, SdkConnection.Instance.GetMarketList());

            Assert.True(SnapShotCaches.Instance.GetMarketInitFlag());
            MarketInfo cts = Assert.Single(SnapShotCaches.Instance.AllmarketList);
            Assert.Equal("CTS", cts.FinanceMic);
            Assert.Contains("CTS.SB01", SnapShotCaches.Instance.AllsnapshotList.Keys);
            Assert.Contains(SnapShotCaches.Instance.AllmarketStockList["CTS"], s => s.ProdCode == "CCER0001");
            Assert.Contains(GlobalData.T2StockInfoList, s => s.ProdCode == "CCER0001");
            Assert.Equal(cts.FinanceName, SnapShotCaches.Instance.GetMarketName("CTS"));
        }

        [Fact]
        public void CopyOfADiscontinuousMarketGivesAnUpAndADownTick()
        {
            // The listing market among the discontinuous ones (menu 11113), as the shipped SystemMenu.xml
            // gives it; set here so that the test does not rest on SdkConnection having read the menus.
            XmlGlobal.marketBelongList = new List<MarketBelong> { new MarketBelong { Name = "非连续交易", MenuID = 11113, MarketCode = "CTS" } };
            CCERStock stock = new CCERStock { ProdCode = "CCER0001", HqTypeCode = "CTS.SB01" };
            int marketNo = XmlGlobal.H5_Mic["CTS"];

            // The last deal of the seed is at 51.50.
            SnapShotCaches.Instance.copy(stock, H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, marketNo));
            Assert.Equal(51.50m, stock.LastPx);
            Assert.Equal(0, stock.ChangeCor);

            // trader03 buys 200 of trader01's listed sell at 52.50.
            Hang("10003", "C10003", "CCER0001", "1", 5250, 200);
            SnapShotCaches.Instance.copy(stock, H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, marketNo));
            Assert.Equal(52.50m, stock.LastPx);
            Assert.Equal(1, stock.ChangeCor);

            // trader01 sells 100 to trader03's listed buy at 51.50.
            Hang("10001", "C10001", "CCER0001", "2", 5150, 100);
            SnapShotCaches.Instance.copy(stock, H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, marketNo));
            Assert.Equal(51.50m, stock.LastPx);
            Assert.Equal(-1, stock.ChangeCor);
            // The discontinuous branch shows the settlement price (the day's average) and no volume.
            Assert.Equal(52.17m, stock.WavgPx);
            Assert.Equal(0m, stock.BusinessAmount);
            Assert.Equal(new[] { 51.50m, 52.50m }, new[] { stock.BidGroup[0].EntrustPx, stock.OfferGroup[0].EntrustPx });

            // The day's ticks, newest first, each flagged against the trade before it: 51.50 down, 52.50 the first.
            SpotData quote = H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, marketNo);
            H5ServiceCaller.SetLatestTick(quote, SearchDirection.Backward, 0);
            Assert.Equal(new[] { -1, 0 }, SnapShotCaches.Instance.copy(quote.Transactions).Select(t => t.PriceChgFlag));
        }
    }
}
