/*
 * Sets up a shared harness for driving the program's forms from tests. The static constructor
 * wipes and recreates a temporary folder, copies the shipped registry tree into it, and points the
 * program at that folder and the handset folder through environment variables. It then starts a
 * background thread whose message loop owns every form, with a timer that closes visible message
 * boxes and records their text. Tests reach that thread only through Do and Get, which marshal
 * through the hidden host control. Reset must run at the start of each test; Dialer wraps the main
 * form's keypad, number label and name buttons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using GarleNix;
using OpenNETCF.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program as its user meets it: its forms live on one UI thread, the handset's folder and
/// the registry copy are the tests' own, and each message box is answered and kept in Messages.
/// </summary>
static class Phone
{
    public static readonly string Dir = Path.Combine(Path.GetTempPath(), "extphone-tests");
    public static readonly string Handset = Path.Combine(Dir, "handset");
    public static readonly List<string> Messages = new List<string>();
    /// <summary>
    /// The registry tree shipped beside the test binaries; it is only read, both for the initial
    /// copy and by Reset.
    /// </summary>
    private static readonly string Defaults = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry");
    private static Control host;

    static Phone()
    {
        // Clears a previous run first, because File.Copy without overwrite throws when the target
        // already exists.
        if (Directory.Exists(Dir))
            Directory.Delete(Dir, true);
        Directory.CreateDirectory(Handset);
        foreach (string file in Directory.GetFiles(Defaults, "*", SearchOption.AllDirectories))
        {
            // Strips the Defaults prefix and its separator to get the relative path, so
            // Defaults/LocalMachine/x/values.xml is copied to
            // Dir/registry/LocalMachine/x/values.xml.
            string copy = Path.Combine(Dir, "registry", file.Substring(Defaults.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // Set in the static constructor, so both variables are in place before any test member
        // first touches Phone.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Dir, "registry"));
        Environment.SetEnvironmentVariable("HANDSET_DIR", Handset);
        // The constructor blocks on this event until the UI thread has created the host's handle,
        // so no Invoke can run before a handle exists.
        ManualResetEvent ready = new ManualResetEvent(false);
        Control uiHost = new Control();
        Thread ui = new Thread(() =>
        {
            // Creating the handle on this thread binds it here, so every host.Invoke runs its
            // delegate on this thread.
            uiHost.CreateControl();
            // A Forms timer ticks on the UI thread and keeps ticking inside the nested loop that a
            // modal message box runs, so boxes are answered while the caller is still blocked in
            // Invoke.
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 50 };
            answer.Tick += (s, e) => AnswerMessageBoxes();
            answer.Start();
            ready.Set();
            // Application.Run returns if the program ends the thread's loop, and restarting it
            // keeps a message pump for later tests.
            while (true)
                Application.Run();
        });
        // A background thread, so the endless loop does not keep the test process alive.
        ui.IsBackground = true;
        ui.Start();
        ready.WaitOne();
        host = uiHost;
    }

    /// <summary>Closes every form, empties the handset's folder and restores the settings.</summary>
    public static void Reset(string contacts = null, string calls = null)
    {
        // Snapshots OpenForms first, because disposing a form removes it from the collection being
        // enumerated.
        Do(() => { foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Dispose(); });
        foreach (string file in Directory.GetFiles(Handset))
            File.Delete(file);
        // A null argument leaves the file absent, while an empty string creates an empty file.
        if (contacts != null)
            File.WriteAllText(Path.Combine(Handset, "contacts.txt"), contacts);
        if (calls != null)
            File.WriteAllText(Path.Combine(Handset, "calls.txt"), calls);
        Microsoft.Win32.RegistryKey settings = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("ControlPanel\\ExtendedPhone");
        // Each element's name attribute becomes a value name. A type attribute of "int" stores the
        // parsed integer and anything else stores the text. Values absent from values.xml are left
        // as they are.
        foreach (XElement v in XDocument.Load(Path.Combine(Defaults, "LocalMachine/controlpanel/extendedphone/values.xml")).Root.Elements())
            settings.SetValue((string)v.Attribute("name"), (string)v.Attribute("type") == "int" ? (object)int.Parse(v.Value) : v.Value);
        Microsoft.Win32.RegistryKey phone = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("ControlPanel\\Phone");
        // Passing false means no exception when the value is missing, so these two are always gone
        // after Reset unless a test calls Set.
        phone.DeleteValue("phone", false);
        phone.DeleteValue("dt", false);
        Messages.Clear();
    }

    public static void Set(string key, string name, object value)
    {
        Microsoft.Win32.Registry.LocalMachine.CreateSubKey("ControlPanel\\" + key).SetValue(name, value);
    }

    public static object Setting(string key, string name)
    {
        // Returns the value boxed with its stored type, so tests can compare an int value against
        // an int literal.
        return Microsoft.Win32.Registry.LocalMachine.OpenSubKey("ControlPanel\\" + key).GetValue(name);
    }

    public static void Do(Action action)
    {
        // Invoke blocks until the delegate finishes on the UI thread, and an exception thrown
        // there is rethrown to the caller.
        host.Invoke(action);
    }

    public static T Get<T>(Func<T> value)
    {
        return (T)host.Invoke(value);
    }

    public static void Until(Func<bool> done)
    {
        // Polls at most 200 times at 50 ms, about ten seconds. The final assertion checks once
        // more, so a condition met on the last wait still passes.
        for (int i = 0; i < 200 && !Get(done); i++)
            Thread.Sleep(50);
        Xunit.Assert.True(Get(done), "timed out");
    }

    public static string Read(string file)
    {
        string path = Path.Combine(Handset, file);
        // A missing file reads as "", which lets tests assert that nothing was written.
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    public static T Field<T>(object o, string name)
    {
        // Walks up the base types, because GetField with NonPublic does not return private fields
        // declared in a base class.
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
                return (T)f.GetValue(o);
        }
        throw new MissingFieldException(name);
    }

    private static void Call(object o, Type type, string method, object argument)
    {
        // Invokes the protected handler through reflection, raising the event without real input.
        // It is looked up on the given base type but invoked on o, so an override in the form
        // runs.
        Do(() => type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, new[] { argument }));
    }

    /// <summary>A tap: a left press and release.</summary>
    public static void Press(Control c)
    {
        Call(c, typeof(Control), "OnClick", EventArgs.Empty);
    }

    /// <summary>Tap-and-hold: the control's context menu opens.</summary>
    public static void Hold(Control c)
    {
        // Raises the Popup of the control's ContextMenu, so the control must have one.
        Call(c.ContextMenu, typeof(ContextMenu), "OnPopup", EventArgs.Empty);
    }

    /// <summary>The form comes back to the front and gets the focus.</summary>
    public static void Focus(Form f)
    {
        Call(f, typeof(Control), "OnGotFocus", EventArgs.Empty);
    }

    public static void Key(Form f, Keys key)
    {
        Call(f, typeof(Control), "OnKeyDown", new KeyEventArgs(key));
    }

    public static void Menu(Form f, string text)
    {
        // Picks the first item at any depth whose text matches; First throws if none does.
        Do(() => AllItems(f.Menu.MenuItems).First(m => m.Text == text).PerformClick());
    }

    public static string[] MenuTexts(Form f)
    {
        return Get(() => AllItems(f.Menu.MenuItems).Select(m => m.Text).ToArray());
    }

    private static IEnumerable<MenuItem> AllItems(Menu.MenuItemCollection items)
    {
        // Depth-first, with each item listed before its submenu items.
        return items.Cast<MenuItem>().SelectMany(m => new[] { m }.Concat(AllItems(m.MenuItems)));
    }

    public static T Open<T>() where T : Form
    {
        // The last non-disposed form of type T in OpenForms, or null when there is none.
        return Get(() => Application.OpenForms.OfType<T>().LastOrDefault(f => !f.IsDisposed));
    }

    public static string Text(Control c)
    {
        // Collapses every whitespace run, including newlines, into one space and trims, so
        // "2\nABC" reads as "2 ABC".
        return Get(() => Regex.Replace(c.Text, @"\s+", " ").Trim());
    }

    private static void AnswerMessageBoxes()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
        {
            // Only visible forms whose type is named MessageBoxForm are answered. The text is read
            // from the private field before the form is closed.
            if (f.GetType().Name == "MessageBoxForm" && f.Visible)
            {
                Messages.Add(Field<string>(f, "msgbox_text"));
                f.Close();
            }
        }
    }
}

/// <summary>The dialer window, started as the program starts it.</summary>
class Dialer
{
    public readonly Form1 Form;

    /// <summary>Shows the dialer and waits for the given number of contacts to load.</summary>
    public Dialer(int contacts = 0)
    {
        // Built inside Get, so the form is created on the UI thread that owns its handle.
        Form = Phone.Get(() => new Form1());
        Phone.Do(() => Form.Show());
        // The loaded list must reach exactly the given count, or Until fails after its timeout.
        Phone.Until(() => Form.myListFull.Count == contacts);
    }

    public ButtonEx[] Keys
    {
        get { return Phone.Field<ButtonEx[]>(Form, "btnArray"); }
    }

    /// <summary>
    /// Each digit indexes the keypad by its value, '#' uses Keys[11] and '*' uses Keys[12]; so
    /// "526" presses Keys[5], Keys[2] and Keys[6].
    /// </summary>
    public void Type(string digits)
    {
        foreach (char c in digits)
            Phone.Press(c == '*' ? Keys[12] : c == '#' ? Keys[11] : Keys[c - '0']);
    }

    public string Number
    {
        get { return Phone.Text(Phone.Field<Label>(Form, "phoneNum")); }
    }

    public string[] Names()
    {
        // Each button's text is read in a separate call to the UI thread.
        return Phone.Field<ButtonEx[]>(Form, "namesArray").Select(Phone.Text).ToArray();
    }

    public bool LastCallShown
    {
        get { return Phone.Get(() => Phone.Field<Panel>(Form, "lastCallPanel").Visible); }
    }
}
