/*
 * Main runs a menu window whose button opens a new tool window for the menu's account on each
 * click, passing the menu so the tool can report back. The menu's two callbacks write "account
 * name: text" into its bottom status line. App holds what the windows share: the list of windows
 * to translate, the Data folder beside the executable, and timestamped trace output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Obsalin
{
    public static class App
    {
        public static readonly List<Form> TranslateForms = new List<Form>();

        /// <summary>Where the session and the lists are saved.</summary>
        public static string DataFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");

        /// <summary>
        /// Writes a line such as "14:03:07 [Search] text" to the trace listeners.
        /// </summary>
        public static void Debug(string text, string category) => Trace.WriteLine($"{DateTime.Now:HH:mm:ss} [{category}] {text}");
    }

    /// <summary>
    /// Base of the tool windows. Because FrmMenu is dynamic, a call like
    /// FrmMenu.Progressing(account, text) binds only at run time and fails there if the method is
    /// missing.
    /// </summary>
    public class FrmWithCallBack : Sunny.UI.UIForm
    {
        public Account Account { get; set; }

        /// <summary>The menu window that opened this tool; the tool calls it back by name.</summary>
        public dynamic FrmMenu { get; set; }
    }

    public class FrmMenu : Form
    {
        readonly Account Account = new Account { Name = "Oglasnik.hr" };
        readonly Label Status = new Label { Dock = DockStyle.Bottom, Height = 30 };

        public FrmMenu()
        {
            Text = "Menu";
            ClientSize = new System.Drawing.Size(320, 110);
            var open = new Button { Text = Account.Name, Dock = DockStyle.Top, Height = 44 };
            open.Click += (s, e) => new FrmOglasnikHr(Account, this).Show();
            Controls.AddRange(new Control[] { open, Status });
        }

        public void Progressing(Account account, string results) => Status.Text = $"{account.Name}: {results}";

        public void AfterClickSearch(Account account, string search) => Status.Text = $"{account.Name}: {search}";
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FrmMenu());
        }
    }
}
