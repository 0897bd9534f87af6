// Stand-in for the exchange's trade (T2) and quote (H5) servers (outside code, no registry serves
// them): one program with two loopback listeners, its state in memory, seeded from
// ExchangeData.json beside it. Every answer is computed from that state and the requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    /// <summary>A request the server turns down: its error number and text go back to the caller.</summary>
    public class Refusal : Exception
    {
        public Refusal(string errorInfo, int errorNo = -1) : base(errorInfo) { ErrorNo = errorNo; }
        public int ErrorNo { get; }
    }

    public partial class Exchange : IDisposable
    {
        private readonly object sync = new object();
        private readonly ExchangeData data;
        private Listener t2;
        private Listener h5;
        private Timer watch;

        public Exchange(ExchangeData data)
        {
            this.data = data;
            RegisterT2();
        }

        /// <summary>The program's folder, which holds its seed file and the Function.xml of the trade client.</summary>
        public static string Folder => AppDomain.CurrentDomain.BaseDirectory;

        public static string DataFile => Path.Combine(Folder, "ExchangeData.json");

        /// <summary>The server's clock: market status and code expiry follow it.</summary>
        public Func<DateTime> Clock { get; set; } = () => DateTime.Now;

        /// <summary>The texts sent to phones, in order.</summary>
        public List<Sms> Outbox { get; } = new List<Sms>();

        public event Action<Sms> SmsSent;

        public int T2Port => t2.Port;
        public int H5Port => h5.Port;

        /// <summary>Starts both listeners on 127.0.0.1 (port 0 takes a free port; the ports taken are in T2Port and H5Port).</summary>
        public static Exchange Start(int t2Port, int h5Port)
        {
            Exchange exchange = new Exchange(ExchangeData.Load(DataFile));
            try
            {
                exchange.t2 = new Listener(t2Port, exchange.HandleT2Frame, exchange.T2LinkChanged);
                exchange.h5 = new Listener(h5Port, exchange.HandleH5Frame, exchange.H5LinkChanged);
            }
            catch
            {
                exchange.Dispose();
                throw;
            }
            exchange.watch = new Timer(_ => exchange.WatchMarkets(), null, 0, 500);
            return exchange;
        }

        public void Dispose()
        {
            watch?.Dispose();
            t2?.Stop();
            h5?.Stop();
        }

        private JObject HandleH5Frame(Connection link, JObject frame)
        {
            try
            {
                JToken result = HandleH5(link, (string)frame["method"], frame["params"] as JObject ?? new JObject());
                return new JObject { ["error_no"] = 0, ["error_info"] = string.Empty, ["data"] = result };
            }
            catch (Refusal refusal)
            {
                return new JObject { ["error_no"] = refusal.ErrorNo, ["error_info"] = refusal.Message };
            }
        }

        private void SendSms(string mobile, string code, string text)
        {
            Sms sms = new Sms { Mobile = mobile, Code = code, Text = text };
            Outbox.Add(sms);
            SmsSent?.Invoke(sms);
        }
    }
}
