namespace Alnonex.Framework.H5Service
{
    /// <summary>
    /// A file fetched from the H5 quote server: its bytes and CRC, or the error number.
    /// </summary>
    public class MsgFile
    {
        /// <summary>0 when the server answered; any other value is an error.</summary>
        public int ErrorNo { get; set; }

        /// <summary>The file's bytes; empty when the server's CRC equals the one asked with.</summary>
        public byte[] OriginalData { get; set; }

        public uint CRC { get; set; }
    }
}
