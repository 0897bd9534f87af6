// Stand-in for the HSUCF event aggregator (outside code): UcfContext.EventAggregator hands a
// published message to every subscriber that implements IHandle of the message's type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace HSUCF.WPF.Core
{
    /// <summary>A receiver of messages of type T; srcHandleID tells what the message is about.</summary>
    public interface IHandle<T>
    {
        void MsgHandle(T value, string srcHandleID);
    }

    public class EventAggregator
    {
        private readonly List<WeakReference> subscribers = new List<WeakReference>();

        public void Subscribe(object subscriber)
        {
            lock (subscribers)
            {
                if (!subscribers.Any(s => s.Target == subscriber))
                    subscribers.Add(new WeakReference(subscriber));
            }
        }

        public void Unsubscribe(object subscriber)
        {
            lock (subscribers)
                subscribers.RemoveAll(s => s.Target == null || s.Target == subscriber);
        }

        /// <summary>Hands the message to each IHandle&lt;T&gt; subscriber, on a pool thread when asynchronous.</summary>
        public void Publish<T>(T message, bool asynchronous = false, string srcHandleID = null)
        {
            List<IHandle<T>> handlers;
            lock (subscribers)
            {
                subscribers.RemoveAll(s => s.Target == null);
                handlers = subscribers.Select(s => s.Target).OfType<IHandle<T>>().ToList();
            }
            foreach (var handler in handlers)
            {
                if (asynchronous)
                    Task.Run(() => handler.MsgHandle(message, srcHandleID));
                else
                    handler.MsgHandle(message, srcHandleID);
            }
        }
    }

    public static partial class UcfContext
    {
        public static EventAggregator EventAggregator { get; } = new EventAggregator();
    }
}
