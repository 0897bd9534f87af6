/*
 * Shows the feature tour as a card over a dimmed background. Steps are read once from an XML file
 * under the application directory, sorted by order, and shown one at a time with image, title,
 * description and a page counter. NavigateTo locks the buttons until input-priority dispatcher
 * work has run, and UpdateView refills every field for the current index. Images are decoded once
 * per path and cached. Completed is raised by skip, close, the completion page's confirm button,
 * or automatically when no steps load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace LANVOVIK.Guide.Window
{
    /// <summary>
    /// 功能教程：全屏灰色蒙板，中间带阴影的白色卡片，按配置逐步显示图片、标题与说明；
    /// 「上一步/下一步」切换，最后一步为「完成」，完成后显示确认页。
    /// </summary>
    public partial class GuideTourOverlay : System.Windows.Controls.UserControl
    {
        /// <summary>读取配置后的步骤列表（按 Order 排序）</summary>
        private List<GuideStep> _steps = new List<GuideStep>();

        /// <summary>当前步骤（从 0 开始）</summary>
        private int _currentIndex = 0;

        /// <summary>按绝对路径缓存已加载的图片，避免翻页时重复解码</summary>
        private readonly Dictionary<string, BitmapImage> _bitmapCache = new Dictionary<string, BitmapImage>(StringComparer.OrdinalIgnoreCase);

        /// <summary>避免连点导致多次切换/状态冲突</summary>
        private bool _isNavigating;

        /// <summary>切换图片时用于丢弃过时的结果</summary>
        private int _viewRequestId;

        /// <summary>教程完成时触发</summary>
        public event EventHandler Completed;

        /// <summary>构造函数：初始化组件并加载图片配置</summary>
        public GuideTourOverlay()
        {
            // Must run before guideCard and the other named elements are touched below.
            InitializeComponent();

            // RenderCapability.Tier >> 16 == 0 表示当前设备不支持硬件加速
            if (RenderCapability.Tier >> 16 == 0)
            {
                guideCard.Effect = null;
            }

            LoadImagesConfig();

            if (_steps.Count == 0)
            {
                // Completion is deferred to Loaded priority because Completed can only be
                // subscribed after the constructor returns. The view is left unfilled in this
                // case.
                Dispatcher.BeginInvoke(new Action(RaiseCompleted), System.Windows.Threading.DispatcherPriority.Loaded);
                return;
            }

            UpdateView();
        }

        /// <summary>
        /// Caps the card at 90% of the height and 92% of the width, with floors of 260 and 360.
        /// Example: an area 1000 wide and 600 high gives MaxWidth 920 and MaxHeight 540. A height
        /// of 200 gives 180, raised to the 260 floor. A zero dimension keeps the previous limit.
        /// </summary>
        private void Root_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (guideCard == null)
            {
                return;
            }

            // 优先完整显示窗口：最高占 90%，并随可视高度自适应
            if (e.NewSize.Height > 0)
            {
                guideCard.MaxHeight = Math.Max(260, e.NewSize.Height * 0.9);
            }

            if (e.NewSize.Width > 0)
            {
                guideCard.MaxWidth = Math.Max(360, e.NewSize.Width * 0.92);
            }
        }

        /// <summary>读取 GuideImages.xml 配置文件</summary>
        private void LoadImagesConfig()
        {
            try
            {
                // A missing file leaves _steps empty, which the constructor treats as an already
                // finished tour.
                string configPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "sys", "Resources", "GuideImages.xml");
                if (!File.Exists(configPath))
                {
                    return;
                }

                var doc = new XmlDocument();
                // With no resolver, external resources referenced by the document are not fetched
                // during Load.
                doc.XmlResolver = null;
                doc.Load(configPath);
                // Expects a GuideImages root with Image children; any other layout yields no
                // steps.
                var imageNodes = doc.SelectNodes("GuideImages/Image");
                if (imageNodes == null || imageNodes.Count == 0)
                {
                    return;
                }

                var steps = new List<GuideStep>();
                foreach (XmlNode node in imageNodes)
                {
                    string src = node.Attributes?["source"]?.Value ?? string.Empty;
                    // Image elements without a non-empty source attribute are dropped.
                    if (string.IsNullOrEmpty(src))
                    {
                        continue;
                    }

                    int order = 0;
                    // A missing or non-numeric order leaves the value at 0.
                    int.TryParse(node.Attributes?["order"]?.Value, out order);

                    // 名称取 <Image title="...">，说明取子节点 <Description>
                    string title = node.Attributes?["title"]?.Value?.Trim() ?? string.Empty;
                    string descRaw = node.SelectSingleNode("Description")?.InnerText;
                    string desc = string.IsNullOrEmpty(descRaw) ? string.Empty : descRaw.Trim();

                    steps.Add(new GuideStep { Order = order, Source = src, Title = title, Description = desc });
                }

                // 按 Order 排序
                _steps = steps.OrderBy(s => s.Order).ToList();
            }
            catch (Exception )
            {
                // _steps is assigned only after the whole file parses, so a failure yields an
                // empty list, never a partial one.
                _steps = new List<GuideStep>();
            }
        }

        /// <summary>从文件路径加载位图；解码时限制宽度，控制内存并加快显示</summary>
        private static BitmapImage LoadGuideBitmap(string fullPath)
        {
            // Returns null for an empty or missing path. Decoding is tried first from an in-memory
            // copy of the file, then from the file URI. Both attempts decode to 1280 pixels wide;
            // only width is set, so height follows the aspect ratio. Null is returned if both
            // attempts fail.
            if (string.IsNullOrEmpty(fullPath) || !File.Exists(fullPath))
            {
                return null;
            }

            try
            {
                // 全量读入内存后由流解码（不保持文件句柄）
                byte[] bytes = File.ReadAllBytes(fullPath);
                var ms = new MemoryStream(bytes, false);
                const int maxDecodePixel = 1280;
                var img = new BitmapImage();
                img.BeginInit();
                // OnLoad decodes fully during EndInit, so the stream is no longer read after this.
                img.CacheOption = BitmapCacheOption.OnLoad;
                //解码宽度为1280，保证高清图片的细节不模糊
                img.DecodePixelWidth = maxDecodePixel;
                img.StreamSource = ms;
                img.EndInit();
                if (img.CanFreeze)
                {
                    // Freezing makes the bitmap read-only and usable from other threads.
                    img.Freeze();
                }

                return img;
            }
            catch (Exception )
            {
                // 流解码失败后再尝试直接按 URI 解码
            }

            try
            {
                const int maxDecodePixel = 1280;
                var img = new BitmapImage();
                img.BeginInit();
                img.UriSource = new Uri(fullPath, UriKind.Absolute);
                img.CacheOption = BitmapCacheOption.OnLoad;
                //解码宽度为1280，保证高清图片的细节不模糊
                img.DecodePixelWidth = maxDecodePixel;
                img.EndInit();
                if (img.CanFreeze)
                {
                    img.Freeze();
                }

                return img;
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>当前步骤卡片标题：优先 XML title，否则用 Order，再否则用列表序号</summary>
        private static string ResolveStepTitle(GuideStep step, int stepIndexOneBased)
        {
            // Example: no title and order 3 gives 步骤 3. No title, order 0 and list position 2
            // gives 第 2 步.
            if (!string.IsNullOrWhiteSpace(step.Title))
            {
                return step.Title;
            }

            if (step.Order > 0)
            {
                return "步骤 " + step.Order;
            }

            return "第 " + stepIndexOneBased + " 步";
        }

        private BitmapImage GetOrLoadBitmap(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                return null;
            }

            // A path that failed to load is stored as null, so later visits return null without
            // reading the file again.
            if (_bitmapCache.TryGetValue(fullPath, out var cached))
            {
                return cached;
            }

            var loaded = LoadGuideBitmap(fullPath);
            _bitmapCache[fullPath] = loaded;
            return loaded;
        }

        /// <summary>按当前步骤启用或禁用「上一步/下一步」按钮</summary>
        private void SetNavigationEnabled(bool enabled)
        {
            // Prev needs an earlier step. Next is enabled for any non-empty list because on the
            // last step it opens the completion page.
            btnPrev.IsEnabled = enabled && _currentIndex > 0;
            btnNext.IsEnabled = enabled && _steps.Count > 0;
        }

        /// <summary>加载结束仍没有图片时显示明确失败说明</summary>
        private void ShowImageFallback()
        {
            imgGuide.Source = null;
            txtImageFallback.Text = "图片加载失败，请点击上一步或下一步重试。";
            txtImageFallback.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The bitmap is applied only if _viewRequestId still matches the id taken when this view
        /// refresh started.
        /// </summary>
        private void UpdateStepImage(int requestId, string fullPath)
        {
            var bmp = GetOrLoadBitmap(fullPath);

            if (requestId != _viewRequestId)
            {
                return;
            }

            if (bmp == null)
            {
                ShowImageFallback();
                return;
            }

            txtImageFallback.Visibility = Visibility.Collapsed;
            imgGuide.Source = bmp;
        }

        /// <summary>
        /// Out-of-range targets and calls made while a switch is pending are ignored. The unlock
        /// callback is queued at Input priority, behind render work and already queued input, so
        /// clicks waiting in the queue find the lock still set.
        /// </summary>
        private void NavigateTo(int targetIndex)
        {
            if (_isNavigating)
            {
                return;
            }

            if (targetIndex < 0 || targetIndex >= _steps.Count)
            {
                return;
            }

            _isNavigating = true;
            SetNavigationEnabled(false);
            _currentIndex = targetIndex;
            UpdateView();

            // 延后到输入优先级再恢复可点，避免连点重复切换
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    _isNavigating = false;
                    SetNavigationEnabled(true);
                }),
                System.Windows.Threading.DispatcherPriority.Input);
        }

        /// <summary>更新显示：标签、标题、说明、页码与按钮状态</summary>
        private void UpdateView()
        {
            // 丢弃已过时的图片结果
            int requestId = ++_viewRequestId;

            // Every refresh removes any completion page and shows the card again.
            completionHost.Children.Clear();
            completionHost.Visibility = Visibility.Collapsed;
            guideCard.Visibility = Visibility.Visible;
            txtImageFallback.Visibility = Visibility.Collapsed;

            if (_steps.Count == 0)
            {
                imgGuide.Source = null;
                txtImageFallback.Visibility = Visibility.Collapsed;
                txtTabTitle.Text = string.Empty;
                txtBottomTitle.Text = string.Empty;
                txtDescription.Text = string.Empty;
                txtPageInfo.Text = string.Empty;
                btnSkip.Visibility = Visibility.Collapsed;
                btnPrev.IsEnabled = false;
                // 无步骤时隐藏「下一步」，只保留「关闭」
                btnNext.Visibility = Visibility.Collapsed;
                btnClose.Visibility = Visibility.Visible;
                return;
            }

            btnSkip.Visibility = Visibility.Visible;
            // _currentIndex stays in range here because only NavigateTo changes it, after a bounds
            // check.
            var step = _steps[_currentIndex];
            int stepIndexOneBased = _currentIndex + 1;
            string resolvedTitle = ResolveStepTitle(step, stepIndexOneBased);
            txtTabTitle.Text = resolvedTitle;
            txtBottomTitle.Text = resolvedTitle;
            txtDescription.Text = step.Description ?? string.Empty;
            // Example: the third of five steps shows 3/5.
            txtPageInfo.Text = string.Format("{0}/{1}", stepIndexOneBased, _steps.Count);

            string src = step.Source;
            // Rooted sources are used as given. Relative ones resolve against the application base
            // directory.
            string fullPath = System.IO.Path.IsPathRooted(src)
                ? src
                : System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, src);

            imgGuide.Source = null;
            UpdateStepImage(requestId, fullPath);

            bool isLastStep = _currentIndex == _steps.Count - 1;
            btnNext.Visibility = Visibility.Visible;
            // On the last step the button reads as finish, and BtnNext_Click opens the completion
            // page instead of moving.
            btnNext.Content = isLastStep ? "完  成" : "下一步";
            btnClose.Visibility = Visibility.Collapsed;
            // While NavigateTo holds the lock this disables both buttons; its queued callback
            // re-enables them.
            SetNavigationEnabled(!_isNavigating);
        }

        /// <summary>触发完成回调</summary>
        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>点击「跳过」：结束教程</summary>
        private void BtnSkip_Click(object sender, RoutedEventArgs e)
        {
            RaiseCompleted();
        }

        /// <summary>点击「上一步」：切换到上一步</summary>
        private void BtnPrev_Click(object sender, RoutedEventArgs e)
        {
            NavigateTo(_currentIndex - 1);
        }

        /// <summary>
        /// 点击「下一步」：若是最后一步则显示完成页，否则切换到下一步
        /// </summary>
        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            if (_isNavigating)
            {
                return;
            }

            // The card is hidden and a Completion-mode control is added to completionHost.
            // Completed is raised only when that page's confirm button is clicked.
            if (_steps.Count > 0 && _currentIndex == _steps.Count - 1)
            {
                guideCard.Visibility = Visibility.Collapsed;
                var completionOverlay = new GuideWelcomeOverlay(GuideWelcomeOverlayMode.Completion);
                completionOverlay.Acknowledged += (_, __) => RaiseCompleted();
                completionHost.Children.Add(completionOverlay);
                completionHost.Visibility = Visibility.Visible;
                return;
            }
            if (_currentIndex < _steps.Count - 1)
            {
                // Forward moves go through NavigateTo so the click lock applies.
                NavigateTo(_currentIndex + 1);
            }
        }

        /// <summary>无步骤时的「关闭」按钮，触发完成回调</summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            RaiseCompleted();
        }

        /// <summary>
        /// 图片加载失败时（源路径不存在或文件损坏），清空图片并显示失败说明。
        /// </summary>
        private void ImgGuide_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Handles decode failures that appear only when the Image element renders the source.
            ShowImageFallback();
        }

        /// <summary>
        /// Holds one parsed Image element. Title and Description are trimmed and empty when absent;
        /// Source is kept as written.
        /// </summary>
        private sealed class GuideStep
        {
            /// <summary>显示顺序值，用于排序</summary>
            public int Order { get; set; }

            /// <summary>图片路径（相对于程序根目录）</summary>
            public string Source { get; set; }

            /// <summary>卡片步骤标题：取配置文件 title 属性</summary>
            public string Title { get; set; }

            /// <summary>功能介绍文案</summary>
            public string Description { get; set; }
        }
    }
}
