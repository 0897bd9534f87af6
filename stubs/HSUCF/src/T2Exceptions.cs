// Stand-in for the HSUCF communication exceptions (outside code): a failed T2 request, a failed
// link, an unreadable packed body and a failed message-centre subscription.
using System;

namespace HSUCF.Communication
{
    public class T2Exception : Exception
    {
        public T2Exception(string errorInfo, int errorNo = -1) : base(errorInfo) { ErrorInfo = errorInfo; ErrorNo = errorNo; }
        public string ErrorInfo { get; }
        public int ErrorNo { get; }
    }

    public class T2CommunicationException : Exception
    {
        public T2CommunicationException(string errorInfo, Exception inner = null) : base(errorInfo, inner) { ErrorInfo = errorInfo; }
        public string ErrorInfo { get; }
    }

    public class T2UnPackerException : Exception
    {
        public T2UnPackerException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class MC2Exception : Exception
    {
        public MC2Exception(string message) : base(message) { }
    }
}
