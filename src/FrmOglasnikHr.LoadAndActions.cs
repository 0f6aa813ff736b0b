/*
 * Sets the form up on load and handles the settings button. On load it enables the process and
 * action buttons and logs a ready message; if the last session is flagged as incomplete, the user
 * chooses either to restore its logs and results or to reset the session to a fresh start. Both
 * choices start the save timer and initialise the browser driver. The settings button shows a
 * dialog built from Session, saves on OK, and rebuilds the browser when the filter URLs changed.
 */
using System;
using System.Collections.Generic;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmOglasnikHr : FrmWithCallBack
    {
        async void frmLoad()
        {
            BtnProses.Enabled = true;
            BtnActions.Enabled = true;

            AddLog(BaseConfig<Translations>.Current.ReadyToStart, 
                ToolName);

            if (IsLastSessionNotCompleted)
            {
                // The flag is cleared before asking, so a later call to frmLoad does not ask
                // again.
                IsLastSessionNotCompleted = false;
                var toContinue = ShowAskDialog(ToolName,
                    BaseConfig<Translations>.Current.SessionNotCompleted.Replace
                    ("{ToolName}", ToolName));

                if (toContinue)
                {
                    BtnContinue.Visible = true;
                    // Log and Result take the saved session lists, so restored entries reappear
                    // and Result.Datas.Count supplies the progress figure sent to FrmMenu.
                    Log.Datas = Session.Logs;
                    Log.AdaPerubahan = true;
                    Result.Datas = Session.Results;
                    Result.AdaPerubahan = true;
                    FrmMenu.Progressing(Account, Result.Datas.Count.ToString());
                    timerSaveSetting.Enabled = true;

                    await Browser.InitDriver("");

                    return;
                }
                else
                {
                    BtnContinue.Visible = false;
                    // Declining resets page and scroll to 1, clears both flags and replaces all
                    // three lists, then attaches the new lists to Log and Result.
                    Session.Page = 1;
                    Session.ScrollKe = 1;
                    Session.IsProcessing = false;
                    Session.IsStopScroll = false;
                    Session.Targets = new List<LeadTarget>();
                    Session.Logs = new List<Log>();
                    Session.Results = new List<Lead>();

                    Log.Datas = Session.Logs;
                    Log.AdaPerubahan = true;
                    Result.Datas = Session.Results;
                    Result.AdaPerubahan = true;

                    Session.LastUpdate = DateTime.UtcNow;

                    timerSaveSetting.Enabled = true;
                    await Browser.InitDriver("");

                    return;
                }
            }
        }

        async void BtnActions_Click(object sender, EventArgs e)
        {
            var UrlsExists = Session.Cfg.FilterUrls;
            var frm = new FrmOglasnikHrSetting(Session);
            frm.Render();
            frm.ShowDialog();

            if (frm.IsOK)
            {
                SaveSession(true);

                var UrlsNew = Session.Cfg.FilterUrls;

                // Only a changed FilterUrls triggers disposing the driver and browser and building
                // a new one; the dialog is disposed on every path.
                if (UrlsExists != UrlsNew)
                {
                    if (Driver != null) await Driver.DisposeAsync();

                    Browser?.DisposeBrowser();

                    SetupBrowser();

                    await Browser.InitBrowser();
                }
            }

            frm.Dispose();
        }
    }
}
