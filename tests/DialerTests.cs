using System;
using System.Linq;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using Xunit;

public class DialerTests
{
    public const string Contacts = "Lana,Cohen,0503333333,,\nKamal,Aziz,,,077 4444444\nJohn,Smith,0501234567,,\n" +
        "Jane,Doe,0505555555,,\nLancelot,Lake,0506666666,,\nKa,Lo,0507777777,,\nNobody,Nonumber,,,\n";
    public const string Calls = "Incoming,2026-12-13 08:00:00,2026-12-13 08:03:30,0501234567,John Smith\n";

    [Fact]
    public void Start_stores_the_trial_day_loads_settings_last_call_and_contacts()
    {
        Phone.Reset(Contacts, Calls);
        Dialer d = new Dialer(6);

        Assert.Equal(0, Phone.Setting("Phone", "phone"));
        Assert.Equal(DateTime.Now.DayOfYear.ToString(), Phone.Setting("Phone", "dt"));
        Assert.Contains("Register", Phone.MenuTexts(d.Form));
        Assert.Equal(new[] { "0+", "1", "2abc", "3def", "4ghi", "5jkl", "6mno", "7pqrs", "8tuv", "9wxyz" }, d.Keys.Take(10).Select(Phone.Text));
        Assert.True(d.LastCallShown);
        Assert.Equal("John Smith", Phone.Text(Phone.Field<Label>(d.Form, "numName")));
        Assert.Equal("0501234567", Phone.Text(Phone.Field<Label>(d.Form, "Operator")));
        Assert.Equal("Last Call (Incoming):", Phone.Text(Phone.Field<Label>(d.Form, "lastCallTxt")));
        Assert.Equal("08:00:00 - 08:03:30 (03:30)", Phone.Text(Phone.Field<Label>(d.Form, "lastCallTime")));

        Phone.Reset(null, "");
        d = new Dialer();
        Assert.False(d.LastCallShown);
    }

    [Fact]
    public void Digits_typed_while_contacts_load_search_the_whole_list()
    {
        Phone.Reset(string.Concat(Enumerable.Repeat("Nobody,Here,0500000000,,\n", 20000)) + "Lana,Cohen,0503333333,,\n");
        GarleNix.Form1 form = Phone.Get(() => new GarleNix.Form1());
        Phone.Do(() => form.Show());
        Phone.Press(Phone.Field<ButtonEx[]>(form, "btnArray")[5]);
        Assert.Equal("Lana Cohen", Phone.Text(Phone.Field<ButtonEx[]>(form, "namesArray")[0]));
    }

    [Fact]
    public void Dial_offers_first_names_fitting_the_keys_three_at_a_time_and_pages()
    {
        Phone.Reset(Contacts);
        Dialer d = new Dialer(6);

        d.Type("526");
        Assert.Equal("526", d.Number);
        Assert.False(d.LastCallShown);
        Assert.Equal(new[] { "Lana Cohen", "Kamal Aziz", "Jane Doe" }, d.Names());
        Phone.Key(d.Form, Keys.Down);
        Assert.Equal(new[] { "Lancelot Lake", "", "" }, d.Names());
        Phone.Key(d.Form, Keys.Down);
        Assert.Equal(new[] { "Lancelot Lake", "", "" }, d.Names());
        Phone.Key(d.Form, Keys.Up);
        Assert.Equal(new[] { "Lana Cohen", "Kamal Aziz", "Jane Doe" }, d.Names());
        Assert.Contains("PlaySound " + Global.global.path + "numbers.wav", Phone.Read("handset.log"));
    }

    [Fact]
    public void Search_skips_short_names_and_tries_last_names_only_when_set()
    {
        Phone.Reset(Contacts);
        Dialer d = new Dialer(6);
        d.Type("52");
        Assert.DoesNotContain("Ka Lo", d.Names());
        Phone.Reset(Contacts);
        d = new Dialer(6);
        d.Type("363");
        Assert.Equal(new[] { "", "", "SMS" }, d.Names());

        Phone.Reset(Contacts);
        Phone.Set("ExtendedPhone", "chByLast", 1);
        d = new Dialer(6);
        d.Type("363");
        Assert.Equal(new[] { "Jane Doe", "", "" }, d.Names());
    }

    [Fact]
    public void No_match_turns_search_off_and_the_third_name_key_opens_the_composer()
    {
        Phone.Reset(Contacts);
        Dialer d = new Dialer(6);
        d.Type("99");
        Assert.Equal(new[] { "", "", "SMS" }, d.Names());
        Phone.Press(Phone.Field<ButtonEx[]>(d.Form, "namesArray")[2]);
        Assert.Equal("99", Phone.Text(Phone.Field<Label>(Phone.Open<GarleNix.smsForm>(), "num")));
    }

