/*
 * Defines decoders for ATA log pages; each class is tagged with a PageID attribute and implements
 * IAtaLogAddress. The Extended Comprehensive SMART Error Log is parsed by a chain of constructors
 * that share one running offset. The page reads its header, then four error structures each read
 * five command records and one error record, and every step advances that offset. The two log
 * directories map each two-byte slot to a log address and a sector count, and the SMART internal
 * log is read field by field through an XML struct definition.
 */
namespace ObsaTec.SATA.Logs
{ 
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using static ObsaTec.CustomAttributes;
    using Helpers;
    using Translation;

    /// <summary>
    /// Only the byte-array constructor decodes anything. The parameterless one leaves every field
    /// at its default, with null error structures and a null RawData.
    /// </summary>
    [PageID(3, Name = "Extended Comprehensive SMART Error Log")]
    public class ExtComprehensiveSmartErrorLog : IAtaLogAddress
    {
        #region Properties

        /// <summary>
        /// Formats the version as two uppercase hex digits plus h, so 1 becomes 01h. ToString
        /// prints the same value in decimal instead.
        /// </summary>
        public string SmartErrorLogVersion { get { return _smartErrLogVer.ToString("X2") + "h"; } }
        /// <summary>
        /// A 16-bit read widened to int, so it ranges from 0 to 65535.
        /// </summary>
        public int ErrorLogIndex { get { return _errLogIdx; } }
        public ExtendedErrorLogDataStructure FirstErrorLogDataStructure { get { return _firstErr; } }
        public ExtendedErrorLogDataStructure SecondErrorLogDataStructure { get { return _secondErr; } }
        public ExtendedErrorLogDataStructure ThirdErrorLogDataStructure { get { return _thirdErr; } }
        public ExtendedErrorLogDataStructure FourthErrorLogDataStructure { get { return _fourthErr; } }
        public int DeviceErrorCount { get { return _devErrCnt; } }
        public int DataStructureChecksum { get { return _checksum; } }
        public byte[] RawData { get { return _rawData; } }

        #endregion Properties

        #region Internal Fields

        private int _smartErrLogVer;
        private int _errLogIdx;

        private ExtendedErrorLogDataStructure _firstErr;
        private ExtendedErrorLogDataStructure _secondErr;
        private ExtendedErrorLogDataStructure _thirdErr;
        private ExtendedErrorLogDataStructure _fourthErr;

        private int _devErrCnt;
        private string _reserved;
        private int _checksum;

        private byte[] _rawData;

        #endregion Internal Fields

        #region Constructors

        public ExtComprehensiveSmartErrorLog() { }

        /// <summary>
        /// Stores the caller's array reference as RawData and decodes it immediately, so any read
        /// past the end of the buffer throws from here.
        /// </summary>
        public ExtComprehensiveSmartErrorLog(byte[] rawData)
        {
            _rawData = rawData;
            _Decode(_rawData);
        }

        #endregion Constructors

        #region Internal Methods

        /// <summary>
        /// Offsets follow from the sizes the nested decoders consume: 18 bytes per command record
        /// and 34 per error record. Each error structure therefore takes 5 × 18 + 34 = 124 bytes.
        /// rawData must reach offset 511, or the constructor throws; a null buffer throws as well.
        /// </summary>
        private void _Decode(byte[] rawData)
        {
            int p = 0;

            // Only byte 0 holds the version. The step of two skips byte 1.
            _smartErrLogVer = rawData[p];
            p += 2;

            // BitConverter reads in the machine's byte order, which is little-endian on
            // little-endian hosts.
            _errLogIdx = BitConverter.ToUInt16(rawData, p);
            p += 2;

            // Each constructor advances p past what it consumed, so these four calls must stay in
            // this order. Together they cover offsets 4 through 499.
            _firstErr = new ExtendedErrorLogDataStructure(rawData, ref p);
            // Each call starts exactly where the previous one stopped, 124 bytes later, so the
            // second structure begins at offset 128.
            _secondErr = new ExtendedErrorLogDataStructure(rawData, ref p);
            _thirdErr = new ExtendedErrorLogDataStructure(rawData, ref p);
            _fourthErr = new ExtendedErrorLogDataStructure(rawData, ref p);

            // The structures end at 499, so the count sits at 500–501, the reserved run at 502–510
            // and the checksum at 511.
            _devErrCnt = BitConverter.ToUInt16(rawData, p);
            // Moves past the two count bytes so the reserved read starts right after them.
            p += 2;

            // The reserved run is kept as uppercase hex with the dashes removed, so 9 bytes give
            // 18 characters. No property exposes it.
            _reserved = BitConverter.
                ToString(rawData, p, 9).
                Replace("-", string.Empty);
            p += 9;

            // Read as a single byte, so the value is 0 to 255. It is stored as read.
            _checksum = rawData[p];
        }

