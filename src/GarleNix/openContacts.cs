using System;
using System.Runtime.InteropServices;

namespace GarleNix
{
	 public class openContacts
	{
		#region CreateProcess
		
		[DllImport("CoreDll.DLL", SetLastError=true)]

		private static extern int CreateProcess( string imageName, string cmdLine,
			IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, 
			int boolInheritHandles, int dwCreationFlags, IntPtr lpEnvironment, 
			IntPtr lpszCurrentDir, byte[] si, ProcessInfo pi);
			
		[DllImport("CoreDll.dll")]
		public static extern int GetLastError ();

		[DllImport("CoreDll.dll")]
		private static extern int WaitForSingleObject(IntPtr Handle, int Wait);
 
		/// <summary>
		/// Passes no security attributes, no handle inheritance, default flags, environment and
		/// directory. A zeroed 128-byte buffer goes where STARTUPINFO is expected. Returns true
		/// when the native call returns nonzero.
		/// </summary>
		public static bool CreateProcess(string ExeName, string CmdLine, ProcessInfo pi)
		{
			// With a null pi a local object is filled, so the caller gets no handles or ids.
			if(pi == null)
				pi = new ProcessInfo();
			byte[] array = new byte[128];
			return CreateProcess(ExeName,  // pointer to name of executable module 
				CmdLine,  // pointer to command line string
				IntPtr.Zero, // pointer to process security attributes 
				IntPtr.Zero,  // pointer to thread security attributes 
				0,  // handle inheritance flag 
				0, // creation flags 
				IntPtr.Zero, // pointer to new environment block 
				IntPtr.Zero,  // pointer to current directory name 
				array,  // pointer to STARTUPINFO 
				pi) != 0;  // pointer to PROCESS_INF
		}
 
		/// <summary>
		/// Field order matches PROCESS_INFORMATION: two handles, then two ids.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class ProcessInfo
		{
			public IntPtr hProcess;
			public IntPtr hThread;
			public int ProcessId;
			public int ThreadId;
		}
		
		#endregion
		
    }
}
