/*
 * Scrapes listing elements from the page in the embedded browser and turns them into lead targets
 * on the shared session. CollectLinks waits for the matching elements and stores each one's outer
 * HTML in LstStr next to the live element in a local list. It then parses each stored fragment to
 * read the first anchor's link, and queries the live element for a title. Each titled entry whose
 * derived ID is not already present is added, until the session's target limit is reached. A menu
 * handler asks for confirmation, clears the browser cache and then navigates to the URL that the
 * cache helper returns.
 */
using AngleSharp.Dom;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;
namespace Obsalin
{
    public partial class FrmOglasnikHr : FrmWithCallBack
    {
        private async Task<List<HtmlElement>> CollectLinks()
        {
            // step records how far the method got, so the log written in the catch block shows
            // where a failure happened.
            var step = 0;
            var list = new List<HtmlElement>();
            try
            {
                step = 1;
                Session.LastProcess = "".SERT();
                LstStr.Clear();
                step = 2;
                var elements =
                    await Driver.WaitElementsSafe("$".SERT(), true, Browser.Cfg.DefaultTimeout);
                // Elements with empty outer HTML are skipped in both collections, which keeps
                // LstStr and list index-aligned; the second loop depends on this when it reads
                // LstStr[i].
                foreach (HtmlElement item in elements)
                {
                    var itemhtml = await item.GetOuterHtmlAsync();

                    if (!string.IsNullOrEmpty(itemhtml))
                    {
                        LstStr.Add(itemhtml);
                        list.Add(item);
                    }
                }

                step = 3;
                if (list.Count == 0)
                {
                    AddLog(Translations.Current.NoResultStop, "靮静静靄静".SERT(), true);
                    return list;
                }

                step = 4;
                var i = 0;
                foreach (HtmlElement linknode in list)
                {
                    step = 5;
                    // The limit is checked before each element, so if the session is already at or
                    // above the limit, nothing is added.
                    if (Session.Targets.Count >= Session.TargetLimit)
                        break;
                    step = 6;
                    var title = "";
                    var html = LstStr[i];
                    var document = Parser.ParseDocument(html);
                    i++;
                    step = 7;
                    var atagelements = document.GetElementsByTagName("閫".SERT());
                    if (atagelements.Length > 0)
                    {
                        step = 8;
                        var href = atagelements[0].GetAttribute("ﶠﶺﶭﶮ".SERT());

                        step = 9;
                        var n = await linknode.QuerySelectorAsync("稞穅".SERT());
                        if (n != null)
                        {
                            title = (await n.GetTextContentAsync())?.Trim();
                        }

                        step = 10;
                        if (!string.IsNullOrEmpty(title))
                        {
                            // The external ID is the trimmed last piece of href after splitting
                            // it.
                            var extId = href.SplitLast("劇".SERT(), false).Trim();

                            // An ID that already exists is skipped, so running this again does not
                            // duplicate targets.
                            if (Session.Targets.Where(b => b.ExtId == extId).Count() == 0)
                                Session.Targets.Add(new LeadTarget(
                                    extId,
                                    title,
                                    href,
                                    ToolCode,
                                    Session.SearchKeyword
                                ));
                        }
                    }
                }

                Session.LastUpdate = DateTime.Now;
            }
            catch (Exception e)
            {
                // Errors are logged rather than rethrown, and the elements gathered before the
                // failure are still returned.
                AddLog(string.Format("$".SERT(), step, e.Message), "穽穊穊穗穊".SERT(), true);
            }
            return list;
        }

        private async void MnClearCache_Click(object sender, EventArgs e)
        {
            if (ShowAskDialog("".SERT(),
                    "".SERT(), UIStyle.Orange, false))
            {
                var loginUrl = await WebView2Helper.ClearCache(Browser.WebView);
                // The success tip and the navigation happen only when the helper returns a
                // non-empty URL.
                if (!string.IsNullOrEmpty(loginUrl))

                {
                    UIMessageTip.ShowOk(Translations.Current.Successfully, -1, null, null, false);
                    await Browser.NavigateToAsync(loginUrl);
                }
            }
        }
    }
}
