/*
 * Settings dialog that loads an AppSettings object into its controls, lets the user edit login,
 * phone filter and delay interval values, and writes them back into the session's configuration.
 * Load copies Session.Cfg into the controls through SetCfg and only then sets SdhInit, so the
 * phone filter preview is built once the controls hold real values. Phone format and phone prefix
 * edits go to Session.Cfg as soon as they change, while the remaining fields are copied only when
 * OK is clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin;

public partial class FrmOglasnikHrSetting : UIEditForm
{
    private AppSession Session;
    /// <summary>
    /// Stays false while Load fills the controls, so the change events that SetCfg raises do not
    /// rebuild the preview early.
    /// </summary>
    bool SdhInit = false;
    private System.ComponentModel.IContainer components = null;
    private UITabControl Tab1;
    private TabPage TabOptions;
    private TabPage TabFilters;
    private UITextBox FilterUrls;
    private UILabel LblFilterUrls;
    private UILabel LblSecond1;
    private UITextBox IntervalListMin;
    private UILabel LblIntervalList;
    private UILabel uiLabel11;
    private UITextBox IntervalListMax;
    private UILabel uiLabel7;
    private UITextBox IntervalNextPageMax;
    private UILabel LblSecond2;
    private UITextBox IntervalNextPageMin;
    private UILabel LblIntervalNextPage;
    private UILabel uiLabel1;
    private UITextBox IntervalDetailMax;
    private UILabel LblSecond3;
    private UITextBox IntervalDetailMin;
    private UILabel LblIntervalDetail;
    private UISymbolButton BtnReset;
    private UITextBox Password;
    private UILabel LblPassword;
    private UITextBox Username;
    private UILabel LblUsername;
    private UILabel LblLogin;
    private UILabel LblInterval;
    private UILabel LblOptions;
    private UICheckBox IsSaveOnlyHasPhone;
    private UILabel FilterPhoneInitialInfo;
    private UITextBox FilterPhoneInitial;
    private UILabel LblPhoneFormat;
    private UILabel LblFilterPhoneInitial;
    private UIComboBox PhoneFormat;

    public FrmOglasnikHrSetting(AppSession session)
    {
        InitializeComponent();
        Session = session;
        // Gives both tab pages the form's background colour.
        TabOptions.BackColor = BackColor;
        TabFilters.BackColor = BackColor;
        // Registering the form lets it be retranslated later by calling TranslateForm again.
        App.TranslateForms.Add(this);
        TranslateForm();
    }
    private void PhoneFormat_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Writes to the live configuration at once, even if the dialog is later left without OK.
        Session.Cfg.PhoneFormat = PhoneFormat.Text;
        if (SdhInit) SetFilterPhoneInitial();
    }

    private void FrmOglasnikHrSetting_Load(object sender, EventArgs e)
    {
        SetCfg(Session.Cfg);
        SdhInit = true;
        SetFilterPhoneInitial();
    }

    private void BtnReset_Click(object sender, EventArgs e)
    {
        // A fresh AppSettings supplies the defaults. Only the controls change here, apart from the
        // phone format and prefix, whose change handlers write to Session.Cfg right away.
        var obj = new AppSettings();
        SetCfg(obj);
    }

    private void IsSaveOnlyHasPhone_CheckedChanged(object sender, EventArgs e)
    {
        Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
        // Records how far the method got, so the debug log shows which block was running when an
        // exception was caught.
        int step = 0;
        try
        {
            Session.Cfg.PhoneFormat = PhoneFormat.Text;
            Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;
            step = 2;
            // An empty field gets a default of 100 for a minimum or 500 for a maximum before
            // conversion.
            if (IntervalListMin.Text == "") IntervalListMin.Text = "100";
            if (IntervalListMax.Text == "") IntervalListMax.Text = "500";
            if (IntervalNextPageMin.Text == "") IntervalNextPageMin.Text = "100";
            if (IntervalNextPageMax.Text == "") IntervalNextPageMax.Text = "500";
            if (IntervalDetailMin.Text == "") IntervalDetailMin.Text = "100";
            if (IntervalDetailMax.Text == "") IntervalDetailMax.Text = "500";
            // Removes only one trailing "|", so "a|b|" is saved as "a|b".
            if (FilterUrls.Text.Right(1) == "|") FilterUrls.Text = FilterUrls.Text.Left(FilterUrls.Text.Length - 1);
            step = 3;
            Session.Cfg.Username = Username.Text;
            Session.Cfg.Password = Password.Text.EncryptRSA("");
            Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
            // Convert.ToInt32 throws on text that is not a number. The catch then logs step 3, and
            // the fields assigned before it stay changed in Session.Cfg.
            Session.Cfg.IntervalListMin = Convert.ToInt32(IntervalListMin.Text);
            Session.Cfg.IntervalListMax = Convert.ToInt32(IntervalListMax.Text);
            Session.Cfg.IntervalNextPageMin = Convert.ToInt32(IntervalNextPageMin.Text);
            Session.Cfg.IntervalNextPageMax = Convert.ToInt32(IntervalNextPageMax.Text);
            Session.Cfg.IntervalDetailMin = Convert.ToInt32(IntervalDetailMin.Text);
            Session.Cfg.IntervalDetailMax = Convert.ToInt32(IntervalDetailMax.Text);
            Session.Cfg.FilterUrls = FilterUrls.Text;
            // Marks the session configuration as changed.
            Session.LastUpdate = DateTime.Now;
        }
        catch (Exception e1)
        {
            App.Debug($"btnOK_Click step:{step} error: {e1.Message} ", "FrmOglasnikHrSetting");
        }
    }

    private void FilterPhoneInitial_TextChanged(object sender, EventArgs e)
    {
        if(SdhInit) SetFilterPhoneInitial();
    }

    public void SetCfg(AppSettings cfg)
    {
        Username.Text = cfg.Username;
        // Cleared first so the box stays blank when no password is stored.
        Password.Text = "";
        FilterPhoneInitial.Text = cfg.FilterPhoneInitial;
        // If no item matches the stored text exactly, FindStringExact gives -1 and the combo box
        // ends up with no selection.
        PhoneFormat.SelectedIndex = PhoneFormat.FindStringExact(cfg.PhoneFormat);
        if (!string.IsNullOrEmpty(cfg.Password))
        {
            // The stored password is kept encrypted and shown in plain text in the box.
            Password.Text = cfg.Password.DecryptRSA("");
        }
        IsSaveOnlyHasPhone.Checked = cfg.IsSaveOnlyHasPhone;
        IntervalListMin.Text = cfg.IntervalListMin.ToString();
        IntervalListMax.Text = cfg.IntervalListMax.ToString();
        IntervalNextPageMin.Text = cfg.IntervalNextPageMin.ToString();
        IntervalNextPageMax.Text = cfg.IntervalNextPageMax.ToString();
        IntervalDetailMin.Text = cfg.IntervalDetailMin.ToString();
        IntervalDetailMax.Text = cfg.IntervalDetailMax.ToString();
        FilterUrls.Text = cfg.FilterUrls;
    }
    public void TranslateForm()
    {
        var ct = Translations.Current;
        // The window title, the first tab and LblOptions all use the same Options text.
        Text = ct.Options;
        TabOptions.Text = ct.Options;
        TabFilters.Text = ct.Filters;
        LblLogin.Text = ct.Login;
        LblUsername.Text = ct.Username;
        LblPassword.Text = ct.Password;
        LblOptions.Text = ct.Options;
        IsSaveOnlyHasPhone.Text = ct.IsSaveOnlyHasPhone;
        LblInterval.Text = ct.Interval;
        LblIntervalList.Text = ct.List;
        LblIntervalNextPage.Text = ct.NextPage;
        LblIntervalDetail.Text = ct.GetDetail;
        LblSecond1.Text = ct.Seconds;
        LblSecond2.Text = ct.Seconds;
        LblSecond3.Text = ct.Seconds;
        LblFilterUrls.Text = ct.FilterBlockedUrls;
        BtnReset.Text = ct.ResetDefault;
    }
    public void SetFilterPhoneInitial()
    {
        // Stays empty when either field is blank or an exception occurs, so the label then shows
        // only the translated hint.
        string text = "";
        try
        {
            // Spaces are removed and the cleaned prefix list is saved to Session.Cfg before the
            // preview is built.
            FilterPhoneInitial.Text = FilterPhoneInitial.Text.Replace(" ", "");
            Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;
            if(!string.IsNullOrEmpty(PhoneFormat.Text) && !string.IsNullOrEmpty(FilterPhoneInitial.Text))
            {
                // Takes the part of the phone format that GetBetween returns for the "{" and "}"
                // markers and uses it before each prefix.
                var pre = PhoneFormat.Text.GetBetween("{", "}");
                if (!string.IsNullOrEmpty(FilterPhoneInitial.Text))
                {
                    List<string> list = FilterPhoneInitial.Text.Split(",", StringSplitOptions.None).ToList();
                    var res = new List<string>();
                    foreach (var s in list)
                    {
                        // Each comma-separated prefix becomes a sample number padded with seven
                        // zeros. If pre is "+385" and the prefixes are "91,98", the preview is
                        // "+385910000000,+385980000000".
                        res.Add($"{pre}{s}0000000");
                    }
                    text = string.Join(",", res);
                }
            }

        }
        catch (Exception ex)
        {
            App.Debug("Obsalin:" + ex.Message, "ﮯﮘﮘﮅﮘ");
        }
        // The translated PhoneInitial text is added after the preview.
        FilterPhoneInitialInfo.Text = text + $"{Translations.Current.PhoneInitial}";
    }

    protected override void Dispose(bool disposing)
    {
        // Disposes the components container only when called from Dispose, not from the finalizer.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
