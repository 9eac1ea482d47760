/*
 * Models a 12-byte SCSI command as an operation code, ten general bytes and a control byte, which
 * subclasses fill field by field. GetBytes and the byte-array constructor use the same order, so a
 * round trip returns the input.
 */
namespace ObsaTec.SAS
{
	public class Cdb12Byte : Cdb
	{
		#region Properties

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

		#endregion

		public const int Length = 12;

		public Cdb12Byte() : base() { }

		/// <summary>
		/// Reads the first 12 bytes and ignores any after them; a shorter array throws
		/// IndexOutOfRangeException.
		/// </summary>
		public Cdb12Byte(byte[] cmdBytes)
			: base()
		{
			this.OpCode = cmdBytes[0];
			this.Byte1 = cmdBytes[1];
			this.Byte2 = cmdBytes[2];
			this.Byte3 = cmdBytes[3];
			this.Byte4 = cmdBytes[4];
			this.Byte5 = cmdBytes[5];
			this.Byte6 = cmdBytes[6];
			this.Byte7 = cmdBytes[7];
			this.Byte8 = cmdBytes[8];
			this.Byte9 = cmdBytes[9];
			this.Byte10 = cmdBytes[10];
			this.Control = cmdBytes[11];
		}
		
		public override byte[] GetBytes()
		{
			byte[] cmdBytes = new byte[] {
				OpCode, 
				Byte1, Byte2, Byte3, Byte4, Byte5, Byte6, Byte7, Byte8, Byte9, Byte10, 
				Control 
			};
			return cmdBytes;
		}
	}
}
