// Stand-in for WebView2.DevTools.Dom, which no registry here serves: the DevTools context and the element handles
// that the tool's files call, answering selectors from the stand-in browser's page as AngleSharp parsed it.
using AngleSharp.Dom;
using Microsoft.Web.WebView2.Core;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace WebView2.DevTools.Dom
{
    public static class CoreWebView2Extensions
    {
        public static Task<WebView2DevToolsContext> CreateDevToolsContextAsync(this CoreWebView2 core) =>
            Task.FromResult(new WebView2DevToolsContext(core));
    }

    public class WebView2DevToolsContext
    {
        readonly CoreWebView2 core;

        internal WebView2DevToolsContext(CoreWebView2 core) => this.core = core;

        public Task<HtmlElement[]> QuerySelectorAllAsync(string selector) =>
            Task.FromResult(core.Document.QuerySelectorAll(selector).Select(HtmlElement.Of).ToArray());

        public Task DisposeAsync() => Task.CompletedTask;
    }

    public class HtmlElement
    {
        readonly IElement element;

        HtmlElement(IElement element) => this.element = element;

        internal static HtmlElement Of(IElement element) => element == null ? null : new HtmlElement(element);

        public Task<string> GetAttributeAsync(string name) => Task.FromResult(element.GetAttribute(name));

        /// <summary>
        /// Gives textContent, not the rendered innerText that the library reads.
        /// </summary>
        public Task<string> GetInnerTextAsync() => Task.FromResult(element.TextContent);

        public Task<string> GetTextContentAsync() => Task.FromResult(element.TextContent);

        public Task<string> GetOuterHtmlAsync() => Task.FromResult(element.OuterHtml);

        public Task<HtmlElement> QuerySelectorAsync(string selector) => Task.FromResult(Of(element.QuerySelector(selector)));

        /// <summary>
        /// Throws here, where the library runs the script in the page.
        /// </summary>
        public Task<T> EvaluateFunctionAsync<T>(string script, params object[] args) =>
            throw new NotSupportedException("The WebView2 stand-in has no script engine.");
    }
}
