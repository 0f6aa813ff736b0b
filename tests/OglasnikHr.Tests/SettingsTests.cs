/*
 * Checks the settings dialog: values kept by OK are written to the saved session and shown again
 * on reopening, Reset restores the defaults, and changed blocked URLs replace the form's browser
 * with one that will not load them.
 */
using Newtonsoft.Json;
using Obsalin;
using Sunny.UI;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Posted, because the dialog is modal; Ui.Form waits for the newest visible form of that type
    /// that still has no result.
    /// </summary>
    static FrmOglasnikHrSetting OpenSettings(FrmOglasnikHr form)
    {
        Ui.Post(Ui.Get<UISymbolButton>(form, "BtnActions").PerformClick);
        var dialog = Ui.Form<FrmOglasnikHrSetting>();
        Ui.Until(() => dialog.Visible);
        return dialog;
    }

    [Fact]
    public void OkKeepsTheSettingsInTheSavedSessionAndResetRestoresTheDefaults()
    {
        var form = Ui.Open();
        try
        {
            var dialog = OpenSettings(form);
            Ui.Run(() =>
            {
                Assert.Equal("1", Ui.Get<UITextBox>(dialog, "IntervalDetailMin").Text);
                Ui.Get<UIComboBox>(dialog, "PhoneFormat").SelectedIndex = 0;
                Ui.Get<UITextBox>(dialog, "FilterPhoneInitial").Text = "91, 92";
                // The info label shows each initial as a sample number after the +385 prefix of
                // the chosen format, so 91, 92 gives +385910000000,+385920000000.
                Assert.Equal("+385910000000,+385920000000" + Translations.Current.PhoneInitial, Ui.Get<UILabel>(dialog, "FilterPhoneInitialInfo").Text);
                Ui.Get<UITextBox>(dialog, "IntervalDetailMin").Text = "2";
                Ui.Get<UITextBox>(dialog, "IntervalDetailMax").Text = "";
                Ui.Get<UITextBox>(dialog, "Password").Text = "secret";
                Ui.Get<UICheckBox>(dialog, "IsSaveOnlyHasPhone").Checked = true;
                ((Button)dialog.AcceptButton).PerformClick();
            });
            Ui.Until(() => dialog.IsDisposed);
            var saved = JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(Path.Combine(App.DataFolder, "OglasnikHr.json"))).Cfg;
            // The saved values: 2 kept, an empty maximum saved as 500, the first format as
            // Hrvatska {+385}, and the initials without spaces.
            Assert.Equal((2, 500, true, "Hrvatska {+385}", "91,92"), (saved.IntervalDetailMin, saved.IntervalDetailMax, saved.IsSaveOnlyHasPhone, saved.PhoneFormat, saved.FilterPhoneInitial));
            // The password is not saved as typed, yet on reopening the dialog shows it as typed.
            Assert.NotEqual("secret", saved.Password);

            dialog = OpenSettings(form);
            Ui.Run(() =>
            {
                Assert.Equal("secret", Ui.Get<UITextBox>(dialog, "Password").Text);
                Assert.Equal("2", Ui.Get<UITextBox>(dialog, "IntervalDetailMin").Text);
                // Reset puts back 1, an empty password and an unchecked box, and Cancel then
                // closes without saving.
                Ui.Get<UISymbolButton>(dialog, "BtnReset").PerformClick();
                Assert.Equal("1", Ui.Get<UITextBox>(dialog, "IntervalDetailMin").Text);
                Assert.Equal("", Ui.Get<UITextBox>(dialog, "Password").Text);
                Assert.False(Ui.Get<UICheckBox>(dialog, "IsSaveOnlyHasPhone").Checked);
                ((Button)dialog.CancelButton).PerformClick();
            });
        }
        finally { Ui.CloseAll(); }
    }

    [Fact]
    public void ChangedBlockedUrlsRebuildTheBrowserThatNoLongerLoadsThem()
    {
        var form = Ui.Open();
        try
        {
            var before = Ui.Get<Browser>(form, "Browser");
            var dialog = OpenSettings(form);
            Ui.Run(() =>
            {
                Ui.Get<UITextBox>(dialog, "FilterUrls").Text = "*/oglas/1003.html|";
                ((Button)dialog.AcceptButton).PerformClick();
            });
            // OK swaps in a new Browser field. Once it has its core, the blocked page must fail
            // without reaching the server, another page must load, and the old view must be
            // disposed.
            Ui.Until(() => Ui.Get<Browser>(form, "Browser") != before && Ui.Get<Browser>(form, "Browser").WebView.CoreWebView2 != null);
            var browser = Ui.Get<Browser>(form, "Browser");
            Assert.False(Ui.Run(() => browser.NavigateToAsync(Ui.Site + "/oglas/1003.html")).Result);
            Assert.Equal(0, Ui.Requested("/oglas/1003.html"));
            Assert.True(Ui.Run(() => browser.NavigateToAsync(Ui.Site + "/oglas/1002.html")).Result);
            Assert.True(before.WebView.IsDisposed);
        }
        finally { Ui.CloseAll(); }
    }
}
