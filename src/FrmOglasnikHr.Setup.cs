/*
 * Builds the scraper window. The constructor fills the category choice, loads the saved session
 * from its JSON file or starts a new one, and runs the start-up steps once the window loads.
 * Results and logs live in the two grid views. On its ticks, one timer writes the whole session
 * back to its file. Another moves results not yet saved into every checked list in the shared
 * lists file, which the list picker mirrors.
 */
using AngleSharp.Html.Parser;
using MiniExcelLibs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public partial class FrmOglasnikHr : FrmWithCallBack
    {
        /// <summary>
        /// Maps each category name in the combo to a number. GetCategoryId throws
        /// KeyNotFoundException for any other name.
        /// </summary>
        static readonly Dictionary<string, int> Categories = new Dictionary<string, int>
        {
            ["Automobili"] = 7, ["Nekretnine"] = 9, ["Posao"] = 11, ["Usluge"] = 13
        };

        readonly string ToolName = "Oglasnik.hr";
        readonly string ToolCode = "OglasnikHr";
        /// <summary>The site's address; the setting OGLASNIKHR_URL points it elsewhere.</summary>
        readonly string UrlUtama = Environment.GetEnvironmentVariable("OGLASNIKHR_URL") ?? "https://www.oglasnik.hr";
        readonly HtmlParser Parser = new HtmlParser();
        readonly List<string> LstStr = new List<string>();
        AppSession Session;
        /// <summary>
        /// Read before IsProcessing is reset, so a session file written during a run still shows
        /// that the run did not finish.
        /// </summary>
        bool IsLastSessionNotCompleted;
        Browser Browser;

        /// <summary>
        /// Null while Browser is null, that is, before SetupBrowser runs.
        /// </summary>
        WebView2DevToolsContext Driver => Browser?.Driver;

        string SessionFile => Path.Combine(App.DataFolder, ToolCode + ".json");

        public FrmOglasnikHr(Account account, object frmMenu)
        {
            Account = account;
            FrmMenu = frmMenu;
            InitializeComponent();
            Category.Items.AddRange(Categories.Keys.ToArray());
            // Selects the first name, so GetCategoryId gets a key present in Categories.
            Category.SelectedIndex = 0;
            Session = File.Exists(SessionFile)
                ? JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(SessionFile))
                : new AppSession(ToolCode, ToolName, new AppSettings());
            IsLastSessionNotCompleted = Session.IsProcessing;
            Session.IsProcessing = false;
            App.TranslateForms.Add(this);
            // Runs once the window loads, after InitializeComponent has built every control. The
            // steps go in this order: texts, browser, then the two remaining start-up steps.
            Load += (s, e) =>
            {
                TranslateForm();
                SetupBrowser();
                frmLoad();
                AfterLoginSucces();
            };
        }

        int GetCategoryId(string category) => Categories[category];

        void SetupBrowser()
        {
            Browser = new Browser();
            Browser.WebView.Dock = DockStyle.Fill;
            TabProcess.Controls.Add(Browser.WebView);
            // Docking is laid out from the back of the z-order to the front. Bringing the browser
            // to the front makes it fill only the space left below the top-docked PnlProcess
            // instead of covering it.
            Browser.WebView.BringToFront();
            Browser.DriverReady += Browser_DriverReady;
            ApplyFilterUrls();
        }

        /// <summary>Writes the session with its results and logs to its file; with showTip, tells so.</summary>
        public void SaveSession(bool showTip)
        {
            // SetData receives the current result and log lists first, so the file holds them
            // along with the session's settings and counters.
            Session.SetData(Result.Datas, Log.Datas);
            Directory.CreateDirectory(App.DataFolder);
            File.WriteAllText(SessionFile, JsonConvert.SerializeObject(Session, Formatting.Indented));
            if (showTip) Sunny.UI.UIMessageTip.ShowOk(Translations.Current.Successfully, -1, null, null, false);
        }

        /// <summary>Shows the stored lists in SaveToList, keeping their checks; with save, stores new ones first.</summary>
        Task SetDataList(bool save)
        {
            var lists = DataList.Load();
            if (save)
            {
                // With save, every tree node, children included, whose Name (the list id) is not
                // yet stored becomes a new empty list. Stored lists keep their leads.
                lists.AddRange(SaveToList.Nodes.Descendants().Where(n => lists.All(l => l.Id != n.Name))
                    .Select(n => new DataList { Id = n.Name, Name = n.Text }).ToList());
                DataList.Save(lists);
            }
            // Checks are remembered by id before the tree is rebuilt, since Clear drops the nodes.
            var checkedIds = SaveToList.Nodes.Descendants().Where(n => n.Checked).Select(n => n.Name).ToList();
            SaveToList.Nodes.Clear();
            // Rebuilds from the file alone, as one flat level. A node that was never saved
            // disappears, for example after a refresh with save false. A list whose id was checked
            // stays checked.
            foreach (var list in lists) SaveToList.Nodes.Add(list.Id, list.Name).Checked = checkedIds.Contains(list.Id);
            // The work is synchronous; the task is already complete when returned.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Invoke runs ShowStoppedState on the window's UI thread and waits for it, so this can be
        /// called from a background task.
        /// </summary>
        void StopScrape() => Invoke(new Action(ShowStoppedState));

        void ShowProgress()
        {
            // One step per target; the bar starts empty each time it is shown.
            Progres.Maximum = Session.Targets.Count;
            Progres.Value = 0;
            Progres.Visible = true;
        }

        void BtnContinue_Click(object sender, EventArgs e) => RefreshControlStates();

        void BtnAddList_Click(object sender, EventArgs e)
        {
            var name = "";
            if (!ShowInputStringDialog(ref name, Translations.Current.ListName) || name.Trim() == "") return;
            // The node's Name is a new 32-hex-digit Guid that serves as the list id. An empty or
            // cancelled entry adds nothing.
            SaveToList.Nodes.Add(Guid.NewGuid().ToString("N"), name.Trim());
            SaveDataList();
        }

        void BtnRefreshList_Click(object sender, EventArgs e) => SetDataList(false);

        void BtnOtherOptions_Click(object sender, EventArgs e) => MnOtherOptions.Show(BtnOtherOptions, 0, BtnOtherOptions.Height);

        void BtnExportToExcel_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { Filter = "Excel|*.xlsx", FileName = ToolCode + ".xlsx" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK) MiniExcel.SaveAs(dialog.FileName, Result.Datas, overwriteFile: true);
            }
        }

        void timerSaveSetting_Tick(object sender, EventArgs e) => SaveSession(false);

        /// <summary>Saves the new results into every checked list: inserted, updated (same ExtId) or ignored.</summary>
        void timerSaveToDb_Tick(object sender, EventArgs e)
        {
            // Takes only leads with Progres below 2. Each is marked 2 below, so a lead is handled
            // on one tick only.
            var leads = Result.Datas.Where(x => x.Progres < 2).ToList();
            // With nothing new, the tick returns before reading or writing the lists file. This
            // matters at a 500 ms interval.
            if (leads.Count == 0) return;
            var lists = DataList.Load();
            foreach (var lead in leads)
            {
                lead.Progres = 2;
                // A lead skipped for having no phone is counted once in JmlIgnored and goes into
                // no list.
                if (Session.Cfg.IsSaveOnlyHasPhone && string.IsNullOrEmpty(lead.Phone))
                {
                    Session.JmlIgnored++;
                    continue;
                }
                // Only lists whose ids are in Session.ListIds are used. With none, the lead is
                // marked saved without going anywhere.
                foreach (var list in lists.Where(l => Session.ListIds.Contains(l.Id)))
                {
                    // Counts are kept per list. A lead new to one checked list and already in
                    // another adds 1 to JmlInsert and 1 to JmlUpdate. A matched lead replaces the
                    // stored one whole.
                    var index = list.Leads.FindIndex(x => x.ExtId == lead.ExtId);
                    if (index < 0)
                    {
                        list.Leads.Add(lead);
                        Session.JmlInsert++;
                    }
                    else
                    {
                        list.Leads[index] = lead;
                        Session.JmlUpdate++;
                    }
                }
            }
            // The whole file is written once per tick, after all leads are handled.
            DataList.Save(lists);
            // Flags the result grid so it rebinds at its next refresh.
            Result.AdaPerubahan = true;
        }

        /// <summary>
        /// ShowWaiting set this timer's interval to the pause length, so this first tick marks the
        /// end of the pause.
        /// </summary>
        void TimerWaiting_Tick(object sender, EventArgs e) => StopWaitingIndicator();
    }
}
