// Stand-in for SunnyUI (Sunny.UI), which no registry here serves: the forms, dialogs, controls and the
// configuration singleton that the tool's files call, as plain Windows Forms classes written from those callers.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sunny.UI
{
    /// <summary>
    /// Only two styles exist in this stub; SunnyUI's UIStyle enum defines many more.
    /// </summary>
    public enum UIStyle { Blue, Orange }

    public class BaseConfig<T> where T : BaseConfig<T>, new()
    {
        public static T Current { get; } = new T();
    }

    public class UIForm : Form
    {
        public bool ShowAskDialog(string title, string text) => ShowAskDialog(title, text, UIStyle.Blue, false);

        public bool ShowAskDialog(string title, string text, UIStyle style, bool showMask) => UIMessageForm.Ask(title, text, style, true, null);

        public void ShowWarningDialog(string text) => UIMessageForm.Ask(Text, text, UIStyle.Orange, false, null);

        public void ShowSuccessDialog(string text, bool showMask) => UIMessageForm.Ask(Text, text, UIStyle.Blue, false, null);

        public bool ShowInputStringDialog(ref string value, string text)
        {
            var input = new TextBox { Text = value, Dock = DockStyle.Bottom };
            if (!UIMessageForm.Ask(Text, text, UIStyle.Blue, true, input)) return false;
            value = input.Text;
            return true;
        }
    }

    /// <summary>The modal message box behind the dialogs: OK (and Cancel where it asks), with an optional input.</summary>
    public class UIMessageForm : Form
    {
        public static bool Ask(string title, string text, UIStyle style, bool withCancel, Control input)
        {
            using (var form = new UIMessageForm { Text = title, ClientSize = new Size(360, 150), StartPosition = FormStartPosition.CenterScreen })
            {
                form.BackColor = style == UIStyle.Orange ? Color.OldLace : Color.AliceBlue;
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Visible = withCancel };
                var buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
                buttons.Controls.AddRange(new Control[] { ok, cancel });
                form.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, Padding = new Padding(10) });
                if (input != null) form.Controls.Add(input);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK;
            }
        }
    }

    public class UIEditForm : UIForm
    {
        protected readonly Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
        protected readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };

        public bool IsOK { get; private set; }

        public UIEditForm()
        {
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            buttons.Controls.AddRange(new Control[] { btnOK, btnCancel });
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            btnOK.Click += (s, e) => IsOK = true;
        }

        public void Render() => BackColor = Color.White;
    }

    public static class UIMessageTip
    {
        public static void ShowOk(string text, int delay, Control parent, Point? point, bool floating)
        {
            var tip = new Form { Text = text, FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, TopMost = true, StartPosition = FormStartPosition.CenterScreen, Size = new Size(260, 40), BackColor = Color.Honeydew };
            tip.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            var timer = new Timer { Interval = delay > 0 ? delay : 2000 };
            timer.Tick += (s, e) => { timer.Dispose(); tip.Close(); };
            tip.Show();
            timer.Start();
        }
    }

    public class UILabel : Label { }

    public class UITextBox : TextBox { }

    public class UISymbolButton : Button { }

    public class UICheckBox : CheckBox { }

    public class UIComboBox : ComboBox { }

    public class UITabControl : TabControl { }

    public class UIProcessBar : ProgressBar { }

    /// <summary>The tree combo of lists, shown as a tree with check boxes; its Text is the checked lists' names.</summary>
    public class UIComboTreeView : TreeView
    {
        public UIComboTreeView() => CheckBoxes = true;

        public override string Text
        {
            get => string.Join("; ", Nodes.Cast<TreeNode>().Where(n => n.Checked).Select(n => n.Text));
            set { }
        }
    }
}
