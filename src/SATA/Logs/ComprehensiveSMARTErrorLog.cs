using System;
using System.Linq;
using System.Text;

namespace ObsaTec.SATA.Logs
{
	/// <summary>
	/// Decodes the contents of the Comprehensive SMART Error Log
	/// </summary>
	[CustomAttributes.PageID(2, Name = "Comprehensive SMART Error Log")]
	public class ComprehensiveSmartErrorLog : IAtaLogAddress
	{
		#region DataMembers

		int _smartErrLogVer; // HEX display
		/// <summary>
		/// Formats the version as two upper-case hex digits, for example 1 gives "01h".
		/// </summary>
		public string SmartErrorLogVersion
		{
			get
			{
				return _smartErrLogVer.ToString("X2") + "h";
			}
		}

		int _errLogIdx;
		/// <summary>
		/// Contains the current index to the device error log.
		/// </summary>
		public int ErrorLogIndex
		{
			get
			{
				return _errLogIdx;
			}
		}

		ErrorLogDataStructure _firstErr;
		/// <summary>
		/// Most recent error
		/// </summary>
		public ErrorLogDataStructure FirstErrorLogDataStructure
		{
			get
			{
				return _firstErr;
			}
		}

		ErrorLogDataStructure _secondErr;
		/// <summary>
		/// Second most recent error
		/// </summary>
		public ErrorLogDataStructure SecondErrorLogDataStructure
		{
			get
			{
				return _secondErr;
			}
		}

		ErrorLogDataStructure _thirdErr;
		/// <summary>
		/// Third most recent error
		/// </summary>
		public ErrorLogDataStructure ThirdErrorLogDataStructure
		{
			get
			{
				return _thirdErr;
			}
		}

		ErrorLogDataStructure _fourthErr;
		/// <summary>
		/// Fourth most recent error
		/// </summary>
		public ErrorLogDataStructure FourthErrorLogDataStructure
		{
			get
			{
				return _fourthErr;
			}
		}

		ErrorLogDataStructure _fifthErr;
		/// <summary>
		/// Fifth most recent error
		/// </summary>
		public ErrorLogDataStructure FifthErrorLogDataStructure
		{
			get
			{
				return _fifthErr;
			}
		}

		int _devErrCnt;
		/// <summary>
		/// Running count of the number of errors returned
		/// </summary>
		public int DeviceErrorCount
		{
			get
			{
				return _devErrCnt;
			}
		}

		string _reserved;

		int _checksum;
		/// <summary>
		/// Contains the 2's compliment data structure checksum
		/// </summary>
		public int DataStructureChecksum
		{
			get
			{
				return _checksum;
			}
		}

