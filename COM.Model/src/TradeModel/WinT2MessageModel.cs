using System;
using System.Collections.Generic;
using System.Data;

namespace COM.Model.TradeModel
{
    /// <summary>
    /// A T2 request the message window lists: its function, keys and values, and the reply once it came.
    /// </summary>
    public class WinT2MessageModel
    {
        public int FunctionID { get; set; }
        public string Description { get; set; }
        public List<string> SendMsg { get; set; }
        public List<object> SendMsgValue { get; set; }
        public DateTime Date { get; set; }
        public DataTable AcceptMsg { get; set; }
    }
}
