namespace MyRegistry
{
    /// <summary>
    /// A registry key over the framework's Microsoft.Win32 registry. A missing key or value
    /// gives null.
    /// </summary>
    public sealed class RegistryKey
    {
        private readonly Microsoft.Win32.RegistryKey key;

        internal RegistryKey(uint hkey, string name, bool writable, bool isRoot)
        {
            switch (hkey)
            {
                case 0x80000000: key = Microsoft.Win32.Registry.ClassesRoot; break;
                case 0x80000001: key = Microsoft.Win32.Registry.CurrentUser; break;
                case 0x80000003: key = Microsoft.Win32.Registry.Users; break;
                default: key = Microsoft.Win32.Registry.LocalMachine; break;
            }
        }

        private RegistryKey(Microsoft.Win32.RegistryKey key)
        {
            this.key = key;
        }

        public RegistryKey OpenSubKey(string name)
        {
            return OpenSubKey(name, false);
        }

        public RegistryKey OpenSubKey(string name, bool writable)
        {
            Microsoft.Win32.RegistryKey subKey = key.OpenSubKey(name, writable);
            return subKey == null ? null : new RegistryKey(subKey);
        }

        public object GetValue(string name)
        {
            return key.GetValue(name);
        }

        public void SetValue(string name, object value)
        {
            key.SetValue(name, value);
        }

        public void Close()
        {
            key.Close();
        }
    }
}
