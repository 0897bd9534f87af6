/*
 * Shows message boxes over the main window, with LANVOVIKConfig.MsgInfo as the caption.
 */
namespace COM.TradeCore
{
    using COM.Model;
    using HSUCF.WPF.Controls;
    using System;
    using System.Threading;
    using System.Windows;

    public class MsgHelper
    {
        public static void ShowMsg(string msg)
        {
            // A call from another thread is marshalled with Dispatcher.Invoke, which waits, so a
            // background sender blocks until the user closes the OK box.
            if (Thread.CurrentThread == Application.Current.Dispatcher.Thread)
            {
                HsMessageBox.Show(Application.Current.MainWindow, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.OK);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() => ShowMsg(msg)), new object[0]);
            }
        }

        /// <summary>
        /// Yes/No dialog with Yes as default; returns the button chosen, and callers compare it
        /// with Yes.
        /// </summary>
        public static MessageBoxResult ShowMsg(string msg, object flag)
        {
            return HsMessageBox.Show(Application.Current.MainWindow, msg, LANVOVIKConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes);
        }
    }
}
