/*
 * Parses a raw SSD event log buffer into typed objects and renders them as aligned text.
 * SsdEventLog splits the buffer into a 32-byte SsdEventLogHeader, a 480-byte opaque
 * internal-information block, and then a run of 32-byte SsdEventLogEntry records starting at
 * offset 512. Each entry turns its first byte into an SsdEventCode, a fixed set of named instances
 * looked up by value, so an unrecognised type byte stops the parse with InvalidCastException.
 * Multi-byte header and entry fields are read through AtaData.ByteSwap at a running offset.
 * DiagnosticActionCode is a separate set of 16-bit codes that the parsing types do not reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObsaTec.Helpers;
using ObsaTec.CustomClasses;

namespace ObsaTec.Controllers.LSI2500
{
    /// <summary>
    /// Each named instance carries a byte value and a display name, and the conversion operators
    /// map between an instance, a byte, an int and a string.
    /// </summary>
    public sealed class SsdEventCode
    {
        /// <summary>
        /// Both dictionaries are declared before the instances so that static initializers, which
        /// run in textual order, create them before any constructor registers into them; placing
        /// them below the instances would make type initialization fail.
        /// </summary>
        private static readonly Dictionary<string, SsdEventCode> keyInstance = new Dictionary<string, SsdEventCode>();
        /// <summary>
        /// Maps a value byte back to its instance for both explicit casts; a later instance with
        /// the same value would replace the earlier one here.
        /// </summary>
        private static readonly Dictionary<byte, SsdEventCode> valInstance = new Dictionary<byte, SsdEventCode>();

        public static readonly SsdEventCode RESERVED = new SsdEventCode(0, "Reserved");
        public static readonly SsdEventCode ERASE_ERROR_EVENTS = new SsdEventCode(1, "Error Events on Erase operation");
        public static readonly SsdEventCode PROGRAM_ERROR_EVENTS = new SsdEventCode(2, "Error Events on Program operation");
        public static readonly SsdEventCode READ_ERROR_EVENTS = new SsdEventCode(3, "Error Events on Read operation");
        public static readonly SsdEventCode IOEDC_ERROR_DETECTED = new SsdEventCode(4, "IOEDC Error Detected");
        public static readonly SsdEventCode REALLOC_FAIL = new SsdEventCode(5, "Reallocation Failure");
        public static readonly SsdEventCode RESET_OCCURRED = new SsdEventCode(6, "Reset Occurred when command in progress");
        public static readonly SsdEventCode SMART_THRESHOLD_EXCEEDED = new SsdEventCode(7, "SMART Threshold Exceeded");
        public static readonly SsdEventCode MICROCODE_DOWNLOAD = new SsdEventCode(8, "Microcode Download");
        public static readonly SsdEventCode MAP_TABLE_REBUILD = new SsdEventCode(9, "MAP Table Rebuild");
        public static readonly SsdEventCode DEFECT_REALLOC = new SsdEventCode(10, "Defect Reallocation");
        public static readonly SsdEventCode SMART_SELFTEST_RESULT = new SsdEventCode(11, "SMART Self Test Result");
        public static readonly SsdEventCode RAISE_RECOVERY_ATTEMPT = new SsdEventCode(12, "RAISE Recovery Attempt");
        public static readonly SsdEventCode NOT_READY = new SsdEventCode(13, "Not Ready");
        public static readonly SsdEventCode ABORTED_COMMAND = new SsdEventCode(14, "Aborted Command");
        public static readonly SsdEventCode SUCCESSFUL_HARDENING_ON_PFAIL = new SsdEventCode(15, "Successful Data Hardening on PFAIL Assertion");
        public static readonly SsdEventCode QUIET_REBOOT = new SsdEventCode(16, "Quiet Reboot");
        /// <summary>
        /// This value stands apart from the 0–16 run, so casts of 17 through 0xDF find no instance
        /// and throw.
        /// </summary>
        public static readonly SsdEventCode VU_TIMESTAMP = new SsdEventCode(0xE0, "Vendor-Unique Timestamp");

        private readonly string _name;
        private readonly byte _value;
        /// <summary>
        /// The constructor is private, so the set of codes is fixed, and every instance registers
        /// itself by name and by value as it is built.
        /// </summary>
        private SsdEventCode(byte value, string name)
        {
            this._name = name;
            this._value = value;
            keyInstance[name] = this;
            valInstance[value] = this;
        }

        public override string ToString()
        {
            return _name;
        }
        /// <summary>
        /// Only registered values convert: (SsdEventCode)(byte)7 returns SMART_THRESHOLD_EXCEEDED,
        /// while (byte)17 throws InvalidCastException.
        /// </summary>
        public static explicit operator SsdEventCode(byte value)
        {
            SsdEventCode code;
            if (valInstance.TryGetValue(value, out code))
            {
                return code;
            }
            else
            {
                throw new InvalidCastException();
            }
        }
        /// <summary>
        /// The int is narrowed to its low byte before the lookup, so in the default unchecked
        /// context 0x1E0 resolves like 0xE0 to VU_TIMESTAMP and 256 resolves to RESERVED.
        /// </summary>
        public static explicit operator SsdEventCode(int value)
        {
            SsdEventCode code;
            if (valInstance.TryGetValue((byte)value, out code))
            {
                return code;
            }
            else
            {
                throw new InvalidCastException();
            }
        }
        /// <summary>
        /// These implicit conversions read _value through the reference, so converting a null
        /// instance throws NullReferenceException.
        /// </summary>
        public static implicit operator int(SsdEventCode code)
        {
            return code._value;
        }
        public static implicit operator byte(SsdEventCode code)
        {
            return code._value;
        }
        /// <summary>
        /// Gives the same display name as ToString, which is what entry output prints for Event
        /// Type.
        /// </summary>
        public static implicit operator string(SsdEventCode code)
        {
            return code._name;
        }
    }

    /// <summary>
    /// Holds the whole log: the header, the opaque internal block and the parsed entries, all
    /// filled only by the byte[] constructor.
    /// </summary>
    public class SsdEventLog
    {
        /// <summary>
        /// Leaves Header and InternalInformation null, and ToString needs both of them set.
        /// </summary>
        public SsdEventLog()
        {
        }

        public SsdEventLog(byte[] data)
        {
            this._Unpack(data);
        }

        private List<SsdEventLogEntry> _entries = new List<SsdEventLogEntry>();
        public SsdEventLogHeader Header { get; set; }
        public byte[] InternalInformation { get; set; }
        /// <summary>
        /// Each access returns a new array copied from _entries, so callers cannot add to or remove
        /// from the parsed list through it.
        /// </summary>
        public SsdEventLogEntry[] Entries { get { return this._entries.ToArray(); } }

        /// <summary>
        /// Writes the header fields, then the first Header.ErrorCount entries in order, then the
        /// internal block as a hex dump. Entries beyond ErrorCount are parsed but not printed, and
        /// ErrorCount must not exceed the number of parsed entries, or indexing Entries throws.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(this.Header.ToString());
            for (int i = 0, cnt = this.Header.ErrorCount; i < cnt; i++)
            {
                sb.Append(this.Entries[i].ToString());
            }

            sb.AppendLine("Internal Information:");
            CustomClasses.HexBufferString h = new HexBufferString(this.InternalInformation, this.InternalInformation.Length);
            sb.AppendLine(h.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// The layout is fixed: bytes 0–31 hold the header, 32–511 the internal information, and
        /// 32-byte entries run from 512 to the end. For a 576-byte buffer that gives (576 − 512) /
        /// 32 = 2 entries.
        /// </summary>
        private void _Unpack(byte[] data)
        {
            int index = 0;

            this.Header = new SsdEventLogHeader(data.Take(index + 32).ToArray());
            index += 32;

            this.InternalInformation = data.Skip(index).Take(480).ToArray();
            index += 480;

            int length = SsdEventLogEntry.LOG_ENTRY_SIZE;

            // Only the buffer length stops this loop, so the entry count follows the data size and
            // not Header.ErrorCount; the loop does not run at all when the buffer is 512 bytes or
            // shorter.
            while (index < data.Length)
            {
                this._entries.Add(new SsdEventLogEntry(data.Skip(index).Take(length).ToArray()));
                index += length;
            }
        }
    }

    /// <summary>
    /// One event record whose field widths in _Unpack add up to exactly LOG_ENTRY_SIZE.
    /// </summary>
    public class SsdEventLogEntry
    {
        /// <summary>
        /// SsdEventLog uses this as the stride between records; changing it without matching the
        /// field layout in _Unpack misaligns every entry after the first.
        /// </summary>
        public static readonly int LOG_ENTRY_SIZE = 32;

        private byte[] rawdata;

        /// <summary>
        /// The type byte is converted first, so an unknown code throws before any other field is
        /// set.
        /// </summary>
        public SsdEventLogEntry(byte[] data)
        {
            this.rawdata = data;
            this._Unpack(data);
        }

        public SsdEventCode EventType { get; set; }

        public byte Reserved1 { get; set; }

        public ushort EventTimeStampHours { get; set; }

        public uint EventTimeStampMilliseconds { get; set; }

        public uint LBA { get; set; }

        public uint ErrorCode { get; set; }

        public byte TemperatureAtTimeOfError { get; set; }

        public ushort Reserved2 { get; set; }

        public byte LastSataCommand { get; set; }

        public byte Lane { get; set; }

        public byte Bus { get; set; }

        public byte Page { get; set; }

        public byte Plane { get; set; }

        public ushort BlockAddress { get; set; }

        public byte DieAddress { get; set; }

        public byte ChipSelectAddress { get; set; }

        public ushort EventCount { get; set; }

        public ushort Reserved3 { get; set; }

        /// <summary>
        /// Prints a separator line, then one line per field with its name left-justified in 30
        /// columns, and leaves out the Reserved fields. LBA 4096 prints as 0x00001000, Block
        /// Address as four hex digits, and command 0x25 as 25h.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("---------------------------------------------");

            sb.AppendFormat("{0, -30} = {1}", "Event Count", this.EventCount).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Event Type", this.EventType).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Event Timestamp (hr)", this.EventTimeStampHours).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Event Timestamp (ms)", this.EventTimeStampMilliseconds).AppendLine();
            sb.AppendFormat("{0, -30} = 0x{1:X8}", "LBA", this.LBA).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Error Code", this.ErrorCode).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Temp at Time of Error (C)", this.TemperatureAtTimeOfError).AppendLine();
            sb.AppendFormat("{0, -30} = {1:X2}h", "Last SATA Command", this.LastSataCommand).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Lane", this.Lane).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Bus", this.Bus).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Page", this.Page).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Plane", this.Plane).AppendLine();
            sb.AppendFormat("{0, -30} = 0x{1:X4}", "Block Address", this.BlockAddress).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Die Address", this.DieAddress).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Chip Select Address", this.ChipSelectAddress).AppendLine();

            return sb.ToString();
        }
        /// <summary>
        /// Field offsets: type 0, reserved 1, hours 2, milliseconds 4, LBA 8, error code 12,
        /// temperature 16, reserved 17, last command 19, lane 20, bus 21, page 22, plane 23, block
        /// 24, die 26, chip select 27, event count 28, reserved 30. Each multi-byte read passes the
        /// whole slice to AtaData.ByteSwap and reads at the current offset, so index must advance
        /// by the field width after every read.
        /// </summary>
        private void _Unpack(byte[] data)
        {
            int index = 0;

            // The explicit cast throws InvalidCastException for a byte with no matching
            // SsdEventCode, and that exception ends the whole SsdEventLog parse.
            this.EventType = (SsdEventCode)data[index++];
            this.Reserved1 = data[index++];

            this.EventTimeStampHours = AtaData.ByteSwap(data).ToUInt16(index);
            index += 2;

            this.EventTimeStampMilliseconds = AtaData.ByteSwap(data).ToUInt32(index);
            index += 4;

            this.LBA = AtaData.ByteSwap(data).ToUInt32(index);
            index += 4;

            this.ErrorCode = AtaData.ByteSwap(data).ToUInt32(index);
            index += 4;

            this.TemperatureAtTimeOfError = data[index++];

            this.Reserved2 = AtaData.ByteSwap(data).ToUInt16(index);
            index += 2;

            this.LastSataCommand = data[index++];
            this.Lane = data[index++];
            this.Bus = data[index++];
            this.Page = data[index++];
            this.Plane = data[index++];

            this.BlockAddress = AtaData.ByteSwap(data).ToUInt16(index);
            index += 2;

            this.DieAddress = data[index++];
            this.ChipSelectAddress = data[index++];

            this.EventCount = AtaData.ByteSwap(data).ToUInt16(index);
            index += 2;

            this.Reserved3 = AtaData.ByteSwap(data).ToUInt16(index);
        }
    }

    /// <summary>
    /// A 32-byte log header; its ErrorCount decides how many entries SsdEventLog.ToString prints.
    /// </summary>
    public sealed class SsdEventLogHeader
    {
        private byte[] _rawdata;

        public SsdEventLogHeader(byte[] data)
        {
            _rawdata = data;
            _Unpack(data);
        }

        public byte LogID { get; set; }

        public byte Reserved { get; set; }

        public ushort ErrorLogIndex { get; set; }

        public ushort ErrorCount { get; set; }

        public byte[] ReservedData { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("{0, -30} = {1}", "Log ID", this.LogID).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Error Log Index", this.ErrorLogIndex).AppendLine();
            sb.AppendFormat("{0, -30} = {1}", "Error Count", this.ErrorCount).AppendLine();

            return sb.ToString();
        }
        /// <summary>
        /// Log ID is at offset 0, reserved at 1, error log index at 2 and error count at 4;
        /// everything from offset 6 is kept as ReservedData, which is 26 bytes for a full 32-byte
        /// slice.
        /// </summary>
        private void _Unpack(byte[] data)
        {
            int index = 0;

            this.LogID = data[index++];
            this.Reserved = data[index++];

            this.ErrorLogIndex = AtaData.ByteSwap(data).ToUInt16(index);
            index += 2;

            this.ErrorCount = AtaData.ByteSwap(data).ToUInt16(index);
            index += 2;

            this.ReservedData = data.Skip(index).ToArray();
        }
    }

    /// <summary>
    /// Backed by ushort, so each code is a 16-bit value; the values run from 0xC000 to 0xC60C with
    /// gaps.
    /// </summary>
    public enum DiagnosticActionCode : ushort {
        GetDiagInfo = 0xC000,
        DiagUnlock = 0xC001,
        DiagnosticsIdentify = 0xC002,
        Format = 0xC003,
        ConfigDriveUnique = 0xC008,
        WriteMfgRecord = 0xC009,
        ReadMfgRecord = 0xC00A,
        ConvertPhysicalAddress = 0xC00B,
        ReadRaw = 0xC00C,
        WriteRaw = 0xC00D,
        ReadPhysical = 0xC00F,
        ErasePhysical = 0xC010,
        WritePhysical = 0xC011,
        StartSelfTest = 0xC020,
        StopSelfTest = 0xC021,
        GetSelfTestStatus = 0xC022,
        ReadDefectList = 0xC023,
        ReadWearDistribution = 0xC026,
        LBASetError = 0xC027,
        ReadI2CRegister = 0xC028,
        WriteI2CRegister = 0xC029,
        ReadFlashUniqueID = 0xC02C,
        FlashTest = 0xC02D,
        LogEvent = 0xC02E,
        StartScapTest = 0xC030,
        GetScapTestHistory = 0xC031,
        SmartDiagnostics = 0xC033,
        ReadFlashID = 0xC034,
        StartMfgSelfTest = 0xC035,
        AbortMfgSelfTest = 0xC036,
        CompleteMfgSelfTest = 0xC037,
        ChangeEnhancedSecEraseBehavior = 0xC038,
        GetSnapshot = 0xC039,
        SetThermalThrottlingBehavior = 0xC03A,
        ClearSmart = 0xC100,
        DriveIOControlUser = 0xC600,
        PanicDumpExtractUser = 0xC601,
        LogEventNoUnlock = 0xC602,
        ReadDefectListNoUnlock = 0xC603,
        ChangeEnhancedSecEraseBehaviorNoUnlock = 0xC605,
        ChangeSectorSize = 0xC60B,
        ChangeSectorSizeInfo = 0xC60C
    }
}
