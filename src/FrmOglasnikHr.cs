/*
 * Part of a form class with UI helpers: one shows a waiting indicator from any thread, one
 * forwards log messages, and one applies texts from the current Translations to the form's labels,
 * buttons, menu items and tabs.
 */
using AngleSharp.Dom;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Sunny.UI;
using System;
using System.Diagnostics;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public partial class FrmOglasnikHr : FrmWithCallBack
    {
        public void ShowWaiting(int inSecond)
        {
            // Invoke runs the call on the form's own thread, so background work can call
            // ShowWaiting; the indicator is placed over TabControl.
            Invoke(new Action(() => { Waiting.ShowWaiting(this, inSecond, TabControl, 0); }));
        }


        public void AddLog(string message, string category = "Info", bool addToDebug = true)
        {
            // With no Log attached, the message is silently dropped.
            if (Log != null) Log.AddData(ToolName, message, category, addToDebug);
        }

        public void TranslateForm()
        {
            var CT = BaseConfig<Translations>.Current;
            LblCategory.Text = CT.Category;
            LblLimitResults.Text = CT.LimitResults;
            LblData.Text = CT.Data;
            LblSaveToList.Text = CT.SaveToList;
            LblOptions.Text = CT.Options;
            IsDebug.Text = CT.IsDebug;
            IsLoadImages.Text = CT.IsLoadImages;
            BtnProses.Text = CT.Start;
            BtnContinue.Text = CT.Continue;
            BtnExportToExcel.Text = CT.ExportToExcel;
            BtnOtherOptions.Text = CT.OtherOptions;
            BtnActions.Text = CT.Actions;
            MnClearCache.Text = CT.ClearCache;
            MnTest.Text = CT.Test;
            TabProcess.Text = CT.Process;
            TabResult.Text = CT.Results;
            TabLogs.Text = CT.Logs;

            // Log and Result are translated only when present.
            Log?.Translate();
            Result?.Translate();
        }
    }
}
