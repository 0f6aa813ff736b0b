/*
 * Wraps a WinForms WebView2 control so that a tool can block URLs, drive pages through a DevTools
 * context and wait for navigations to finish. InitFilterUrl has to run before InitBrowser, because
 * the filters are only added during the first initialisation. InitDriver initialises the browser,
 * creates the driver, optionally navigates and then raises DriverReady.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    /// <summary>The tool's embedded browser: its view, its DevTools driver and the blocked URLs.</summary>
    public class Browser
    {
        string[] FilterUrls = new string[0];
        CoreWebView2WebResourceContext FilterContext;

        public Microsoft.Web.WebView2.WinForms.WebView2 WebView { get; } = new Microsoft.Web.WebView2.WinForms.WebView2();
        public WebView2DevToolsContext Driver { get; private set; }
        public BrowserConfig Cfg { get; } = new BrowserConfig();

        /// <summary>Raised by InitDriver once the driver is ready.</summary>
        public event EventHandler DriverReady;

        public async Task InitBrowser()
        {
            // An already initialised view returns here, so filters set after the first call are
            // never added.
            if (WebView.CoreWebView2 != null) return;
            await WebView.EnsureCoreWebView2Async();
            var core = WebView.CoreWebView2;
            foreach (var url in FilterUrls) core.AddWebResourceRequestedFilter(url, FilterContext);
            // Every request that matches a filter gets an empty 403 response instead of loading.
            core.WebResourceRequested += (s, e) => e.Response = core.Environment.CreateWebResourceResponse(null, 403, "Blocked", "");
        }

        public async Task InitDriver(string url)
        {
            await InitBrowser();
            // An existing driver is kept, so repeated calls share one DevTools context.
            Driver = Driver ?? await WebView.CoreWebView2.CreateDevToolsContextAsync();
            // An empty URL skips navigation, and DriverReady is raised whether or not a page
            // loaded.
            if (url != "") await NavigateToAsync(url);
            DriverReady?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Navigates and waits until the page has loaded or the timeout (ms) ran out; true when it loaded.</summary>
        public async Task<bool> NavigateAndWaitAsync(string url, int timeout)
        {
            var loaded = new TaskCompletionSource<bool>();
            // TrySetResult makes a second completion harmless rather than throwing.
            void Completed(object sender, CoreWebView2NavigationCompletedEventArgs e) => loaded.TrySetResult(e.IsSuccess);
            WebView.CoreWebView2.NavigationCompleted += Completed;
            try
            {
                WebView.CoreWebView2.Navigate(url);
                // The result is true only when completion comes before the delay and succeeded; a
                // timeout gives false but leaves the navigation running.
                return await Task.WhenAny(loaded.Task, Task.Delay(timeout)) == loaded.Task && loaded.Task.Result;
            }
            finally
            {
                // Unhooking the handler stops later navigations from reaching this finished wait.
                WebView.CoreWebView2.NavigationCompleted -= Completed;
            }
        }

        public Task<bool> NavigateToAsync(string url) => NavigateAndWaitAsync(url, Cfg.DefaultTimeout);

        public void DisposeBrowser()
        {
            WebView.Parent?.Controls.Remove(WebView);
            WebView.Dispose();
        }

        /// <summary>The URLs (with * wildcards) that the browser will not load, applied when it initialises.</summary>
        public void InitFilterUrl(string[] urls, CoreWebView2WebResourceContext context)
        {
            FilterUrls = urls;
            FilterContext = context;
        }
    }

    public class BrowserConfig
    {
        /// <summary>Milliseconds.</summary>
        public int DefaultTimeout { get; set; } = 10000;
    }
}