		byte[] _rawData;
		/// <summary>
		/// Contains the raw data that was passed in to the Decode method.
		/// </summary>
		public byte[] RawData
		{
			get
			{
				return _rawData;
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Leaves every structure null, so ToString on an instance built this way throws
		/// NullReferenceException.
		/// </summary>
		public ComprehensiveSmartErrorLog()
		{
		}
		public ComprehensiveSmartErrorLog(byte[] rawData)
		{
			_rawData = rawData;
			_Decode(_rawData);
		}
		#endregion

		#region Decode Methods

		/// <summary>
		/// Offsets used below: header 2 bytes, five 90-byte error entries from 2 to 451, error
		/// count at 452, reserved bytes from 454 to 510, and checksum at 511. rawData must
		/// therefore hold at least 512 bytes, or an index exception is thrown.
		/// </summary>
		private void _Decode(byte[] rawData)
		{
			int startIndex = 0;

			_smartErrLogVer = rawData[startIndex];
			startIndex += 1; // smart error log version is specified as a 1 byte value

			// The error log index is a single byte.
			_errLogIdx = rawData[startIndex];
			startIndex += 1;

			// Each constructor reads from the shared startIndex and advances it by 90 bytes (five
			// 12-byte commands plus a 30-byte error record). Constructing them in any other order
			// would shift every later field.
			_firstErr = new ErrorLogDataStructure(rawData, ref startIndex);
			_secondErr = new ErrorLogDataStructure(rawData, ref startIndex);
			_thirdErr = new ErrorLogDataStructure(rawData, ref startIndex);
			_fourthErr = new ErrorLogDataStructure(rawData, ref startIndex);
			_fifthErr = new ErrorLogDataStructure(rawData, ref startIndex);

			_devErrCnt = BitConverter.ToUInt16(rawData, startIndex);
			startIndex += 2;

			const int RESERVED_LENGTH = 57;
			// 57 bytes become 114 hex characters with the dashes removed.
			_reserved = BitConverter.ToString(rawData, startIndex, RESERVED_LENGTH).Replace("-", string.Empty);
			startIndex += RESERVED_LENGTH;

			// One byte read as the 2's complement checksum. This class never checks it against the
			// other bytes.
			_checksum = rawData[startIndex];
		}

		#region object Override
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			// Prints the version in decimal, unlike SmartErrorLogVersion, so 0x10 shows as "16"
			// here.
			sb.AppendLine("SMART Error Log Version = " + _smartErrLogVer);
			sb.AppendLine("Error Log Index = " + _errLogIdx);
			sb.AppendLine("Device Error Count = " + _devErrCnt);
			sb.AppendLine("Checksum = " + _checksum);
			sb.AppendLine();
			sb.AppendLine("First Error Log Data:" + Environment.NewLine + _firstErr.ToString());
			sb.AppendLine("Second Error Log Data:" + Environment.NewLine + _secondErr.ToString());
			sb.AppendLine("Third Error Log Data:" + Environment.NewLine + _thirdErr.ToString());
			sb.AppendLine("Fourth Error Log Data:" + Environment.NewLine + _fourthErr.ToString());
			sb.AppendLine("Fifth Error Log Data:" + Environment.NewLine + _fifthErr.ToString());

			return sb.ToString();
		}
		#endregion
		#endregion
		#region Nested type: ErrorLogData
		/// <summary>
		/// The ErrorLogData structure is the set of 5 command and 1 error data structures 
		/// corresponding to each of the last 5 commands executed by the device as reported prior to the error being reported.
		/// </summary>
		public sealed class ErrorLogDataStructure
		{
			CommandDataStructure _firstCmd;
			/// <summary>
			/// The binary descriptions of the FIRST command in the sequence of five commands that were executed prior to the error described by this ErrorLogDataStructure
			/// </summary>
			public CommandDataStructure FirstCommandDataStructure
			{
				get
				{
					return _firstCmd;
				}
			}

			CommandDataStructure _secondCmd;
			/// <summary>
			/// The binary descriptions of the SECOND command in the sequence of five commands that were executed prior to the error described by this ErrorLogDataStructure
			/// </summary>
			public CommandDataStructure SecondCommandDataStructure
			{
				get
				{
					return _secondCmd;
				}
			}

			CommandDataStructure _thirdCmd;
			/// <summary>
			/// The binary descriptions of the THIRD command in the sequence of five commands that were executed prior to the error described by this ErrorLogDataStructure
			/// </summary>
			public CommandDataStructure ThirdCommandDataStructure
			{
				get
				{
					return _thirdCmd;
				}
			}

			CommandDataStructure _fourthCmd;
			/// <summary>
			/// The binary descriptions of the FOURTH command in the sequence of five commands that were executed prior to the error described by this ErrorLogDataStructure
			/// </summary>
			public CommandDataStructure FourthCommandDataStructure
			{
				get
				{
					return _fourthCmd;
				}
			}

			CommandDataStructure _fifthCmd;
			/// <summary>
			/// The binary descriptions of the FIFTH command in the sequence of five commands that were executed prior to the error described by this ErrorLogDataStructure
			/// </summary>
			public CommandDataStructure FifthCommandDataStructure
			{
				get
				{
					return _fifthCmd;
				}
			}

			ErrorDataStructure _errData;
			public ErrorDataStructure ErrorDataStructure
			{
				get
				{
					return _errData;
				}
			}

			#region Constructor
			public ErrorLogDataStructure(byte[] rawData, ref int startIndex)
			{
				_Decode(rawData, ref startIndex);
			}
			#endregion
			#region Decode Methods
			/// <summary>
			/// Byte order is five 12-byte command records followed by one 30-byte error record. The
			/// constructors must run in this order.
			/// </summary>
			private void _Decode(byte[] rawData, ref int startIndex)
			{
				_firstCmd = new CommandDataStructure(rawData, ref startIndex);
				_secondCmd = new CommandDataStructure(rawData, ref startIndex);
				_thirdCmd = new CommandDataStructure(rawData, ref startIndex);
				_fourthCmd = new CommandDataStructure(rawData, ref startIndex);
				_fifthCmd = new CommandDataStructure(rawData, ref startIndex);

				_errData = new ErrorDataStructure(rawData, ref startIndex);
			}
			#endregion
			#region object Override
			public override string ToString()
			{
				try
				{
					StringBuilder sb = new StringBuilder();
					// Headings
					string format = "{0,12} {1,-15} {2,-15} {3,-15} {4,-15} {5,-15} {6,-15} {7,-15} {8,-15} {9,-15}";
					sb.AppendFormat(format, "Command #", "Device Control", "Feature (7:0)", "Count (7:0)", "LBA (7:0)", "LBA (15:8)", "LBA (23:16)", "Device", "Command", "Timestamp (ms)");
					sb.AppendLine();

					// {0,12} right-aligns the row number in 12 characters. {n,-15:X2} left-pads
					// each byte to 15 characters as two hex digits, for example 0xEF gives "EF".
					// The timestamp stays decimal.
					format = "{0,12} {1,-15:X2} {2,-15:X2} {3,-15:X2} {4,-15:X2} {5,-15:X2} {6,-15:X2} {7,-15:X2} {8,-15:X2} {9,-15}";
					// Rows are printed from the fifth structure down to the first and labelled 5
					// to 1.
					sb.AppendLine(_fifthCmd.ToString(format, 5));
					sb.AppendLine(_fourthCmd.ToString(format, 4));
					sb.AppendLine(_thirdCmd.ToString(format, 3));
					sb.AppendLine(_secondCmd.ToString(format, 2));
					sb.AppendLine(_firstCmd.ToString(format, 1));

					sb.AppendLine();

					// Headings
					format = "{0,12} {1,-15} {2,-15} {3,-15} {4,-15} {5,-15} {6,-15} {7,-15} {8,-15} {9,-40} {10,-15} {11,-15}";
					sb.AppendFormat(format, "Error Data", "Device Control", "Status", "Error (7:0)", "Count (7:0)", "LBA (7:0)", "LBA (15:8)", "LBA (23:16)", "Device", "Extended Error Info", "State", "Life Timestamp (ms)");
					sb.AppendLine();

					// Column 9 is 40 wide because the 19 extended bytes print as 38 hex
					// characters.
					format = "{0,12} {1,-15:X2} {2,-15:X2} {3,-15:X2} {4,-15:X2} {5,-15:X2} {6,-15:X2} {7,-15:X2} {8,-15:X2} {9,-40} {10,-15:X2} {11,-15}";
					sb.AppendLine(_errData.ToString(format));

					return sb.ToString();
				}
				catch (Exception)
				{
					throw;
				}
			}
			#endregion
		}
		#endregion
		#region Nested type: CommandDataStructure
		/// <summary>
		/// CommandDataStructure describes each of the ATA commands issued to the device.
		/// </summary>
		public sealed class CommandDataStructure
		{
			public byte DeviceControl;
			public byte Feature7to0;
			public byte Count7to0;
			public byte Lba7to0;
			public byte Lba15to8;
			public byte Lba23to16;
			public byte Device;
			public byte Command;
			public uint Timestamp; // uint = 32 bit

			#region Constructor
			public CommandDataStructure(byte[] rawData, ref int startIndex)
			{
				_Decode(rawData, ref startIndex);
			}
			#endregion
			#region Decode Methods
			private void _Decode(byte[] rawData, ref int startIndex)
			{
				DeviceControl = rawData[startIndex++];
				Feature7to0 = rawData[startIndex++];
				Count7to0 = rawData[startIndex++];
				Lba7to0 = rawData[startIndex++];
				Lba15to8 = rawData[startIndex++];
				Lba23to16 = rawData[startIndex++];
				Device = rawData[startIndex++];
				Command = rawData[startIndex++];
				// A 32-bit timestamp closes the 12-byte command record, 8 single bytes plus 4.
				Timestamp = BitConverter.ToUInt32(rawData, startIndex); startIndex += 4;
			}
			#endregion
			#region object Overrides
			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();

				string format = "{0} = {1:X2}h" + Environment.NewLine;
				sb.AppendFormat(format, "Device Control", DeviceControl);
				sb.AppendFormat(format, "Feature (7:0)", Feature7to0);
				sb.AppendFormat(format, "Count (7:0)", Count7to0);
				sb.AppendFormat(format, "LBA (7:0)", Lba7to0);
				sb.AppendFormat(format, "LBA (15:8)", Lba15to8);
				sb.AppendFormat(format, "LBA (23:16)", Lba23to16);
				sb.AppendFormat(format, "Device", Device);
				sb.AppendFormat(format, "Command", Command);
				// Timestamp is printed in decimal, while the other fields are printed in hex.
				sb.AppendFormat("{0} = {1}", "Timestamp (ms)", Timestamp); // no environment because this is the last line.

				return sb.ToString();
			}

			public string ToString(string formatString, int commandNumber)
			{
				// Argument order must match the column headings in ErrorLogDataStructure.ToString,
				// because the values are placed by position.
				return string.Format(formatString, commandNumber, DeviceControl, Feature7to0, Count7to0, Lba7to0, Lba15to8, Lba23to16, Device, Command, Timestamp);
			}
			#endregion
		}
		#endregion
		#region Nested type: ErrorDataStructure
		/// <summary>
		/// ErrorDataStructure describes the ATA commands that caused the error.
		/// </summary>
		public sealed class ErrorDataStructure
		{
			const int _EXT_ERROR_INFO_LENGTH = 19;

