using LANVOVIK.Communication.Model;
using COM.Interface;
using LANVOVIK.Communication.XmlOperate;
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

        private DispatcherTimer _timer = null;

        private string _nTitle;

        private string _nContent;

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
        /// The address is set only once the browser exists, and NContent is used directly as that
        /// address.
        /// </summary>
        private void WbDetail_AfterBrowserCreated(object sender, EventArgs e)
        {
            this.wbContent.Address = this.NContent;
        }

        private void wbDetail_AddressChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // isLoad lets the script run only on the first address change, not on later
            // navigations.
            if (this.isLoad == false)
            {
                // Backslashes are escaped before quotes so the added escape characters are not
                // doubled. A title like it's becomes it\'s and cannot end the quoted JavaScript
                // argument.
                string title = (this.txtTitle.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                this.wbContent.ExecuteJavascriptFunction("LANVOVIK.Communication.Action.collationNoticeResult('" + title + "')");
                this.isLoad = true;
            }
        }

        /// <summary>
        /// The timer fires once after 500 ms and then starts a one-second fade, so the notice
        /// closes about 1.5 seconds after loading.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this._timer = new DispatcherTimer();
            this._timer.Interval = TimeSpan.FromMilliseconds(500d);
            this._timer.Tick += new EventHandler(this.OnTimer_Tick);
            this._timer.Start();
            this.txtTitle.Text = this.NTitle;
            this.wbContent.AfterBrowserCreated += new EventHandler(this.WbDetail_AfterBrowserCreated);
            this.wbContent.AddressChanged += new DependencyPropertyChangedEventHandler(this.wbDetail_AddressChanged);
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
            // Stopping first turns the timer into a one-shot delay.
            this._timer.Stop();
            Storyboard storyboard = new Storyboard();
            DoubleAnimation doubleAnimation = new DoubleAnimation();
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
        /// Runs when the fade ends. The window name must look like prefix_number: the part after
        /// the first underscore is parsed as an int and mapped to the notice ID key, and a
        /// non-numeric part throws.
        /// </summary>
        private void Ani_Completed(object sender, EventArgs e)
        {
            if (this.IsShowBtnOk)
            {
                MessageBox.Show("未确认的系统公告内容!", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            base.Close();
            base.DialogResult = true;

            NoticePopupManager.Instance.RegisterWindowCloseHandler();
            NoticePopupManager.Instance.IsNoticeDialogShowing = false;
            if(null == NoticePopupManager.Instance.WindowsDict[NoticePopupManager.Instance.GetNoticeID(Convert.ToInt32(this.Name.Split('_')[1]))])
            {
                NoticePopupManager.Instance.WindowsDict.Remove(NoticePopupManager.Instance.GetNoticeID(Convert.ToInt32(this.Name.Split('_')[1])));
            }
            //绑定下一个需要弹出公告明细
            NoticePopupManager.Instance.IncrementPopupIndex();
            //窗体淡出显示完毕，窗启动下一个窗体显示
            NoticePopupManager.Instance.Learn();

        }

        /// <summary>
        /// Builds one "id;" entry per window in WindowsDict, so NIds must hold at least that many
        /// entries. For example, IDs 3 and 7 give "3;7;". Matching notices are marked confirmed and
        /// reported with result_code 0.
        /// </summary>
        private void HsIconButton_Click(object sender, RoutedEventArgs e)
        {
            string nid = string.Empty;
            for (int i = 0; i < NoticePopupManager.Instance.WindowsDict.Count; i++)
            {
                nid = nid + NoticePopupManager.Instance.NIds[i] + ";";
                for (int j = 0; j < NotificationManager.Instance.NoticeList.Count; j++)
                {
                    if (NotificationManager.Instance.NoticeList[j].Id == NoticePopupManager.Instance.NIds[i])
                    {
                        NotificationManager.Instance.NoticeList[j].IsConfirmed = true;
                    }
                }
            }
            string iData = "<result><result_code>0</result_code><result_info></result_info><notice_ids>" + nid + "</notice_ids></result>";
            EntityNoticeConfirm entityNoticeConfirm = new EntityNoticeConfirm();
            // Maps each element name to its dotted path inside iData for Load.
            Dictionary<string, string> quote = new Dictionary<string, string>();
            quote.Add("result", "result");
            quote.Add("result_code", "result.result_code");
            quote.Add("result_info", "result.result_info");
            quote.Add("notice_ids", "result.notice_ids");
            entityNoticeConfirm.Load(iData, quote);
            string data = entityNoticeConfirm.Save("at");
            ClientInterface.H5ReportNoticeConfirm(data);
            base.Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left button is no longer down when it is called. That
                // exception is caught here.
                base.DragMove();
            }
            catch
            {
                GC.Collect();
            }
        }
    }
}
