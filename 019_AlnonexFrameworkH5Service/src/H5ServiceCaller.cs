using System;

namespace Alnonex.Framework.H5Service
{
    /// <summary>
    /// The calls to the H5 quote server. The link itself (login, requests) belongs to the H5 client,
    /// which adds its members to this class; until it is there, no request can be sent.
    /// </summary>
    public static partial class H5ServiceCaller
    {
        /// <summary>
        /// Fetches the named file of a market. With the CRC of the copy already held, the server
        /// sends no bytes when its file is unchanged.
        /// </summary>
        public static MsgFile GetMsgFile(string mic, int fileType, string fileName, int timeout, uint crc, int waitTime, string encoding)
        {
            throw new InvalidOperationException("H5 not connected");
        }
    }
}