        #endregion Internal Methods

        #region Overrides

        /// <summary>
        /// Needs a decoded instance, because each error structure's ToString is called directly.
        /// The version, index, count and checksum print in decimal.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("SMART Error Log Version = " + _smartErrLogVer);
            sb.AppendLine("Error Log Index = " + _errLogIdx);
            sb.AppendLine("Device Error Count = " + _devErrCnt);
            sb.AppendLine("Checksum = " + _checksum);
            sb.AppendLine();

            sb.AppendLine("First Error Log Data:" + Environment.NewLine + _firstErr.ToString());
            sb.AppendLine("Second Error Log Data:" + Environment.NewLine + _secondErr.ToString());
            sb.AppendLine("Third Error Log Data:" + Environment.NewLine + _thirdErr.ToString());
            sb.AppendLine("Fourth Error Log Data:" + Environment.NewLine + _fourthErr.ToString());

            return sb.ToString();
        }

        #endregion Overrides

        #region Nested Types

        /// <summary>
        /// Groups the five command records that precede an error together with the error record
        /// itself. All six are read from one shared offset.
        /// </summary>
        public sealed class ExtendedErrorLogDataStructure
        {
            #region Properties

            public CommandDataStructure FirstCommandDataStructure { get { return _firstCmd; } }
            public CommandDataStructure SecondCommandDataStructure { get { return _secondCmd; } }
            public CommandDataStructure ThirdCommandDataStructure { get { return _thirdCmd; } }
            public CommandDataStructure FourthCommandDataStructure { get { return _fourthCmd; } }
            public CommandDataStructure FifthCommandDataStructure { get { return _fifthCmd; } }
            /// <summary>
            /// Returns the record read last, which follows the fifth command record.
            /// </summary>
            public ErrorDataStructure ErrorDataStructure { get { return _errData; } }

            #endregion Properties

            #region Internal Fields

            private CommandDataStructure _firstCmd;
            private CommandDataStructure _secondCmd;
            private CommandDataStructure _thirdCmd;
            private CommandDataStructure _fourthCmd;
            private CommandDataStructure _fifthCmd;

            private ErrorDataStructure _errData;

            #endregion Internal Fields

            #region Constructors

            /// <summary>
            /// Advances startIndex by 124 bytes, which leaves it at the start of the next
            /// structure.
            /// </summary>
            public ExtendedErrorLogDataStructure(byte[] rawData, ref int startIndex)
            {
                _Decode(rawData, ref startIndex);
            }

            #endregion Constructors

            #region Internal Methods

            /// <summary>
            /// The order of these six calls fixes the byte layout: five 18-byte command records,
            /// then the 34-byte error record.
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

            #endregion Internal Methods

            #region Overrides

