/*
 * Runs the first-use guide: an optional welcome screen, then the feature tour, then one
 * end-of-flow callback. For a MainWnd owner, every screen is drawn inside that window through its
 * blur and overlay methods. For any other owner, each screen sits in its own borderless,
 * transparent modal window laid over the owner. A per-run tracker is shared by the skip and
 * completion paths, so onFlowEnded runs at most once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace LANVOVIK.Guide.Window
{
    /// <summary>
    /// 欢迎引导流程（统一入口）
    /// - 主窗口为 MainWnd 时：模糊主窗口后先显示欢迎层，选择开启引导后显示功能教程，结束后关闭遮罩并清除模糊；
    /// - 其它窗口：以无边框透明窗口覆盖在 Owner 上，依次显示欢迎层与功能教程。
    /// </summary>
    public static class GuideFlow
    {
        /// <summary>
        /// Shared by every exit path of one guide run. After InvokeOnce has run the callback once,
        /// later calls from other paths do nothing.
        /// </summary>
        private sealed class FlowEndedTracker
        {
            private bool _invoked;
            public void InvokeOnce(Action onFlowEnded)
            {
                if (_invoked || onFlowEnded == null)
                {
                    return;
                }
                _invoked = true;
                onFlowEnded();
            }
        }

        /// <summary>
        /// A null owner returns at once without calling onFlowEnded. On the MainWnd path,
        /// showWelcome false starts the tour synchronously. Otherwise the welcome is queued at
        /// Loaded dispatcher priority, so it runs after pending load work on the main window.
        /// </summary>
        public static void ShowIfNeeded(System.Windows.Window owner, bool showWelcome = true, Action onFlowEnded = null)
        {
            if (owner == null)
            {
                return;
            }

            // 非 MainWnd 时无法在窗口内叠加遮罩，改用覆盖在 Owner 上方的独立窗口显示引导。
            MainWnd mainWnd = owner as MainWnd;
            if (mainWnd == null)
            {
                ShowTourInHostWindow(owner, showWelcome, onFlowEnded);
                return;
            }

            if (!showWelcome)
            {
                ShowTour(mainWnd, onFlowEnded);
                return;
            }

            mainWnd.Dispatcher.BeginInvoke(new Action(() => ShowWelcomeOnMain(mainWnd, onFlowEnded)), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Blurs the window, then shows the welcome with two callbacks. Start hides the welcome and
        /// passes the same tracker into the tour. Skip removes overlay and blur and ends the flow.
        /// </summary>
        private static void ShowWelcomeOnMain(MainWnd main, Action onFlowEnded)
        {
            // 保证流程结束回调只调用一次
            FlowEndedTracker tracker = new FlowEndedTracker();
            main.ApplyGuideBlur();
            // 先显示欢迎界面：开启引导进入教程，跳过则直接结束流程
            main.ShowGuideWelcome(
                () =>
                {
                    main.HideGuideOverlay();
                    ShowTour(main, onFlowEnded, tracker);
                },
                () =>
                {
                    main.HideGuideOverlay();
                    main.ClearGuideBlur();
                    tracker.InvokeOnce(onFlowEnded);
                }
            );
        }

        /// <summary>
        /// The blur is applied here too because ShowIfNeeded can reach the tour without passing
        /// through the welcome screen.
        /// </summary>
        private static void ShowTour(MainWnd main, Action onFlowEnded, FlowEndedTracker tracker)
        {
            // 教程完成时关闭遮罩并清除模糊
            main.ApplyGuideBlur();
            var overlay = new GuideTourOverlay();
            main.ShowGuideTour(
                overlay,
                () =>
                {
                    main.HideGuideOverlay();
                    main.ClearGuideBlur();
                    tracker.InvokeOnce(onFlowEnded);
                });
        }

        /// <summary>
        /// Used when the tour starts without the welcome screen, so a fresh tracker covers this run
        /// only.
        /// </summary>
        private static void ShowTour(MainWnd main, Action onFlowEnded)
        {
            ShowTour(main, onFlowEnded, new FlowEndedTracker());
        }

        /// <summary>
        /// Each screen runs through ShowDialog, so this call blocks until that host window closes.
        /// </summary>
        private static void ShowTourInHostWindow(System.Windows.Window owner, bool showWelcome, Action onFlowEnded)
        {
            FlowEndedTracker tracker = new FlowEndedTracker();
            if (showWelcome)
            {
                System.Windows.Window welcomeHost = CreateOverlayHostWindow(owner);
                GuideWelcomeOverlay welcome = new GuideWelcomeOverlay();
                welcome.Skip += delegate
                {
                    // The end callback runs before Close, while the modal welcome window is still
                    // open.
                    tracker.InvokeOnce(onFlowEnded);
                    welcomeHost.Close();
                };
                welcome.Next += delegate
                {
                    welcomeHost.Close();
                    // The tour is queued at Background priority, so the welcome host has closed
                    // and its ShowDialog has returned before a new modal window opens. The queued
                    // call creates its own tracker, so the welcome tracker is never used on this
                    // path.
                    owner.Dispatcher.BeginInvoke(new Action(() => ShowTourInHostWindow(owner, false, onFlowEnded)), DispatcherPriority.Background);
                };
                welcomeHost.Content = welcome;
                welcomeHost.ShowDialog();
                return;
            }

            System.Windows.Window tourHost = CreateOverlayHostWindow(owner);
            GuideTourOverlay overlay = new GuideTourOverlay();
            overlay.Completed += delegate
            {
                tracker.InvokeOnce(onFlowEnded);
                tourHost.Close();
            };
            tourHost.Content = overlay;
            tourHost.ShowDialog();
        }

        /// <summary>
        /// Owned, borderless, transparent and not resizable, placed at the owner's Left/Top.
        /// ActualWidth/ActualHeight are used when laid out; otherwise Width/Height are used.
        /// Example: ActualWidth 0 with Width 1024 gives a 1024-wide host.
        /// </summary>
        private static System.Windows.Window CreateOverlayHostWindow(System.Windows.Window owner)
        {
            return new System.Windows.Window
            {
                Owner = owner,
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.Manual,
                ShowInTaskbar = false,
                Left = owner.Left,
                Top = owner.Top,
                Width = owner.ActualWidth > 0 ? owner.ActualWidth : owner.Width,
                Height = owner.ActualHeight > 0 ? owner.ActualHeight : owner.Height,
                Background = System.Windows.Media.Brushes.Transparent,
                Content = null
            };
        }
    }
}
