// Stand-in for the HSUCF update checker (outside code): there is no update server here, so a
// check always reports the running program's version as the current one, and nothing is
// downloaded, started or replaced.
using System;
using System.Reflection;

namespace HSUCF.Tools
{
    public enum UpdateMode
    {
        Http,
        Auto,
        All
    }

    public enum FileUpdateMode
    {
        Full,
        Degradable
    }

    public class UpdaterStartInfo
    {
        public string ConfigFile { get; set; }
        public string MainAppName { get; set; }
        public string UpdaterAppName { get; set; }
        public string LogDir { get; set; }
        public string HttpServer { get; set; }
        public UpdateMode UpdateMode { get; set; }
        public string WorkingPath { get; set; }
        public string DownLoadPath { get; set; }
    }

    public class UpdateVersionInfo
    {
        /// <summary>Version the server offers.</summary>
        public string CurrentVersion { get; set; }
        public FileUpdateMode UpdateMode { get; set; }
    }

    public class UpdateCheckResult
    {
        public UpdateVersionInfo Version { get; } = new UpdateVersionInfo();
        /// <summary>Set by the caller to decline the update.</summary>
        public bool IsCanceled { get; set; }
    }

    public class UpdateExceptionEventArgs : EventArgs
    {
        public UpdateExceptionEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
    }

    /// <summary>Asked before an update is fetched: (size, date) → non-zero to go ahead.</summary>
    public delegate int UpdateEventHandler(string size, string date);

    public static class AutoUpdater
    {
        public static event UpdateEventHandler OnUpdate;
        public static event EventHandler<UpdateExceptionEventArgs> UpdateExceptionOccur;

        /// <summary>Checks for an update; the callback gets the result (the running version).</summary>
        public static void Start(UpdaterStartInfo info, Action<UpdateCheckResult> callback, int timeout)
        {
            Check(callback);
        }

        public static void StartHttpUpdate(UpdaterStartInfo info, Action<UpdateCheckResult> callback, int timeout)
        {
            Check(callback);
        }

        private static void Check(Action<UpdateCheckResult> callback)
        {
            var result = new UpdateCheckResult();
            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            result.Version.CurrentVersion = program.GetName().Version.ToString();
            result.Version.UpdateMode = FileUpdateMode.Degradable;
            callback?.Invoke(result);
        }
    }
}
