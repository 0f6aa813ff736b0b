/*
 * Switches the scraping form between a running and a stopped state by enabling or disabling its
 * inputs, setting the shared Session flags and relabelling the process button.
 * RefreshControlStates enters the running state and starts the detail pass through GetDetail,
 * while ShowStoppedState reverses those changes and saves the session. The two save timers run
 * only between these two calls. Helpers also apply URL filters to the embedded browser, hide the
 * waiting indicator and step the progress bar.
 */
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Sunny.UI;
using System;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;
using System.Collections.Concurrent;
using Obsalin.Shared;

namespace Obsalin
{
        public partial class FrmOglasnikHr : FrmWithCallBack
    {
        private void RefreshControlStates()
        {
            BtnContinue.Visible = false;

            // The running state is entered only when Session.LastProcess is an empty string;
            // otherwise the only change is that the continue button is hidden.
            if (Session.LastProcess == "")
            {
                Category.Enabled = false;
                LimitResults.Enabled = false;
                SaveToList.Enabled = false;
                BtnOtherOptions.Enabled = false;
                BtnActions.Enabled = false;

                Progres.Visible = true;
                BtnExportToExcel.Visible = false;
                Session.IsProcessing = true;
                Session.IsStopScroll = true;
                BtnProses.Text = Translations.Current.Stop;
                BtnProses.Enabled = true;
                timerSaveSetting.Enabled = true;
                timerSaveToDb.Enabled = true;
                GetDetail();
            }
        }
        private void StopWaitingIndicator()
        {
            TimerWaiting.Stop();
            Waiting.Visible = false;
        }
        private void ApplyFilterUrls()
        {
            if (!string.IsNullOrEmpty(Session.Cfg.FilterUrls))
            {
                // Entries are separated by a single character, and StringSplitOptions.None keeps
                // the empty entries that doubled or trailing separators produce.
                var FilterUrls = Session.Cfg.FilterUrls.Split("蓛", StringSplitOptions.None);
                Browser.InitFilterUrl(FilterUrls, CoreWebView2WebResourceContext.All);
            }
        }

        void ShowStoppedState()
        {
            Session.IsStopScroll = true;
            Session.IsProcessing = false;
            
            Category.Enabled = true;
            LimitResults.Enabled = true;
            SaveToList.Enabled = true;
            BtnAddList.Enabled = true;
            BtnRefreshList.Enabled = true;
            BtnOtherOptions.Enabled = true;
            BtnActions.Enabled = true;
            BtnProses.Text = Translations.Current.Start;
            BtnProses.Enabled = true;

            Progres.Visible = false;
            // Export is offered only when at least one result has been collected.
            BtnExportToExcel.Visible = Result.Datas.Count > 0;
            timerSaveSetting.Enabled = false;
            timerSaveToDb.Enabled = false;
            // The stop time is set before saving so that the saved session includes it.
            Session.LastUpdate = DateTime.Now;
            SaveSession(false);
        }
        private void AdvanceProgress()
        {
            Progres.Value++;
        }
    }
}
