using System;

namespace ObsaTec.SAS.TCG
{
	/// <summary>
	/// Builds a SECURITY PROTOCOL IN CDB with a big-endian 16-bit protocol-specific field and a
	/// 32-bit allocation length.
	/// </summary>
	public class SecurityProtocolIn : Cdb12Byte
	{
		private static readonly OpCodes _opCode = OpCodes.SECURITY_PROTOCOL_IN;
		public static readonly byte OPERATION_CODE = (byte)_opCode;

		public uint AllocationLength { get; set; }

		public SecurityProtocolIn(SecurityProtocol sp, ushort secProtocolSpecific, bool inc512, uint allocLength)
			: base()
		{
			// Keeps the byte count as passed, not the scaled field. Callers use it as the buffer
			// size.
			this.AllocationLength = allocLength;
			OpCode = OPERATION_CODE;
			Byte1 = (byte)sp;
			Byte2 = (byte)((secProtocolSpecific & 0xff00) >> 8);
				// SECURITY PROTOCOL SPECIFIC (MSB)
			Byte3 = (byte)((secProtocolSpecific & 0x00ff));
				// SECURITY PROTOCOL SPECIFIC (LSB)
			Byte4 = (byte)((Convert.ToByte(inc512) << 7));
				// INC_512 (1) + RESERVED (0-6)
			Byte5 = 0;
			uint aLen = 0;
			// Under INC_512 the field is in 512-byte units: 1024 becomes 2, and 1000 becomes 1.
			if (inc512) aLen = (allocLength / 512);
			else aLen = allocLength;
				// Must be a multiple of 512 if INC_512 = 1
			Byte6 = (byte)((aLen & 0xff000000) >> 24); // ALLOCATION LENGTH (MSB)
			Byte7 = (byte)((aLen & 0x00ff0000) >> 16);
			Byte8 = (byte)((aLen & 0x0000ff00) >> 8);
			Byte9 = (byte)((aLen & 0x000000ff)); // ALLOCATION LENGTH (LSB)
			Byte10 = 0; // RESERVED (0-7)
			Control = 0;
		}
	}
}