    [Fact]
    public void Action_key_opens_the_composer_from_three_characters()
    {
        Phone.Reset();
        Dialer d = new Dialer();
        d.Type("12");
        Phone.Key(d.Form, Keys.F23);
        Assert.Null(Phone.Open<GarleNix.smsForm>());
        d.Type("3");
        Phone.Key(d.Form, Keys.F23);
        Assert.Equal("123", Phone.Text(Phone.Field<Label>(Phone.Open<GarleNix.smsForm>(), "num")));
    }

    [Fact]
    public void Star_pound_hold_zero_and_backspace_edit_the_number()
    {
        Phone.Reset(Contacts, Calls);
        Dialer d = new Dialer(6);
        Phone.Hold(d.Keys[0]);
        d.Type("5*#");
        Assert.Equal("+5*#", d.Number);
        Assert.Equal(new[] { "", "", "SMS" }, d.Names());
        Phone.Press(d.Keys[13]);
        Assert.Equal("+5*", d.Number);
        Phone.Hold(d.Keys[13]);
        Assert.Equal("", d.Number);
        Assert.True(d.LastCallShown);
        d.Type("5");
        Assert.Equal(new[] { "Lana Cohen", "Kamal Aziz", "John Smith" }, d.Names());
    }

    [Fact]
    public void Call_dials_the_typed_number_or_the_last_calls_number()
    {
        Phone.Reset(null, Calls);
        Dialer d = new Dialer();
        Phone.Press(d.Keys[10]);
        Assert.Contains("PhoneMakeCall 0501234567\n", Phone.Read("handset.log"));
        d.Type("0529");
        Phone.Press(d.Keys[10]);
        Assert.Contains("PhoneMakeCall 0529\n", Phone.Read("handset.log"));
        Assert.StartsWith("Outgoing,", Phone.Read("calls.txt").Split('\n')[2]);
    }

    [Fact]
    public void Tap_on_the_last_call_pastes_a_phone_number_from_the_clipboard()
    {
        Phone.Reset(Contacts, Calls);
        Dialer d = new Dialer(6);
        Panel lastCall = Phone.Field<Panel>(d.Form, "lastCallPanel");
        Action<string> tap = text =>
        {
            Phone.Do(() => clipboard.Clipboard.SetData(text));
            Phone.Do(() => typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(lastCall, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) }));
        };

        tap("123");
        tap("call 0501234567");
        Assert.True(d.LastCallShown);
        tap("(050) 333 3333");
        Assert.Equal("0503333333", d.Number);
        Assert.False(d.LastCallShown);
        Assert.False(Phone.Get(() => clipboard.Clipboard.IsDataAvailable));

        Phone.Focus(d.Form);
        tap("+97250");
        Assert.Equal("+97250", d.Number);
        d.Type("5");
        Assert.Equal("SMS", d.Names()[2]);
    }

    [Fact]
    public void Back_on_the_dialer_it_resets_to_the_newest_last_call_and_searches_again()
    {
        Phone.Reset(Contacts, Calls);
        Dialer d = new Dialer(6);
        d.Type("12");
        Assert.Equal("SMS", d.Names()[2]);
        Phone.Press(d.Keys[10]);
        Phone.Focus(d.Form);
        Assert.Equal("", d.Number);
        Assert.Equal(new[] { "", "", "" }, d.Names());
        Assert.True(d.LastCallShown);
        Assert.Equal("12", Phone.Text(Phone.Field<Label>(d.Form, "Operator")));
        Assert.Equal("Last Call (Outgoing):", Phone.Text(Phone.Field<Label>(d.Form, "lastCallTxt")));
        d.Type("5");
        Assert.Equal(new[] { "Lana Cohen", "Kamal Aziz", "John Smith" }, d.Names());
    }

    [Fact]
    public void Tools_reload_help_and_exit()
    {
        Phone.Reset(Contacts);
        Dialer d = new Dialer(6);
        System.IO.File.AppendAllText(System.IO.Path.Combine(Phone.Handset, "contacts.txt"), "Mia,Ray,0508888888,,\n");
        Phone.Menu(d.Form, "Reload Contacts");
        Assert.Equal(7, d.Form.myListFull.Count);

        Phone.Menu(d.Form, "Help");
        Assert.Contains("CreateProcess iexplore.exe \\Windows\\ExtPhoneHelp.htm\n", Phone.Read("handset.log"));

        Phone.Menu(d.Form, "Exit");
        Assert.True(Phone.Get(() => d.Form.IsDisposed));
    }
}
