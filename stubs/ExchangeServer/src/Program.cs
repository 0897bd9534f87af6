// Stand-in for the exchange's trade and quote servers (outside code): starts both loopback
// listeners on the ports of App.config (T2Port, H5Port) and serves until Ctrl+C.
using System;
using System.Configuration;
using System.Threading;

namespace ExchangeServer
{
    internal static class Program
    {
        private static void Main()
        {
            using (Exchange exchange = Exchange.Start(Port("T2Port", 9101), Port("H5Port", 9102)))
            {
                exchange.SmsSent += sms => Console.WriteLine("SMS to " + sms.Mobile + ": " + sms.Text);
                Console.WriteLine("T2 on 127.0.0.1:" + exchange.T2Port + ", H5 on 127.0.0.1:" + exchange.H5Port + "; Ctrl+C stops.");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
            }
        }

        private static int Port(string key, int fallback)
        {
            return int.TryParse(ConfigurationManager.AppSettings[key], out int port) ? port : fallback;
        }
    }
}
