using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alnonex.Framework.H5Service
{
    /// <summary>
    /// One TCP link to the H5 quote server. A frame is a 4-byte big-endian length, then that many
    /// bytes of UTF-8 JSON. Requests carry a seq from 1 up and the reply repeats it; frames with
    /// seq 0 are pushes, handed to Pushed in arrival order on the callback thread.
    /// </summary>
    internal sealed class H5Connection : IDisposable
    {
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly object writeLock = new object();
        private readonly ConcurrentDictionary<int, Waiter> waiters = new ConcurrentDictionary<int, Waiter>();
        private int lastSeq;
        private int closed;

        public string Host { get; }
        public ushort Port { get; }

        /// <summary>A push: its method ("push.spot" ...) and data.</summary>
        public event Action<string, JToken> Pushed;

        /// <summary>Raised once when the server or the network ends the link, not on Dispose.</summary>
        public event Action<H5Connection> Lost;

        private sealed class Waiter
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim(false);
            public JObject Reply;
        }

        private H5Connection(TcpClient client, string host, ushort port)
        {
            this.client = client;
            stream = client.GetStream();
            Host = host;
            Port = port;
            new Thread(ReadLoop) { IsBackground = true, Name = "H5 link " + host + ":" + port }.Start();
        }

        public static H5Connection Open(string host, ushort port, int timeout)
        {
            TcpClient tcp = new TcpClient();
            try
            {
                IAsyncResult connecting = tcp.BeginConnect(host, port, null, null);
                if (!connecting.AsyncWaitHandle.WaitOne(timeout))
                {
                    throw new TimeoutException($"H5 server {host}:{port} did not answer in {timeout} ms");
                }
                tcp.EndConnect(connecting);
                tcp.NoDelay = true;
                return new H5Connection(tcp, host, port);
            }
            catch
            {
                tcp.Close();
                throw;
            }
        }

        public bool Connected => closed == 0;

        /// <summary>
        /// Sends one request and waits for its reply frame {seq, error_no, error_info, data}.
        /// Throws TimeoutException when the link is busy past sendTimeout or no reply comes in
        /// timeout, IOException when the link is down.
        /// </summary>
        public JObject Send(string method, object parameters, int timeout, int sendTimeout = Timeout.Infinite)
        {
            int seq = Interlocked.Increment(ref lastSeq);
            Waiter waiter = new Waiter();
            waiters[seq] = waiter;
            try
            {
                if (!Connected)
                {
                    throw new IOException("H5 link to " + Host + ":" + Port + " is closed");
                }
                string json = JsonConvert.SerializeObject(new JObject
                {
                    ["seq"] = seq,
                    ["method"] = method,
                    ["params"] = parameters == null ? new JObject() : JToken.FromObject(parameters)
                });
                byte[] body = Encoding.UTF8.GetBytes(json);
                byte[] frame = new byte[4 + body.Length];
                frame[0] = (byte)(body.Length >> 24);
                frame[1] = (byte)(body.Length >> 16);
                frame[2] = (byte)(body.Length >> 8);
                frame[3] = (byte)body.Length;
                Buffer.BlockCopy(body, 0, frame, 4, body.Length);
                if (!Monitor.TryEnter(writeLock, sendTimeout))
                {
                    throw new TimeoutException("H5 " + method + ": the link stayed busy");
                }
                try
                {
                    stream.Write(frame, 0, frame.Length);
                }
                finally
                {
                    Monitor.Exit(writeLock);
                }
                if (!waiter.Done.Wait(timeout))
                {
                    throw new TimeoutException($"H5 {method}: no reply in {timeout} ms");
                }
                if (waiter.Reply == null)
                {
                    throw new IOException("H5 link to " + Host + ":" + Port + " closed before the reply to " + method);
                }
                return waiter.Reply;
            }
            finally
            {
                waiters.TryRemove(seq, out _);
            }
        }

        private void ReadLoop()
        {
            try
            {
                byte[] head = new byte[4];
                while (ReadExactly(head))
                {
                    int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
                    byte[] body = new byte[length];
                    if (!ReadExactly(body))
                    {
                        break;
                    }
                    JObject frame = JObject.Parse(Encoding.UTF8.GetString(body));
                    int seq = frame.Value<int?>("seq") ?? 0;
                    if (seq == 0)
                    {
                        string method = frame.Value<string>("method");
                        JToken data = frame["data"];
                        CallbackQueue.Post(() => Pushed?.Invoke(method, data));
                    }
                    else if (waiters.TryGetValue(seq, out Waiter waiter))
                    {
                        waiter.Reply = frame;
                        waiter.Done.Set();
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (JsonException)
            {
            }
            if (Close())
            {
                CallbackQueue.Post(() => Lost?.Invoke(this));
            }
        }

        private bool ReadExactly(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        /// <summary>Ends the link and wakes every waiting request; true the first time.</summary>
        private bool Close()
        {
            if (Interlocked.Exchange(ref closed, 1) != 0)
            {
                return false;
            }
            client.Close();
            foreach (Waiter waiter in waiters.Values)
            {
                waiter.Done.Set();
            }
            return true;
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>
    /// The one worker thread that runs the client's events, pushes and async callbacks, in order
    /// and off the socket reader, so a handler may make requests of its own.
    /// </summary>
    internal static class CallbackQueue
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        static CallbackQueue()
        {
            new Thread(() =>
            {
                foreach (Action action in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.TraceError("H5 callback failed: " + ex);
                    }
                }
            })
            { IsBackground = true, Name = "H5 callbacks" }.Start();
        }

        public static void Post(Action action)
        {
            queue.Add(action);
        }
    }
}
