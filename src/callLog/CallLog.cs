using System;
using System.Runtime.InteropServices;

namespace callLog
{
    public enum CallType
    {
        Missed,
        Incoming,
        Outgoing
    }

    public class CallLogEntry
    {
        public DateTime StartTime;
        public DateTime EndTime;
        public string Number;
        public string Name;
        public CallType CallType;
    }

    /// <summary>
    /// The handset's call log, read whole through phone.dll when created; entry 0 is the newest.
    /// Throws when the log cannot be opened.
    /// </summary>
    public class CallLog
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct CALLLOGENTRY
        {
            public int cbSize;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftStartTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftEndTime;
            public int iom;
            public int flags;
            public int cidt;
            public IntPtr pszNumber;
            public IntPtr pszName;
            public IntPtr pszNameType;
            public IntPtr pszNote;
        }

        private const int CALLLOGSEEK_BEGINNING = 2;
        private const int CALLLOGSEEK_END = 4;
        private const int S_OK = 0;

        [DllImport("phone.dll")]
        private static extern int PhoneOpenCallLog(out IntPtr handle);
        [DllImport("phone.dll")]
        private static extern int PhoneSeekCallLog(IntPtr handle, int seek, int record, out int position);
        [DllImport("phone.dll")]
        private static extern int PhoneGetCallLogEntry(IntPtr handle, ref CALLLOGENTRY entry);
        [DllImport("phone.dll")]
        private static extern int PhoneCloseCallLog(IntPtr handle);
        [DllImport("coredll.dll")]
        private static extern IntPtr LocalFree(IntPtr memory);

        private readonly CallLogEntry[] entries;

        public CallLog()
        {
            IntPtr handle;
            int count, position;
            if (PhoneOpenCallLog(out handle) != S_OK)
                throw new Exception("Could not open the call log.");
            try
            {
                PhoneSeekCallLog(handle, CALLLOGSEEK_END, 0, out count);
                PhoneSeekCallLog(handle, CALLLOGSEEK_BEGINNING, 0, out position);
                entries = new CallLogEntry[count];
                for (int i = 0; i < count; i++)
                {
                    CALLLOGENTRY native = new CALLLOGENTRY();
                    native.cbSize = Marshal.SizeOf(typeof(CALLLOGENTRY));
                    PhoneGetCallLogEntry(handle, ref native);
                    CallLogEntry entry = new CallLogEntry();
                    entry.StartTime = DateTime.FromFileTimeUtc(ToTicks(native.ftStartTime));
                    entry.EndTime = DateTime.FromFileTimeUtc(ToTicks(native.ftEndTime));
                    entry.CallType = (CallType)native.iom;
                    entry.Number = TakeString(native.pszNumber);
                    entry.Name = TakeString(native.pszName);
                    TakeString(native.pszNameType);
                    TakeString(native.pszNote);
                    entries[i] = entry;
                }
            }
            finally
            {
                PhoneCloseCallLog(handle);
            }
        }

        public int Count
        {
            get { return entries.Length; }
        }

        public CallLogEntry this[int index]
        {
            get { return entries[index]; }
        }

        private static long ToTicks(System.Runtime.InteropServices.ComTypes.FILETIME time)
        {
            return ((long)(uint)time.dwHighDateTime << 32) | (uint)time.dwLowDateTime;
        }

        private static string TakeString(IntPtr text)
        {
            if (text == IntPtr.Zero)
                return null;
            string result = Marshal.PtrToStringUni(text);
            LocalFree(text);
            return result;
        }
    }
}