			public byte DeviceControl;
			public byte Error;
			public byte Count7to0;
			public byte Lba7to0;
			public byte Lba15to8;
			public byte Lba23to16;
			public byte Device;
			public byte Status;

			// Raw data that may contain vendor specific values... therefore OEM must refer to their implementation.
			public byte[] ExtendedErrorInformation;

			// device state encoded as a 4-bit value
			public DeviceState State;

			public ushort LifeTimestamp; // Power on hours, with an optional resolution
			#region Constructor
			public ErrorDataStructure(byte[] rawData, ref int startIndex)
			{
				_Decode(rawData, ref startIndex);
			}
			#endregion
			#region Decode Methods
			private void _Decode(byte[] rawData, ref int startIndex)
			{
				DeviceControl = rawData[startIndex++];
				Error = rawData[startIndex++];
				Count7to0 = rawData[startIndex++];
				Lba7to0 = rawData[startIndex++];
				Lba15to8 = rawData[startIndex++];
				Lba23to16 = rawData[startIndex++];
				Device = rawData[startIndex++];
				Status = rawData[startIndex++];

				// Skip/Take copies at most 19 bytes. The index still advances by exactly 19, which
				// keeps State and LifeTimestamp at fixed offsets.
				ExtendedErrorInformation = rawData.Skip(startIndex).Take(_EXT_ERROR_INFO_LENGTH).ToArray();
				startIndex += _EXT_ERROR_INFO_LENGTH;

				// Masking to 4 bits limits State to 0 to 15. Every value in that range is defined
				// in DeviceState, so Enum.GetName never returns null for it.
				State = (DeviceState)(rawData[startIndex++] & 0x0F); // bits 4..7 are reserved
				// The 2-byte timestamp closes the 30-byte error record: 8 bytes, 19 bytes, 1 byte
				// and 2 bytes.
				LifeTimestamp = BitConverter.ToUInt16(rawData, startIndex); startIndex += 2;
			}
			#endregion
			#region object Overrides
			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();

