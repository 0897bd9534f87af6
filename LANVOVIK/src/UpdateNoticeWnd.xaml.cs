/*
 * Shows a popup in the bottom-right corner of the working area that slides in, counts down once
 * per second from Timout, then slides out and closes as Cancel. The Ok and Cancel buttons close
 * the window and raise NoticeStateChanged with the matching state. A Closed handler stops the
 * timer and sets _isClosed, so an animation that ends after a manual close does not close the
 * window or raise the event again.
 */
using HSUCF.WPF.Core;
using HSUCF.WPF.Controls;
using System.Windows;
using System;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;


namespace LANVOVIK
{
    /// <summary>
    /// UpdateNoticeWnd.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateNoticeWnd : HsWindow
    {
        /// <summary>
        /// Bound from the XAML through DataContext = this; it defaults to an empty string until
        /// SetMessage is called.
        /// </summary>
        public static DependencyProperty NoticeTextProperty = DependencyProperty.Register("NoticeText",
           typeof(string), typeof(UpdateNoticeWnd), new PropertyMetadata(""));

        private int _timeoutCounter = 0;
        /// <summary>
        /// Set by the Closed handler, so a slide-out that finishes after the user has already
        /// closed the window does not call Cancel_Click a second time.
        /// </summary>
        private bool _isClosed = false;
        public int Timout { get; set; }
        public string NoticeText
        {
            get { return (string)GetValue(NoticeTextProperty); }
            set { SetValue(NoticeTextProperty, value); }
        }

        public UpdateNoticeWnd()
            : base()
        {
            InitializeComponent();

            this.Loaded += UpdateNoticeWnd_Loaded;
            this.DataContext = this;

            //默认5秒后消失

            this.Timout = 5;
            // The counter is copied once here, so changing Timout after construction does not
            // change the countdown.
            _timeoutCounter = this.Timout;

            var updateTimeoutTextTimer = new System.Windows.Threading.DispatcherTimer();
            updateTimeoutTextTimer.Interval = new TimeSpan(0, 0, 1);
            updateTimeoutTextTimer.Tick += (s, e) =>
                {
                    _timeoutCounter--;

                    // With the default of 5, the ticks show 4, 3, 2, 1, 0. The fifth tick, about 5
                    // s in, stops the timer and starts a 1.5 s slide down by the window's own
                    // height, after which Cancel_Click closes the window.
                    if (_timeoutCounter == 0)
                    {
                        updateTimeoutTextTimer.Stop();

                        var da = new DoubleAnimation(this.Height, new Duration(new TimeSpan(0, 0, 0, 1, 500)));
                        da.EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut };
                        da.Completed += (ss, ee) =>
                        {
                            if (_isClosed)
                                return;
                            Cancel_Click(null, null);
                        };
                        // Grid's RenderTransform must be a TranslateTransform for YProperty to
                        // animate.
                        this.Grid.RenderTransform.BeginAnimation(TranslateTransform.YProperty, da);
                    }
                    this.TimeoutText.Text = _timeoutCounter.ToString();
                };
            updateTimeoutTextTimer.Start();
            this.Closed += (s, e) =>
                {
                    _isClosed = true;
                    updateTimeoutTextTimer.Stop();
                };
        }

        public void SetMessage(string size, string date)
        {
            this.NoticeText = string.Format("大小：{0}，{1}", size, date);
        }

        private void UpdateNoticeWnd_Loaded(object sender, RoutedEventArgs e)
        {
            //设置此页显示在桌面的右下角
            var screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle);
            // Screen.WorkingArea is in device pixels, so it is converted to WPF units. At 150%
            // scaling, a working area of 1920x1040 becomes 1280x693.33 before Width and Height are
            // subtracted.
            var fromDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
            var bottomRight = fromDevice.Transform(new Point(screen.WorkingArea.Right, screen.WorkingArea.Bottom));
            this.Left = bottomRight.X - this.Width;
            this.Top = bottomRight.Y - this.Height;

            //动态出现的动画效果
            var da = new DoubleAnimation(0, new Duration(new TimeSpan(0, 0, 0, 1, 500)));
            da.EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut };
            this.Grid.RenderTransform.BeginAnimation(TranslateTransform.YProperty, da);
        }

        public event EventHandler<UpdateNoticeStateChangedEventArgs> NoticeStateChanged;
        protected virtual void OnNoticeStateChanged(UpdateNoticeStateChangedEventArgs e)
        {
            if (this.NoticeStateChanged != null)
            {
                this.NoticeStateChanged(this, e);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The window is closed before the event is raised, so handlers see an already closed
            // window.
            this.Close();
            OnNoticeStateChanged(new UpdateNoticeStateChangedEventArgs(UpdateNoticeState.Cancel));
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            OnNoticeStateChanged(new UpdateNoticeStateChangedEventArgs(UpdateNoticeState.Ok));
        }

    }

    public class UpdateNoticeStateChangedEventArgs : EventArgs
    {
        public UpdateNoticeStateChangedEventArgs(UpdateNoticeState state)
        {
            this.UpdateNoticeState = state;
        }

        public UpdateNoticeState UpdateNoticeState { get; private set; }
    }
}
