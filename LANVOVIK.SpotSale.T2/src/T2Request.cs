using System.Collections.Generic;
using System.Data;
using COM.Model;
using COM.T2;
using COM.Utils;
using HSUCF.Communication;

namespace LANVOVIK.SpotSale.T2
{
    /// <summary>
    /// Sends the trade requests of both T2Func classes. Each request is recorded for the T2 message
    /// viewer (T2Helper.AddCMDInfo); the callers of a query hand its reply on with
    /// T2Helper.ChangeCMDDateTable, a submit hands on its own.
    /// </summary>
    internal static class T2Request
    {
        /// <summary>The keys every request starts with: the signed-in user.</summary>
        internal static List<string> Keys(params string[] keys)
        {
            List<string> list = new List<string>() { "user_id" };
            list.AddRange(keys);
            return list;
        }

        internal static List<object> Values(params object[] values)
        {
            List<object> list = new List<object>() { GlobalData.UserId };
            list.AddRange(values);
            return list;
        }

        /// <summary>Prices go out in hundredths, as the replies carry them: 52.5 is sent as 5250.</summary>
        internal static long Fen(decimal price)
        {
            return (long)decimal.Round(price * 100, System.MidpointRounding.AwayFromZero);
        }

        /// <summary>True when the query was sent; the reply (null when it failed) goes to the callback.</summary>
        internal static bool Query(int functionId, string name, List<string> keys, List<object> values, OnReceivedDataTableDelegate callback)
        {
            T2Helper.AddCMDInfo(functionId, name, keys, values);
            return T2Utils.AsyncGetDataTable(functionId, name, callback, keys, values);
        }

        /// <summary>A page of a query: rows from index on, at most T2Data.OnceQueryAmount of them.</summary>
        internal static bool QueryPage(int functionId, string name, List<string> keys, List<object> values, int index, OnReceivedDataTableDelegate callback)
        {
            keys.AddRange(new[] { "position", "request_num" });
            values.AddRange(new object[] { index, T2Data.OnceQueryAmount });
            return Query(functionId, name, keys, values, callback);
        }

        /// <summary>
        /// Waits for the reply. True when the server took the request; otherwise result holds the
        /// server's reason (or the link's failure).
        /// </summary>
        internal static bool Submit(int functionId, string name, List<string> keys, List<object> values, out string result, out DataTable dt)
        {
            T2Helper.AddCMDInfo(functionId, name, keys, values);
            T2Exception t2ex = null;
            string errorInfo = string.Empty;
            dt = T2Operate.SyncSendT2(functionId, name, keys, values, ref t2ex, ref errorInfo);
            T2Helper.ChangeCMDDateTable(functionId, dt);
            result = t2ex != null ? t2ex.ErrorInfo : dt == null ? errorInfo : string.Empty;
            return dt != null && dt.Rows.Count > 0;
        }
    }
}
