/*
 * Models SCSI command descriptor blocks of 6, 10 and 16 bytes, plus a variable-length form, as
 * objects whose properties hold the raw bytes between the opcode and the control byte. The
 * fixed-size classes can be filled from a received byte array and turned back into one by
 * GetBytes, which writes OpCode first and Control last. The variable-length class only builds
 * bytes. What each byte means is left to callers, and any byte value is accepted.
 */
namespace ObsaTec.SAS {
	// --------------------------------------------------------------------------------------------------------------------
	//// SCSI CDBs.
	// --------------------------------------------------------------------------------------------------------------------
	public class Cdb6Byte : Cdb {
		/// <summary>
		/// Equals the size of the array GetBytes returns and the number of leading bytes the
		/// byte-array constructor reads.
		/// </summary>
		public const int Length = 6;

		public byte Byte1 { get; set; }

		public byte Byte2 { get; set; }

		public byte Byte3 { get; set; }

		public byte Byte4 { get; set; }

		/// <summary>
		/// Leaves every field at zero, so GetBytes on a fresh instance gives six zero bytes until
		/// OpCode and the others are set.
		/// </summary>
		public Cdb6Byte () {
		}

		/// <summary>
		/// Reads only cmdBytes[0] to cmdBytes[5]. A shorter array throws IndexOutOfRangeException,
		/// and bytes past index 5 are ignored, so new Cdb6Byte(b).GetBytes() equals the first six
		/// bytes of b.
		/// </summary>
		public Cdb6Byte (byte[] cmdBytes) {
			OpCode = cmdBytes[0];
			Byte1 = cmdBytes[1];
			Byte2 = cmdBytes[2];
			Byte3 = cmdBytes[3];
			Byte4 = cmdBytes[4];
			Control = cmdBytes[5];
		}

		/// <summary>
		/// Builds a new array on each call, so changing the result does not change the object.
		/// </summary>
		public override byte[] GetBytes () {
			byte[] bytes = new byte[] { OpCode, Byte1, Byte2, Byte3, Byte4, Control };
			return bytes;
		}
	}

	// --------------------------------------------------------------------------------------------------------------------
	public class Cdb10Byte : Cdb {
		public const int Length = 10;

		public byte Byte1 { get; set; }

		public byte Byte2 { get; set; }

		public byte Byte3 { get; set; }

		public byte Byte4 { get; set; }

		public byte Byte5 { get; set; }

		public byte Byte6 { get; set; }

		public byte Byte7 { get; set; }

		public byte Byte8 { get; set; }

		public Cdb10Byte () {
		}

		/// <summary>
		/// Same rule as the 6-byte form but with ten bytes: index 9 goes to Control, and an array
		/// shorter than ten throws.
		/// </summary>
		public Cdb10Byte (byte[] cmdBytes) {
			OpCode = cmdBytes[0];
			Byte1 = cmdBytes[1];
			Byte2 = cmdBytes[2];
			Byte3 = cmdBytes[3];
			Byte4 = cmdBytes[4];
			Byte5 = cmdBytes[5];
			Byte6 = cmdBytes[6];
			Byte7 = cmdBytes[7];
			Byte8 = cmdBytes[8];
			Control = cmdBytes[9];
		}

		public override byte[] GetBytes () {
			byte[] bytes = new byte[] { OpCode, Byte1, Byte2, Byte3, Byte4, Byte5, Byte6, Byte7, Byte8, Control };
			return bytes;
		}
	}

	// --------------------------------------------------------------------------------------------------------------------
	public class Cdb16Byte : Cdb {
		public const int Length = 16;

		public byte Byte1 { get; set; }

		public byte Byte2 { get; set; }

		public byte Byte3 { get; set; }

		public byte Byte4 { get; set; }

		public byte Byte5 { get; set; }

		public byte Byte6 { get; set; }

		public byte Byte7 { get; set; }

		public byte Byte8 { get; set; }

		public byte Byte9 { get; set; }

