using Sunny.UI;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obsalin
{
    public partial class FrmOglasnikHr
    {
        IContainer components;
        UITabControl TabControl;
        TabPage TabProcess, TabResult, TabLogs;
        Panel PnlProcess;
        UILabel LblData, LblCategory, LblLimitResults, LblSaveToList, LblOptions;
        UIComboBox Category;
        UITextBox LimitResults;
        UIComboTreeView SaveToList;
        UISymbolButton BtnAddList, BtnRefreshList, BtnProses, BtnContinue, BtnExportToExcel, BtnOtherOptions, BtnActions;
        UICheckBox IsDebug, IsLoadImages;
        UIProcessBar Progres;
        ContextMenuStrip MnOtherOptions;
        ToolStripMenuItem MnClearCache, MnTest;
        WaitingIndicator Waiting;
        Timer TimerWaiting, timerSaveSetting, timerSaveToDb;
        LogView Log;
        ResultView Result;

        static T Put<T>(Control parent, T control, int x, int y, int width, int height = 26) where T : Control
        {
            control.SetBounds(x, y, width, height);
            parent.Controls.Add(control);
            return control;
        }

        void InitializeComponent()
        {
            components = new Container();
            Text = ToolName;
            ClientSize = new Size(1000, 680);
            StartPosition = FormStartPosition.CenterScreen;

            TabControl = new UITabControl { Dock = DockStyle.Fill };
            TabProcess = new TabPage();
            TabResult = new TabPage();
            TabLogs = new TabPage();
            TabControl.TabPages.AddRange(new[] { TabProcess, TabResult, TabLogs });
            PnlProcess = new Panel { Dock = DockStyle.Top, Height = 112 };
            TabProcess.Controls.Add(PnlProcess);

            LblData = Put(PnlProcess, new UILabel { Font = new Font(Font, FontStyle.Bold) }, 8, 8, 90);
            LblCategory = Put(PnlProcess, new UILabel(), 100, 8, 80);
            Category = Put(PnlProcess, new UIComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 180, 6, 150);
            LblLimitResults = Put(PnlProcess, new UILabel(), 340, 8, 90);
            LimitResults = Put(PnlProcess, new UITextBox { Text = "10" }, 430, 6, 50);
            LblSaveToList = Put(PnlProcess, new UILabel(), 500, 8, 90);
            SaveToList = Put(PnlProcess, new UIComboTreeView(), 590, 6, 220, 64);
            BtnAddList = Put(PnlProcess, new UISymbolButton { Text = "+" }, 816, 6, 30);
            BtnRefreshList = Put(PnlProcess, new UISymbolButton { Text = "↻" }, 850, 6, 30);

            LblOptions = Put(PnlProcess, new UILabel { Font = new Font(Font, FontStyle.Bold) }, 8, 42, 90);
            IsDebug = Put(PnlProcess, new UICheckBox(), 100, 40, 110);
            IsLoadImages = Put(PnlProcess, new UICheckBox(), 220, 40, 150);

            BtnProses = Put(PnlProcess, new UISymbolButton(), 8, 78, 100, 28);
            BtnContinue = Put(PnlProcess, new UISymbolButton { Visible = false }, 114, 78, 100, 28);
            BtnExportToExcel = Put(PnlProcess, new UISymbolButton(), 220, 78, 130, 28);
            BtnOtherOptions = Put(PnlProcess, new UISymbolButton(), 356, 78, 120, 28);
            BtnActions = Put(PnlProcess, new UISymbolButton(), 482, 78, 100, 28);
            Progres = Put(PnlProcess, new UIProcessBar { Visible = false }, 590, 82, 290, 20);

            MnClearCache = new ToolStripMenuItem();
            MnTest = new ToolStripMenuItem();
            MnOtherOptions = new ContextMenuStrip(components);
            MnOtherOptions.Items.AddRange(new ToolStripItem[] { MnClearCache, MnTest });

            Result = new ResultView { Dock = DockStyle.Fill };
            TabResult.Controls.Add(Result);
            Log = new LogView { Dock = DockStyle.Fill };
            TabLogs.Controls.Add(Log);

            TimerWaiting = new Timer(components);
            timerSaveSetting = new Timer(components) { Interval = 5000 };
            timerSaveToDb = new Timer(components) { Interval = 500 };
            Waiting = new WaitingIndicator { Visible = false, AutoSize = true, BackColor = Color.LightYellow, Padding = new Padding(12), Timer = TimerWaiting };
            Controls.AddRange(new Control[] { Waiting, TabControl });

            BtnProses.Click += BtnProses_Click;
            BtnContinue.Click += BtnContinue_Click;
            BtnExportToExcel.Click += BtnExportToExcel_Click;
            BtnOtherOptions.Click += BtnOtherOptions_Click;
            BtnActions.Click += BtnActions_Click;
            BtnAddList.Click += BtnAddList_Click;
            BtnRefreshList.Click += BtnRefreshList_Click;
            MnClearCache.Click += MnClearCache_Click;
            TimerWaiting.Tick += TimerWaiting_Tick;
            timerSaveSetting.Tick += timerSaveSetting_Tick;
            timerSaveToDb.Tick += timerSaveToDb_Tick;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) components?.Dispose();
            base.Dispose(disposing);
        }
    }
}
