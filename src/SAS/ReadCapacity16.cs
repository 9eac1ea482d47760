/*
 * Issues READ CAPACITY (16) through a SasDevice, decodes the big-endian reply into a
 * ReadCapacity16Data object, and copies capacity, sector size and protection settings back onto
 * the TestDevice. Run must come before PrintResults: Run stores 0, the sense data or the caught
 * exception in Status, and PrintResults branches on that object's type to report an error or print
 * the decoded fields. The lock makes Run calls on one instance execute one at a time.
 */
using ObsaTec.CustomClasses;
using ObsaTec.Types;
using System;
using System.Linq;

namespace ObsaTec.SAS
{
    public class ReadCapacity16
    {
        private TestDevice _td;

        // results object
        private ReadCapacity16Data _results = new ReadCapacity16Data();
        public ReadCapacity16Data ReturnData { get { return this._results; } }

        public TestDevice Device { get { return this._td; } }

        private readonly object _thisLock = new object();

        /// <summary>
        /// Performs the standard SCSI Read Capacity (16-byte) command.
        /// </summary>
        public ReadCapacity16(TestDevice testDevice)
        {
            _td = testDevice;
        }

        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine();
            _td.ReportWindow.AppendLine("[ReadCapacity16]");
        }
        public void Run()
        {
            lock (_thisLock)
            {
                // The command goes through a SasDevice built from the test device; its
                // StatusBuffer, InBuffer and CommandDuration are read afterwards.
                var dev = new SasDevice(_td);
                
                try
                {
                    dev.ReadCapacity16();

                    var sd = new SenseData(dev.StatusBuffer);
                    if (sd.HasError)
                    {
                        _results.Duration = dev.CommandDuration;
                        _results.Status = sd;
                    }
                    else
                    {
                        _results.Duration = dev.CommandDuration;
                        _results.Status = 0;
                        // Bytes 0-7 hold the last LBA most significant byte first, so on a
                        // little-endian host they are reversed before conversion; 00 00 00 00 00
                        // 0F FF FF gives 0xFFFFF.
                        this._results.LastLogicalBlockAddress = BitConverter.IsLittleEndian ? BitConverter.ToUInt64(System.Linq.Enumerable.Reverse(System.Linq.Enumerable.Take(dev.InBuffer, 8)).ToArray(), 0) : BitConverter.ToUInt64(dev.InBuffer, 0);
                        // Bytes 8-11 are the block length, also big-endian: 00 00 02 00 becomes
                        // 512.
                        this._results.BlockLengthInBytes = BitConverter.IsLittleEndian ? BitConverter.ToInt32(System.Linq.Enumerable.Reverse(System.Linq.Enumerable.Skip(dev.InBuffer, 8).Take(4)).ToArray(), 0) : BitConverter.ToInt32(dev.InBuffer, 8);
                        // The block length is narrowed to ushort for DeviceCapacity, so only its
                        // low 16 bits are kept there.
                        _td.LogicalCapacity = new DeviceCapacity(_results.LastLogicalBlockAddress, (ushort)_results.BlockLengthInBytes);
                        _td.SectorSize = _results.BlockLengthInBytes.ToString();
                        //bit way of getting to P_TYPE - Bits 3-1 of byte 12 of Read Capacity 16 data; will break if more protection types are introduced in the future

                        _td.ProtectionInformationType = _results.ProtectionType = ((dev.InBuffer[12] & 0x0F) >> 1);
                        // Byte 12 bit 0 is the protection enable flag; with byte 12 = 0x03 it is
                        // 1, and the type above is (0x03 & 0x0F) >> 1 = 1.
                        _results.ProtectionEnabled = (dev.InBuffer[12] & 0x01);
                        _td.ProtectionInformationEnabled = Convert.ToBoolean(_results.ProtectionEnabled);
                        // Byte 13 splits into two nibbles: 0x13 gives a protection interval
                        // exponent of 1 and a logical-blocks-per-physical-block exponent of 3.
                        _results.ProtectionIntervalExponent = ((dev.InBuffer[13] & 0xF0) >> 4);
                        _results.LogicalBlocksPerPhysicalBlockExponent = dev.InBuffer[13] & 0x0F;
                        // Shifting the masked upper nibble of byte 14 right by 7 leaves bit 7, and
                        // shifting by 6 then masking with 1 leaves bit 6; 0xC0 yields 1 and 1.
                        _results.LBPME = ((dev.InBuffer[14] & 0xF0) >> 7);
                        _results.LBPRZ = ((dev.InBuffer[14] & 0xF0) >> 6 & 0x01);
                        // Bytes 14-15 are read as one big-endian value and masked to the low 14
                        // bits, which drops the two flag bits decoded above: 0x80 0x08 gives
                        // 0x0008.
                        _results.LowestAlignedLBA = ((BitConverter.IsLittleEndian ? BitConverter.ToInt16(System.Linq.Enumerable.Reverse(System.Linq.Enumerable.Skip(dev.InBuffer, 14).Take(2)).ToArray(), 0) : BitConverter.ToInt16(dev.InBuffer, 14)) & 0x3FFF);
                    }
                }
                catch (Exception ex)
                {
                    // On an exception the duration is still taken from the device, and the
                    // exception itself becomes Status for PrintResults to report.
                    _results.Duration = dev.CommandDuration;
                    _results.Status = ex;
                }

            }
        }
        public void PrintResults()
        {
            try
            {
                // A null Status means Run stored no outcome; it sets the main form's error text.
                if (_results.Status == null) { ObsaTec.FormMain._MainForm.SetErrStatus("ReadCapacity16 failed!"); }

                // Exceptions are written to both the application log and the device's own log.
                if (_results.Status is Exception) { ObsaTec.ExceptionHandlers.ExceptionReporter.Print((Exception)_results.Status, _td, new ObsaTec.AppLogging.LogFile[] { Program._ApplicationLog, _td.DeviceLog }); }
                else if (_results.Status is SenseData) { _td.ReportWindow.AppendDeviceError((SenseData)_results.Status); }
                else
                {
                    ObsaTec.FormMain._FormDevices.UpdateDevice(_td);
                    _td.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
                    _td.ReportWindow.AppendLine(string.Format("{0,-40} = {1} (0x{1:X})", "Max LBA", this._results.LastLogicalBlockAddress));
                    _td.ReportWindow.AppendLine(string.Format("{0,-40} = {1}B", "Sector Size (Block Length)", this._results.BlockLengthInBytes));
                    _td.ReportWindow.AppendLine(string.Format("{0,-40} = {1}", "Protection Information Enabled", Convert.ToBoolean(this._results.ProtectionEnabled).ToString()));
                    // This prints the mapped type from ProtectionInformationType, not the raw
                    // P_TYPE bits held in ProtectionType.
                    _td.ReportWindow.AppendLine(string.Format("{0,-40} = {1}", "Protection Information Type", this._results.ProtectionInformationType));
                    _td.ReportWindow.AppendLine(string.Format("{0,-40} = {1}", "Protection Interval Exponent", this._results.ProtectionIntervalExponent));
                    _td.ReportWindow.AppendLine(string.Format("{0,-40} = {1}", "LB Per PB Exponent", this._results.LogicalBlocksPerPhysicalBlockExponent));
                    _td.ReportWindow.AppendLine(string.Format("{0,-40} = {1}", "LB Provisioning Management Enabled", Convert.ToBoolean(this._results.LBPME).ToString()));
                    _td.ReportWindow.AppendLine(string.Format("{0,-40} = {1}", "LB Provisioning Read Zeros", Convert.ToBoolean(this._results.LBPRZ).ToString()));
                    _td.ReportWindow.AppendLine(string.Format("{0,-40} = {1} (0x{1:X})", "Lowest Aligned LBA", this._results.LowestAlignedLBA));
                    _td.ReportWindow.AppendLine("---Read Capacity16 Complete!---");
                    _td.ReportWindow.AppendLine();
                }
            }
            catch (Exception ex) { ExceptionHandlers.ExceptionReporter.Print(ex, _td); }
        }
    }

    /// <summary>
    /// Results data structure.
    /// </summary>
    public class ReadCapacity16Data
    {
        public double Duration;
        public object Status;
        public ulong LastLogicalBlockAddress;
        public int BlockLengthInBytes;
        public int ProtectionType;
        public int ProtectionEnabled;
        public int ProtectionIntervalExponent;
        public int LogicalBlocksPerPhysicalBlockExponent;
        public int LBPME;
        public int LBPRZ;
        public int LowestAlignedLBA;
        /// <summary>
        /// Computed on each read from ProtectionEnabled and ProtectionType, so it reflects whatever
        /// Run last stored.
        /// </summary>
        public int ProtectionInformationType { get { return _GetProtInfoType(); } } //bit way of getting to P_TYPE - Bits 3-1 of byte 12 of Read Capacity 16 data; will break if more protection types are introduced in the future

        /// <summary>
        /// Maps the raw fields to a protection type number: disabled gives 0, raw P_TYPE 0, 1 or 2
        /// gives 1, 2 or 3, and any other raw value gives -1 even when protection is enabled.
        /// </summary>
        private int _GetProtInfoType()
        {
            var temp = -1;
            if (ProtectionEnabled == 0)
            {
                temp = 0;
            }
            else if (ProtectionType == 0)
            {
                temp = 1;
            }
            else if (ProtectionType == 1)
            {
                temp = 2;
            }
            else if (ProtectionType == 2)
            {
                temp = 3;
            }
            else
            {
                temp = -1;
            }
            return temp;
        }
    }
}
