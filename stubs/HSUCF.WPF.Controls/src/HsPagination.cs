// Stand-in for the HSUCF pager (outside code): previous/next buttons and "page/pages" text;
// PageIndexChanged fires whenever the 1-based page index changes.
using System;
using System.Windows;
using System.Windows.Controls;

namespace HSUCF.WPF.Controls
{
    public class PageIndexChangedEventArgs : EventArgs
    {
        public PageIndexChangedEventArgs(int oldValue, int newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public int OldValue { get; }
        public int NewValue { get; }
    }

    public delegate void PageIndexChangedEventHandler(DependencyObject sender, PageIndexChangedEventArgs e);

    public class HsPagination : ContentControl
    {
        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register("PageIndex", typeof(int), typeof(HsPagination), new PropertyMetadata(1, OnPageIndexChanged));
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(HsPagination), new PropertyMetadata(10, (d, e) => ((HsPagination)d).ShowPage()));
        public static readonly DependencyProperty TotalCountProperty =
            DependencyProperty.Register("TotalCount", typeof(int), typeof(HsPagination), new PropertyMetadata(0, (d, e) => ((HsPagination)d).ShowPage()));

        private readonly TextBlock pageText = new TextBlock { Margin = new Thickness(6, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center };

        public HsPagination()
        {
            var previous = new Button { Content = "<" };
            var next = new Button { Content = ">" };
            previous.Click += (s, e) => { if (PageIndex > 1) PageIndex--; };
            next.Click += (s, e) => { if (PageIndex < PageCount) PageIndex++; };
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(previous);
            panel.Children.Add(pageText);
            panel.Children.Add(next);
            Content = panel;
            ShowPage();
        }

        public event PageIndexChangedEventHandler PageIndexChanged;

        /// <summary>The page shown, from 1.</summary>
        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            set { SetValue(PageIndexProperty, value); }
        }

        public int CurrentPageIndex
        {
            get { return PageIndex; }
            set { PageIndex = value; }
        }

        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        /// <summary>Number of records in all pages.</summary>
        public int TotalCount
        {
            get { return (int)GetValue(TotalCountProperty); }
            set { SetValue(TotalCountProperty, value); }
        }

        public int PageCount => PageSize <= 0 ? 1 : Math.Max(1, (TotalCount + PageSize - 1) / PageSize);

        private static void OnPageIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pager = (HsPagination)d;
            pager.ShowPage();
            pager.PageIndexChanged?.Invoke(pager, new PageIndexChangedEventArgs((int)e.OldValue, (int)e.NewValue));
        }

        private void ShowPage()
        {
            pageText.Text = PageIndex + "/" + PageCount;
        }
    }
}
