/*
 * Loads XML documents from disk, either as plain files or after DES-decrypting their Base64 text,
 * and offers matching DES Encode and Decode over Base64 strings. Key and IV are static and
 * settable, so a change made through either property affects every later Encode, Decode and
 * GetDocument call in the process. Both loaders log any failure and return null, so callers must
 * check for null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using COM.Model;

namespace COM.XmlOperate
{
    public static class DESCryptoService
    {
        /// <summary>
        /// Each string is turned into bytes with ASCII, and DES needs exactly 8 key bytes and an
        /// 8-byte IV; other lengths make CreateEncryptor or CreateDecryptor throw.
        /// </summary>
        private static string key_64 = "CHANGEME"; //注意长度要求64位  8个Byte
        public static string iv_64 = "CHANGEME"; //注意长度要求64位 8个Byte

        public static string Key
        {
            get { return DESCryptoService.key_64; }
            set { DESCryptoService.key_64 = value; }
        }

        public static string IV
        {
            get { return DESCryptoService.iv_64; }
            set { DESCryptoService.iv_64 = value; }
        }

        /// <summary>
        /// Reads the file as plain XML, without decryption.
        /// </summary>
        public static XmlDocument GetXmlDoc(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(fileName);
            }
            catch (System.Exception ex)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ex.ToString());
                return null;
            }
            return doc;
        }
        /// <summary>
        /// 优先对文件名为.txt 也是加密的格式
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static XmlDocument GetDocument(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                // Trailing NUL characters are trimmed before decoding; in develop mode Decode
                // returns the text unchanged and it is parsed as plain XML, and empty text makes
                // Decode return null, so StringReader throws and the method returns null.
                StringReader sr=new StringReader(Decode(File.ReadAllText(fileName, Encoding.UTF8).TrimEnd('\0'),!LANVOVIKConfig.IsDevelopMode));
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                XmlReader reader = XmlReader.Create(sr, settings);
                doc.Load(reader);
            }
            catch ( Exception ex)
            {
                HSUCF.WPF.Core.UcfContext.LogError(ex.ToString());
                return null;
            }
            return doc;
        }

        /// <summary>
        /// DES加密,PHP和C#互通，但和JAVA不通
        /// </summary>
        /// <param name="data">明文</param>
        /// <returns>密文</returns>
        public static string Encode(string data,bool isConvert=true)
        {
            // When isConvert is false the input comes back unchanged, which lets callers switch
            // encryption off with one flag.
            if ( false.Equals(isConvert))
            {
                return data;
            }
            byte[] byKey = System.Text.Encoding.ASCII.GetBytes(Key);
            byte[] byIV = System.Text.Encoding.ASCII.GetBytes(IV);
            // DESCryptoServiceProvider defaults to CBC mode with PKCS7 padding, and Decode relies
            // on the same defaults.
            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
            int i = cryptoProvider.KeySize;
            MemoryStream ms = new MemoryStream();
            CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateEncryptor(byKey, byIV), CryptoStreamMode.Write);

            // The writer is flushed before FlushFinalBlock so that every character reaches the
            // cipher before the padded last block is written; GetBuffer can be longer than the
            // data, so only ms.Length bytes are converted.
            StreamWriter sw = new StreamWriter(cst);
            sw.Write(data);
            sw.Flush();
            cst.FlushFinalBlock();
            sw.Flush();
            return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);

        }
        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="data">密文</param>
        /// <returns>明文</returns>
        public static string Decode(string data, bool isConvert = true)
        {
            if (false.Equals(isConvert))
            {
                return data;
            }

            // Null or empty input returns null; text that is not valid Base64 makes
            // FromBase64String throw FormatException.
            if (data == null || data == string.Empty) return null;

            byte[] byKey = System.Text.Encoding.ASCII.GetBytes(Key);
            byte[] byIV = System.Text.Encoding.ASCII.GetBytes(IV);

            byte[] byEnc = Convert.FromBase64String(data);

            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();

            // The reader decodes as UTF-8 by default, which matches the writer encoding used in
            // Encode.
            StreamReader sr = new StreamReader(new CryptoStream(new MemoryStream(byEnc),
                cryptoProvider.CreateDecryptor(byKey, byIV), CryptoStreamMode.Read));

            return sr.ReadToEnd();
        }


    }
}
