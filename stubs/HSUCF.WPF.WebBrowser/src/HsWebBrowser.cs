// Stand-in for the HSUCF embedded browser control (outside code, a renderer): it keeps the
// address, the page history and the HTML it is given, raises the browser's events on each
// navigation, and shows the address or the HTML as plain text. It runs no page and no script.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace HSUCF.WPF.WebBrowser
{
    public class BeforeResourceLoadEventArgs : EventArgs
    {
        public BeforeResourceLoadEventArgs(string url) { Url = url; }
        public string Url { get; }
        /// <summary>Request headers to send with the page.</summary>
        public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>();
    }

    public class CefLoadStartEventArgs : EventArgs
    {
        public CefLoadStartEventArgs(string url) { Url = url; }
        public string Url { get; }
    }

    public class CefLoadEndEventArgs : EventArgs
    {
        public CefLoadEndEventArgs(string url) { Url = url; }
        public string Url { get; }
    }

    /// <summary>The browser inside the control: address, history, script objects, events.</summary>
    public class BrowserView
    {
        private readonly List<string> history = new List<string>();
        private int current = -1;
        private string address;

        public Dictionary<string, object> JsObjects { get; } = new Dictionary<string, object>();
        public bool DevToolsShown { get; private set; }
        /// <summary>Headers handed out by BeforeResourceLoad for the last page.</summary>
        public IDictionary<string, string> LastHeaders { get; private set; }

        public event EventHandler<BeforeResourceLoadEventArgs> BeforeResourceLoad;
        public event EventHandler<CefLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<CefLoadEndEventArgs> FrameLoadEnd;
        public event DependencyPropertyChangedEventHandler AddressChanged;

        public string Address
        {
            get { return address; }
            set
            {
                if (current < history.Count - 1)
                    history.RemoveRange(current + 1, history.Count - current - 1);
                history.Add(value);
                current = history.Count - 1;
                Load(value);
            }
        }

        public void Back()
        {
            if (current > 0)
                Load(history[--current]);
        }

        public void Forward()
        {
            if (current < history.Count - 1)
                Load(history[++current]);
        }

        public void Reload()
        {
            if (address != null)
                Load(address);
        }

        public void RegisterJsObject(string name, object value, bool camelCaseNames)
        {
            JsObjects[name] = value;
        }

        public void ShowDevTools() { DevToolsShown = true; }
        public void CloseDevTools() { DevToolsShown = false; }

        private void Load(string url)
        {
            var request = new BeforeResourceLoadEventArgs(url);
            BeforeResourceLoad?.Invoke(this, request);
            LastHeaders = request.Headers;
            FrameLoadStart?.Invoke(this, new CefLoadStartEventArgs(url));
            string old = address;
            address = url;
            if (old != url)
                AddressChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(HsWebBrowser.AddressProperty, old, url));
            FrameLoadEnd?.Invoke(this, new CefLoadEndEventArgs(url));
        }
    }

    public class HsWebBrowser : ContentControl, IDisposable
    {
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register("Address", typeof(string), typeof(HsWebBrowser),
                new PropertyMetadata(null, (d, e) => ((HsWebBrowser)d).OnAddressChanged(e)));

        private readonly TextBlock view = new TextBlock { TextWrapping = TextWrapping.Wrap };
        private string htmlContent;

        public HsWebBrowser()
        {
            Content = view;
            Loaded += (s, e) => CreateBrowser();
        }

        /// <summary>Set once the control is loaded; null before and after Dispose.</summary>
        public BrowserView Browser { get; private set; }

        /// <summary>Page opened when the browser is created.</summary>
        public string StartUrl { get; set; }

        public event EventHandler AfterBrowserCreated;
        public event DependencyPropertyChangedEventHandler AddressChanged;

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        /// <summary>HTML shown instead of a page.</summary>
        public string HtmlContent
        {
            get { return htmlContent; }
            set { htmlContent = value; view.Text = value; }
        }

        public void Navigate(Uri uri) => Address = uri.ToString();
        public void Navigate(string url) => Address = url;
        public void NavigateTo(string url) => Address = url;
        public void NavigateToString(string html) => HtmlContent = html;

        /// <summary>No script engine here: the call is kept as the last script asked for.</summary>
        public void ExecuteJavascriptFunction(string script)
        {
            LastScript = script;
        }

        public string LastScript { get; private set; }

        public void Dispose()
        {
            Browser = null;
        }

        private void CreateBrowser()
        {
            if (Browser != null)
                return;
            Browser = new BrowserView();
            Browser.AddressChanged += (s, e) =>
            {
                if (Address != (string)e.NewValue)
                    Address = (string)e.NewValue;
            };
            AfterBrowserCreated?.Invoke(this, EventArgs.Empty);
            if (Address != null)
                Browser.Address = Address;
            else if (StartUrl != null)
                Address = StartUrl;
        }

        private void OnAddressChanged(DependencyPropertyChangedEventArgs e)
        {
            view.Text = (string)e.NewValue;
            if (Browser != null && Browser.Address != (string)e.NewValue)
                Browser.Address = (string)e.NewValue;
            AddressChanged?.Invoke(this, e);
        }
    }
}
