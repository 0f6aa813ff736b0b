/*
 * Grid views for the tool's logs and results, plus the pause indicator. Callers add rows to Datas
 * and set AdaPerubahan. A 300 ms timer in each view then rebinds the grid to a fresh copy of
 * Datas, so a burst of additions costs one rebind. Column headers come from Translations by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obsalin
{
    /// <summary>A grid of rows; setting AdaPerubahan (there are changes) shows Datas again at the next refresh.</summary>
    public class DataView<T> : UserControl
    {
        /// <summary>
        /// AutoGenerateColumns is off, so only the columns named in the constructor appear, though
        /// Lead and Log have more properties.
        /// </summary>
        readonly DataGridView Grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoGenerateColumns = false,
            RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        /// <summary>
        /// Created enabled, so refreshing starts with the view. Dispose releases it with the view.
        /// </summary>
        readonly Timer RefreshTimer = new Timer { Interval = 300, Enabled = true };

        public List<T> Datas { get; set; } = new List<T>();
        public bool AdaPerubahan { get; set; }

        /// <summary>Each column shows the property of its name, headed by the translation of the same name.</summary>
        protected DataView(params string[] columns)
        {
            foreach (var column in columns) Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = column, DataPropertyName = column });
            Controls.Add(Grid);
            RefreshTimer.Tick += (s, e) =>
            {
                if (!AdaPerubahan) return;
                AdaPerubahan = false;
                // Each rebind gets a snapshot copy. For example, ten AddData calls within 300 ms
                // lead to one rebind.
                Grid.DataSource = Datas.ToList();
            };
        }

        public void ClearData()
        {
            Datas.Clear();
            AdaPerubahan = true;
        }

        public void Translate()
        {
            foreach (DataGridViewColumn column in Grid.Columns)
                column.HeaderText = (string)typeof(Translations).GetProperty(column.Name).GetValue(Translations.Current);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) RefreshTimer.Dispose();
            base.Dispose(disposing);
        }
    }

    public class LogView : DataView<Log>
    {
        public LogView() : base("Time", "Category", "Message") { }

        public void AddData(string tool, string message, string category, bool addToDebug)
        {
            Datas.Add(new Log { Time = DateTime.Now, Tool = tool, Message = message, Category = category });
            AdaPerubahan = true;
            // With addToDebug, the same text also goes to App.Debug's trace output.
            if (addToDebug) App.Debug(message, category);
        }
    }

    public class ResultView : DataView<Lead>
    {
        public ResultView() : base("Name", "Phone", "Address", "City", "Url") { }

        public void AddData(Lead lead)
        {
            Datas.Add(lead);
            AdaPerubahan = true;
        }
    }

    /// <summary>Shows the seconds of a pause over a control until its timer ticks.</summary>
    public class WaitingIndicator : Label
    {
        public Timer Timer { get; set; }

        public void ShowWaiting(Form form, int seconds, Control over, int offset)
        {
            Text = $"{seconds} {Translations.Current.Seconds}";
            // Centres the label over the control, moved down by offset. A control 400 px wide and
            // a label 100 px wide give x = 150 in the control's coordinates. The point is then
            // converted through screen coordinates into the form's.
            Location = form.PointToClient(over.PointToScreen(new Point((over.Width - Width) / 2, (over.Height - Height) / 2 + offset)));
            Visible = true;
            BringToFront();
            // A Windows Forms timer rejects an interval below 1, so 0 seconds gives 1 ms. For
            // example, 5 seconds gives 5000 ms.
            Timer.Interval = Math.Max(1, seconds * 1000);
            Timer.Start();
        }
    }
}
