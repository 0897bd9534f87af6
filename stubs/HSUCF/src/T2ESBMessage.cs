// Stand-in for the HSUCF T2 message (outside code): one request to the trade server by function id;
// once answered it holds the reply's error number, error text and packed body.
namespace HSUCF.Communication
{
    public interface IT2ESBMessage
    {
        int FunctionId { get; }
        int SystemNo { get; set; }

        /// <summary>0 when the reply came back over the link; otherwise the link failed.</summary>
        int ReturnCode { get; }

        /// <summary>The server's error number; 0 is success.</summary>
        int ErrorNo { get; }
        string ErrorInfo { get; }

        /// <summary>The reply body in the packed form that T2UnPacker reads.</summary>
        byte[] MsgBody { get; }
    }

    public class T2ESBMessage : IT2ESBMessage
    {
        public T2ESBMessage(int functionId) { FunctionId = functionId; }
        public int FunctionId { get; }
        public int SystemNo { get; set; }
        public int ReturnCode { get; internal set; }
        public int ErrorNo { get; internal set; }
        public string ErrorInfo { get; internal set; } = string.Empty;
        public byte[] MsgBody { get; internal set; }
    }
}
