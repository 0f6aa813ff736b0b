using Obsalin;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The forms run on one UI thread with a message loop, as in the program; the stand-in site is served by
/// python3 -m http.server on 127.0.0.1, and the tool is pointed at it by its setting OGLASNIKHR_URL.
/// </summary>
static class Ui
{
    static readonly Control Host;
    static readonly List<string> Requests = new List<string>();
    public static readonly string Site;

    static Ui()
    {
        var root = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "site"))) root = Path.GetDirectoryName(root);
        var server = Process.Start(new ProcessStartInfo("python3", "-u -m http.server 0 --bind 127.0.0.1")
        {
            WorkingDirectory = Path.Combine(root, "stubs", "site"), UseShellExecute = false,
            RedirectStandardOutput = true, RedirectStandardError = true
        });
        AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
        server.ErrorDataReceived += (s, e) => { lock (Requests) Requests.Add(e.Data); };
        server.BeginErrorReadLine();
        Site = "http://127.0.0.1:" + server.StandardOutput.ReadLine().Split(' ')[5];
        Environment.SetEnvironmentVariable("OGLASNIKHR_URL", Site);

        var ready = new ManualResetEventSlim();
        Control host = null;
        var thread = new Thread(() =>
        {
            host = new Control();
            _ = host.Handle;
            ready.Set();
            Application.Run();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        ready.Wait();
        Host = host;
    }

    public static T Run<T>(Func<T> f) => (T)Host.Invoke(f);

    public static void Run(Action a) => Host.Invoke(a);

    static IAsyncResult Posted;

    /// <summary>Starts what may open a modal dialog, without waiting for it.</summary>
    public static void Post(Action a) => Posted = Host.BeginInvoke(a);

    public static void Until(Func<bool> done, int seconds = 20)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        while (!Run(done))
        {
            Assert.True(DateTime.Now < until, "timed out");
            Thread.Sleep(50);
        }
    }

    public static T Form<T>() where T : Form
    {
        T form = null;
        Until(() => (form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && f.DialogResult == DialogResult.None)) != null);
        return form;
    }

    /// <summary>
    /// Answers the open message dialog (with an input first, when given), waits until what was posted has gone on
    /// from it, and gives back its text.
    /// </summary>
    public static string Answer(bool ok, string input = null)
    {
        var dialog = Form<UIMessageForm>();
        var text = Run(() =>
        {
            if (input != null) dialog.Controls.OfType<TextBox>().Single().Text = input;
            ((Button)(ok ? dialog.AcceptButton : dialog.CancelButton)).PerformClick();
            return dialog.Controls.OfType<Label>().Single().Text;
        });
        Until(() => Posted.IsCompleted);
        return text;
    }

    public static int Requested(string path)
    {
        lock (Requests) return Requests.Count(r => r != null && r.Contains("GET " + path + " "));
    }

    /// <summary>A private member of the form, as the form's own code reads it.</summary>
    public static T Get<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

    public static void Call(object owner, string method) =>
        Run(() => owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { owner, EventArgs.Empty }));

    /// <summary>Opens the tool from the menu as the program does, with what is saved in the data folder.</summary>
    public static FrmOglasnikHr Open(bool clean = true)
    {
        if (clean && Directory.Exists(App.DataFolder)) Directory.Delete(App.DataFolder, true);
        var menu = Run(() => { var m = new FrmMenu(); m.Show(); return m; });
        Post(() => menu.Controls.OfType<Button>().Single().PerformClick());
        return Form<FrmOglasnikHr>();
    }

    public static void CloseAll() => Run(() => { foreach (var f in Application.OpenForms.Cast<Form>().ToList()) f.Close(); });
}
