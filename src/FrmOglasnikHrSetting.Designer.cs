using Sunny.UI;
using System.Drawing;
using System.Windows.Forms;

namespace Obsalin;

public partial class FrmOglasnikHrSetting
{
    static T Put<T>(Control parent, T control, int x, int y, int width, int height = 26) where T : Control
    {
        control.SetBounds(x, y, width, height);
        parent.Controls.Add(control);
        return control;
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        ClientSize = new Size(560, 500);
        Tab1 = new UITabControl { Dock = DockStyle.Fill };
        TabOptions = new TabPage();
        TabFilters = new TabPage();
        Tab1.TabPages.AddRange(new[] { TabOptions, TabFilters });
        Controls.Add(Tab1);
        Tab1.BringToFront();

        var bold = new Font(Font, FontStyle.Bold);
        LblLogin = Put(TabOptions, new UILabel { Font = bold }, 10, 10, 200);
        LblUsername = Put(TabOptions, new UILabel(), 20, 40, 110);
        Username = Put(TabOptions, new UITextBox(), 140, 38, 220);
        LblPassword = Put(TabOptions, new UILabel(), 20, 72, 110);
        Password = Put(TabOptions, new UITextBox { UseSystemPasswordChar = true }, 140, 70, 220);

        LblOptions = Put(TabOptions, new UILabel { Font = bold }, 10, 110, 200);
        IsSaveOnlyHasPhone = Put(TabOptions, new UICheckBox(), 20, 138, 340);

        LblInterval = Put(TabOptions, new UILabel { Font = bold }, 10, 176, 200);
        LblIntervalList = Put(TabOptions, new UILabel(), 20, 206, 110);
        IntervalListMin = Put(TabOptions, new UITextBox(), 140, 204, 60);
        uiLabel11 = Put(TabOptions, new UILabel { Text = "-", TextAlign = ContentAlignment.MiddleCenter }, 200, 206, 20);
        IntervalListMax = Put(TabOptions, new UITextBox(), 220, 204, 60);
        LblSecond1 = Put(TabOptions, new UILabel(), 290, 206, 100);
        LblIntervalNextPage = Put(TabOptions, new UILabel(), 20, 238, 110);
        IntervalNextPageMin = Put(TabOptions, new UITextBox(), 140, 236, 60);
        uiLabel7 = Put(TabOptions, new UILabel { Text = "-", TextAlign = ContentAlignment.MiddleCenter }, 200, 238, 20);
        IntervalNextPageMax = Put(TabOptions, new UITextBox(), 220, 236, 60);
        LblSecond2 = Put(TabOptions, new UILabel(), 290, 238, 100);
        LblIntervalDetail = Put(TabOptions, new UILabel(), 20, 270, 110);
        IntervalDetailMin = Put(TabOptions, new UITextBox(), 140, 268, 60);
        uiLabel1 = Put(TabOptions, new UILabel { Text = "-", TextAlign = ContentAlignment.MiddleCenter }, 200, 270, 20);
        IntervalDetailMax = Put(TabOptions, new UITextBox(), 220, 268, 60);
        LblSecond3 = Put(TabOptions, new UILabel(), 290, 270, 100);

        LblPhoneFormat = Put(TabOptions, new UILabel { Text = "Phone format" }, 20, 312, 110);
        PhoneFormat = Put(TabOptions, new UIComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 140, 310, 260);
        PhoneFormat.Items.AddRange(new object[] { "Hrvatska {+385}", "Slovenija {+386}", "Srbija {+381}", "Bosna i Hercegovina {+387}" });
        LblFilterPhoneInitial = Put(TabOptions, new UILabel { Text = "Phone initials" }, 20, 346, 110);
        FilterPhoneInitial = Put(TabOptions, new UITextBox(), 140, 344, 80);
        FilterPhoneInitialInfo = Put(TabOptions, new UILabel(), 230, 346, 310);
        BtnReset = Put(TabOptions, new UISymbolButton(), 20, 390, 160, 30);

        LblFilterUrls = Put(TabFilters, new UILabel(), 10, 10, 400);
        FilterUrls = Put(TabFilters, new UITextBox { Multiline = true, ScrollBars = ScrollBars.Vertical }, 10, 40, 520, 380);

        Load += FrmOglasnikHrSetting_Load;
        PhoneFormat.SelectedIndexChanged += PhoneFormat_SelectedIndexChanged;
        FilterPhoneInitial.TextChanged += FilterPhoneInitial_TextChanged;
        IsSaveOnlyHasPhone.CheckedChanged += IsSaveOnlyHasPhone_CheckedChanged;
        BtnReset.Click += BtnReset_Click;
        btnOK.Click += btnOK_Click;
    }
}
