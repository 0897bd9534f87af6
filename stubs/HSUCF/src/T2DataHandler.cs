// Stand-in for the HSUCF T2 communication client (outside code): the link to the trade server.
// Init reads the server address from t2sdk.ini, Connect opens a TCP link to it and raises
// OnRegister, a link closed by the other side raises OnClose. A link set up with the local
// licence (Init with withLicense) is refused with a licence error, as by a licence server that
// always refuses. Each frame is a 4-byte big-endian
// length and UTF-8 JSON: a request {"seq":n,"func":id,"keys":[..],"values":[..]} is answered by
// {"seq":n,"error_no":0,"error_info":"","columns":[..],"rows":[[..]]}; a push
// {"seq":0,"topic":"..","columns":[..],"rows":[[..]]} goes to the subscribers of its topic.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using HSUCF.WPF.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HSUCF.Communication
{
    public delegate void OnReceivedDataTableDelegate(IT2ESBMessage esbmsg, DataTable dt);

    public delegate void OnCloseEventHandler(object sender, EventArgs e);

    public interface IT2DataHandler
    {
        event EventHandler OnRegister;
        event OnCloseEventHandler OnClose;
        T2Configuration Configuration { get; set; }
        bool Connected { get; }
        void Init(string iniPath, bool withLicense);
        void SaveConfiguration(bool toFile);
        void Connect(int timeout);
        IT2Packer GetT2Packer();
        void ReleaseT2Packer(IT2Packer packer);
        IT2ESBMessage SyncSend(int functionId, IT2Packer packer, int timeout);
        void ReleaseT2Esbmsg(IT2ESBMessage esbmsg);
        IT2UnPacker GetT2UnPacker(byte[] body);
        void ReleaseT2UnPacker(IT2UnPacker unpacker);
    }

    public class T2DataHandler : IT2DataHandler, IDisposable
    {
        private class Pending
        {
            public T2ESBMessage Message;
            public JObject Reply;
            public bool IsAsync;
            public OnReceivedDataTableDelegate Callback;
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
        }

        private readonly object sync = new object();
        private readonly object writeLock = new object();
        private readonly Dictionary<int, Pending> pending = new Dictionary<int, Pending>();
        private readonly List<MC2Subscriber> subscribers = new List<MC2Subscriber>();
        private TcpClient client;
        private string iniPath;
        private int seq;
        private volatile bool connected;
        private bool localLicense;

        public event EventHandler OnRegister;
        public event OnCloseEventHandler OnClose;

        public T2Configuration Configuration { get; set; } = new T2Configuration();
        public bool Connected => connected;
        public string ServerAddress { get; private set; } = string.Empty;

        /// <summary>This end of the link, "host:port".</summary>
        public string SelfAddress { get; private set; } = string.Empty;

        /// <summary>Reads the settings from the ini (a relative path is taken from the working folder, else the program's).</summary>
        public void Init(string iniPath, bool withLicense)
        {
            string path = iniPath.Replace('\\', Path.DirectorySeparatorChar);
            if (!Path.IsPathRooted(path) && !File.Exists(path))
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            try
            {
                Configuration = T2Configuration.Load(path, withLicense);
                this.iniPath = path;
                localLicense = withLicense;
            }
            catch (IOException ex)
            {
                throw new T2CommunicationException("cannot read " + iniPath, ex);
            }
        }

        /// <summary>The configuration in force is used by the next Connect; with <paramref name="toFile"/> it is also written to the ini.</summary>
        public void SaveConfiguration(bool toFile)
        {
            if (toFile && iniPath != null)
                Configuration.Save(iniPath);
        }

        public void Connect(int timeout)
        {
            if (localLicense)
                throw new T2CommunicationException("licence refused: the local licence is not valid");
            if (connected)
                return;
            if (!Configuration.TryGetServer(out string host, out int port))
                throw new T2CommunicationException("no server in the T2 configuration");
            TcpClient tcp = new TcpClient();
            try
            {
                if (!tcp.ConnectAsync(host, port).Wait(timeout))
                    throw new T2CommunicationException("T2 connect timed out: " + host + ":" + port);
            }
            catch (Exception ex) when (!(ex is T2CommunicationException))
            {
                tcp.Close();
                throw new T2CommunicationException("T2 connect failed: " + host + ":" + port, ex);
            }
            catch
            {
                tcp.Close();
                throw;
            }
            IPEndPoint self = (IPEndPoint)tcp.Client.LocalEndPoint;
            lock (sync)
            {
                client = tcp;
                ServerAddress = host + ":" + port;
                SelfAddress = self.Address + ":" + self.Port;
                connected = true;
            }
            new Thread(() => ReadLoop(tcp)) { IsBackground = true, Name = "T2 link" }.Start();
            OnRegister?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Closes the link without raising OnClose.</summary>
        public void Disconnect()
        {
            TcpClient tcp;
            lock (sync)
                tcp = client;
            if (tcp != null)
                Drop(tcp, false);
        }

        public void Dispose()
        {
            Disconnect();
            lock (sync)
                subscribers.Clear();
        }

        public IT2ESBMessage GetT2Esbmsg(int functionId, int branchNo = -1, int systemNo = -1, int subSystemNo = -1, int companyId = -1)
        {
            return new T2ESBMessage(functionId) { SystemNo = systemNo };
        }

        // Messages, packers and unpackers are plain objects here: there is no pool to give them back to.
        public void ReleaseT2Esbmsg(IT2ESBMessage esbmsg)
        {
        }

        public IT2Packer GetT2Packer() => new T2Packer();

        public void ReleaseT2Packer(IT2Packer packer)
        {
        }

        public IT2UnPacker GetT2UnPacker(byte[] body) => new T2UnPacker(body);

        public void ReleaseT2UnPacker(IT2UnPacker unpacker)
        {
        }

        /// <summary>Sends the request and waits for its reply; a reply with an error number throws T2Exception.</summary>
        public DataTable GetDataTable(IT2ESBMessage esbmsg, List<string> keys, List<object> values, List<string> captions = null, int timeout = 10000)
        {
            T2ESBMessage message = AsMessage(esbmsg);
            Wait(Send(Request(message.FunctionId, keys, values), message, false, null), timeout);
            if (message.ErrorNo != 0)
                throw new T2Exception(message.ErrorInfo, message.ErrorNo);
            DataTable dt = new T2UnPacker(message.MsgBody).ToDataTable();
            for (int i = 0; captions != null && i < captions.Count && i < dt.Columns.Count; i++)
                dt.Columns[i].Caption = captions[i];
            return dt;
        }

        /// <summary>Sends the request; the reply goes to <paramref name="callback"/> on a worker thread (a null table when it failed).</summary>
        public void AsyncGetDataTable(IT2ESBMessage esbmsg, OnReceivedDataTableDelegate callback, List<string> keys, List<object> values)
        {
            T2ESBMessage message = AsMessage(esbmsg);
            Send(Request(message.FunctionId, keys, values), message, true, callback);
        }

        /// <summary>Sends the packer's first row as the request; the caller reads the reply's error from the message.</summary>
        public IT2ESBMessage SyncSend(int functionId, IT2Packer packer, int timeout)
        {
            T2Packer body = (T2Packer)packer;
            T2ESBMessage message = new T2ESBMessage(functionId);
            try
            {
                Wait(Send(Request(functionId, body.Fields, body.Values.Take(body.Fields.Count).ToList()), message, false, null), timeout);
            }
            catch (T2Exception ex)
            {
                throw new T2CommunicationException(ex.ErrorInfo, ex);
            }
            return message;
        }

        internal MC2Subscriber NewSubscriber(int timeout)
        {
            if (!connected)
                throw new MC2Exception("T2 not connected");
            MC2Subscriber subscriber = new MC2Subscriber(this, timeout);
            lock (sync)
                subscribers.Add(subscriber);
            return subscriber;
        }

        internal void RemoveSubscriber(MC2Subscriber subscriber)
        {
            lock (sync)
                subscribers.Remove(subscriber);
        }

        /// <summary>Sends a frame of the subscriber and returns its reply; a failure throws T2Exception.</summary>
        internal JObject Call(JObject frame, int timeout)
        {
            Pending p = Send(frame, null, false, null);
            Wait(p, timeout);
            if (((int?)p.Reply["error_no"] ?? 0) != 0)
                throw new T2Exception((string)p.Reply["error_info"], (int)p.Reply["error_no"]);
            return p.Reply;
        }

        private static T2ESBMessage AsMessage(IT2ESBMessage esbmsg)
        {
            return esbmsg as T2ESBMessage ?? throw new T2Exception("no T2 message");
        }

        private static JObject Request(int functionId, IList<string> keys, IList<object> values)
        {
            if (keys.Count != values.Count)
                throw new T2Exception("function " + functionId + ": " + keys.Count + " keys and " + values.Count + " values");
            return new JObject
            {
                ["func"] = functionId,
                ["keys"] = new JArray(keys),
                ["values"] = new JArray(values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))
            };
        }

        private Pending Send(JObject frame, T2ESBMessage message, bool isAsync, OnReceivedDataTableDelegate callback)
        {
            Pending p = new Pending { Message = message, IsAsync = isAsync, Callback = callback };
            TcpClient tcp;
            int n;
            lock (sync)
            {
                if (!connected)
                    throw new T2Exception("T2 not connected");
                tcp = client;
                n = ++seq;
                pending[n] = p;
            }
            frame.AddFirst(new JProperty("seq", n));
            try
            {
                lock (writeLock)
                    T2Frame.Write(tcp.GetStream(), frame);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                lock (sync)
                    pending.Remove(n);
                Drop(tcp, true);
                throw new T2Exception("T2 send failed: " + ex.Message);
            }
            return p;
        }

        private void Wait(Pending p, int timeout)
        {
            if (p.Done.Wait(timeout))
                return;
            lock (sync)
            {
                foreach (var item in pending.Where(kv => kv.Value == p).ToList())
                    pending.Remove(item.Key);
            }
            throw new T2Exception("T2 request timed out");
        }

        private void ReadLoop(TcpClient tcp)
        {
            try
            {
                Stream stream = tcp.GetStream();
                JObject frame;
                while ((frame = T2Frame.Read(stream)) != null)
                {
                    int n = (int?)frame["seq"] ?? 0;
                    if (n == 0 && frame["topic"] != null)
                    {
                        Publish(frame);
                        continue;
                    }
                    Pending p;
                    lock (sync)
                    {
                        if (pending.TryGetValue(n, out p))
                            pending.Remove(n);
                    }
                    if (p != null)
                        Finish(p, frame, 0);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is JsonException || ex is InvalidOperationException)
            {
            }
            Drop(tcp, true);
        }

        private void Drop(TcpClient tcp, bool raise)
        {
            List<Pending> failed;
            lock (sync)
            {
                if (client != tcp)
                    return;
                client = null;
                connected = false;
                failed = pending.Values.ToList();
                pending.Clear();
            }
            tcp.Close();
            JObject closed = new JObject { ["error_no"] = -1, ["error_info"] = "T2 link closed" };
            foreach (Pending p in failed)
                Finish(p, closed, -1);
            if (raise)
                OnClose?.Invoke(this, EventArgs.Empty);
        }

        private static void Finish(Pending p, JObject reply, int returnCode)
        {
            p.Reply = reply;
            T2ESBMessage message = p.Message;
            if (message != null)
            {
                message.ReturnCode = returnCode;
                message.ErrorNo = (int?)reply["error_no"] ?? 0;
                message.ErrorInfo = (string)reply["error_info"] ?? string.Empty;
                JObject body = reply["columns"] != null
                    ? new JObject { ["columns"] = reply["columns"], ["rows"] = reply["rows"] ?? new JArray() }
                    : new JObject { ["columns"] = new JArray("error_no", "error_info"), ["rows"] = new JArray(new JArray(message.ErrorNo.ToString(), message.ErrorInfo)) };
                message.MsgBody = T2UnPacker.Pack(body);
            }
            if (!p.IsAsync)
            {
                p.Done.Set();
                return;
            }
            if (p.Callback == null)
                return;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    p.Callback(message, message.ReturnCode == 0 && message.ErrorNo == 0 ? new T2UnPacker(message.MsgBody).ToDataTable() : null);
                }
                catch (Exception ex)
                {
                    UcfContext.LogException(ex, "T2 callback " + message.FunctionId);
                }
            });
        }

        private void Publish(JObject frame)
        {
            string topic = (string)frame["topic"];
            byte[] data = T2UnPacker.Pack(new JObject { ["columns"] = frame["columns"], ["rows"] = frame["rows"] });
            MC2Subscriber[] targets;
            lock (sync)
                targets = subscribers.ToArray();
            foreach (MC2Subscriber subscriber in targets)
                subscriber.Deliver(topic, data);
        }
    }

    /// <summary>Frames of the link: a 4-byte big-endian length, then that many bytes of UTF-8 JSON.</summary>
    internal static class T2Frame
    {
        public static void Write(Stream stream, JObject frame)
        {
            byte[] body = Encoding.UTF8.GetBytes(frame.ToString(Formatting.None));
            byte[] bytes = new byte[body.Length + 4];
            bytes[0] = (byte)(body.Length >> 24);
            bytes[1] = (byte)(body.Length >> 16);
            bytes[2] = (byte)(body.Length >> 8);
            bytes[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, bytes, 4, body.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The next frame, or null when the link closed between frames.</summary>
        public static JObject Read(Stream stream)
        {
            byte[] head = ReadExactly(stream, 4);
            if (head == null)
                return null;
            int length = head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3];
            if (length < 0)
                throw new IOException("bad frame length");
            byte[] body = ReadExactly(stream, length) ?? throw new IOException("frame cut short");
            return JObject.Parse(Encoding.UTF8.GetString(body));
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0)
                    return done == 0 ? null : throw new IOException("frame cut short");
                done += n;
            }
            return buffer;
        }
    }
}
