/*
 * Counts down once per second in a text line, then runs the ReLogin callback and closes. The
 * constructor starts a DispatcherTimer whose Tick handler lowers the counter. Once the counter
 * reaches zero, each further tick calls BtnClose, which invokes ReLogin at most once before
 * stopping the timer.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using HSUCF.WPF.Controls;

namespace LANVOVIK.Login.Window
{
    /// <summary>
    /// 超时退出提示窗口
    /// </summary>
    public partial class QuitTips : HsWindow
    {
        /// <summary>
        /// Must be set by whoever opens the window. BtnClose stops the timer and closes the window
        /// only while this is non-null.
        /// </summary>
        public ReLoginDelegate ReLogin;

        private int i = 10;
        private DispatcherTimer timeTimer;        
        string strMsg = string.Empty;
        public QuitTips(string msg)
        {
            InitializeComponent();
            strMsg = msg;
            timeTimer = new DispatcherTimer();
            timeTimer.Tick += new EventHandler(timer_Tick);
            // 10,000,000 ticks of 100 ns make one second. With i starting at 10, ticks one to ten
            // show 10 down to 1, and the eleventh tick, about eleven seconds in, calls BtnClose.
            timeTimer.Interval = new TimeSpan(10000000);
            timeTimer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (i > 0)
            {
                tipMsg.Text = strMsg + " " + i + "秒";                
                i--;
            }
            else
            {
                this.BtnClose(null, null);
            }
        }

        private void BtnClose(object sender, RoutedEventArgs e)
        {
            if (null != ReLogin)
            {
                ReLogin();
                // Clearing the delegate right after the call keeps ReLogin from running a second
                // time.
                ReLogin = null;
                this.timeTimer.Stop();
                this.Close();
            }
        }
    }
}
