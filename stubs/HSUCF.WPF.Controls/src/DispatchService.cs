// Stand-in for the HSUCF dispatcher helper (outside code): runs an action on the UI thread.
using System;
using System.Windows;

namespace HSUCF.WPF.Controls
{
    public static class DispatchService
    {
        /// <summary>Runs the action on the program's UI thread and waits for it; runs it here when there is no program window thread.</summary>
        public static void Invoke(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }
    }
}
