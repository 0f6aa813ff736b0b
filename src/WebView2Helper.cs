using System;
using System.Linq;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    /// <summary>Element look-ups that give null or nothing instead of throwing; with log, the failure goes to the debug output.</summary>
    public static class WebView2Helper
    {
        /// <summary>Asks once.</summary>
        public static Task<HtmlElement> FindElementSafe(WebView2DevToolsContext driver, string selector, bool log) =>
            driver.WaitElementSafe(selector, log, 0);

        public static async Task<HtmlElement> WaitElementSafe(this WebView2DevToolsContext driver, string selector, bool log, int timeout) =>
            (await driver.WaitElementsSafe(selector, log, timeout)).FirstOrDefault();

        /// <summary>Asks again every 100 ms until something matches or the timeout (ms) ran out.</summary>
        public static async Task<HtmlElement[]> WaitElementsSafe(this WebView2DevToolsContext driver, string selector, bool log, int timeout)
        {
            var until = DateTime.Now.AddMilliseconds(timeout);
            try
            {
                while (true)
                {
                    var elements = await driver.QuerySelectorAllAsync(selector);
                    if (elements.Length > 0 || DateTime.Now >= until) return elements;
                    await Task.Delay(100);
                }
            }
            catch (Exception ex)
            {
                if (log) App.Debug($"{selector}: {ex.Message}", nameof(WaitElementsSafe));
                return new HtmlElement[0];
            }
        }

        /// <summary>Clears the browser's cookies and cache; gives back the page to reload.</summary>
        public static async Task<string> ClearCache(Microsoft.Web.WebView2.WinForms.WebView2 webView)
        {
            await webView.CoreWebView2.Profile.ClearBrowsingDataAsync();
            return webView.Source?.AbsoluteUri;
        }
    }
}
