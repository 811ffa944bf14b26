using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;


namespace Global
{
    public class global
    {

        public static bool wait = false;
        public static string globNotify;
        public static string whichAbc; //the dialer full abc or just str
        public static bool checkByLast; //check words by last or by first
        public static string[] abc; // the dialer abc
        public static bool registered;//reminder or not
        public static string whichAbcSms; //the dialer full abc or just str
        public static string capsAbc; //signs for uppercase alternate
        public static string[] abcFull;//newSms abc
        public static string[] OtherDialerKeys;//dialer extra signs
        public static string[] smsLang;//Sms Extra

        /// <summary>
        /// Ends with the directory separator so a file name can be appended directly, as in path +
        /// "ExtendedPhone.exe".
        /// </summary>
        public static string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + Path.DirectorySeparatorChar;

        /// <summary>
        /// Loads every setting from one registry key; any missing value makes ToString throw, and
        /// the catch exits the program. Fields read before the failure keep their new values.
        /// </summary>
        public static void getConfig()
        {
            try
            {
                MyRegistry.RegistryKey registryKey = MyRegistry.Registry.LocalMachine.OpenSubKey("ControlPanel\\ExtendedPhone");
                global.whichAbc = registryKey.GetValue("dialerAbc").ToString();
                global.checkByLast = Convert.ToBoolean(registryKey.GetValue("chByLast"));
                // The value named by "dialerAbc" holds the name of another value, so whichAbc must
                // be read first. The same applies to "smsAbc".
                global.abc = registryKey.GetValue(global.whichAbc).ToString().Split(',');
                global.whichAbcSms = registryKey.GetValue("smsAbc").ToString();
                global.abcFull = registryKey.GetValue(global.whichAbcSms).ToString().Split(',');
                global.capsAbc = registryKey.GetValue("capsSigns").ToString();
                global.OtherDialerKeys = registryKey.GetValue("other").ToString().Split(',');
                global.smsLang = registryKey.GetValue("otherSms").ToString().Split(',');
                global.globNotify = registryKey.GetValue("smsReport").ToString();
                registryKey.Close();
            }
            catch
            {
                MessageBox.Show("Registry corrupted.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                Application.Exit();
            }
        }
        /// <summary>
        /// Starts ExtendedPhone.exe from this assembly's folder and shows the native error code if
        /// CreateProcess reports failure.
        /// </summary>
        public static void showParent()
        {

            GarleNix.openContacts.ProcessInfo pi = new GarleNix.openContacts.ProcessInfo();
            if (!GarleNix.openContacts.CreateProcess(global.path + "ExtendedPhone.exe", "", pi))
            {
                System.Windows.Forms.MessageBox.Show("Failed! System Error = " + GarleNix.openContacts.GetLastError().ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
        }
    }
}