				string format = "{0} = {1:X2}h" + Environment.NewLine;
				sb.AppendFormat(format, "Device Control", DeviceControl);
				sb.AppendFormat(format, "Error", Error);
				sb.AppendFormat(format, "Count (7:0)", Count7to0);
				sb.AppendFormat(format, "LBA (7:0)", Lba7to0);
				sb.AppendFormat(format, "LBA (15:8)", Lba15to8);
				sb.AppendFormat(format, "LBA (23:16)", Lba23to16);
				sb.AppendFormat(format, "Device", Device);
				sb.AppendFormat(format, "Status", Status);

				// BitConverter.ToString keeps the dashes here, for example "0A-1B-...". The
				// tabular form strips them.
				sb.AppendFormat("{0} = {1}h", "Extended Error Information", BitConverter.ToString(ExtendedErrorInformation));
				sb.AppendFormat("{0} = {1}", "State", Enum.GetName(typeof(DeviceState), State));
				sb.AppendFormat("{0} = {1}", "Life Timestamp (ms)", LifeTimestamp); // Last field, no environment NewLine

				return sb.ToString();
			}

			public string ToString(string formatString)
			{
				// Status is passed before Error to match the heading order "Status", "Error
				// (7:0)", not the decode order. The empty first argument leaves the label column
				// blank.
				return string.Format(formatString, string.Empty, DeviceControl, Status, Error, Count7to0, Lba7to0, Lba15to8, Lba23to16, Device, BitConverter.ToString(ExtendedErrorInformation).Replace("-", string.Empty), Enum.GetName(typeof(DeviceState), State), LifeTimestamp);
			}
			#endregion
		}
		#endregion
		#region Nested type: DeviceState
		/// <summary>
		/// Describes the device state for the device activity log
		/// </summary>
		public enum DeviceState
		{
			/// <summary>
			/// Sixteen members cover every 4-bit value, so the masked State byte always maps to a
			/// name.
			/// </summary>
			UNKNOWN = 0,
			SLEEP = 1,
			STANDBY = 2,
			ACTIVE_IDLE = 3,
			EXE_SMART_SELF_TEST = 4,
			RESERVED_5 = 5,
			RESERVED_6 = 6,
			RESERVED_7 = 7,
			RESERVED_8 = 8,
			RESERVED_9 = 9,
			RESERVED_A = 0xA,
			VENDORSPECIFIC_B = 0xB,
			VENDORSPECIFIC_C = 0xC,
			VENDORSPECIFIC_D = 0xD,
			VENDORSPECIFIC_E = 0xE,
			VENDORSPECIFIC_F = 0xF
		}
		#endregion
	}
}
