// Stand-in for the HSUCF message-centre subscriber (outside code). A subscriber shares the T2 link:
// Subscribe sends {"seq":n,"subscribe":topic,"filter":{field:value}}, CancelSubscribe sends
// {"seq":n,"unsubscribe":topic}, and each push of the server on a subscribed topic is handed to
// OnPublished on a worker thread, its rows packed as T2UnPacker reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HSUCF.WPF.Core;
using Newtonsoft.Json.Linq;

namespace HSUCF.Communication
{
    public delegate void OnReceivedPubMsgEventHandler(int subscribeID, byte[] data, SubscribeRecvData appendData);

    /// <summary>What a push brings besides its data; the callers only hand it on.</summary>
    public class SubscribeRecvData
    {
    }

    public interface IMC2SubscribeParameter : IDisposable
    {
        string TopicName { get; set; }
        bool FromNow { get; set; }
        bool Replace { get; set; }
        int SendInterval { get; set; }
        void SetFilter(string field, string value);
    }

    /// <summary>The topic and filter of a subscription. The server sends only what is published after the subscription.</summary>
    public class MC2SubscribeParameter : IMC2SubscribeParameter
    {
        internal Dictionary<string, string> Filter { get; } = new Dictionary<string, string>();
        public string TopicName { get; set; }
        public bool FromNow { get; set; }
        public bool Replace { get; set; }
        public int SendInterval { get; set; }

        public void SetFilter(string field, string value) => Filter[field] = value;

        public void Dispose() => Filter.Clear();
    }

    public interface IMC2Subscriber : IDisposable
    {
        event OnReceivedPubMsgEventHandler OnPublished;
        int Subscribe(IMC2SubscribeParameter parameter, uint timeout);
        void CancelSubscribe(string topic);
    }

    public class MC2Subscriber : IMC2Subscriber
    {
        private readonly T2DataHandler link;
        private readonly int timeout;
        private readonly Dictionary<int, string> topics = new Dictionary<int, string>();
        private static int lastId;

        internal MC2Subscriber(T2DataHandler link, int timeout)
        {
            this.link = link;
            this.timeout = timeout;
        }

        public event OnReceivedPubMsgEventHandler OnPublished;

        /// <summary>Subscribes to the parameter's topic and returns the subscription's id.</summary>
        public int Subscribe(IMC2SubscribeParameter parameter, uint timeout)
        {
            MC2SubscribeParameter para = (MC2SubscribeParameter)parameter;
            JObject filter = new JObject();
            foreach (var item in para.Filter)
                filter[item.Key] = item.Value;
            Call(new JObject { ["subscribe"] = para.TopicName, ["filter"] = filter }, (int)timeout);
            int id = Interlocked.Increment(ref lastId);
            lock (topics)
                topics[id] = para.TopicName;
            return id;
        }

        public void CancelSubscribe(string topic)
        {
            lock (topics)
            {
                foreach (int id in topics.Where(t => t.Value == topic).Select(t => t.Key).ToList())
                    topics.Remove(id);
            }
            Call(new JObject { ["unsubscribe"] = topic }, timeout);
        }

        public void Dispose()
        {
            lock (topics)
                topics.Clear();
            link.RemoveSubscriber(this);
        }

        internal void Deliver(string topic, byte[] data)
        {
            List<int> ids;
            lock (topics)
                ids = topics.Where(t => t.Value == topic).Select(t => t.Key).ToList();
            foreach (int id in ids)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        OnPublished?.Invoke(id, data, new SubscribeRecvData());
                    }
                    catch (Exception ex)
                    {
                        UcfContext.LogException(ex, "MC push " + topic);
                    }
                });
            }
        }

        private void Call(JObject frame, int wait)
        {
            try
            {
                link.Call(frame, wait);
            }
            catch (T2Exception ex)
            {
                throw new MC2Exception(ex.ErrorInfo);
            }
        }
    }
}