            /// <summary>
            /// Builds a two-part table: a header and five command rows, then a header and one error
            /// row. Each header and row format has 16 columns, so every value lines up under its
            /// title.
            /// </summary>
            public override string ToString()
            {
                try
                {
                    StringBuilder sb = new StringBuilder();

                    string cmdTitleStr = "{0,12} " +
                                         "{1,-15} {2,-15} {3,-15} {4,-15} " +
                                         "{5,-15} {6,-15} {7,-15} {8,-15} " +
                                         "{9,-15} {10,-15} {11,-15} {12,-15} " +
                                         "{13,-15} {14,-15} {15,-15}";
                    // The header uses the same widths as the row format below, without the hex
                    // specifier.
                    sb.AppendFormat(cmdTitleStr,
                        "Command #",
                        "Device Control", "Feature (7:0)", "Feature (15:8)", "Count (7:0)",
                        "Count (15:8)", "LBA (7:0)", "LBA (31:24)", "LBA (15:8)",
                        "LBA (39:32)", "LBA (23:16)", "LBA (47:40)", "Device",
                        "Command", "Reserved", "Timestamp (ms)");

                    sb.AppendLine();

                    // X2 pads each byte to two uppercase hex digits, so 5 prints as 05. The
                    // timestamp column has no specifier, so it prints in decimal.
                    string cmdStr = "{0,12} " +
                                    "{1,-15:X2} {2,-15:X2} {3,-15:X2} {4,-15:X2} " +
                                    "{5,-15:X2} {6,-15:X2} {7,-15:X2} {8,-15:X2} " +
                                    "{9,-15:X2} {10,-15:X2} {11,-15:X2} {12,-15:X2} " +
                                    "{13,-15:X2} {14,-15:X2} {15,-15}";
                    // Rows print from the fifth command down to the first. Each row is labelled
                    // with its position number in the first column.
                    sb.AppendLine(_fifthCmd.ToString(cmdStr, 5));
                    sb.AppendLine(_fourthCmd.ToString(cmdStr, 4));
                    sb.AppendLine(_thirdCmd.ToString(cmdStr, 3));
                    sb.AppendLine(_secondCmd.ToString(cmdStr, 2));
                    sb.AppendLine(_firstCmd.ToString(cmdStr, 1));

                    sb.AppendLine();

                    // This header lists Status before Error. That matches the argument order of
                    // ErrorDataStructure.ToString(string), not the byte order of the record.
                    string errTitleStr = "{0,12} " +
                                         "{1,-15} {2,-15} {3,-15} {4,-15} " +
                                         "{5,-15} {6,-15} {7,-15} {8,-15} " +
                                         "{9,-15} {10,-15} {11,-15} {12,-15} " +
                                         "{13,-40} {14,-15} {15,-15}";
                    sb.AppendFormat(errTitleStr,
                        "Error Data",
                        "Device Control", "Status", "Error (7:0)", "Count (7:0)",
                        "Count (15:8)", "LBA (7:0)", "LBA (31:24)", "LBA (15:8)",
                        "LBA (39:32)", "LBA (23:16)", "LBA (47:40)", "Device",
                        "Extended Error Info", "State", "Life Timestamp (ms)");
                    sb.AppendLine();

                    // Column 13 is 40 wide because 19 bytes of extended error info print as 38 hex
                    // digits. The life timestamp in column 15 prints in decimal.
                    string errStr = "{0,12} " +
                                    "{1,-15:X2} {2,-15:X2} {3,-15:X2} {4,-15:X2} " +
                                    "{5,-15:X2} {6,-15:X2} {7,-15:X2} {8,-15:X2} " +
                                    "{9,-15:X2} {10,-15:X2} {11,-15:X2} {12,-15:X2} " +
                                    "{13,-40} {14,-15:X2} {15,-15}";
                    sb.AppendLine(_errData.ToString(errStr));

                    return sb.ToString();
                }
                catch (Exception)
                {
                    throw;
                }
            }

            #endregion Overrides
        }

        /// <summary>
        /// Holds one 18-byte command record as public fields named after their register bytes. The
        /// LBA bytes are kept in record order, so low and high halves interleave.
        /// </summary>
        public sealed class CommandDataStructure
        {
            #region Properties

