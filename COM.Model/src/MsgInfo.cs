namespace COM.Model
{
    /// <summary>
    /// A notice or mail as read from the T2 lists: the main window's system notice (sender, reader,
    /// read status, code in Message, content) and the message center's rows (Index the number, Read the flag).
    /// </summary>
    public class MsgInfo
    {
        public string SenderName { get; set; }
        public string Reciver { get; set; }
        public string ReciverName { get; set; }
        public string ReadStatus { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string GmtCreate { get; set; }
        public string MsgType { get; set; }
        public string Content { get; set; }

        public string Read { get; set; }
        public string Index { get; set; }
        public string Time { get; set; }
    }
}
