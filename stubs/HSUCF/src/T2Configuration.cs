// Stand-in for the HSUCF T2 configuration (outside code): the settings of the link, read from and
// written to the t2sdk.ini that ships with the program (lines "key=value"; [sections] and ';'
// comments are skipped). Only "servers" ("host:port", the first of a ';' or ',' list is used) is
// acted on; the other settings are kept for the callers that read and hand them on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HSUCF.Communication
{
    public class T2Configuration
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private string Get(string key) => values.TryGetValue(key, out string value) ? value : string.Empty;

        public string Servers { get => Get("servers"); set => values["servers"] = value; }
        public string LicenseFile { get => Get("license_file"); set => values["license_file"] = value; }
        public string LicenseNo { get => Get("license_no"); set => values["license_no"] = value; }
        public string SafeLevel { get => Get("safe_level"); set => values["safe_level"] = value; }
        public string ClientId { get => Get("client_id"); set => values["client_id"] = value; }
        public string CommPwd { get => Get("comm_pwd"); set => values["comm_pwd"] = value; }
        public string CertFile { get => Get("cert_file"); set => values["cert_file"] = value; }
        public string CertPwd { get => Get("cert_pwd"); set => values["cert_pwd"] = value; }
        public string ProxyType { get => Get("proxy_type"); set => values["proxy_type"] = value; }
        public string ProxyPassword { get => Get("proxy_password"); set => values["proxy_password"] = value; }
        public string UpdateTopic { get => Get("update_topic"); set => values["update_topic"] = value; }
        public string UpdateFilterDir { get => Get("update_filter_dir"); set => values["update_filter_dir"] = value; }
        public string UpdateSaveDir { get => Get("update_save_dir"); set => values["update_save_dir"] = value; }

        /// <summary>Reads the ini; the licence entries are taken only when <paramref name="withLicense"/> is set.</summary>
        internal static T2Configuration Load(string path, bool withLicense)
        {
            T2Configuration config = new T2Configuration();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith(";") || line.StartsWith("[") || eq <= 0)
                    continue;
                string key = line.Substring(0, eq).Trim();
                if (!withLicense && key.StartsWith("license", StringComparison.OrdinalIgnoreCase))
                    continue;
                config.values[key] = line.Substring(eq + 1).Trim();
            }
            return config;
        }

        internal void Save(string path)
        {
            File.WriteAllLines(path, new[] { "[t2sdk]" }.Concat(values.Select(kv => kv.Key + "=" + kv.Value)));
        }

        /// <summary>The first server of the list as host and port.</summary>
        internal bool TryGetServer(out string host, out int port)
        {
            host = null;
            port = 0;
            string first = Servers.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault()?.Trim();
            int colon = first?.LastIndexOf(':') ?? -1;
            if (colon <= 0)
                return false;
            host = first.Substring(0, colon);
            return int.TryParse(first.Substring(colon + 1), out port);
        }
    }
}
