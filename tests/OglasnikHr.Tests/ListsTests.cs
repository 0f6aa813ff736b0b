/*
 * Drives the opened tool through its lists: adding lists by name and reading them back after a
 * restart, saving results into the checked lists on each save tick, and exporting the results to
 * an Excel file. Clicks that open a modal dialog go through Ui.Post, so the test thread can answer
 * the dialog while the UI thread waits inside it. Every test closes all forms in finally, so the
 * next one starts from the menu again.
 */
using MiniExcelLibs;
using Obsalin;
using Sunny.UI;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class ListsTests
{
    [Fact]
    public void AddedListsAreKeptAfterARestartAndAnEmptyNameAddsNothing()
    {
        var form = Ui.Open();
        try
        {
            foreach (var name in new[] { "Cars", " ", "Flats" })
            {
                // Posted, because the click waits in the name prompt until Ui.Answer fills it in
                // and accepts; the blank name " " is expected to add no list.
                Ui.Post(Ui.Get<UISymbolButton>(form, "BtnAddList").PerformClick);
                Ui.Answer(true, name);
            }
            Ui.Run(() => form.Close());
            // clean: false keeps the data folder, so the lists come back from what the first form
            // saved, and only Cars and Flats should be there.
            form = Ui.Open(clean: false);
            var lists = Ui.Get<UIComboTreeView>(form, "SaveToList");
            Ui.Until(() => lists.Nodes.Count == 2);
            Ui.Run(() => Ui.Get<UISymbolButton>(form, "BtnRefreshList").PerformClick());
            Ui.Run(() => Assert.Equal(new[] { "Cars", "Flats" }, lists.Nodes.Cast<TreeNode>().Select(n => n.Text)));
        }
        finally { Ui.CloseAll(); }
    }

    [Fact]
    public void NewResultsAreSavedIntoTheCheckedListsOnceThenUpdated()
    {
        var form = Ui.Open();
        try
        {
            DataList.Save(new List<DataList> { new DataList { Id = "c", Name = "Cars" }, new DataList { Id = "f", Name = "Flats" } });
            var lists = Ui.Get<UIComboTreeView>(form, "SaveToList");
            Ui.Run(() => Ui.Get<UISymbolButton>(form, "BtnRefreshList").PerformClick());
            Ui.Run(() => lists.Nodes["c"].Checked = true);
            var session = Ui.Get<AppSession>(form, "Session");
            Ui.Post(Ui.Get<UISymbolButton>(form, "BtnProses").PerformClick);
            // Starting records the checked list id in the session and the run ends by itself;
            // results are added only once it has.
            Ui.Until(() => session.ListIds.Count == 1 && !session.IsProcessing);

            var result = Ui.Get<ResultView>(form, "Result");
            var withPhone = new Lead { ExtId = "1001", Name = "Ivan Horvat", Phone = "+385912345678" };
            var noPhone = new Lead { ExtId = "1002", Name = "Marija Kovač" };
            session.Cfg.IsSaveOnlyHasPhone = true;
            Ui.Run(() => { result.AddData(withPhone); result.AddData(noPhone); });
            // With IsSaveOnlyHasPhone set, the tick inserts the lead with a phone and counts the
            // one without as ignored, and both end at Progres 2.
            Ui.Call(form, "timerSaveToDb_Tick");
            Assert.Equal((1, 0, 1), (session.JmlInsert, session.JmlUpdate, session.JmlIgnored));
            Assert.All(result.Datas, l => Assert.Equal(2, l.Progres));
            // Setting Progres back to 0 makes the next tick save that lead again as an update,
            // while the ignored lead at Progres 2 is left alone, giving (1, 1, 1).
            withPhone.Progres = 0;
            Ui.Call(form, "timerSaveToDb_Tick");
            Assert.Equal((1, 1, 1), (session.JmlInsert, session.JmlUpdate, session.JmlIgnored));
            // Only the checked list c holds the lead, once, and the unchecked list f stays empty.
            var saved = DataList.Load();
            Assert.Equal(new[] { "1001" }, saved.Single(l => l.Id == "c").Leads.Select(l => l.ExtId));
            Assert.Empty(saved.Single(l => l.Id == "f").Leads);
        }
        finally { Ui.CloseAll(); }
    }

    [Fact]
    public void ExportWritesTheResultsToTheChosenExcelFile()
    {
        var form = Ui.Open();
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
        try
        {
            Ui.Run(() => Ui.Get<ResultView>(form, "Result").AddData(new Lead { Name = "Ivan Horvat", City = "Zagreb" }));
            Ui.Post(Ui.Get<UISymbolButton>(form, "BtnExportToExcel").PerformClick);
            Form dialog = null;
            // The save dialog is found as the newest open form whose type name contains Dialog.
            Ui.Until(() => (dialog = Application.OpenForms.Cast<Form>().Last()).GetType().Name.Contains("Dialog"));
            Ui.Run(() =>
            {
                var controls = new List<Control> { dialog };
                // Walks the dialog's control tree breadth first: the list grows while it is read,
                // so i reaches every nested control.
                for (var i = 0; i < controls.Count; i++) controls.AddRange(controls[i].Controls.Cast<Control>());
                // The file name box is the combo box whose text ends in .xlsx, and the temp path
                // is typed there.
                controls.OfType<ComboBox>().First(c => c.Text.EndsWith(".xlsx")).Text = file;
                controls.OfType<Button>().First(b => b.Text.Contains("Save")).PerformClick();
            });
            Ui.Until(() => File.Exists(file));
            var rows = MiniExcel.Query(file, useHeaderRow: true).Cast<IDictionary<string, object>>().ToList();
            Assert.Equal(("Ivan Horvat", "Zagreb"), ((string)rows.Single()["Name"], (string)rows.Single()["City"]));
        }
        finally
        {
            Ui.CloseAll();
            File.Delete(file);
        }
    }
}
