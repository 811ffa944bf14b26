/*
 * End-to-end tests of the program's screens beyond the keypad, run through the Phone harness. They
 * cover the contact details, the SMS composer, the settings and language layouts, the call timers,
 * registration and the trial period, and the SIM lookups. Each test first calls Phone.Reset to
 * seed the handset files and restore the settings. It then reaches a screen by typing, through a
 * menu or with the F23 action key. It checks labels, message box texts collected in
 * Phone.Messages, stored registry values, and files the program writes to the handset folder, such
 * as outbox.txt and handset.log.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GarleNix;
using OpenNETCF.Windows.Forms;
using Xunit;

public class ScreensTests
{
    /// <summary>
    /// Seeds the shared contact list, waits for its six entries, and types 526 to filter the names.
    /// It then taps the name button whose caption matches, using Names' index into namesArray, and
    /// returns the newest details form.
    /// </summary>
    static detailsForm Details(string name)
    {
        Phone.Reset(DialerTests.Contacts);
        Dialer d = new Dialer(6);
        d.Type("526");
        Phone.Press(Phone.Field<ButtonEx[]>(d.Form, "namesArray")[Array.IndexOf(d.Names(), name)]);
        return Phone.Open<detailsForm>();
    }

    static Control Row(Form f, string panel, int row)
    {
        // The row'th child in the panel's Controls collection order.
        return Phone.Get(() => Phone.Field<Panel>(f, panel).Controls[row]);
    }

    [Fact]
    public void Details_show_the_numbers_and_call_one()
    {
        detailsForm f = Details("Lana Cohen");
        Assert.Equal("Lana Cohen", Phone.Text(Phone.Field<Label>(f, "name")));
        // Each number label carries a type suffix, and an empty number shows only its suffix.
        Assert.Equal(new[] { "0503333333(m)", "(h)", "(w)" }, Phone.Field<Label[]>(f, "contDetText").Select(Phone.Text));

        Phone.Press(f.contDetButton[0]);
        string log = Phone.Read("handset.log");
        // The log must hold the sound, the call and the relaunch consecutively, in that order.
        Assert.Contains("PlaySound " + Global.global.path + "quikdial.wav\nPhoneMakeCall 0503333333\nCreateProcess " + Global.global.path + "ExtendedPhone.exe", log);
        Assert.True(Phone.Get(() => f.IsDisposed));
    }

    [Fact]
    public void Details_refuse_blank_numbers_and_send_an_sms_to_one()
    {
        detailsForm f = Details("Kamal Aziz");
        Phone.Press(f.contDetButton[0]);
        // Both taps hit blank numbers, so each is refused with a message box and the form stays
        // open.
        Phone.Press(Row(f, "smsPanel", 1));
        Assert.Equal(new[] { "You Can't dial a blank number", "No number." }, Phone.Messages);
        Assert.DoesNotContain("PhoneMakeCall", Phone.Read("handset.log"));
        Assert.False(Phone.Get(() => f.IsDisposed));

        // This row holds a number, so the details form closes and the composer opens on that
        // number.
        Phone.Press(Row(f, "smsPanel", 2));
        Assert.True(Phone.Get(() => f.IsDisposed));
        Assert.Equal("0774444444", Phone.Text(Phone.Field<Label>(Phone.Open<smsForm>(), "num")));
        Phone.Press(Phone.Field<ButtonEx>(Phone.Open<smsForm>(), "send"));
        // An outbox line is the number, the report flag and the text, separated by commas; the
        // text is empty here.
        Assert.Equal("0774444444,report,\n", Phone.Read("outbox.txt"));
    }

    [Fact]
    public void Details_toolbar_opens_the_address_book_and_close_or_action_key_return()
    {
        detailsForm f = Details("Jane Doe");
        // A toolbar click needs the pressed button, so the protected OnButtonClick is invoked with
        // it rather than a plain OnClick.
        Phone.Do(() => typeof(ToolBar).GetMethod("OnButtonClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(Phone.Field<ToolBar>(f, "toolBar1"), new object[] { new ToolBarButtonClickEventArgs(Phone.Field<ToolBarButton>(f, "toolBarButton1")) }));
        Assert.Contains("CreateProcess addrbook.exe \n", Phone.Read("handset.log"));
        Phone.Key(f, Keys.F23);
        Assert.True(Phone.Get(() => f.IsDisposed));
        // EndsWith shows that the relaunch is the last entry written.
        Assert.EndsWith("ExtendedPhone.exe \n", Phone.Read("handset.log"));

        f = Details("Jane Doe");
        Phone.Press(Phone.Field<Button>(f, "close"));
        Assert.True(Phone.Get(() => f.IsDisposed));
        Assert.EndsWith("ExtendedPhone.exe \n", Phone.Read("handset.log"));
    }

    /// <summary>The composer, opened with the action key on the typed number; a leading + is 0 held.</summary>
    static smsForm Composer(string number)
    {
        Phone.Reset();
        Dialer d = new Dialer();
        // A leading + is entered by holding the 0 key, and only the remaining digits are typed.
        if (number.StartsWith("+"))
            Phone.Hold(d.Keys[0]);
        d.Type(number.TrimStart('+'));
        // The action key on the dialer opens the composer on the typed number.
        Phone.Key(d.Form, Keys.F23);
        return Phone.Open<smsForm>();
    }

    static string Message(smsForm f)
    {
        return Phone.Get(() => Phone.Field<TextBox>(f, "txt").Text);
    }

    [Fact]
    public void Composer_types_from_its_layout_and_sends()
    {
        smsForm f = Composer("+97250123");
        Phone.Press(f.qwerty[14]);
        Phone.Press(f.qwerty[12]);
        Phone.Press(f.qwerty[37]);
        Phone.Press(f.qwerty[0]);
        Phone.Press(f.qwerty[38]);
        Phone.Press(f.qwerty[36]);
        Phone.Press(f.qwerty[15]);
        Phone.Press(f.qwerty[0]);
        Assert.Equal("te Y!", Message(f));
        Assert.Equal("!", Phone.Text(f.qwerty[0]));

        Phone.Press(Phone.Field<ButtonEx>(f, "send"));
        // The number typed as +97250123 is sent as 0097250123.
        Assert.Equal("0097250123,report,te Y!\n", Phone.Read("outbox.txt"));
        // The box text reports the delivery setting, which is On after Reset.
        Assert.Equal(new[] { "Message sent.Delivery notification is : On" }, Phone.Messages);
        Assert.True(Phone.Get(() => f.IsDisposed));
        Assert.Contains("ExtendedPhone.exe", Phone.Read("handset.log"));
    }

    [Fact]
    public void Composer_lang_switches_layout_and_space_ends_hebrew_words()
    {
        smsForm f = Composer("050");
        // qwerty[39] switches the layout, as the changed caption of qwerty[10] shows.
        Phone.Press(f.qwerty[39]);
        Assert.Equal("ק", Phone.Text(f.qwerty[10]));
        Phone.Press(f.qwerty[33]);
        Phone.Press(f.qwerty[37]);
        Phone.Press(f.qwerty[10]);
        Phone.Press(f.qwerty[37]);
        Assert.Equal("ם ק ", Message(f));
        // Holding qwerty[38] empties the whole message, not just one character.
        Phone.Hold(f.qwerty[38]);
        Assert.Equal("", Message(f));
        Phone.Press(f.qwerty[39]);
        Assert.Equal("Qq", Phone.Text(f.qwerty[10]));
    }

    [Fact]
    public void Composer_dismiss_and_key_F23_close_without_sending()
    {
        smsForm f = Composer("050");
        Phone.Press(Phone.Field<ButtonEx>(f, "button1"));
        Assert.True(Phone.Get(() => f.IsDisposed));
        f = Composer("050");
        Phone.Key(f, Keys.F23);
        Assert.True(Phone.Get(() => f.IsDisposed));
        // Reset emptied the folder, so "" means neither route created an outbox.
        Assert.Equal("", Phone.Read("outbox.txt"));
    }

    [Fact]
    public void Settings_switch_the_dialer_layout_and_turn_the_delivery_report_off()
    {
        Phone.Reset("יוסי,כהן,0501111111,,\n");
        Dialer d = new Dialer(1);
        Phone.Menu(d.Form, "Settings");
        config c = Phone.Open<config>();
        ComboBox dialer = Phone.Field<ComboBox>(c, "dialerAbc");
        CheckBox report = Phone.Field<CheckBox>(c, "smsReport");
        Assert.Equal("eng", Phone.Get(() => dialer.Text));
        Assert.Equal("engSms", Phone.Text(Phone.Field<ComboBox>(c, "smsAbc")));
        Assert.False(Phone.Get(() => Phone.Field<CheckBox>(c, "chByLast").Checked));
        Assert.True(Phone.Get(() => report.Checked));

        // Both edits run on the UI thread, and save then writes them to the registry.
        Phone.Do(() => { dialer.SelectedItem = "other"; report.Checked = false; });
        Phone.Press(Phone.Field<Button>(c, "save"));
        Assert.Equal(new[] { "Configuration Saved." }, Phone.Messages);
        Assert.Equal("other", Phone.Setting("ExtendedPhone", "dialerAbc"));
        Assert.Equal("No", Phone.Setting("ExtendedPhone", "smsReport"));
        Phone.Press(Phone.Field<Button>(c, "close"));
        // Regaining focus makes the dialer reread the settings, so keys 2 to 9 now show the other
        // layout.
        Phone.Focus(d.Form);
        Assert.Equal(new[] { "2דהו", "3אבג", "4מםנן", "5יכךל", "6זחט", "7רשת", "8צץק", "9סעפף" }, d.Keys.Skip(2).Take(8).Select(Phone.Text));
        d.Type("52");
        Assert.Equal("יוסי כהן", d.Names()[0]);

        d.Type("0");
        Phone.Key(d.Form, Keys.F23);
        smsForm f = Phone.Open<smsForm>();
        Phone.Press(Phone.Field<ButtonEx>(f, "send"));
        // The number is 520 because 52 stayed typed and 0 was appended. The report flag follows
        // the unchecked box.
        Assert.Equal("520,no report,\n", Phone.Read("outbox.txt"));
        Assert.Equal("Message sent.Delivery notification is : Off", Phone.Messages.Last());
    }

    [Fact]
    public void Language_layouts_open_from_settings_and_save_their_signs()
    {
        Phone.Reset();
        Dialer d = new Dialer();
        Phone.Menu(d.Form, "Settings");
        Phone.Press(Phone.Field<Button>(Phone.Open<config>(), "lang"));
        Lang l = Phone.Open<Lang>();
        // Editing the box for key 2 and saving rewrites the whole comma-joined list. Each entry is
        // the key's index followed by its signs.
        Phone.Do(() => Phone.Field<TextBox[]>(l, "dialerAbc")[2].Text = "אב");
        Phone.Press(Phone.Field<Button>(l, "saveDialer"));
        Assert.StartsWith("0+,1,2אב,3אבג,", (string)Phone.Setting("ExtendedPhone", "other"));
        Assert.EndsWith(",9סעפף,10,11,12", (string)Phone.Setting("ExtendedPhone", "other"));

        Phone.Do(() => Phone.Field<TextBox[]>(l, "smsAbc")[35].Text = "ץ");
        Phone.Press(Phone.Field<Button>(l, "smsSave"));
        // The saved SMS list ends with the text of the edited box.
        Assert.EndsWith(",מ,צ,ץ", (string)Phone.Setting("ExtendedPhone", "otherSms"));
        Assert.Equal(new[] { "Configuration Saved.", "Configuration Saved." }, Phone.Messages);
    }

    [Fact]
    public void Call_timers_add_up_the_call_log()
    {
        // Each record is a type, a start time, an end time and a number. The records last 120, 0
        // and 30 seconds.
        Phone.Reset(null, "Outgoing,2026-12-12 10:00:00,2026-12-12 10:02:00,050,\nMissed,2026-12-12 10:30:00,2026-12-12 10:30:00,051,\n" +
            "Incoming,2026-12-12 11:00:00,2026-12-12 11:00:30,052,\n");
        Dialer d = new Dialer();
        Phone.Menu(d.Form, "Call Timers");
        // The last label is the 150-second total, shown as 00:02:30.
        Assert.Equal(new[] { "00:00:30", "00:02:00", "00:00:30", "00:02:30" }, Phone.Field<Label[]>(Phone.Open<timers>(), "values").Select(Phone.Text));

        // Pressing keypad button 10 between the two visits leaves the first timer at zero.
        Phone.Press(d.Keys[10]);
        Phone.Menu(d.Form, "Call Timers");
        Assert.Equal("00:00:00", Phone.Text(Phone.Field<Label[]>(Phone.Open<timers>(), "values")[0]));
    }

    [Fact]
    public void Register_shows_days_left_and_the_code_and_refuses_a_wrong_key()
    {
        Phone.Reset();
        Dialer d = new Dialer();
        Phone.Menu(d.Form, "Register");
        RegistrationForm r = Phone.Open<RegistrationForm>();
        // Reset removed dt, so the trial starts with its full 15 days.
        Assert.Equal("You have 15 days left.", Phone.Text(Phone.Field<Label>(r, "msg")));
        Assert.Matches("^[0-9]+$", Phone.Text(Phone.Field<TextBox>(r, "codeTxt")));

        Phone.Do(() => Phone.Field<TextBox>(r, "keyTxt").Text = "12345");
        Phone.Press(Phone.Field<Button>(r, "register"));
        Assert.Equal(new[] { "Wrong registration key.\nContact your vendor." }, Phone.Messages);
        // The refused key leaves the registration value stored as the integer 0.
        Assert.Equal(0, Phone.Setting("Phone", "phone"));

        Phone.Press(Phone.Field<Button>(r, "close"));
        Assert.True(Phone.Get(() => r.IsDisposed));
        Assert.Contains("ExtendedPhone.exe", Phone.Read("handset.log"));
    }

    [Fact]
    public void After_fifteen_days_the_start_shows_expired_and_close_ends_the_program()
    {
        Phone.Reset();
        Phone.Set("Phone", "phone", 0);
        // The start day is set 20 days back, past the 15-day trial.
        Phone.Set("Phone", "dt", (DateTime.Now.DayOfYear - 20).ToString());
        Form1 dialer = Phone.Get(() => new Form1());
        Phone.Do(() => dialer.Show());
        RegistrationForm r = Phone.Open<RegistrationForm>();
        Assert.Equal("Expired", Phone.Text(Phone.Field<Label>(r, "msg")));
        // A null btnArray shows that the keypad was never built.
        Assert.Null(Phone.Field<ButtonEx[]>(dialer, "btnArray"));

        Phone.Press(Phone.Field<Button>(r, "close"));
        Phone.Until(() => dialer.IsDisposed || !dialer.Visible);
    }

    [Fact]
    public void A_registered_handset_has_no_trial_check_and_no_register_menu()
    {
        Phone.Reset();
        Phone.Set("Phone", "phone", 1);
        // With phone set to 1, the same old start day triggers no trial check.
        Phone.Set("Phone", "dt", (DateTime.Now.DayOfYear - 20).ToString());
        Dialer d = new Dialer();
        Assert.DoesNotContain("Register", Phone.MenuTexts(d.Form));
        Assert.Null(Phone.Open<RegistrationForm>());
    }

    [Fact]
    public void Sim_gives_the_handsets_number_and_service_provider()
    {
        Phone.Reset();
        // The SIM lookups read these handset files, and the trailing newline is not part of the
        // result.
        System.IO.File.WriteAllText(System.IO.Path.Combine(Phone.Handset, "number.txt"), "+972501234567\n");
        System.IO.File.WriteAllText(System.IO.Path.Combine(Phone.Handset, "provider.txt"), "Orange\n");
        Assert.Equal("+972501234567", Microsoft.Wireless.Sim.GetPhoneNumber().Address);
        Assert.Equal("Orange", Microsoft.Wireless.Sim.GetServiceProvider());
    }
}
