// Stand-in for the exchange's servers (outside code): one loopback listener and its links. Each
// frame is a 4-byte big-endian length and UTF-8 JSON; every request frame carries "seq" and is
// answered by a frame with the same "seq"; pushes carry "seq":0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    internal class Connection
    {
        private readonly TcpClient tcp;
        private readonly object writeLock = new object();

        public Connection(TcpClient tcp)
        {
            this.tcp = tcp;
        }

        /// <summary>Topics this link subscribed to, with the field values a push must carry.</summary>
        public Dictionary<string, JObject> Subscriptions { get; } = new Dictionary<string, JObject>();

        public void Send(JObject frame)
        {
            byte[] body = Encoding.UTF8.GetBytes(frame.ToString(Formatting.None));
            byte[] bytes = new byte[body.Length + 4];
            bytes[0] = (byte)(body.Length >> 24);
            bytes[1] = (byte)(body.Length >> 16);
            bytes[2] = (byte)(body.Length >> 8);
            bytes[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, bytes, 4, body.Length);
            try
            {
                lock (writeLock)
                    tcp.GetStream().Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                Close();
            }
        }

        /// <summary>The next frame, or null when the link closed.</summary>
        public JObject Read()
        {
            byte[] head = ReadExactly(4);
            if (head == null)
                return null;
            int length = head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3];
            byte[] body = length < 0 ? null : ReadExactly(length);
            return body == null ? null : JObject.Parse(Encoding.UTF8.GetString(body));
        }

        public void Close() => tcp.Close();

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int n = tcp.GetStream().Read(buffer, done, count - done);
                if (n <= 0)
                    return null;
                done += n;
            }
            return buffer;
        }
    }

    /// <summary>A loopback listener: each link gets a thread that answers its frames with <c>handle</c>.</summary>
    internal class Listener
    {
        private readonly TcpListener listener;
        private readonly Func<Connection, JObject, JObject> handle;
        private readonly Action<Connection, bool> linkChanged;
        private readonly List<Connection> links = new List<Connection>();

        public Listener(int port, Func<Connection, JObject, JObject> handle, Action<Connection, bool> linkChanged = null)
        {
            this.handle = handle;
            this.linkChanged = linkChanged;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "listener " + Port }.Start();
        }

        public int Port { get; }

        public void Stop()
        {
            listener.Stop();
            lock (links)
            {
                foreach (Connection link in links)
                    link.Close();
                links.Clear();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    Connection link = new Connection(listener.AcceptTcpClient());
                    lock (links)
                        links.Add(link);
                    new Thread(() => Serve(link)) { IsBackground = true, Name = "link " + Port }.Start();
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
            }
        }

        private void Serve(Connection link)
        {
            linkChanged?.Invoke(link, true);
            try
            {
                JObject frame;
                while ((frame = link.Read()) != null)
                {
                    JObject reply = handle(link, frame);
                    reply.AddFirst(new JProperty("seq", frame["seq"]));
                    link.Send(reply);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is JsonException || ex is InvalidOperationException)
            {
            }
            link.Close();
            lock (links)
                links.Remove(link);
            linkChanged?.Invoke(link, false);
        }
    }
}
