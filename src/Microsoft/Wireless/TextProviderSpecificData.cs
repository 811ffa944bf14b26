using System;

namespace Microsoft.Wireless
{
	public enum SMS_DATA_ENCODING
	{
		SMSDE_OPTIMAL = 0
	}

	public enum AddressType
	{
		Unknown = 0
	}

	public class PhoneAddress
	{
		public AddressType AddressType;
		public string Address;
	}

	public enum ProviderSpecificMessageClass
	{
		Class1 = 1
	}

	[Flags]
	public enum TextProviderMessageOptions
	{
		StatusReport = 2
	}

	/// <summary>
	/// TEXT_PROVIDER_SPECIFIC_DATA: as bytes, 164 of them, the options at 0 and the message class
	/// at 4, the rest zero.
	/// </summary>
	public class TextProviderSpecificData
	{
		public TextProviderMessageOptions MessageOptions;
		public ProviderSpecificMessageClass MessageClass;

		public static explicit operator byte[](TextProviderSpecificData data)
		{
			byte[] bytes = new byte[164];
			BitConverter.GetBytes((int)data.MessageOptions).CopyTo(bytes, 0);
			BitConverter.GetBytes((int)data.MessageClass).CopyTo(bytes, 4);
			return bytes;
		}
	}
}
