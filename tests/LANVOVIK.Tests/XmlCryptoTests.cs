/*
 * Checks that settings XML survives a round trip through DESCryptoService, first as a string and
 * then as a file read back by GetDocument. It also checks that a file left as plain XML is refused
 * unless LANVOVIKConfig.IsDevelopMode is set. Both tests write temp files and delete them in
 * finally. The second test also resets the static develop-mode flag there, so tests run after it
 * see the flag off.
 */
using System.IO;
using COM.Model;
using COM.XmlOperate;
using Xunit;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// The shared collection name makes these tests run one after another with the other tests that
    /// change the same static settings.
    /// </summary>
    [Collection("Settings files")]
    public class XmlCryptoTests
    {
        private const string Settings = "<UserSettings><Operatesetting><System><Param Name=\"MarqueeTime\" Data=\"15\" /></System></Operatesetting></UserSettings>";

        [Fact]
        public void EncodedSettingsDocumentReadsBack()
        {
            string encoded = DESCryptoService.Encode(Settings);
            // The root element name must not show in the encoded text, so the encoding cannot be a
            // pass-through.
            Assert.DoesNotContain("UserSettings", encoded);
            Assert.Equal(Settings, DESCryptoService.Decode(encoded));

            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, encoded);
                var doc = DESCryptoService.GetDocument(path);
                Assert.Equal("15", doc.SelectSingleNode("UserSettings/Operatesetting/System/Param/@Data").Value);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PlainSettingsFileIsReadOnlyInDevelopMode()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, Settings);
                // Plain XML fails to decode, and GetDocument then returns null rather than
                // throwing.
                Assert.Null(DESCryptoService.GetDocument(path));

                LANVOVIKConfig.IsDevelopMode = true;
                Assert.Equal("UserSettings", DESCryptoService.GetDocument(path).DocumentElement.Name);
            }
            finally
            {
                LANVOVIKConfig.IsDevelopMode = false;
                File.Delete(path);
            }
        }
    }
}