            public byte DeviceControl;      // byte [0]
            public byte Feature7to0;        // byte [1]
            public byte Feature15to8;       // byte [2]
            public byte Count7to0;          // byte [3]
            public byte Count15to8;         // byte [4]
            public byte Lba7to0;            // byte [5]
            public byte Lba31to24;          // byte [6]
            public byte Lba15to8;           // byte [7]
            public byte Lba39to32;          // byte [8]
            public byte Lba23to16;          // byte [9]
            public byte Lba47to40;          // byte [10]
            public byte Device;             // byte [11]
            public byte Command;            // byte [12]
            public byte Reserved;           // byte [13]
            public uint Timestamp;          // bytes [17:14] read as uint

            #endregion Properties

            #region Constructors

            /// <summary>
            /// Reads 18 bytes from startIndex and leaves startIndex 18 bytes further on.
            /// </summary>
            public CommandDataStructure(byte[] rawData, ref int startIndex)
            {
                _Decode(rawData, ref startIndex);
            }

            #endregion Constructors

            #region Internal Methods

            private void _Decode(byte[] rawData, ref int startIndex)
            {
                // Each assignment takes the next byte and post-increments the shared offset, so
                // the order of these lines is the record layout.
                DeviceControl = rawData[startIndex++];
                Feature7to0 = rawData[startIndex++];
                Feature15to8 = rawData[startIndex++];
                Count7to0 = rawData[startIndex++];
                Count15to8 = rawData[startIndex++];
                Lba7to0 = rawData[startIndex++];
                Lba31to24 = rawData[startIndex++];
                Lba15to8 = rawData[startIndex++];
                Lba39to32 = rawData[startIndex++];
                Lba23to16 = rawData[startIndex++];
                Lba47to40 = rawData[startIndex++];
                Device = rawData[startIndex++];
                Command = rawData[startIndex++];
                Reserved = rawData[startIndex++];

                // The last four bytes form the timestamp in the machine's byte order. BitConverter
                // throws if fewer than four bytes remain.
                Timestamp = BitConverter.ToUInt32(rawData, startIndex);
                startIndex += sizeof(UInt32);
            }

            #endregion Internal Methods

            #region Overrides

            /// <summary>
            /// Lists each field on its own line, with bytes shown as two hex digits plus h and the
            /// timestamp in decimal. The final line has no trailing newline.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                string formatString = "{0} = {1:X2}h" + Environment.NewLine;

                sb.AppendFormat(formatString, "Device Control", DeviceControl);
                sb.AppendFormat(formatString, "Feature (7:0)", Feature7to0);
                sb.AppendFormat(formatString, "Feature (15:8)", Feature15to8);
                sb.AppendFormat(formatString, "Count (7:0)", Count7to0);
                sb.AppendFormat(formatString, "Count (15:8)", Count15to8);

                sb.AppendFormat(formatString, "LBA (7:0)", Lba7to0);
                sb.AppendFormat(formatString, "LBA (31:24)", Lba31to24);
                sb.AppendFormat(formatString, "LBA (15:8)", Lba15to8);
                sb.AppendFormat(formatString, "LBA (39:32)", Lba39to32);
                sb.AppendFormat(formatString, "LBA (23:16)", Lba23to16);
                sb.AppendFormat(formatString, "LBA (47:40)", Lba47to40);

                sb.AppendFormat(formatString, "Device", Device);
                sb.AppendFormat(formatString, "Command", Command);
                sb.AppendFormat(formatString, "Reserved", Reserved);
                sb.AppendFormat("{0} = {1}", "Timestamp (ms)", Timestamp);

                return sb.ToString();
            }

            /// <summary>
            /// Fills a caller-supplied format with 16 arguments: the command number at index 0,
            /// then the 14 byte fields and the timestamp in record order. A format that references
            /// an index above 15 makes string.Format throw.
            /// </summary>
            public string ToString(string formatString, int commandNumber)
            {
                return string.Format(formatString,
                    commandNumber,
                    DeviceControl,
                    Feature7to0,
                    Feature15to8,
                    Count7to0,
                    Count15to8,
                    Lba7to0,
                    Lba31to24,
                    Lba15to8,
                    Lba39to32,
                    Lba23to16,
                    Lba47to40,
                    Device,
                    Command,
                    Reserved,
                    Timestamp);
            }

