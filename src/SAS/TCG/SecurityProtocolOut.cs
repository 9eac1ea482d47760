using System;

namespace ObsaTec.SAS.TCG
{
	/// <summary>
	/// The same layout as SecurityProtocolIn, with a transfer length in place of the allocation
	/// length.
	/// </summary>
	public class SecurityProtocolOut : Cdb12Byte
	{
		private static readonly OpCodes _opCode = OpCodes.SECURITY_PROTOCOL_OUT;
		public static readonly byte OPERATION_CODE = (byte)_opCode;

		public uint TransferLength { get; set; }
		public SecurityProtocolOut(SecurityProtocol sp, ushort secProtocolSpecific, bool inc512, uint xferLength)
			: base()
		{
			// Keeps the byte count as passed, not the scaled field value.
			this.TransferLength = xferLength;
			OpCode = OPERATION_CODE;
			Byte1 = (byte)sp;
			Byte2 = (byte)((secProtocolSpecific & 0xff00) >> 8);
				// SECURITY PROTOCOL SPECIFIC (MSB)
			Byte3 = (byte)((secProtocolSpecific & 0x00ff));
				// SECURITY PROTOCOL SPECIFIC (LSB)
			Byte4 = (byte)((Convert.ToByte(inc512) << 7));
				// INC_512 (1) + RESERVED (0-6)
			Byte5 = 0;
			uint tLen = 0;
			// Under INC_512 the field is in 512-byte units: 2048 becomes 4, and any remainder is
			// dropped.
			if (inc512) tLen = (xferLength / 512);
			else tLen = xferLength;
				// Must be a multiple of 512 if INC_512 = 1
			Byte6 = (byte)((tLen & 0xff000000) >> 24); // TRANSFER LENGTH (MSB)
			Byte7 = (byte)((tLen & 0x00ff0000) >> 16);
			Byte8 = (byte)((tLen & 0x0000ff00) >> 8);
			Byte9 = (byte)((tLen & 0x000000ff)); // TRANSFER LENGTH (LSB)
			Byte10 = 0; // RESERVED (0-7)
			Control = 0;
		}
	}
}
