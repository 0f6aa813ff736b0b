using Microsoft.Web.WebView2.Core;
using Obsalin;
using Obsalin.Shared;
using Sunny.UI;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;
using Xunit;

public class ScrapeTests
{
    [Fact]
    public void StartWarnsWithoutAListThenRunsTheCategoryAndReturnsIdle()
    {
        var form = Ui.Open();
        try
        {
            var start = Ui.Get<UISymbolButton>(form, "BtnProses");
            var log = Ui.Get<LogView>(form, "Log");
            Ui.Post(start.PerformClick);
            // Without a checked list, Start only shows the warning and logs one entry.
            Assert.Equal(Translations.Current.SelectListBeforeStart, Ui.Answer(true));
            Ui.Run(() => Assert.Single(log.Datas));

            Ui.Run(() => Ui.Get<UIComboTreeView>(form, "SaveToList").Nodes.Add("id1", "Leads").Checked = true);
            Ui.Post(start.PerformClick);
            // With a checked list the run requests the category page, finds no results and stops;
            // the log then holds only NoResultStop, and Start is enabled again.
            Ui.Until(() => Ui.Requested("/Ponuda/41/16/7") > 0 && !Ui.Get<AppSession>(form, "Session").IsProcessing);
            Ui.Run(() =>
            {
                Assert.True(start.Enabled);
                Assert.Equal("Start", start.Text);
                Assert.Equal(new[] { Translations.Current.NoResultStop }, log.Datas.Select(l => l.Message));
                Assert.Equal(new[] { "id1" }, Ui.Get<AppSession>(form, "Session").ListIds);
            });
        }
        finally { Ui.CloseAll(); }
    }

    /// <summary>
    /// The cases expect the prefix from between the braces in front of the digits, with a leading 0
    /// dropped: 091 555 1234 gives +385915551234. 01 234 567, whose first digit after the 0 is not
    /// among the initials, gives an empty string.
    /// </summary>
    [Theory]
    [InlineData("+385 91 234 5678", "9", "+385912345678")]
    [InlineData("091 555 1234", "1,9", "+385915551234")]
    [InlineData("01 234 567", "9", "")]
    public void FormatPhonePutsThePrefixBeforeTheNumberWithTheInitials(string phone, string initials, string expected) =>
        Assert.Equal(expected, StringHelper.FormatPhone(phone, "Hrvatska {+385}", initials));

    [Fact]
    public void SplittingAndGetBetweenAtTheEdges()
    {
        // GetBetween gives an empty string when either delimiter is missing. SplitLast gives the
        // part after the last separator, and with no separator the whole string only when its flag
        // is true. SplitBeforeLast gives the whole string then.
        Assert.Equal("+385", "Hrvatska {+385}".GetBetween("{", "}"));
        Assert.Equal("", "Hrvatska +385}".GetBetween("{", "}"));
        Assert.Equal("", "Hrvatska {+385".GetBetween("{", "}"));
        Assert.Equal("1001.html", "/oglas/1001.html".SplitLast("/", false));
        Assert.Equal("", "Zagreb".SplitLast(",", false));
        Assert.Equal("Zagreb", "Zagreb".SplitLast(",", true));
        Assert.Equal("a, b", "a, b, c".SplitBeforeLast(","));
        Assert.Equal("Zagreb", "Zagreb".SplitBeforeLast(","));
    }

    [Fact]
    public async Task ElementLookUpsGiveNothingForAnInvalidOrMissingSelector()
    {
        var core = new CoreWebView2();
        var loaded = new TaskCompletionSource<bool>();
        core.NavigationCompleted += (s, e) => loaded.TrySetResult(e.IsSuccess);
        core.Navigate(Ui.Site + "/oglas/1002.html");
        Assert.True(await loaded.Task);
        var driver = await core.CreateDevToolsContextAsync();

        Assert.NotNull(await WebView2Helper.FindElementSafe(driver, "a.phone", true));
        // An invalid selector gives null rather than throwing.
        Assert.Null(await WebView2Helper.FindElementSafe(driver, "11wsyE^", true));
        Assert.Empty(await driver.WaitElementsSafe("$", true, 5000));
        var waited = Stopwatch.StartNew();
        // A selector that matches nothing waits out the full 300 ms timeout before giving null.
        Assert.Null(await driver.WaitElementSafe(".missing", true, 300));
        Assert.True(waited.ElapsedMilliseconds >= 300);
    }
}
