// Stand-in for the HSUCF screen lock (outside code): Lock covers the owner window with a
// dialog holding the caller's lock panel until Unlock; closing that dialog asks
// LockWindowCloseEvent first. AutoLockEvent fires once no key or mouse input came for
// AutoLockMinutes (0 = never).
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace HSUCF.WPF.Controls
{
    public class LockWindowConfig
    {
        /// <summary>The panel shown in the lock window (it unlocks by calling Unlock).</summary>
        public UIElement CustomLockWindow { get; set; }
        public Window Owner { get; set; }
    }

    public class AutoLockEventArgs : EventArgs
    {
        public AutoLockEventArgs(TimeSpan idle) { Idle = idle; }
        public TimeSpan Idle { get; }
    }

    public static class LockWindowService
    {
        private static Window lockWindow;
        private static bool unlocking;
        private static DispatcherTimer idleTimer;
        private static DateTime lastInput = DateTime.Now;
        private static uint autoLockMinutes;

        public static event EventHandler<AutoLockEventArgs> AutoLockEvent;
        public static event CancelEventHandler LockWindowCloseEvent;

        public static bool IsLocked => lockWindow != null;

        public static uint AutoLockMinutes
        {
            get { return autoLockMinutes; }
            set
            {
                autoLockMinutes = value;
                if (idleTimer == null && value > 0)
                {
                    InputManager.Current.PreProcessInput += (s, e) =>
                    {
                        if (e.StagingItem.Input is KeyboardEventArgs || e.StagingItem.Input is MouseButtonEventArgs)
                            lastInput = DateTime.Now;
                    };
                    idleTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };
                    idleTimer.Tick += (s, e) =>
                    {
                        TimeSpan idle = DateTime.Now - lastInput;
                        if (autoLockMinutes > 0 && !IsLocked && idle.TotalMinutes >= autoLockMinutes)
                        {
                            lastInput = DateTime.Now;
                            AutoLockEvent?.Invoke(null, new AutoLockEventArgs(idle));
                        }
                    };
                    idleTimer.Start();
                }
            }
        }

        public static void Lock(LockWindowConfig config)
        {
            if (lockWindow != null)
                return;
            lockWindow = new Window
            {
                Content = config.CustomLockWindow,
                Owner = config.Owner,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = config.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false
            };
            lockWindow.Closing += (s, e) =>
            {
                if (!unlocking)
                    LockWindowCloseEvent?.Invoke(s, e);
            };
            lockWindow.Closed += (s, e) =>
            {
                lockWindow = null;
                if (config.Owner != null)
                    config.Owner.IsEnabled = true;
            };
            if (config.Owner != null)
                config.Owner.IsEnabled = false;
            lockWindow.Show();
        }

        public static void Unlock()
        {
            if (lockWindow == null)
                return;
            unlocking = true;
            lockWindow.Close();
            unlocking = false;
        }
    }
}
