/*
 * Starts the application as a single instance per executable path, prepares the embedded browser
 * before WPF startup, and routes unhandled exceptions and system session and power events. Main
 * takes a named mutex. The first process to hold it runs the App, while a later launch finds the
 * other process with the same module path and brings its window forward. OnStartup configures and
 * starts WebBrowserManager before base startup, then subscribes handlers that log errors or reset
 * MainWnd.TimeCount. Helpers connect to a T2 service on a background thread, check a user with a
 * T2 query through UcfContext.T2, and start AutoUpdater in T2 or HTTP mode.
 */
using HSUCF.Communication;
using HSUCF.Tools;
using HSUCF.WPF.Core;
using HSUCF.WPF.WebBrowser;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using System.IO;
using H5SDK.Connection;
using System.Runtime.InteropServices;
using Alnonex.Framework.H5Service;

namespace LANVOVIK
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Holds the single-instance mutex for the whole run, so it is not collected and released
        /// while the app is open.
        /// </summary>
        public static Mutex Run;
        /// <summary>
        /// Window show command passed to ShowWindowAsync; it restores a minimized window to its
        /// earlier size and position.
        /// </summary>
        private const int SW_RESTORE = 9;

        [DllImport("User32.dll", EntryPoint = "ShowWindowAsync")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        protected override void OnStartup(StartupEventArgs e)
        {
            // 禁用GPU 解决编辑器闪屏
            System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly; 

            // Every browser option is set before WebBrowserManager.Start, and the cookies folder
            // is emptied first, so the browser starts with no stored cookies.
            WebBrowserManager.EnableFlash = true;
            WebBrowserManager.SetCachePath("cache");
            // Relative path, so it resolves against the process's current working directory.
            DelectDir("cookies");
            WebBrowserManager.BackspaceNavigation = false;
            WebBrowserManager.IgnoreCertificateErrors = false;
            WebBrowserManager.Start();  //这一行代码一定要先于程序代码运行
            
            base.OnStartup(e);

            // Both handlers are attached after base startup, so the logging handlers only cover
            // exceptions raised after this point.
            DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // SystemEvents handlers are static subscriptions and stay attached for the life of the
            // process.
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
        }

        #region 清除残留

        /// <summary>
        /// Deletes everything inside srcPath but keeps the folder itself; subfolders are removed
        /// recursively. The first failure is logged and ends the loop, so any later entries stay on
        /// disk.
        /// </summary>
        private void DelectDir(string srcPath)
        {
            try
            {
                if (!Directory.Exists(srcPath))
                {
                    return;
                }

                DirectoryInfo dir = new DirectoryInfo(srcPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                foreach (FileSystemInfo i in fileinfo)
                {
                    if (i is DirectoryInfo)
                    {
                        DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                        subdir.Delete(true);
                    }
                    else
                    {
                        File.Delete(i.FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString());
            }

        }

        #endregion

        #region SystemEvents_SessionSwitch
        /// <summary>
        /// Resets the main window's TimeCount on every session switch reason (lock, unlock, logon,
        /// remote connect and so on). It does nothing while the main window is missing or is not a
        /// MainWnd.
        /// </summary>
        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            MainWnd mainWnd = Application.Current.MainWindow as MainWnd;
            if (mainWnd == null)
                return;
            mainWnd.TimeCount = 0;
        }
        #endregion

        #region SystemEvents_PowerModeChanged
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Only a resume from suspend resets TimeCount; suspend and status changes are ignored.
            if (e.Mode == PowerModes.Resume)
            {
                MainWnd mainWnd = Application.Current.MainWindow as MainWnd;
                if (mainWnd == null)
                    return;

                mainWnd.TimeCount = 0;
            }
        }
        #endregion

        private void AutoUpdater_UpdateExceptionOccur(object sender, UpdateExceptionEventArgs e)
        {
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            UcfContext.LogError(e.Exception.ToString());
            // Marking the exception handled keeps the UI thread and app running after it is
            // logged.
            e.Handled = true;
        }

        /// <summary>
        /// Catches exceptions that no handler caught on any thread, including background threads
        /// such as the one in ConnectT2. The process is killed right after logging.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            UcfContext.LogError(e.ExceptionObject.ToString());

            Process.GetCurrentProcess().Kill();//强制结束当前应用程序进程
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            // Killing the process after base exit also ends any foreground threads that would
            // otherwise keep it alive.
            Process.GetCurrentProcess().Kill();//强制结束当前应用程序进程
        }

        #region STAThread

        [STAThread]
        public static void Main()
        {
            bool result = false;
            //获取进程名name，并将文件路径名的'\'→'_'；若路径为D:\data\app.exe，则name为D:_data_app.exe
            var name = System.Windows.Forms.Application.ExecutablePath.Replace('\\', '_');
            // result is true only when this call created the mutex. Two copies of the same exe
            // path therefore collide, while copies at different paths run side by side.
            Run = new Mutex(true, name, out result);

            if (result)
            {
                var app = new App();
                app.InitializeComponent();
                app.Run();//实际运行区

                try
                {
                    Run.ReleaseMutex();
                    Run.Close();
                }
                catch
                {
                }
            }
            else
            {
                // The mutex is already owned, so this launch exits without running a UI after
                // trying to surface the existing window.
                Process instance = RunningInstance();
                if (instance != null)
                {
                    HandleRunningInstance(instance);
                }
                else
                {
                    UcfContext.LogInfo("启动异常，未找到相应进程");
                }
            }
        } 

        #endregion

        #region 检查程序是否已经开启---RunningInstance，HandleRunningInstance

        //Windows并不只运行一个应用程序实例,并且我们自定义的实例名可能是相同的，因此需要开启多个判断
        //首先获取当前进程
        //getProcesByName，iD
        private static Process RunningInstance()
        {
            //获取当前进程
            Process current = Process.GetCurrentProcess();
            // Processes are first matched by name, and then by full module path below, so a
            // different program with the same exe name is not picked.
            Process[] processes = Process.GetProcessesByName(current.ProcessName);

            foreach (Process process in processes)
            {
                // Skipping its own Id keeps the current process from matching itself.
                if (process.Id != current.Id)
                {
                    if (process.MainModule.FileName == current.MainModule.FileName)
                    {
                        return process;
                    }
                }
            }
            return null;
        }

        //处理已经开启的程序，将它回复到原来的没有最小化前的状态
        //通过api中的ShowWindowAsync及api中的SetForegroundWindow，进行还原到以前的状态。
        private static void HandleRunningInstance(Process instance)
        {
            // Restores the window first, so a minimized instance becomes visible before it is
            // brought to the foreground.
            ShowWindowAsync(instance.MainWindowHandle, SW_RESTORE);
            SetForegroundWindow(instance.MainWindowHandle);
        }
        #endregion

        #region T2

        /// <summary>
        /// Connects on a background thread, so the caller is not blocked. IsBackground keeps the
        /// thread from holding the process open at exit.
        /// </summary>
        private void ConnectT2()
        {
            Thread thread;
            thread = new Thread(new ThreadStart(() =>
                {
                    Msg("正在连接T2通讯服务...");

                    try
                    {
                        IT2DataHandler T2 = UcfContext.T2;

                        // The handlers are attached before Connect, so register and close events
                        // raised during the connection attempt are seen. Msg writes only to the
                        // log when isLog is true, so these messages produce no output.
                        T2.OnRegister += (s, e) =>
                                {
                                    Msg("T2连接成功!");
                                };
                        T2.OnClose += (s, e) =>
                        {
                            Msg("T2连接断开!");
                        };

                        // A new configuration is built, saved and only then loaded by Init with
                        // the ini file. Init must come before Connect.
                        T2.Configuration = new T2Configuration();
                        T2.Configuration.LicenseFile = AppDomain.CurrentDomain.BaseDirectory + @"\Config\sys\Communication\license.dat";
                        T2.Configuration.Servers = "192.168.75.54:8001";
                        T2.Configuration.UpdateTopic = "secu.file_update";
                        T2.Configuration.UpdateFilterDir = "O4";
                        T2.Configuration.UpdateSaveDir = @"temp\update\download";
                        T2.SaveConfiguration(false);

                        T2.Init(@"Config\sys\Communication\t2sdk.ini", true);
                        T2.Connect(10000);
                    }
                    catch (T2CommunicationException ex)
                    {
                        // Only T2CommunicationException is caught here. Any other exception
                        // escapes the thread and reaches CurrentDomain_UnhandledException, which
                        // kills the process.
                        Msg("T2连接失败..." + ex.Message, true);
                    }
                }));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Messages reach the info log only when isLog is true; all other calls have no effect.
        /// </summary>
        private void Msg(string msg, bool isLog = false)
        {
            if (isLog)
                UcfContext.LogInfo(msg);
        }

        /// <summary>
        /// Sends one query through T2 and returns true when it yields at least one row; that row's
        /// name becomes the current user. Every failure path logs or reports and returns false.
        /// </summary>
        private bool ValidUser(string user, string pwd)
        {
            IT2DataHandler T2 = UcfContext.T2;

            Msg("验证用户名密码...");

            try
            {
                var ut = T2.GetT2Packer();
                ut.BeginPack();
                // Declares three string fields. The AddValue calls below must follow the same
                // order: action, sDSName, selectText.
                ut.AddField("action", T2PackerFieldType.String, 16000000, 4);
                ut.AddField("sDSName", T2PackerFieldType.String, 16000000, 4);
                ut.AddField("selectText", T2PackerFieldType.String, 16000000, 4);

                ut.AddValue("1");
                ut.AddValue("usersvr");
                // Backslashes are doubled and single quotes doubled inside the name and password,
                // and null inputs become empty strings before they are placed in the query text.
                ut.AddValue(string.Format("select * from UcfUserInfo where name='{0}' && password='{1}'", (user ?? "").Replace("\\", "\\\\").Replace("'", "''"), (pwd ?? "").Replace("\\", "\\\\").Replace("'", "''")));
                ut.EndPack();

                // Sends to function 70 and waits up to 10000 for the reply. The packer is released
                // as soon as the send returns.
                var pkg = T2.SyncSend(70, ut, 10000);

                T2.ReleaseT2Packer(ut);

                // A nonzero ReturnCode or ErrorNo counts as failure. The message is released
                // before the method returns.
                if (pkg.ReturnCode != 0 || pkg.ErrorNo != 0)//获取错误
                {
                    T2.ReleaseT2Esbmsg(pkg);
                    Msg((string.Format("用户名:{0}登陆失败! {1}", user, pkg.ErrorInfo)));
                    return false;
                }

                // The body is unpacked before the message is released, so the unpacker no longer
                // depends on pkg.
                IT2UnPacker up = T2.GetT2UnPacker(pkg.MsgBody);
                T2.ReleaseT2Esbmsg(pkg);
                if (up.IsEmpty)
                {
                    T2.ReleaseT2UnPacker(up);
                    return false;
                }
                // Each row calls SetUser, so when several rows match, the last row's name is the
                // one kept.
                while (!up.IsEOF)
                {
                    var id = up.GetStr("id");

                    UcfContext.SetUser(up.GetStr("name"));

                    up.Next();
                }

                T2.ReleaseT2UnPacker(up);

                Msg((string.Format("用户名:{0}验证成功!", UcfContext.UserName)), true);

                return true;

            }
            catch (T2CommunicationException ex)
            {
                UcfContext.LogError(ex.ToString());
                return false;
            }
            catch (T2UnPackerException ex)
            {
                UcfContext.LogError(ex.ToString());
                return false;
            }
            catch (Exception ex)
            {
                UcfContext.LogError(ex.ToString());
                return false;
            }
        }
        #endregion

        #region 更新程序
        private void AutoUpdate()
        {
            UpdaterStartInfo startInfo = new UpdaterStartInfo
            {
                ConfigFile = @"Config\sys\Communication\t2sdk.ini",
                MainAppName = @"LANVOVIK.exe",
                UpdaterAppName = @"HSUCF\HSUCF.Update.exe",
                LogDir = @"update\log\",
            };
            //获取开始更新的事件
            AutoUpdater.OnUpdate -= AutoUpdater_OnUpdate;
            AutoUpdater.OnUpdate += AutoUpdater_OnUpdate;
            // Runs the T2-based update using the ini file also used by ConnectT2's Init.
            AutoUpdater.Start(startInfo, null, -1);
        }

        /// <summary>
        /// Same updater, but in HTTP mode. The download path is relative to WorkingPath, and a
        /// different main app name is set.
        /// </summary>
        private void HttpAutoUpdate()
        {
            UpdaterStartInfo startInfo = new UpdaterStartInfo
            {
                MainAppName = @"HSUCFDemo.exe",
                UpdaterAppName = @"HSUCF\HSUCF.Update.exe",
                HttpServer = "http://update-server.example/update/",
                UpdateMode = UpdateMode.Http,
                LogDir = @"update\log\",
                WorkingPath = @".\",
                DownLoadPath = @"update\download" //下载目录。相对于WorkingPath的路径。
            };

            AutoUpdater.Start(startInfo, null, -1);
        }

        /// <summary>
        /// Returns 1 for every update notification, whatever size and date it carries.
        /// </summary>
        private int AutoUpdater_OnUpdate(string size, string date)
        {
            return 1;
        }
        #endregion
    }

}
