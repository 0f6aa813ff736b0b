/*
 * Two async void form handlers run the scraping session, and each records a step number so that
 * any exception is logged with the stage it came from. After login, the list data is loaded, then
 * the code polls for the Browser object to appear before initializing it. The process button
 * checks that a target list is chosen, then copies the form inputs into Session. It resets the
 * counters and paging state, locks the controls, starts the save timers and saves the session.
 * Only then does it start the browser driver.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Obsalin
{
    public partial class FrmOglasnikHr : FrmWithCallBack
    {
        async void AfterLoginSucces()
        {
            int step = 0;

            try
            {
                step = 1;
                await SetDataList( false );

                step = 2;
                // Polls at most waitLimit / 100 times with a 100 ms delay each: 10000 / 100 = 100
                // tries, about 10 seconds.
                int waitLimit = 10000;
                int waitCount = 0;
                while ( waitCount < waitLimit / 100 )
                {
                    if ( this.Browser != null )
                        break;

                    await Task.Delay( 100 );

                    waitCount += 1;
                }

                step = 3;
                // Runs whether the loop found a Browser or timed out.
                await this.Browser.InitBrowser();
            } catch(Exception lastError )
            {
                // The log line starts with the step number, so "3-message" means the failure came
                // from browser initialization.
                this.AddLog( $"{step}-{lastError.Message}" , "ERROR" , true );
            }


        }

        private async void BtnProses_Click(object sender , EventArgs e)
        {
            int step = 0;

            try
            {
                step = 1;

                // An empty list selection stops the handler before any control is disabled or any
                // state changes.
                if (string.IsNullOrEmpty( SaveToList.Text ))
                {
                    ShowWarningDialog( Sunny.UI.BaseConfig<Translations>.Current.SelectListBeforeStart );
                    return;
                }

                step = 2;
                BtnProses.Enabled = false;

                step = 3;
                Session.Category = Category.Text;
                // A non-numeric limit makes Convert.ToInt32 throw a FormatException, which is
                // logged with step 3.
                Session.TargetLimit = Convert.ToInt32( LimitResults.Text );

                Session.IsDebug = IsDebug.Checked;
                Session.IsLoadImage = IsLoadImages.Checked;

                step = 4;
                Session.LastProcess = "";
                AddLog( Sunny.UI.BaseConfig<Translations>.Current.Starting , "" , true );

                FrmMenu.AfterClickSearch( Account , "今" );
                 
                Log.ClearData();
                Result.ClearData();

                Session.Targets.Clear();

                if ( LimitResults.Text == "0" )
                {
                    LimitResults.Text = "10";
                }



                Session.SearchKeyword = "";
                Session.Category = Category.Text;
                // The limit is read again here, so a "0" entry that was replaced by "10" above
                // takes effect.
                Session.TargetLimit = Convert.ToInt32( LimitResults.Text );
                // Looks at checked nodes at any depth of the tree. Node names become the list ids,
                // and node texts become the matching labels on the next line.
                Session.ListIds = SaveToList.Nodes.Descendants().Where( n => n.Checked ).Select( n => n.Name ).ToList();
                Session.ListIdsStr = SaveToList.Nodes.Descendants().Where( n => n.Checked ).Select( n => n.Text ).ToList();
                Session.IsDebug = IsDebug.Checked;

                Category.Enabled = false;
                LimitResults.Enabled = false;
                SaveToList.Enabled = false;

                BtnAddList.Enabled = false;
                BtnRefreshList.Enabled = false;

                BtnOtherOptions.Enabled = false;
                BtnActions.Enabled = false;

                Progres.Visible = false;
                BtnExportToExcel.Visible = Result.Datas.Count > 0;

                Session.Page = 1;
                Session.ScrollKe = 1;
                Session.IsProcessing = true;
                Session.IsStopScroll = false;

                BtnProses.Text = Sunny.UI.BaseConfig<Translations>.Current.Stop;
                Session.JmlInsert = 0;
                Session.JmlUpdate = 0;
                Session.JmlIgnored = 0;

                step = 5;

                timerSaveSetting.Enabled = true;
                timerSaveToDb.Enabled = true;

                Session.LastUpdate = DateTime.Now;
                SaveSession( false );

                step = 6;
                // The driver starts last, after all Session fields have been reset and saved.
                await this.Browser.InitDriver( "" );

            } catch(Exception lastError )
            {
                AddLog( $"{step}-{lastError.Message}" , "ERROR" , true );
            }

        }
    }
}
