/*
 * Sends a text SMS through sms.dll. It opens a send-mode handle, builds the destination address
 * buffer and the provider data, then sends the message as UTF-16 bytes. On success it plays a
 * sound and shows a confirmation. Any nonzero native return code throws, and the finally block
 * closes the handle whenever one was opened.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;


namespace Microsoft.Wireless
{
	public class SMS
	{
		static string SMS_MSGTYPE_TEXT = "Microsoft Text SMS Protocol";
		static long SMS_MODE_SEND=2;
		static long SMS_OPTION_DELIVERY_NONE=0;
		static long SMS_OPTION_DELIVERY_NO_RETRY = 1;
		static long PS_MESSAGE_OPTION_NONE = 0;
	
		[DllImport("sms.dll")]
		private static extern IntPtr SmsOpen(string ptsMessageProtocol, IntPtr dwMessageModes, ref IntPtr psmshHandle, IntPtr phMessageAvailableEvent);

		[DllImport("sms.dll")]
		private static extern IntPtr SmsSendMessage(IntPtr smshHandle, IntPtr psmsaSMSCAddress, IntPtr psmsaDestinationAddress, 
			IntPtr pstValidityPeriod, byte[] pbData, IntPtr dwDataSize, byte[] pbProviderSpecificData, 
			IntPtr dwProviderSpecificDataSize, SMS_DATA_ENCODING smsdeDataEncoding, 
			IntPtr dwOptions, IntPtr psmsmidMessageID);

		[DllImport("sms.dll")]
		private static extern IntPtr SmsClose(IntPtr smshHandle);

		public static unsafe void SendMessage(string sPhoneNumber, string sMessage)
		{
			IntPtr phandle=IntPtr.Zero;
			try 
			{
				// A nonzero code means the open failed; throwing here leaves phandle at zero, so
				// finally skips SmsClose.
				IntPtr rc = SmsOpen(SMS_MSGTYPE_TEXT, (IntPtr)SMS_MODE_SEND, ref phandle, IntPtr.Zero);
				if (rc != IntPtr.Zero)
				 {
					 throw(new Exception("Could not open SMS."));
				 }
				 //Create the destination buffer
				 byte[] destAddrArray = new byte[516];
				 // The buffer holds a 4-byte address type followed by the UTF-16 number. The
				 // unwritten bytes stay zero, which ends the string; for example, "123" fills
				 // offsets 4 to 9, and offset 10 onward is zero. The number has room for 256
				 // chars.
				 fixed(byte *destAddr = &destAddrArray[0])
				 {
					 byte *currentPtr=destAddr;
					 Marshal.WriteInt32((IntPtr)currentPtr,(int)AddressType.Unknown);
					 currentPtr+=4;
					 //write the string in UTF
					 foreach(byte b in Encoding.Unicode.GetBytes(sPhoneNumber))
					 {
						 Marshal.WriteByte((IntPtr)currentPtr,b);
						 currentPtr++;
					 }

					 TextProviderSpecificData pSMSDetails=new TextProviderSpecificData();
					 pSMSDetails.MessageClass = ProviderSpecificMessageClass.Class1;
                     // A delivery report is requested only when globNotify is exactly "Yes".
                     if (Global.global.globNotify == "Yes")
                     {
                         pSMSDetails.MessageOptions = TextProviderMessageOptions.StatusReport;
                     }
					 byte[] messageBytes=Encoding.Unicode.GetBytes(sMessage);
					 // The data size is the byte count of the UTF-16 encoding, which is two bytes
					 // per char for most text.
					 rc=SmsSendMessage(phandle, IntPtr.Zero, (IntPtr)destAddr, IntPtr.Zero,messageBytes,
						 (IntPtr)messageBytes.Length,(byte[])pSMSDetails, (IntPtr)164, SMS_DATA_ENCODING.SMSDE_OPTIMAL,(IntPtr) SMS_OPTION_DELIVERY_NONE,IntPtr.Zero);
					 if (rc != IntPtr.Zero)
					 {
                         System.Windows.Forms.MessageBox.Show("Message Failed");
						 throw(new Exception(" SMS send failed.\n Probably wrong number format"));
					 }
				  string temp;
                  // The message shows "Off" only when globNotify is exactly "No"; any other value,
                  // including null, shows "On".
                  if (Global.global.globNotify == "No")
                  {
                      temp = "Off";
                  }
                  else
                  {
                      temp = "On";
                  }
                  sound.Sound.Play("\\Windows\\Alarm4.wav");

                  System.Windows.Forms.MessageBox.Show("Message sent.Delivery notification is : " + temp);
                   
                  }
	        
		}
	    finally
		{
			// This also runs after a failed send, so an opened handle is always released.
			if (phandle != IntPtr.Zero)
				SmsClose(phandle);
		}
	}
	}

}
