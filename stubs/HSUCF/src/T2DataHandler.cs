// Stand-in for the HSUCF T2 communication client (outside code): request messages by function id,
// replies as DataTables. Until a server link is made it reports "not connected".
using System.Collections.Generic;
using System.Data;

namespace HSUCF.Communication
{
    public delegate void OnReceivedDataTableDelegate(IT2ESBMessage esbmsg, DataTable dt);

    public interface IT2ESBMessage
    {
        int FunctionId { get; }
        int SystemNo { get; set; }
    }

    public class T2Exception : System.Exception
    {
        public T2Exception(string errorInfo) : base(errorInfo) { ErrorInfo = errorInfo; }
        public string ErrorInfo { get; }
    }

    public class T2ESBMessage : IT2ESBMessage
    {
        public T2ESBMessage(int functionId) { FunctionId = functionId; }
        public int FunctionId { get; }
        public int SystemNo { get; set; }
    }

    public class T2DataHandler
    {
        public bool Connected { get; protected set; }

        public IT2ESBMessage GetT2Esbmsg(int functionId, int branchNo = -1, int systemNo = -1, int subSystemNo = -1, int companyId = -1)
        {
            return new T2ESBMessage(functionId);
        }

        public void ReleaseT2Esbmsg(IT2ESBMessage esbmsg)
        {
        }

        public DataTable GetDataTable(IT2ESBMessage esbmsg, List<string> keys, List<object> values, List<string> captions = null, int timeout = 10000)
        {
            if (!Connected)
                throw new T2Exception("T2 not connected");
            return null;
        }

        public void AsyncGetDataTable(IT2ESBMessage esbmsg, OnReceivedDataTableDelegate callback, List<string> keys, List<object> values)
        {
            if (!Connected)
                throw new T2Exception("T2 not connected");
        }
    }
}
