using System;
using System.IO;
using COM.T2;
using COM.XmlOperate;
using ExchangeServer;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The start every server test shares: the shipped settings read from the test folder, the server
    /// replacement on free loopback ports, and the program's T2 client connected to it (Init + Connect, as the
    /// login window does once its licence check has passed).
    /// </summary>
    internal static class TestServer
    {
        public static Exchange Start(bool initialXml = false)
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            WindowsPaths.LinkShippedFiles();
            if (initialXml)
                XmlGlobal.InitialXml();
            T2FuncPara.ReadT2Para(@"Config\sys\DataConfig\Function.xml");
            Exchange server = Exchange.Start(0, 0);
            Connect(UcfContext.T2, server);
            return server;
        }

        public static void Connect(T2DataHandler t2, Exchange server)
        {
            t2.Init(@"Config\sys\Communication\t2sdk.ini", false);
            t2.Configuration.Servers = "127.0.0.1:" + server.T2Port;
            t2.Connect(10000);
        }

        /// <summary>Logs the seed's trader01 in through the program's own login call.</summary>
        public static void LoginTrader01()
        {
            string msg = string.Empty;
            Assert.True(T2Operate.CheckLogin("", "trader01", "Trade#2024a", "", "trader01pcClient", ref msg), msg);
        }
    }
}
