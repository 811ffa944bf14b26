/*
 * Places a voice call through PhoneMakeCall in phone.dll. The struct passed to it points at a
 * pinned, null-terminated UTF-16 copy of the number. The single-argument overload dials without a
 * prompt, and the flag chooses between the default mode and prompting first.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.Wireless
{
	public class Phone
	{      
		/// <summary>
		/// Every field is IntPtr, so each one is pointer-sized; cbSize carries the struct's
		/// marshalled size.
		/// </summary>
		private struct PhoneMakeCallInfo
		{      
			public IntPtr cbSize; 
			public IntPtr dwFlags; 
			public IntPtr pszDestAddress; 

			public IntPtr pszAppName; 
			public IntPtr pszCalledParty; 
			public IntPtr pszComment; 
		}   
      
		[DllImport("phone.dll")] 
		private static extern IntPtr PhoneMakeCall(ref PhoneMakeCallInfo ppmci);

		static long PMCF_DEFAULT            = 0x0001; 
		static long PMCF_PROMPTBEFORECALLING= 0x0002; 
 
		public static void MakeCall(string PhoneNumber)
		{
			MakeCall(PhoneNumber,false);
		}

		public static unsafe void MakeCall(string PhoneNumber, bool PromptBeforeCall)
		{
			// The native side reads the number up to a null char, so the terminator must be part
			// of the array that gets pinned.
			PhoneNumber = PhoneNumber+'\0';
			char[] phonearray = PhoneNumber.ToCharArray();
			// Pinning keeps the array from moving while its address sits in pszDestAddress during
			// the call.
			fixed (char * pszDest = &phonearray[0]) 
			{
				PhoneMakeCallInfo pmci = new PhoneMakeCallInfo();
				pmci.cbSize = (IntPtr)Marshal.SizeOf(pmci);
				pmci.pszDestAddress = (IntPtr)pszDest;
				if (PromptBeforeCall)
				{
					pmci.dwFlags = (IntPtr)PMCF_PROMPTBEFORECALLING;
				}
				else
				{
					pmci.dwFlags = (IntPtr)PMCF_DEFAULT;
				}
				PhoneMakeCall(ref pmci);
			}
		}
	}
}
