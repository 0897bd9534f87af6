/*
 * Provides one control for two guide screens: an intro with skip and start buttons, and a
 * completion page with a single confirm button. The mode is fixed at construction and only decides
 * which of two named panels is visible. Each click just raises the matching event, leaving closing
 * or hiding to the subscriber.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.Guide.Window
{
    /// <summary>
    /// 单层模糊遮罩展示模式。
    /// </summary>
    public enum GuideWelcomeOverlayMode
    {
        /// <summary>首次引导欢迎页（跳过/开启系统引导流程）。</summary>
        Intro,
        /// <summary>引导流程末尾确认页。</summary>
        Completion,
    }

    /// <summary>
    /// 欢迎/引导提示框。
    /// <para>Intro 模式显示“跳过”和“开启系统引导”；Completion 模式只有唯一的“确认”按钮。</para>
    /// </summary>
    public partial class GuideWelcomeOverlay : UserControl
    {
        /// <summary>
        /// Fixed after construction, so switching screens needs a new control.
        /// </summary>
        private readonly GuideWelcomeOverlayMode _mode;

        /// <summary>“跳过”事件（仅 Intro 模式）。</summary>
        public event EventHandler Skip;

        /// <summary>“开启系统引导”事件（仅 Intro 模式）：表示离开欢迎页并启动教学流程。</summary>
        public event EventHandler Next;

        /// <summary>“确认”事件（仅 Completion 模式）：表示引导全部完成。</summary>
        public event EventHandler Acknowledged;

        /// <summary>构造函数，默认为 Intro 模式。</summary>
        public GuideWelcomeOverlay() : this(GuideWelcomeOverlayMode.Intro)
        {
        }

        /// <summary>按模式构造，Intro/完成页共用一个控件，只切换显隐。</summary>
        public GuideWelcomeOverlay(GuideWelcomeOverlayMode mode)
        {
            // _mode must be set before ApplyModeVisibility, which must follow InitializeComponent,
            // which creates both panels.
            _mode = mode;
            InitializeComponent();
            ApplyModeVisibility();
        }

        /// <summary>按模式切换子看板：Intro 显示跳过/开启按钮，Completion 只显示唯一的确认按钮。</summary>
        private void ApplyModeVisibility()
        {
            // If either panel is missing, both keep the visibility set in markup.
            if (introRoot == null || completionRoot == null)
            {
                return;
            }
            bool intro = _mode == GuideWelcomeOverlayMode.Intro;
            introRoot.Visibility = intro ? Visibility.Visible : Visibility.Collapsed;
            completionRoot.Visibility = intro ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>点击“跳过”时触发（仅 Intro 模式）。</summary>
        private void BtnSkip_Click(object sender, RoutedEventArgs e)
        {
            Skip?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>点击“开启系统引导”时触发（仅 Intro 模式）。</summary>
        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            Next?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>点击唯一的“确认”按钮（仅 Completion 模式），表示引导全部完成。</summary>
        private void BtnAcknowledged_Click(object sender, RoutedEventArgs e)
        {
            Acknowledged?.Invoke(this, EventArgs.Empty);
        }
    }
}
