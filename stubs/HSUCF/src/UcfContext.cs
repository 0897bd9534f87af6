// Stand-in for the HSUCF client framework's context (outside code, not served by any registry):
// the log, the T2 trade link and the layout store, written from the project's callers.
using System;
using System.IO;
using HSUCF.Communication;

namespace HSUCF.WPF.Core
{
    public static partial class UcfContext
    {
        private static readonly object logLock = new object();

        /// <summary>The T2 link to the trade server.</summary>
        public static T2DataHandler T2 { get; } = new T2DataHandler();

        /// <summary>The layout store of the plugins.</summary>
        public static PluginOperator PluginOper { get; } = new PluginOperator();

        /// <summary>Folder of the log files, under the program's folder.</summary>
        public static string LogFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

        public static void LogError(string message, string title = null) => Write("ERROR", title, message);
        public static void LogWarn(string message, string title = null) => Write("WARN", title, message);
        public static void LogInfo(string message, string title = null) => Write("INFO", title, message);
        public static void LogDebug(string message, string title = null) => Write("DEBUG", title, message);
        public static void LogException(Exception ex, string title = null) => Write("ERROR", title, ex?.ToString());

        private static void Write(string level, string title, string message)
        {
            try
            {
                lock (logLock)
                {
                    Directory.CreateDirectory(LogFolder);
                    string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {(title == null ? "" : title + ": ")}{message}{Environment.NewLine}";
                    File.AppendAllText(Path.Combine(LogFolder, DateTime.Now.ToString("yyyyMMdd") + ".log"), line);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
