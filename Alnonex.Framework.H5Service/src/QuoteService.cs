using System;
using System.Data;
using System.Threading;
using Alnonex.Framework.H5Service;

namespace Alnonex.Service.H5Sdk
{
    /// <summary>
    /// The quote link's state and events. Every event is raised on the client's callback thread
    /// (never the caller's); handlers marshal to the UI themselves.
    /// </summary>
    public static class QuoteService
    {
        /// <summary>Logged in and the link is up.</summary>
        public static bool connectStatic { get; internal set; }

        /// <summary>The link is up and logged in (after H5LoginIn or a reconnect).</summary>
        public static event EventHandler OnConnectSuccess;

        /// <summary>The server could not be reached, or the link dropped.</summary>
        public static event EventHandler OnConnectFail;

        /// <summary>The reconnects after a drop all failed.</summary>
        public static event EventHandler OnReConnectNtimesFail;

        /// <summary>The server refused the login; the text is its error_info.</summary>
        public static event Action<string> OnH5ErrorData;

        /// <summary>The server's name, after each login.</summary>
        public static event Action<string> ServerNameInitComplate;

        /// <summary>The goods names asked for by Querey: a table of goods_code, goods_name.</summary>
        public static event Func<DataTable, bool> OninitComplete;

        /// <summary>
        /// Asks the server once for the full names of its goods; OninitComplete gets them.
        /// </summary>
        public static void Querey()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                DataTable names = H5ServiceCaller.GetGoodsNames();
                if (names != null)
                {
                    CallbackQueue.Post(() => OninitComplete?.Invoke(names));
                }
            });
        }

        internal static void RaiseConnectSuccess(string serverName)
        {
            CallbackQueue.Post(() =>
            {
                ServerNameInitComplate?.Invoke(serverName);
                OnConnectSuccess?.Invoke(null, EventArgs.Empty);
            });
        }

        internal static void RaiseConnectFail()
        {
            CallbackQueue.Post(() => OnConnectFail?.Invoke(null, EventArgs.Empty));
        }

        internal static void RaiseReConnectNtimesFail()
        {
            CallbackQueue.Post(() => OnReConnectNtimesFail?.Invoke(null, EventArgs.Empty));
        }

        internal static void RaiseH5ErrorData(string errorInfo)
        {
            CallbackQueue.Post(() => OnH5ErrorData?.Invoke(errorInfo));
        }
    }
}
