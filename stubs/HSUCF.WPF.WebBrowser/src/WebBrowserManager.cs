// Stand-in for the HSUCF embedded browser's start-up settings (outside code, a renderer):
// it keeps the settings and makes the cache folder; there is no browser engine to start.
using System;
using System.IO;

namespace HSUCF.WPF.WebBrowser
{
    public static class WebBrowserManager
    {
        public static bool EnableFlash { get; set; }
        public static bool BackspaceNavigation { get; set; }
        public static bool IgnoreCertificateErrors { get; set; }
        public static string CachePath { get; private set; }
        public static bool Started { get; private set; }

        /// <summary>Cache folder, relative to the program's folder.</summary>
        public static void SetCachePath(string path)
        {
            CachePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }

        public static void Start()
        {
            if (CachePath != null)
                Directory.CreateDirectory(CachePath);
            Started = true;
        }
    }
}