		public byte Byte10 { get; set; }

		public byte Byte11 { get; set; }

		public byte Byte12 { get; set; }

		public byte Byte13 { get; set; }

		public byte Byte14 { get; set; }

		public Cdb16Byte () {
		}

		/// <summary>
		/// Needs at least sixteen bytes; bytes 1 to 14 go to Byte1 to Byte14 and byte 15 to
		/// Control.
		/// </summary>
		public Cdb16Byte (byte[] cmdBytes) {
			OpCode = cmdBytes[0];
			Byte1 = cmdBytes[1];
			Byte2 = cmdBytes[2];
			Byte3 = cmdBytes[3];
			Byte4 = cmdBytes[4];
			Byte5 = cmdBytes[5];
			Byte6 = cmdBytes[6];
			Byte7 = cmdBytes[7];
			Byte8 = cmdBytes[8];
			Byte9 = cmdBytes[9];
			Byte10 = cmdBytes[10];
			Byte11 = cmdBytes[11];
			Byte12 = cmdBytes[12];
			Byte13 = cmdBytes[13];
			Byte14 = cmdBytes[14];
			Control = cmdBytes[15];
		}

		public override byte[] GetBytes () {
			byte[] bytes = new byte[] { OpCode, Byte1, Byte2, Byte3, Byte4, Byte5, Byte6, Byte7, Byte8, Byte9, Byte10, Byte11, Byte12, Byte13, Byte14, Control };
			return bytes;
		}
	}

	// --------------------------------------------------------------------------------------------------------------------
	public class CdbVariableLength : Cdb {
		public byte Byte2 { get; set; }

		public byte Byte3 { get; set; }

		public byte Byte4 { get; set; }

		public byte Byte5 { get; set; }

		public byte Byte6 { get; set; }

		/// <summary>
		/// Sets the output size in GetBytes; because it is a byte, the CDB is at most 263 bytes
		/// (255 + 8).
		/// </summary>
		public byte AdditionalCdbLength { get; set; }

		public byte ServiceActionMsb { get; set; }

		public byte ServiceActionLsb { get; set; }

		/// <summary>
		/// Must be set before GetBytes whenever AdditionalCdbLength is above 2, because only then
		/// does the loop reach the default branch.
		/// </summary>
		public byte[] AdditionalBytes { get; set; }

		public CdbVariableLength () {
		}

		/// <summary>
		/// Unlike the fixed CDBs, Control goes in byte 1 and the length byte in byte 7. The total
		/// size is AdditionalCdbLength + 8, so 0x18 gives a 32-byte CDB. A length below 2 makes the
		/// array shorter than 10, and the later fixed fields are dropped.
		/// </summary>
		public override byte[] GetBytes () {
			byte[] bytes = new byte[AdditionalCdbLength + 8];

			// Each output index is filled by position, so fields past the end of the array are
			// never written: with AdditionalCdbLength 0 the result is eight bytes ending at the
			// length byte.
			for (int i = 0; i < bytes.Length; i++) {
				switch (i) {
					case 0:
						bytes[i] = OpCode;
						break;
					case 1:
						bytes[i] = Control;
						break;
					case 2:
						bytes[i] = Byte2;
						break;
					case 3:
						bytes[i] = Byte3;
						break;
					case 4:
						bytes[i] = Byte4;
						break;
					case 5:
						bytes[i] = Byte5;
						break;
					case 6:
						bytes[i] = Byte6;
						break;
					case 7:
						bytes[i] = AdditionalCdbLength;
						break;
					case 8:
						bytes[i] = ServiceActionMsb;
						break;
					case 9:
						bytes[i] = ServiceActionLsb;
						break;
					default:
						// AdditionalBytes is read at the same index as the output. Its entries 0
						// to 9 are never used, and it must hold at least AdditionalCdbLength + 8
						// entries.
						bytes[i] = AdditionalBytes[i];
						break;
				}
			}

			return bytes;
		}
	}
}
