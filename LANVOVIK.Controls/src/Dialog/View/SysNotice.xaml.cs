/*
 * Shows one notice in a window that fades out and closes by itself. The caller sets NTitle,
 * NContent and IsShowBtnOk before showing it. On load, a 500 ms timer starts, the title is copied
 * into txtTitle and the browser handlers are hooked. The browser gets NContent as HTML once it
 * exists, and on its first address change the escaped title goes to a page script. The single
 * timer tick starts a one-second fade of grdMain; when the fade completes the window closes, after
 * a message box if IsShowBtnOk is set.
 */
using COM.Interface;
using HSUCF.WPF.WebBrowser;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// 系统公告对话框
    /// </summary>
    public partial class SysNotice : HSUCF.WPF.Controls.HsWindow
    {
        /// <summary>
        /// 指示是否显示确定按钮
        /// </summary>
        public bool IsShowBtnOk = false;

        /// <summary>
        /// One-shot: its first tick stops it, so the fade starts only once.
        /// </summary>
        private DispatcherTimer _timer = null;

        private string _nTitle;

        private string _nContent;

        /// <summary>
        /// Lets the script call run on the first address change only.
        /// </summary>
        private bool isLoad;

        private int _counter;

        public string NTitle
        {
            get { return this._nTitle; }
            set { this._nTitle = value; }
        }

        public string NContent
        {
            get { return this._nContent; }
            set { this._nContent = value; }
        }

        public SysNotice()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The content is set once the browser exists: NContent is the notice's text or HTML, as the
        /// main window passes it.
        /// </summary>
        private void WbDetail_AfterBrowserCreated(object sender, EventArgs e)
        {
            this.wbContent.HtmlContent = this.NContent;
        }

        private void wbDetail_AddressChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.isLoad == false)
            {
                // Backslashes are doubled before quotes are escaped; the other order would double
                // the backslash added for each quote. For example, a\b's becomes a\\b\'s, which is
                // safe inside the single-quoted script literal. A null title becomes empty.
                string title = (this.txtTitle.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                this.wbContent.ExecuteJavascriptFunction("LANVOVIK.Communication.Action.collationNoticeResult('" + title + "')");
                this.isLoad = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this._timer = new DispatcherTimer();
            this._timer.Interval = TimeSpan.FromMilliseconds(500d);
            this._timer.Tick += new EventHandler(this.OnTimer_Tick);
            this._timer.Start();
            // NTitle must be set before the window loads, because it is read only here.
            this.txtTitle.Text = this.NTitle;
            // Only browser events raised after this point reach these handlers.
            this.wbContent.AfterBrowserCreated += new EventHandler(this.WbDetail_AfterBrowserCreated);
            this.wbContent.AddressChanged += new DependencyPropertyChangedEventHandler(this.wbDetail_AddressChanged);
            // With the OK button shown, the countdown text is hidden.
            if (this.IsShowBtnOk)
            {
                this.TimeoutText.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.TimeoutText.Visibility = Visibility.Visible;
            }
        }

        private void OnTimer_Tick(object sender, EventArgs e)
        {
            this._timer.Stop();
            Storyboard storyboard = new Storyboard();
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            // Opacity goes from 1 to 0 over 1000 ms, so the window closes about 1.5 s after
            // loading.
            doubleAnimation.From = new double?(1.0);
            doubleAnimation.To = new double?(0.0);
            doubleAnimation.Duration = TimeSpan.FromMilliseconds(1000.0);
            storyboard.Completed += new EventHandler(this.Ani_Completed);
            Storyboard.SetTarget(doubleAnimation, this.grdMain);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(Grid.OpacityProperty));
            storyboard.Children.Add(doubleAnimation);
            storyboard.Begin();
        }

        /// <summary>
        /// Runs when the fade ends. Each notice is its own window that the main window shows, so
        /// closing it is all that is left (the window is shown with Show, so no DialogResult).
        /// </summary>
        private void Ani_Completed(object sender, EventArgs e)
        {
            // The message box blocks until it is acknowledged, and only then does Close run.
            if (this.IsShowBtnOk)
            {
                MessageBox.Show("未确认的系统公告内容!", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            base.Close();
        }

        /// <summary>
        /// OK closes the notice: the trade server keeps no confirmation of a shown notice.
        /// </summary>
        private void HsIconButton_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is no longer pressed; the catch keeps that
                // from escaping the handler.
                base.DragMove();
            }
            catch
            {
                GC.Collect();
            }
        }
    }
}
