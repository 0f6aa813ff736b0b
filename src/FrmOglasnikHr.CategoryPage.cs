/*
 * When the browser driver is ready, this handler opens the listing page for the chosen category
 * and, if a scrape run is active with no last process recorded, collects target links and then
 * either stops or moves on to the detail pages.
 */
using AngleSharp;
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace Obsalin
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public partial class FrmOglasnikHr : FrmWithCallBack
    {
        /// <summary>
        /// Because this is async void, callers cannot await the save, and an exception is not
        /// passed back to them.
        /// </summary>
        private async void SaveDataList()
        {
            await SetDataList(true);
        }

        private async void Browser_DriverReady(object sender, EventArgs e)
        {
            // The catch block reports this counter, so a failure during navigation is logged as
            // step 4.
            var step = 0;
            try
            {
                step = 1;

                // NAVIGATE TO URL PAGE ---------------------------------------                
                Session.Category = Category.Text;                
                step = 2;
                var id = GetCategoryId(Session.Category);

                step = 3;
                var link = UrlUtama + "/Ponuda/41/16/" + id;

                step = 4;
                if (Browser != null)
                {
                    this.Browser.WebView.Stop();

                    await Browser.NavigateAndWaitAsync(link, 30000);

                    step = 5;
                    if (Session.IsProcessing && Session.LastProcess == "")
                    {
                        await CollectLinks();
                        // If no targets were collected, the run ends here; otherwise detail
                        // scraping works through the collected targets.
                        if (Session.Targets.Count == 0) StopScrape();
                        else await GetDetail();
                    }
                }
            }
            catch (Exception ex)
            {
                string message = string.Format("Error on line: {0}, {1}", step, ex.Message);
                AddLog(message, "ModuleEventHandler1_MealReadyEvent", true);
            }
        }

    }
}