            #endregion Overrides
        }

        /// <summary>
        /// The error record holds 12 single bytes, 19 bytes of extended error info, one state byte
        /// and a two-byte life timestamp, 34 bytes in all.
        /// </summary>
        public sealed class ErrorDataStructure
        {
            #region Fields

            /// <summary>
            /// 19 bytes, covering record offsets 12 to 30.
            /// </summary>
            private const int _EXT_ERROR_INFO_LENGTH = 0x13;

            #endregion Fields

            #region Properties

            public byte DeviceControl;              // [0]
            public byte Error;                      // [1]
            public byte Count7to0;                  // [2]
            public byte Count15to8;                 // [3]
            public byte Lba7to0;                    // [4]
            public byte Lba31to24;                  // [5]
            public byte Lba15to8;                   // [6]
            public byte Lba39to32;                  // [7]
            public byte Lba23to16;                  // [8]
            public byte Lba47to40;                  // [9]
            public byte Device;                     // [10]
            public byte Status;                     // [11]
            public byte[] ExtendedErrorInformation; // [12:30]
            public DeviceState State;               // [31]
            public UInt16 LifeTimestamp;            // [33:32]

            #endregion Properties

            #region Constructors

            /// <summary>
            /// Reads one 34-byte error record and advances startIndex by 34.
            /// </summary>
            public ErrorDataStructure(byte[] rawData, ref int startIndex)
            {
                _Decode(rawData, ref startIndex);
            }

            #endregion Constructors

            #region Internal Methods

            private void _Decode(byte[] rawData, ref int startIndex)
            {
                // As with command records, the post-increment order below defines the byte layout
                // of the record.
                DeviceControl = rawData[startIndex++];          // [0]
                Error = rawData[startIndex++];                  // [1]
                Count7to0 = rawData[startIndex++];              // [2]
                Count15to8 = rawData[startIndex++];             // [3]
                Lba7to0 = rawData[startIndex++];                // [4]
                Lba31to24 = rawData[startIndex++];              // [5]
                Lba15to8 = rawData[startIndex++];               // [6]
                Lba39to32 = rawData[startIndex++];              // [7]
                Lba23to16 = rawData[startIndex++];              // [8]
                Lba47to40 = rawData[startIndex++];              // [9]
                Device = rawData[startIndex++];                 // [10]
                Status = rawData[startIndex++];                 // [11]

                // Skip and Take return a shorter array instead of throwing when the buffer ends
                // early. The offset still advances by the full 19 bytes regardless of how many
                // were copied.
                ExtendedErrorInformation = rawData               // [12:30]
                                               .Skip(startIndex)
                                               .Take(_EXT_ERROR_INFO_LENGTH)
                                               .ToArray();
                startIndex += _EXT_ERROR_INFO_LENGTH;

                // Only the low four bits are kept, so every possible value has a DeviceState name.
                // For example, a byte of 23h yields 03h, which is ACTIVE_IDLE.
                State = (DeviceState)(rawData[startIndex++] & 0x0F);// [31]
                // Reads the two bytes after the state byte in the machine's byte order, giving 0
                // to 65535 ms.
                LifeTimestamp = BitConverter.ToUInt16(rawData, startIndex); // [33:32]
                startIndex += sizeof(UInt16);
            }

            #endregion Internal Methods

            #region Overrides

            /// <summary>
            /// Prints the single bytes as hex with an h suffix, the extended information as
            /// dash-separated hex pairs followed by h, and the state by its enum name.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                string formatString = "{0} = {1:X2}h" + Environment.NewLine;

                sb.AppendFormat(formatString, "Device Control", DeviceControl);
                sb.AppendFormat(formatString, "Error", Error);
                sb.AppendFormat(formatString, "Count (7:0)", Count7to0);
                sb.AppendFormat(formatString, "Count (15:8)", Count15to8);

                sb.AppendFormat(formatString, "LBA (7:0)", Lba7to0);
                sb.AppendFormat(formatString, "LBA (31:24)", Lba31to24);
                sb.AppendFormat(formatString, "LBA (15:8)", Lba15to8);
                sb.AppendFormat(formatString, "LBA (39:32)", Lba39to32);
                sb.AppendFormat(formatString, "LBA (23:16)", Lba23to16);
                sb.AppendFormat(formatString, "LBA (47:40)", Lba47to40);

                sb.AppendFormat(formatString, "Device", Device);
                sb.AppendFormat(formatString, "Status", Status);

                sb.AppendFormat("{0} = {1}h",
                    "Extended Error Information",
                    BitConverter.ToString(ExtendedErrorInformation));
                // The mask applied while decoding ensures Enum.GetName finds a name here.
                sb.AppendFormat("{0} = {1}", "State", Enum.GetName(typeof(DeviceState), State));
                sb.AppendFormat("{0} = {1}", "Life Timestamp (ms)", LifeTimestamp);

                return sb.ToString();
            }

            /// <summary>
            /// Argument 0 is an empty string, which leaves the label column blank on the error row.
            /// The extended information is passed as continuous hex without separators, and the
            /// state is passed as its name, so the X2 specifier in column 14 has no effect on it.
            /// </summary>
            public string ToString(string formatString)
            {
                return string.Format(formatString,
                  string.Empty,
                  DeviceControl,
                  Status,
                  Error,
                  Count7to0,
                  Count15to8,
                  Lba7to0,
                  Lba31to24,
                  Lba15to8,
                  Lba39to32,
                  Lba23to16,
                  Lba47to40,
                  Device,
                  BitConverter.ToString(ExtendedErrorInformation).Replace("-", string.Empty),
                  Enum.GetName(typeof(DeviceState), State),
                  LifeTimestamp);
            }

            #endregion Overrides
        }

        /// <summary>
        /// The values 7 to 10 follow implicitly from RESERVED_6, so all 16 values of the masked
        /// state nibble have a name.
        /// </summary>
        public enum DeviceState
        {
            UNKNOWN = 0x00,
            SLEEP = 0x01,
            STANDBY = 0x02,
            ACTIVE_IDLE = 0x03,
            EXE_SMART_SELF_TEST = 0x04,
            RESERVED_5 = 0x05,
            RESERVED_6 = 0x06,
            RESERVED_7,
            RESERVED_8,
            RESERVED_9,
            RESERVED_A,
            VENDORSPECIFIC_B = 0x0B,
            VENDORSPECIFIC_C = 0x0C,
            VENDORSPECIFIC_D = 0x0D,
            VENDORSPECIFIC_E = 0x0E,
            VENDORSPECIFIC_F = 0x0F
        }

        #endregion Nested Types
    }

    /// <summary>
    /// This class and the ones after it, up to the SMART internal log, carry only the PageID
    /// attribute and the interface, with no members of their own.
    /// </summary>
    [PageID(4, Name = "Device Statistics Log")]
    public class DeviceStatisticsLog : IAtaLogAddress { }

    [PageID(6, Name = "SMART Self-Test Log")]
    public class SmartSelfTestLog : IAtaLogAddress { }

    [PageID(7, Name = "Extended SMART Self-Test Log")]
    public class ExtSmartSelfTestLog : IAtaLogAddress { }

    [PageID(8, Name = "Power Conditions Log")]
    public class PowerConditionsLog : IAtaLogAddress { }

    [PageID(9, Name = "Selective Self-Test Log")]
    public class SelectiveSelfTestLog : IAtaLogAddress { }

    [PageID(10, Name = "Device Statistics Notifications Log")]
    public class DeviceStatisticsNotificationsLog : IAtaLogAddress { }

    [PageID(13, Name = "LPS Mis-alignment Log")]
    public class LpsMisalignmentLog : IAtaLogAddress { }

    [PageID(16, Name = "NCQ Command Error Log")]
    public class NcqCommandErrorLog : IAtaLogAddress { }

    [PageID(17, Name = "SATA Phy Event Counters Log")]
    public class SataPhyEventCountersLog : IAtaLogAddress { }

    [PageID(18, Name = "SATA NCQ Queue Management Log")]
    public class SataNcqQueueMgmntLog : IAtaLogAddress { }

    [PageID(19, Name = "SATA NCQ Send and Receive Log")]
    public class SataNcqSendAndReceiveLog : IAtaLogAddress { }

    [PageID(25, Name = "LBA Status Log")]
    public class LbaStatusLog : IAtaLogAddress { }

    [PageID(33, Name = "Write Stream Error Log")]
    public class WriteStreamErrorLog : IAtaLogAddress { }

    [PageID(34, Name = "Read Stream Error Log")]
    public class ReadStreamErrorLog : IAtaLogAddress { }

    [PageID(36, Name = "Current Device Internal Status Data Log")]
    public class CurrentDeviceInternalStatusDataLog : IAtaLogAddress { }

    [PageID(37, Name = "Saved Device Internal Status Data Log")]
    public class SavedDeviceInternalStatusDataLog : IAtaLogAddress { }

    [PageID(48, Name = "IDENTIFY DEVICE Data Log")]
    public class IdentifyDeviceDataLog : IAtaLogAddress { }

    [PageID(224, Name = "SCT Command/Status Log")]
    public class SctCommandAndStatusLog : IAtaLogAddress { }

    [PageID(225, Name = "SCT Data Transfer Log")]
    public class SctDataTransferLog : IAtaLogAddress { }

    /// <summary>
    /// Decodes its page field by field from an XML struct definition rather than from fixed
    /// offsets.
    /// </summary>
    [PageID(62, Name = "SMART Internal Log")]
    public class SmartInternalLog : IAtaLogAddress
    {
        /// <summary>
        /// Uses the device's own XML definition when it is not blank, otherwise the bundled
        /// resource, then hands off to the overload below.
        /// </summary>
        public static String Decode(TestDevice testDevice, byte[] rawData)
        {
            XStruct xStruct = new XStruct();

            if (string.IsNullOrWhiteSpace(testDevice.XmlStructDefinition))
            {
                xStruct = new XStruct(Properties.Resources.satastructdefs);
            }
            else
            {
                xStruct = new XStruct(testDevice.XmlStructDefinition);
            }

            return Decode(xStruct, rawData);
        }

        /// <summary>
        /// Looks up exactly one struct element named DumpLog3EData, ignoring case. Single throws if
        /// none or several match, and a struct element without a name attribute throws when its
        /// Value is read. Each entry element in that struct becomes one output row.
        /// </summary>
        public static string Decode(XStruct xStruct, byte[] rawData)
        {
            StringBuilder parsedData = new StringBuilder();

            XParamEntry[] parameters = xStruct.ParsedXml
                .Elements("struct")
                .Single(t => t.Attribute("name").Value.Equals("DumpLog3EData", StringComparison.InvariantCultureIgnoreCase))
                .Elements("entry")
                .Select(xe => XParamEntry.Decode(xe))
                .ToArray();

            // Column widths are 10, 80 and 10 characters, with the description left unpadded at
            // the end of the row.
            parsedData.AppendLine(string.Format("{0,-10} {1,-80} {2,-10} {3}", "Parameter", "ParameterName", "Value", "Description"));

            for (int p = 0; p < parameters.Length; p++)
            {
                // Takes Size bytes starting at the entry's first byte and reverses them before
                // conversion. If rawData ends early, Skip and Take return fewer bytes without
                // throwing.
                byte[] bytes = rawData
                    .Skip(parameters[p].Range.MinByte)
                    .Take(parameters[p].Size)
                    .Reverse()
                    .ToArray();
                // The converted value is cast to int and printed in decimal.
                int value = (int)bytes.GetIntFromByteArray(0, parameters[p].Size);

                parsedData.AppendLine(
                    string.Format("{0,-10} {1,-80} {2,-10} {3}",
                    parameters[p].Code,
                    parameters[p].Name,
                    value,
                    parameters[p].Description));
            }

            return parsedData.ToString();
        }
    }

    /// <summary>
    /// Maps each log address to its sector count, read from a 512-byte directory page.
    /// </summary>
    [PageLength(512)]
    [PageID(0x00, Name = "SMART Log Directory")]
    public class SmartLogDirectory : IAtaLogAddress
    {
        #region Properties

        public int SmartLoggingVersion { get { return _slVersion; } }
        /// <summary>
        /// Keyed by log address, with the sector count as the value. Only addresses with a positive
        /// count appear.
        /// </summary>
        public Dictionary<int, int> Directory { get { return _directory; } }

        #endregion Properties

        #region Internal Fields

        private int _slVersion;
        private Dictionary<int, int> _directory;

        #endregion Internal Fields

        #region Constructors

        public SmartLogDirectory(byte[] data)
        {
            _Parse(data);
        }

        #endregion Constructors

        #region Internal Methods

        /// <summary>
        /// A null buffer is ignored, which leaves the version at 0 and Directory null.
        /// </summary>
        private void _Parse(byte[] data)
        {
            if (data != null)
            {
                // The first two bytes give the version, read as a signed 16-bit value in the
                // machine's byte order.
                _slVersion = BitConverter.ToInt16(data, 0);

                _directory = new Dictionary<int, int>();

                // Each two-byte slot after the version belongs to the log address equal to its
                // offset halved. Bytes 2–3 are address 1, and on a 512-byte page the last slot,
                // bytes 510–511, is address 255. An odd length makes the final read throw, because
                // only one byte remains.
                for (int i = 2; i < data.Length; i += 2)
                {
                    int logAddress = i / 2;
                    // The count is read as signed, so counts of 8000h and above come out negative
                    // and are skipped along with zeros. On a little-endian host, the bytes 10h 00h
                    // at offset 6 add address 3 with 16 sectors.
                    int nSectors = BitConverter.ToInt16(data, i);

                    if (nSectors > 0)
                    {
                        // Keys are distinct because each iteration uses a new offset, so Add
                        // cannot hit a duplicate.
                        _directory.Add(logAddress, nSectors);
                    }
                }
            }
        }

        #endregion Internal Methods
    }

    /// <summary>
    /// Parses a general-purpose logging directory page with the same slot layout as the SMART log
    /// directory.
    /// </summary>
    [PageID(0x00, Name = "General Purpose Logging Directory")]
    [PageLength(512)]
    public class GeneralPurposeLogDirectory : IAtaLogAddress
    {
        #region Properties

        public int GeneralPurposeLoggingVersion { get { return _gplVersion; } }
        /// <summary>
        /// Keyed by log address, with the positive sector count as the value.
        /// </summary>
        public Dictionary<int, int> Directory { get { return _directory; } }

        #endregion Properties

        #region Internal Fields

        private int _gplVersion;

        private Dictionary<int, int> _directory;

        #endregion Internal Fields

        #region Constructors

        public GeneralPurposeLogDirectory(byte[] data)
        {
            _Parse(data);
        }

        #endregion Constructors

        #region Internal Methods

        /// <summary>
        /// This parser has no null check, so a null buffer makes BitConverter throw. Otherwise
        /// addresses and counts follow the same halving and positive-count rules as the SMART
        /// directory parser, and an odd length fails the same way.
        /// </summary>
        private void _Parse(byte[] data)
        {
            _gplVersion = BitConverter.ToInt16(data, 0);

            _directory = new Dictionary<int, int>();

            for (int i = 2; i < data.Length; i += 2)
            {
                int logAddress = i / 2;
                int nSectors = BitConverter.ToInt16(data, i);

                if (nSectors > 0)
                { _directory.Add(logAddress, nSectors); }
            }
        }

        #endregion Internal Methods
    }
}
