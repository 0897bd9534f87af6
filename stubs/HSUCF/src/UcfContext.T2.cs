// Stand-in for the HSUCF client framework's context (outside code), continued: the
// message-centre subscribers, which share the T2 link.
using HSUCF.Communication;

namespace HSUCF.WPF.Core
{
    public static partial class UcfContext
    {
        /// <summary>A new subscriber on the T2 link; <paramref name="timeout"/> bounds its cancel calls. Throws MC2Exception when T2 is not connected.</summary>
        public static IMC2Subscriber GetSubscriber(string name, int timeout)
        {
            return T2.NewSubscriber(timeout);
        }
    }
}
