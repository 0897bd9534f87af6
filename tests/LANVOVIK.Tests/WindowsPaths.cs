using System;
using System.IO;
using System.Runtime.InteropServices;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// Mono on Linux takes the program's Windows paths ("Config\sys\x.xml") as one file name. The files
    /// the program ships lie in real folders, so each gets a link under its Windows name, both relative
    /// to the working folder and after the program folder, with or without its closing separator
    /// (".../net48/" + @"\Config\..." or ".../net48" + @"\Config\...").
    /// </summary>
    internal static class WindowsPaths
    {
        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string linkPath);

        private static bool linked;

        /// <summary>
        /// Runs code that writes under the application base as "base + path": .NET ends that base with a separator,
        /// the runner's domain under Mono does not, so the code runs in a domain whose base has one.
        /// </summary>
        public static void RunWithSeparatedBase(string name, CrossAppDomainDelegate code)
        {
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar };
            AppDomain domain = AppDomain.CreateDomain(name, null, setup);
            try
            {
                domain.DoCallBack(code);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public static void LinkShippedFiles()
        {
            if (linked || Path.DirectorySeparatorChar == '\\')
                return;
            linked = true;
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string folder in new[] { "Config", "HSUCF" })
            {
                if (Directory.Exists(Path.Combine(baseDir, folder)))
                    LinkFiles(baseDir, Path.Combine(baseDir, folder));
            }
        }

        private static void LinkFiles(string baseDir, string folder)
        {
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                string windowsName = file.Substring(baseDir.Length).TrimStart('/').Replace('/', '\\');
                symlink(file, Path.Combine(baseDir, windowsName));
                symlink(file, Path.Combine(baseDir, "\\" + windowsName));
                symlink(file, baseDir.TrimEnd('/') + "\\" + windowsName);
            }
        }
    }
}
