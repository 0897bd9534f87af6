using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using COM.Model;
using COM.XmlOperate;
using ExchangeServer;
using H5SDK.Connection;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// 009's snapshot copy and the program's H5 calls, against the quote server replacement
    /// started in-process on free loopback ports. Each test logs in as the program does once its
    /// licence check has passed: the settings files (MarketMic.xml gives the market numbers), then the
    /// H5 login with the program's app key and secret.
    /// </summary>
    [Collection("Settings files")]
    public class H5Tests : IDisposable
    {
        private readonly Exchange server;

        public H5Tests()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            WindowsPaths.LinkShippedFiles();
            XmlGlobal.InitialXml();
            server = Exchange.Start(0, 0);
            Assert.True(H5ServiceCaller.H5LoginIn("YOUR_H5_APPKEY", "YOUR_H5_APPSECRET", "127.0.0.1:" + server.H5Port));
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void CopyOfADiscontinuousMarketGivesAnUpAndADownTick()
        {
            // The listing market among the discontinuous ones (menu 11113), as the shipped SystemMenu.xml
            // gives it; its reader builds MenuInfo, whose Visibility is WPF, so it cannot run on Mono.
            XmlGlobal.marketBelongList = new List<MarketBelong> { new MarketBelong { Name = "非连续交易", MenuID = 11113, MarketCode = "CTS" } };
            CCERStock stock = new CCERStock { ProdCode = "CCER0001", HqTypeCode = "CTS.SB01" };
            int marketNo = XmlGlobal.H5_Mic["CTS"];

            SnapShotCaches.Instance.copy(stock, H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, marketNo));
            Assert.Equal(52.00m, stock.LastPx);
            Assert.Equal(0, stock.ChangeCor);

            server.Trade("CCER0001", 5230, 200, 0);
            SnapShotCaches.Instance.copy(stock, H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, marketNo));
            Assert.Equal(52.30m, stock.LastPx);
            Assert.Equal(1, stock.ChangeCor);

            server.Trade("CCER0001", 5180, 100, 1);
            SnapShotCaches.Instance.copy(stock, H5ServiceCaller.GetSpotQuoteOne(stock.ProdCode, marketNo));
            Assert.Equal(51.80m, stock.LastPx);
            Assert.Equal(-1, stock.ChangeCor);
            // The discontinuous branch shows the settlement price (the day's average) and no volume.
            Assert.Equal(52.13m, stock.WavgPx);
            Assert.Equal(0m, stock.BusinessAmount);
        }

        [Fact]
        public void OneSpotQuoteOfAGoodsFollowsItsDeals()
        {
            SpotData spot = H5ServiceCaller.GetSpotQuoteOne("CCER0002", XmlGlobal.H5_Mic["CTS"]);
            Assert.Equal("CCER0002", spot.ProdCode);
            Assert.Equal(68.00m, spot.last);
            Assert.Equal(68.00m, spot.preClose);
            Assert.Equal(74.80m, spot.uppx);
            Assert.Equal(61.20m, spot.downpx);
            Assert.Equal(0m, spot.vol);
            Assert.Equal(new[] { 67.99m, 67.98m, 67.97m, 67.96m, 67.95m }, spot.bidInfos.Select(b => b.Price));
            Assert.Equal(new[] { 68.01m, 68.02m, 68.03m, 68.04m, 68.05m }, spot.offerInfos.Select(b => b.Price));

            server.Trade("CCER0002", 6850, 300, 0);
            server.Trade("CCER0002", 6900, 100, 0);
            spot = H5ServiceCaller.GetSpotQuoteOne("CCER0002", XmlGlobal.H5_Mic["CTS"]);
            Assert.Equal(69.00m, spot.last);
            Assert.Equal(68.50m, spot.open);
            Assert.Equal(69.00m, spot.high);
            Assert.Equal(400m, spot.vol);
            Assert.Equal(1.00m, spot.chg);
            Assert.Equal(68.99m, spot.bidInfos[0].Price);

            Assert.Null(H5ServiceCaller.GetSpotQuoteOne("NOSUCH", XmlGlobal.H5_Mic["CTS"]));
        }

        [Fact]
        public void ServerInfoGivesTheServersTime()
        {
            server.Clock = () => new DateTime(2024, 3, 15, 9, 30, 5);
            Assert.True(H5ServiceCaller.GetServerIpAndPort(out string ip, out ushort port, out string _));

            ServerInfo info = H5ServiceCaller.GetServerInfo(ip, port.ToString(), 5000);
            Assert.Equal(93005, info.SrvTime);
            Assert.Equal("现货行情服务", info.SrvName);
            Assert.Equal("CTS", info.FinanceGrp.Single().FinanceMic);
        }

        [Fact]
        public void GetLicenseFileIsRefused()
        {
            Assert.Equal(string.Empty, H5ServiceCaller.GetLicenseFile());
        }
    }
}
