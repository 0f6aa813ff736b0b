/*
 * Visits each pending lead target in turn, opening its listing URL in the embedded WebView2
 * browser and reading an identifier, name, up to two phone numbers, a photo and an address from
 * the page into a Lead built from the target with Mapster. A lead that matches a collected entry
 * by name and address, or by name alone once it has a phone, is logged as a duplicate. Any other
 * lead is added to Result, the session is saved and a dynamically bound member of FrmMenu is
 * called with the new count. After the loop the scrape stops, the session is saved and the method
 * waits up to ten seconds for entries with Progres below 2 before reporting completion. The step
 * variable records the last stage reached so the catch block can log it.
 */
using Mapster;
using Newtonsoft.Json;
using Obsalin.Shared;
using Sunny.UI;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;
using HtmlElement = WebView2.DevTools.Dom.HtmlElement;

namespace Obsalin
{
    public partial class FrmOglasnikHr : FrmWithCallBack
    {
        /// <summary>
        /// Returning early because Session.IsProcessing went false skips StopScrape, the final save
        /// and the completion dialog. Any exception is caught, logged with the current step, and
        /// ends the scrape through StopScrape.
        /// </summary>
        public async Task GetDetail()
        {
            // Holds the URL of the last target opened, so the browser can return to that page
            // after the loop; it stays empty when no target was visited.
            string redirectUrl = "";
            // The step values are stage labels for the error log, not a sequence, and some repeat:
            // 11 marks the name, the photo and the add stage.
            int step = 0;
            Session.LastProcess = Module1.SERT("δὲνεὺποὶἤσόἣδόσξἶἰπφόἩὫ", 2075073558);
            try
            {
                step = 1;
                int index = 0;
                int total = Session.Targets.Count;
                Invoke(new Action(ShowProgress));
                step = 2;
                // The loop runs over a snapshot because the body calls RemoveAll on
                // Session.Targets, and changing a List while enumerating it throws
                // InvalidOperationException.
                var list = Session.Targets.ToList();
                foreach (LeadTarget lt in list)
                {
                    // Checked again after navigation, so a stop request takes effect before the
                    // next page load and before any fields are read.
                    if (!Session.IsProcessing) return;
                    step = 3;
                    // Mapster copies matching members, so Url, Name and Address start with the
                    // target's values until the page overwrites them.
                    Lead dbLead = lt.Adapt<Lead>();
                    index++;
                    // index counts every target, duplicates included, and total is the count taken
                    // before the loop.
                    AddLog(string.Format(Module1.SERT("ጵ\u137Eጳ፮፦ጵ\u137Fጳ፡ጵ፼ጳ፧፮፴፮ጵ\u137Dጳ", 919671630), BaseConfig<Translations>.Current.GetDetail, index, total, dbLead.Name), Module1.SERT("潽潚潒潛", 26373940), true);
                    redirectUrl = dbLead.Url;
                    // Navigation waits up to 30000 ms, and a further 500 ms pause follows before
                    // the page is read.
                    await Browser.NavigateAndWaitAsync(dbLead.Url, 30000);
                    await Task.Delay(500);
                    if (!Session.IsProcessing) return;
                    dbLead.Country = Module1.SERT("", 1115484885);
                    string phone = "";
                    string phone2 = "";
                    step = 6;
                    string extId = "";
                    // Each lookup may return null, and a null result leaves that field unset
                    // rather than failing the lead.
                    HtmlElement? idElement = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("῁῁ᾊᾇᾘ\u1FB5ᾮᾍᾂᾏᾝᾝΐΈᾚᾁᾞῃᾊᾋᾚᾏᾇᾂᾝΈᾳ῁ᾊᾇᾘ῁῁ᾏ", 1510481902), true);
                    if (idElement != null)
                    {
                        extId = await idElement.GetAttributeAsync(Module1.SERT("\uE884\uE89E\uE889\uE88A", 646113516));
                        dbLead.ExtId = extId.SplitLast(Module1.SERT("摸", 2133681239), false);
                    }
                    step = 11;
                    HtmlElement? nameElement = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 2056162554), true);
                    if (nameElement != null)
                    {
                        dbLead.Name = await nameElement.GetInnerTextAsync();
                        dbLead.Name = dbLead.Name.SplitBeforeLast(Module1.SERT("頖", 939628598));
                        dbLead.Name = dbLead.Name.TrimStart(' ');
                    }
                    else
                    {
                        // With no name element, every such lead gets the same fixed name, so the
                        // name-based duplicate checks below treat them as one name.
                        dbLead.Name = Module1.SERT("\u07B5ޚޛޚލޙޛށއ", 1601636340);
                    }
                    // Address here still holds the mapped value from the target, because the page
                    // address is read only later.
                    Lead? sameLead = Result.Datas.Where(x => x.Name == dbLead.Name && x.Address == dbLead.Address).FirstOrDefault();
                    if (sameLead != null)
                    {
                        AddLog(string.Format(Module1.SERT("", 2118286596), step, dbLead.Url, BaseConfig<Translations>.Current.DuplicateData), Module1.SERT("掄掣掫探", 997090253), true);
                        Session.Targets.RemoveAll(x => x.Url == dbLead.Url);
                    }
                    else
                    {
                        step = 9;
                        HtmlElement? phoneElement = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("ფფႢႦႬ႐ႋႪႧႿჶწ႟ႮႧႮႭႤႥწ႖ფფႭႤႧႧႤႼႢႥႬღႸႢႩႧႢႥႬჱჱႪ႐ჺ႖", 1790447819), true);
                        if (phoneElement != null)
                        {
                            phone = await phoneElement.GetAttributeAsync(Module1.SERT("", 138927698));
                            phone = phone.Replace(Module1.SERT("฻ٷ", 1357299004), "");
                        }
                        HtmlElement? phone2Element = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("11wsyE^\u007f~l&Ascw\u007fu}w\u007f&B101", 1362781110), true);
                        if (phone2Element != null)
                        {
                            phone2 = await phone2Element.GetAttributeAsync(Module1.SERT("胠胺胭胮", 794067080));
                            phone2 = phone2.Replace(Module1.SERT("ﭏ", 1919919555), "");
                        }
                        step = 11;
                        HtmlElement? photoElement = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("11wsyE^\u007f~l$Rqu\u007f}wt\u007f\"C100", 647271425), true);
                        if (photoElement != null)
                        {
                            // The script runs inside the page with the element as its argument,
                            // and its string result becomes the photo value.
                            dbLead.Photo = await photoElement.EvaluateFunctionAsync<string>(Module1.SERT("11wsyE^\u007f~l$Xy|syRqu\u007f}wt\u007f\"C100Xy|syl@t\u007f~string string̈́¨ͤͭͤͭͤͭxec}\u007fu", 790204534), photoElement);
                        }
                        step = 12;
                        // Only the address lookup waits for the element, for up to 30000 ms; the
                        // other lookups take whatever is on the page.
                        HtmlElement? addressElement = await WebView2Helper.WaitElementSafe(Driver, Module1.SERT("11wsyE^\u007frj#9Rqu\u007f}wt\u007f9C100", 829423646), true, 30000);
                        if (addressElement != null)
                        {
                            string address = await addressElement.GetInnerTextAsync();
                            address = address.Trim();
                            // City takes the text after the last separator and Address the text
                            // before it, both trimmed. Without the element, both keep their mapped
                            // values.
                            dbLead.City = address.SplitLast(Module1.SERT("繺", 729316950), false);
                            dbLead.Address = address.SplitBeforeLast(Module1.SERT("榠", 1479960972));
                            dbLead.City = dbLead.City.Trim();
                            dbLead.Address = dbLead.Address.Trim();
                        }
                        step = 15;
                        dbLead.Search = Session.SearchKeyword;
                        dbLead.Category = Session.Category;
                        step = 16;
                        // token is the text between two markers in the configured PhoneFormat and
                        // is used as the expected number prefix in the checks below.
                        string token = StringHelper.GetBetween(Session.Cfg.PhoneFormat, Module1.SERT("\u0B98", 481627059), Module1.SERT("ℓ", 1519329594));
                        step = 17;
                        if (!string.IsNullOrEmpty(phone))
                        {
                            // When the number fails the token pattern, it is kept only if its
                            // first three characters equal token, and is then rebuilt as token
                            // plus the cleaned digits. Because the rebuilt number starts with
                            // token, the second check only clears numbers that never had the
                            // prefix.
                            if (!Regex.IsMatch(phone, Module1.SERT("", 1684519317) + token + Module1.SERT("ܤ܆", 1742669656) + token))
                            {
                                // The cleanup pattern is built from the length of token after one
                                // character is removed, so it scales with the configured prefix.
                                string clearPattern = (Module1.SERT("ŏĸŏŷŨ", 598999315) + token.Replace(Module1.SERT("链", 1593808085), "").Length.ToString()) + Module1.SERT("ꪠ", 195865309);
                                string numberWithoutPrefix = Regex.Replace(phone, clearPattern, "");
                                if (phone.Left(3) == token)
                                {
                                    phone = token + numberWithoutPrefix;
                                }
                                if (phone.Left(3) != token)
                                {
                                    phone = "";
                                }
                            }
                            // Listed characters are stripped before the final regex replaces the
                            // token-based prefix pattern.
                            phone = phone.ReplaceByEmpty(new[] { Module1.SERT("瀶", 2007789595), Module1.SERT("난", 812888247), Module1.SERT("ᦎ", 1721833902), Module1.SERT("号", 690705375), Module1.SERT("맽", 400865748), Module1.SERT("\uF1AD", 1660088707) });
                            string matchPhone = Module1.SERT("⇘", 1558847878) + token;
                            dbLead.Phone = Regex.Replace(phone, matchPhone, Module1.SERT("毿", 1318874063));
                        }
                        step = 18;
                        if (!string.IsNullOrEmpty(phone2))
                        {
                            // The second number goes through the same prefix check, rebuild and
                            // cleanup as the first.
                            if (!Regex.IsMatch(phone2, Module1.SERT("", 1522312328) + token + Module1.SERT("\uDD08\uDD2A", 2049826164) + token))
                            {
                                string clearPattern = (Module1.SERT("⪥⫒⪥⪝⪂", 2038311673) + token.Replace(Module1.SERT("韫", 14587840), "").Length.ToString()) + Module1.SERT("䇖", 76825003);
                                string numberWithoutPrefix = Regex.Replace(phone2, clearPattern, "");
                                if (phone2.Left(3) == token)
                                {
                                    phone2 = token + numberWithoutPrefix;
                                }
                                if (phone2.Left(3) != token)
                                {
                                    phone2 = "";
                                }
                            }
                            phone2 = phone2.ReplaceByEmpty(new[] { Module1.SERT("ﯤ", 813038537), Module1.SERT("⟂", 1987782633), Module1.SERT("䥯", 1353206095), Module1.SERT("☹", 1523918353), Module1.SERT("䙟", 649283190), Module1.SERT("蘺", 1914603028) });
                            string matchPhone = Module1.SERT("퍥", 758502203) + token;
                            dbLead.Phone2 = Regex.Replace(phone2, matchPhone, Module1.SERT("右", 13784003));
                        }
                        step = 21;
                        // Formatting applies only to numbers that survived cleanup, using the
                        // configured format and FilterPhoneInitial.
                        if (!string.IsNullOrEmpty(dbLead.Phone)) dbLead.Phone = StringHelper.FormatPhone(dbLead.Phone, Session.Cfg.PhoneFormat, Session.Cfg.FilterPhoneInitial);
                        if (!string.IsNullOrEmpty(dbLead.Phone2)) dbLead.Phone2 = StringHelper.FormatPhone(dbLead.Phone2, Session.Cfg.PhoneFormat, Session.Cfg.FilterPhoneInitial);
                        // Identical numbers collapse to one. If Phone is empty, Phone2 moves into
                        // it, so a lead with Phone "" and Phone2 "X" ends with Phone "X" and
                        // Phone2 null.
                        if (dbLead.Phone == dbLead.Phone2)
                        {
                            dbLead.Phone2 = null;
                        }
                        if (string.IsNullOrEmpty(dbLead.Phone))
                        {
                            dbLead.Phone = dbLead.Phone2;
                            dbLead.Phone2 = null;
                        }
                        step = 10;
                        Lead? sameNameLead = null;
                        // The name-only check runs only for leads with a phone, so a lead without
                        // one is still added when its name matches an existing entry.
                        if (!string.IsNullOrEmpty(dbLead.Phone))
                        {
                            sameNameLead = Result.Datas.Where(x => x.Name == dbLead.Name).FirstOrDefault();
                        }
                        if (sameNameLead != null)
                        {
                            AddLog(string.Format(Module1.SERT("", 1639561892), step, dbLead.Url, BaseConfig<Translations>.Current.DuplicateData), Module1.SERT("\uF55B\uF57C\uF574\uF57D", 4584722), true);
                            Session.Targets.RemoveAll(x => x.Url == dbLead.Url);
                        }
                        else
                        {
                            step = 11;
                            // The target is removed from the session before the lead is stored,
                            // and the session is saved after every lead, so progress persists one
                            // lead at a time.
                            Session.Targets.RemoveAll(x => x.Url == dbLead.Url);
                            Result.AddData(dbLead);
                            Session.LastUpdate = DateTime.Now;
                            SaveSession(false);
                            // The dynamic call site is created on first use and cached in a static
                            // field, so later leads reuse the same binding. Its first argument is
                            // the receiver, bound dynamically, and the other two use their
                            // compile-time types Account and string.
                            if (DynamicCallSites.FrmMenuCallSite == null)
                            {
                                Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[] array = new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[3];
                                array[0] = Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null);
                                array[1] = Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null);
                                array[2] = Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null);
                                DynamicCallSites.FrmMenuCallSite = System.Runtime.CompilerServices.CallSite<Action<System.Runtime.CompilerServices.CallSite, object, Account, string>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.ResultDiscarded, Module1.SERT("ɆɰɡɘɰɻɠɁɺɺɹɡɼɥ", 674431509), null, typeof(FrmOglasnikHr), array));
                            }
                            DynamicCallSites.FrmMenuCallSite.Target(DynamicCallSites.FrmMenuCallSite, FrmMenu, Account, Result.Datas.Count.ToString());
                            step = 12;
                            Invoke(new Action(delegate
                            {
                                // Progress advances only for added leads, not for duplicates, and
                                // the update runs through Invoke on the form's thread.
                                Progres.Value += 1;
                            }));
                            step = 13;
                            if (Session.IsDebug)
                            {
                                // In debug mode the full lead is logged as JSON.
                                AddLog(JsonConvert.SerializeObject(dbLead), Module1.SERT("딴딓딛딒", 1210561917), true);
                            }
                            if (!Session.IsProcessing) return;
                        }
                    }
                    step = 13;
                    // The pause applies after every target, duplicates included, and ShowWaiting
                    // shows its length. A value of 3 waits 3000 ms.
                    int seconds = new RandomGenerator().RandomNumber(Session.Cfg.IntervalDetailMin, Session.Cfg.IntervalDetailMax);
                    ShowWaiting(seconds);
                    await Task.Delay(seconds * 1000);
                }
                step = 14;
                // The settings timer is switched off and LastProcess is reset before the final
                // save.
                StopScrape();
                timerSaveSetting.Enabled = false;
                Session.LastProcess = Module1.SERT("", 1516785555);
                Session.LastUpdate = DateTime.Now;
                SaveSession(false);
                step = 15;
                // The loop runs at most 10000 / 100 = 100 times with 100 ms waits, about ten
                // seconds. It exits early once no entry has Progres below 2 and carries on
                // regardless when time runs out.
                int waitLimit = 10000;
                int waitCount = 0;
                while (waitCount < (waitLimit / 100))
                {
                    if (Result.Datas.Count(x => x.Progres < 2) == 0) break;
                    await Task.Delay(100);
                    waitCount++;
                }
                step = 16;
                // The browser goes back to the last lead page without waiting for the navigation
                // to finish.
                if (redirectUrl != "") Browser.WebView.CoreWebView2.Navigate(redirectUrl);
                // The placeholder in the completion text is replaced with ToolName, and the same
                // text goes to the log and the dialog.
                string completedMessage = BaseConfig<Translations>.Current.Completed.Replace(Module1.SERT("", 1497219351), ToolName);
                AddLog(completedMessage, Module1.SERT("⊧⊀⊈⊁", 1612391150), true);
                ShowSuccessDialog(completedMessage, true);
            }
            catch (Exception ex)
            {
                // The log records the step reached and the exception message; no session save
                // happens on this path.
                AddLog(string.Format(Module1.SERT("", 485018400), step, ex.Message), Module1.SERT("녆녱녱녬녱", 1214820611), true);
                StopScrape();
            }
        }
    }
}
