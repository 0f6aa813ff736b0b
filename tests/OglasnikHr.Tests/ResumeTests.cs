/*
 * Checks what the tool does when its saved session says a run was left unfinished, and that
 * clearing the cache asks first, reports success and loads the page again.
 */
using Newtonsoft.Json;
using Obsalin;
using Sunny.UI;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class ResumeTests
{
    /// <summary>
    /// Writes a session marked as still processing, with one target, one lead and one log entry,
    /// then opens the tool without cleaning the folder and answers the resume prompt, whose text
    /// must name the site.
    /// </summary>
    static FrmOglasnikHr OpenAfterAnUnfinishedRun(bool toContinue)
    {
        var session = new AppSession("OglasnikHr", "Oglasnik.hr", new AppSettings()) { IsProcessing = true };
        session.Targets.Add(new LeadTarget("1001", "Volkswagen Golf 1.6 TDI", Ui.Site + "/oglas/1001.html", "OglasnikHr", ""));
        session.SetData(new List<Lead> { new Lead { Name = "Ivan Horvat" } }, new List<Log> { new Log { Message = "earlier" } });
        Directory.CreateDirectory(App.DataFolder);
        File.WriteAllText(Path.Combine(App.DataFolder, "OglasnikHr.json"), JsonConvert.SerializeObject(session));
        var form = Ui.Open(clean: false);
        Assert.Contains("Oglasnik.hr", Ui.Answer(toContinue));
        return form;
    }

    [Fact]
    public void AnUnfinishedRunIsOfferedAndContinuedOrDropped()
    {
        try
        {
            var form = OpenAfterAnUnfinishedRun(false);
            Ui.Run(() => Assert.Empty(Ui.Get<ResultView>(form, "Result").Datas));
            // Declining empties the results, and the saved file is rewritten without the earlier
            // log entry.
            Ui.Until(() => !File.ReadAllText(Path.Combine(App.DataFolder, "OglasnikHr.json")).Contains("earlier"));
            Ui.CloseAll();

            form = OpenAfterAnUnfinishedRun(true);
            var result = Ui.Get<ResultView>(form, "Result");
            var proceed = Ui.Get<UISymbolButton>(form, "BtnContinue");
            Ui.Until(() => proceed.Visible);
            Ui.Run(() =>
            {
                Assert.Equal("earlier", Ui.Get<LogView>(form, "Log").Datas.Single().Message);
                Assert.Equal("Ivan Horvat", result.Datas.Single().Name);
                proceed.PerformClick();
            });
            // Continuing scrapes the one saved target, which adds a second result, and the page is
            // fetched exactly once.
            Ui.Until(() => result.Datas.Count == 2);
            Assert.Equal(1, Ui.Requested("/oglas/1001.html"));
        }
        finally { Ui.CloseAll(); }
    }

    [Fact]
    public void ClearCacheAsksTellsAndReloadsThePage()
    {
        var form = Ui.Open();
        try
        {
            var browser = Ui.Get<Browser>(form, "Browser");
            Ui.Until(() => browser.WebView.CoreWebView2 != null);
            Assert.True(Ui.Run(() => browser.NavigateToAsync(Ui.Site + "/oglas/1002.html")).Result);
            var loads = Ui.Requested("/oglas/1002.html");
            Ui.Run(() => Ui.Get<UISymbolButton>(form, "BtnOtherOptions").PerformClick());
            // Posted, because the menu item waits in a confirmation dialog; a form titled with the
            // success text and one more request for the page must follow.
            Ui.Post(() => Ui.Get<ToolStripMenuItem>(form, "MnClearCache").PerformClick());
            Ui.Answer(true);
            Ui.Until(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == Translations.Current.Successfully));
            Ui.Until(() => Ui.Requested("/oglas/1002.html") == loads + 1);
        }
        finally { Ui.CloseAll(); }
    }
}
