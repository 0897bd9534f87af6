/*
 * Lets the user edit the trade server list in t2sdk.ini and the quote server address kept encoded
 * in the appSetting Type0. On load both are read into the text boxes. Save rejects a blank entry,
 * writes the ini line and then the encoded setting, and closes the window. It raises EveRestartApp
 * only if the user asks for an immediate restart; otherwise the new addresses apply at the next
 * start.
 */
using COM.Model;
using COM.XmlOperate;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;

namespace LANVOVIK.StartAD.Main
{
    /// <summary>
    /// 通讯设置: the trade (T2) server of t2sdk.ini and the quote (H5) server of the appSetting Type0,
    /// saved for the next start; the owner restarts the program through EveRestartApp.
    /// </summary>
    public partial class CommunicateSet : HsWindow
    {
        private const string T2IniPath = @"Config\sys\Communication\t2sdk.ini";

        /// <summary>Asks the owner to restart the program with the new addresses.</summary>
        public event Action EveRestartApp;

        public CommunicateSet()
        {
            InitializeComponent();
        }

        private void CommunicateSet_Loaded(object sender, RoutedEventArgs e)
        {
            txtT2Server.Text = ReadT2Servers();
            // Decoding uses the develop-mode flag, and Save encodes with the same flag, so a value
            // written in one mode reads back in that mode.
            txtH5Server.Text = DESCryptoService.Decode(ConfigurationManager.AppSettings["Type0"], LANVOVIKConfig.IsDevelopMode);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string t2Server = txtT2Server.Text.Trim();
            string h5Server = txtH5Server.Text.Trim();
            // Checked after trimming, so a box of spaces counts as blank and nothing is written.
            if (t2Server == string.Empty || h5Server == string.Empty)
            {
                HsMessageBox.Show(this, "请输入服务器地址（IP:端口）", LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }
            try
            {
                // A failure is logged and shown, and the window stays open. If the ini write
                // succeeded and the setting write failed, the ini keeps its new line.
                WriteT2Servers(t2Server);
                AppConfigHelper.SetAppSetting("Type0", DESCryptoService.Encode(h5Server, LANVOVIKConfig.IsDevelopMode));
            }
            catch (Exception ex)
            {
                UcfContext.LogException(ex);
                HsMessageBox.Show(this, "通讯设置保存失败：" + ex.Message, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            if (HsMessageBox.Show(this, "通讯设置已保存，重启后生效。是否立即重启？", LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Close();
                EveRestartApp?.Invoke();
                return;
            }
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>The servers line of t2sdk.ini.</summary>
        private static string ReadT2Servers()
        {
            if (!File.Exists(T2IniPath))
            {
                return string.Empty;
            }
            // Leading spaces and key case are ignored, and the first matching line wins. The value
            // is everything after its first '=', trimmed: "  SERVERS= x:1 " gives "x:1".
            string line = File.ReadAllLines(T2IniPath).FirstOrDefault(l => l.Trim().StartsWith("servers=", StringComparison.OrdinalIgnoreCase));
            return line == null ? string.Empty : line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /// <summary>Sets the servers line of t2sdk.ini, keeping its other lines.</summary>
        private static void WriteT2Servers(string servers)
        {
            // A missing file starts from a lone [t2sdk] section header, so the appended servers
            // line falls under it.
            var lines = File.Exists(T2IniPath) ? File.ReadAllLines(T2IniPath).ToList() : new[] { "[t2sdk]" }.ToList();
            int index = lines.FindIndex(l => l.Trim().StartsWith("servers=", StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                // Only the first servers line is replaced; later duplicates stay as they are.
                lines[index] = "servers=" + servers;
            }
            else
            {
                lines.Add("servers=" + servers);
            }
            File.WriteAllLines(T2IniPath, lines);
        }
    }
}
