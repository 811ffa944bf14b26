using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Wireless
{
	/// <summary>
	/// Objects for reading the SIM card through the cellcore.dll.
	/// </summary>
	public class Sim
	{
		/// <summary>
		/// Record address passed to both SimGetRecordInfo and SimReadRecord.
		/// </summary>
		static long SERVICE_PROVIDER = 0x6f46;

		[DllImport("sms.dll")] 
		private static extern IntPtr SmsGetPhoneNumber(IntPtr psmsaAddress);
        
		/// <summary>
		/// SmsGetPhoneNumber fills the buffer with a 4-byte address type followed by a
		/// NUL-terminated UTF-16 address. Any nonzero return throws.
		/// </summary>
		public static unsafe PhoneAddress GetPhoneNumber()
		{
			PhoneAddress pa = new PhoneAddress();
			byte[] byteArray = new byte[516];
			fixed(byte* ptrAddress= &byteArray[0])
			{
				IntPtr rc = Sim.SmsGetPhoneNumber((IntPtr)ptrAddress);
				if (rc != IntPtr.Zero)
				{
					throw new Exception("Could not get phone number from SIM");
				}
				byte* currentPtr = ptrAddress;
				pa.AddressType = (AddressType)Marshal.ReadInt32((IntPtr)currentPtr);
				currentPtr += sizeof(AddressType); //always 4 bytes
				pa.Address = Marshal.PtrToStringUni((IntPtr)currentPtr);
			}
			return pa;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct SimRecord
		{
			public IntPtr cbSize;
			public IntPtr dwParams;
			public IntPtr dwRecordType;
			public IntPtr dwItemCount;
			public IntPtr dwSize;
		}
		
		[DllImport("cellcore.dll")]
		private static extern IntPtr SimInitialize(IntPtr dwFlags, IntPtr lpfnCallBack, IntPtr dwParam, out IntPtr lphSim);

		[DllImport("cellcore.dll")]
		private static extern IntPtr SimGetRecordInfo(IntPtr hSim, IntPtr dwAddress, ref SimRecord lpSimRecordInfo);

		[DllImport("cellcore.dll")]
		private static extern IntPtr SimReadRecord(IntPtr hSim, IntPtr dwAddress, IntPtr dwRecordType, IntPtr dwIndex,
		  byte[] lpData, IntPtr dwBufferSize, ref IntPtr lpdwBytesRead);

		[DllImport("cellcore.dll")]
		private static extern IntPtr SimDeinitialize(IntPtr hSim);

		/// <summary>
		/// Get the service provider of the SIM you put in.
		/// </summary>
		public static string GetServiceProvider()
		{
			// Every native call returns zero on success; any other value throws, after
			// SimDeinitialize once the SIM is initialized.
			IntPtr phSim;
			IntPtr rc = Sim.SimInitialize(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, out phSim);
			if (rc != IntPtr.Zero)
			{
				throw new Exception("Could not initialize SIM");
			}
			
			SimRecord simRecord = new SimRecord();
			// cbSize must be set before the call so the native side knows the struct size.
			simRecord.cbSize = (IntPtr)Marshal.SizeOf(simRecord);
			rc = SimGetRecordInfo(phSim, (IntPtr)SERVICE_PROVIDER, ref simRecord);
			if(rc != IntPtr.Zero)
			{
				SimDeinitialize(phSim);
				throw new Exception("Could not read the service provider information from the SIM");
			}
			
			//the extra byte is required for this to work...
			byte[] sreBuffer = new byte[(int)simRecord.dwSize+1];
			IntPtr bytesRead = IntPtr.Zero;
			rc = SimReadRecord(phSim, (IntPtr)SERVICE_PROVIDER, simRecord.dwRecordType, IntPtr.Zero, sreBuffer, 
				(IntPtr)sreBuffer.Length,ref bytesRead);
			if(rc != IntPtr.Zero)
			{
				SimDeinitialize(phSim);
				throw new Exception("Could not read the service provider from the SIM");
			}
			
			// Only bytes from 0x14 to 0x7C are kept, and only the count kept is decoded; for
			// example, 17 bytes read with 12 kept gives 12 chars.
			byte[] temps = new byte[(int)bytesRead];
			int count=0;
			for (int i=0;i<(int)bytesRead;i++)
			{
				if ((sreBuffer[i]>0x13) && (sreBuffer[i]<0x7d))
				{
					temps[count]=sreBuffer[i];
					count++;
				}
			}
			SimDeinitialize(phSim);
			return Encoding.ASCII.GetString(temps,0,count);
		}
	}
}
