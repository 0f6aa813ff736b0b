// Stand-in for Microsoft.Web.WebView2 (the WebView2 control and its CoreWebView2), whose browser runtime is
// Windows-only: a plain browser with no renderer and no script engine. It loads a page over HTTP, keeps it parsed
// by AngleSharp for WebView2.DevTools.Dom, honours the web resource filters and paints the page's address and text.
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2WebResourceContext { All }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; internal set; }
        public int HttpStatusCode { get; internal set; }
    }

    public class CoreWebView2WebResourceRequest
    {
        public string Uri { get; internal set; }
    }

    public class CoreWebView2WebResourceResponse
    {
        public int StatusCode { get; internal set; }
    }

    public class CoreWebView2WebResourceRequestedEventArgs : EventArgs
    {
        public CoreWebView2WebResourceRequest Request { get; internal set; }
        public CoreWebView2WebResourceResponse Response { get; set; }
    }

    public class CoreWebView2Environment
    {
        /// <summary>
        /// Only the status code is kept here. Content, reason phrase and headers are dropped,
        /// unlike WebView2, whose response carries them.
        /// </summary>
        public CoreWebView2WebResourceResponse CreateWebResourceResponse(Stream content, int statusCode, string reasonPhrase, string headers) =>
            new CoreWebView2WebResourceResponse { StatusCode = statusCode };
    }

    public class CoreWebView2Profile
    {
        readonly CoreWebView2 core;

        internal CoreWebView2Profile(CoreWebView2 core) => this.core = core;

        /// <summary>
        /// Only the cookies are reset here; WebView2 also clears the cache and site storage.
        /// </summary>
        public Task ClearBrowsingDataAsync()
        {
            core.Cookies = new CookieContainer();
            return Task.CompletedTask;
        }
    }

    public class CoreWebView2
    {
        readonly List<Regex> filters = new List<Regex>();
        CancellationTokenSource loading;
        internal CookieContainer Cookies = new CookieContainer();
        internal IHtmlDocument Document = new HtmlParser().ParseDocument("");

        public CoreWebView2() => Profile = new CoreWebView2Profile(this);

        public CoreWebView2Environment Environment { get; } = new CoreWebView2Environment();
        public CoreWebView2Profile Profile { get; }
        public string Source { get; private set; } = "about:blank";

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<CoreWebView2WebResourceRequestedEventArgs> WebResourceRequested;

        /// <summary>
        /// The resource context is ignored here, unlike WebView2, which filters by it.
        /// </summary>
        public void AddWebResourceRequestedFilter(string uri, CoreWebView2WebResourceContext context) =>
            filters.Add(new Regex("^" + Regex.Escape(uri).Replace("\\*", ".*") + "$"));

        public void Navigate(string uri)
        {
            var target = new Uri(uri);
            Stop();
            loading = new CancellationTokenSource();
            _ = Load(target, loading.Token);
        }

        public void Stop() => loading?.Cancel();

        async Task Load(Uri uri, CancellationToken token)
        {
            var completed = new CoreWebView2NavigationCompletedEventArgs();
            var requested = new CoreWebView2WebResourceRequestedEventArgs { Request = new CoreWebView2WebResourceRequest { Uri = uri.AbsoluteUri } };
            // Only the page address itself is matched here. WebView2 raises the event for each
            // matching request the page makes, images and scripts included.
            if (filters.Any(f => f.IsMatch(uri.AbsoluteUri))) WebResourceRequested?.Invoke(this, requested);
            var html = "";
            if (requested.Response != null) completed.HttpStatusCode = requested.Response.StatusCode;
            else
            {
                try
                {
                    using (var client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }))
                    using (var response = await client.GetAsync(uri, token))
                    {
                        html = await response.Content.ReadAsStringAsync();
                        completed.HttpStatusCode = (int)response.StatusCode;
                        completed.IsSuccess = response.IsSuccessStatusCode;
                    }
                }
                catch (Exception) when (!token.IsCancellationRequested) { }
                catch (Exception) { return; }
            }
            if (token.IsCancellationRequested) return;
            Source = uri.AbsoluteUri;
            Document = new HtmlParser().ParseDocument(html);
            NavigationCompleted?.Invoke(this, completed);
        }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    using Microsoft.Web.WebView2.Core;

    public class WebView2 : Control
    {
        public CoreWebView2 CoreWebView2 { get; private set; }

        public Uri Source => CoreWebView2 == null ? null : new Uri(CoreWebView2.Source);

        /// <summary>
        /// Creates the core at once and completes synchronously, unlike WebView2, which first
        /// starts its browser process.
        /// </summary>
        public Task EnsureCoreWebView2Async()
        {
            if (CoreWebView2 == null)
            {
                CoreWebView2 = new CoreWebView2();
                CoreWebView2.NavigationCompleted += (s, e) => Invalidate();
            }
            return Task.CompletedTask;
        }

        public void Stop() => CoreWebView2?.Stop();

        protected override void OnPaint(PaintEventArgs e)
        {
            var page = CoreWebView2 == null ? "" : CoreWebView2.Source + "\n\n" + CoreWebView2.Document.Body?.TextContent.Trim();
            TextRenderer.DrawText(e.Graphics, page, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }
}
