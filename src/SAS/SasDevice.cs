/*
 * Wraps one SAS drive so that each SCSI command method packs its CDB fields into a call on the HBA
 * library's ISasDevice and hands that call to _Run. _Run passes the command name, an allocation
 * length and a factory for ScsiException to the inherited _RunHbaCommand, which collects the
 * results. The port comes from Port and the handle from PortHandle, both read again on every
 * command. Inquiry alone reads its own results back, to update FirmwareVersion.
 */
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using SSTesterInterface;

namespace ObsaTec.SAS
{
    /// <summary>
    /// A SAS drive. Every command goes through the HBA library's ISasDevice and leaves its data in
    /// InBuffer, its sense data in StatusBuffer and its duration in CommandDuration. A drive that
    /// answers with CHECK CONDITION is not an exception: callers decode StatusBuffer as SenseData.
    /// A command that never reached the drive throws a ScsiException.
    /// </summary>
    public class SasDevice : TestDevice
    {
        /// <summary>
        /// 4096 bytes, the allocation length of Mode Sense, Read Defect Data and Log Sense;
        /// SMART_ReadData also falls back to it when given a length of 0 or less.
        /// </summary>
        private const int _MAX_ALLOCATION_LENGTH = 0x1000;

        public SasDevice()
        {
        }

        /// <summary>
        /// Wraps any TestDevice; the wrapper shares the device's state and results.
        /// </summary>
        public SasDevice(TestDevice td) : base(td)
        {
        }

        /// <summary>
        /// Fetched from DeviceDllTypes on every access, not kept.
        /// </summary>
        private ISasDevice Hba { get { return DeviceDllTypes.GetSasDevice(); } }

        /// <summary>
        /// Parsed again on each command; a PortHandle that is not an integer makes int.Parse throw
        /// a FormatException.
        /// </summary>
        private int Handle { get { return int.Parse(PortHandle); } }

        private void _Run(string command, int inLen, HbaCall call)
        {
            // The factory ties each ScsiException to this device, with the HBA's message, result
            // and status.
            _RunHbaCommand(command, inLen, call, (message, result, status) => new ScsiException(message, result, status, this));
        }

        public void ExecuteCDB(byte[] cdb, byte[] dataOut, int allocationLength = 0)
        {
            // A null dataOut is sent as an empty array, so an output length of 0 goes to the HBA.
            byte[] outBuffer = dataOut ?? new byte[0];
            // The data-in flag is allocationLength > 0, so a CDB run with the default of 0 asks
            // for no data back.
            _Run("Execute CDB", allocationLength, (ref byte[] bufferIn, ref byte[] status) =>
                Hba.Execute(Port, Handle, allocationLength > 0, cdb, outBuffer.Length, ref outBuffer, allocationLength, ref bufferIn, ref status));
        }

        public void TestUnitReady()
        {
            _Run("Test Unit Ready", 0, (ref byte[] bufferIn, ref byte[] status) => Hba.TestUnitReady(Port, Handle, ref status));
        }

        /// <summary>
        /// Fixed-format sense data into InBuffer.
        /// </summary>
        public void RequestSense()
        {
            // 18 bytes fit fixed-format sense data: 8 header bytes plus an additional sense length
            // of 10.
            _Run("Request Sense", 18, (ref byte[] bufferIn, ref byte[] status) => Hba.RequestSense(Port, Handle, 0, bufferIn.Length, ref bufferIn, ref status));
        }

        /// <summary>
        /// Standard Inquiry data also refreshes FirmwareVersion (product revision, bytes 32-35).
        /// </summary>
        public void Inquiry(bool evpd, int pageCode = 0)
        {
            // 0xFF asks for up to 255 bytes, enough for the 36 bytes of standard data.
            _Run("Inquiry", 0xFF, (ref byte[] bufferIn, ref byte[] status) => Hba.Inquiry(Port, Handle, evpd, pageCode, bufferIn.Length, ref bufferIn, ref status));
            // The revision is read only when the command left no sense key and InBuffer holds at
            // least 36 bytes; for example, a 20-byte answer leaves FirmwareVersion unchanged.
            if (!evpd && new SenseData(StatusBuffer).HasError == false && InBuffer.Length >= 36)
            {
                FirmwareVersion = System.Text.Encoding.ASCII.GetString(InBuffer, 32, 4).Trim();
            }
        }

        public void ModeSense(bool longLba, bool dbd, int pageControl, int pageCode, int subpageCode)
        {
            // No parameter data is sent; the empty buffer goes with an output length of 0.
            byte[] outBuffer = new byte[0];
            _Run("Mode Sense", _MAX_ALLOCATION_LENGTH, (ref byte[] bufferIn, ref byte[] status) =>
                Hba.ModeSense(Port, Handle, longLba, dbd, pageControl, pageCode, subpageCode, 0, ref outBuffer, bufferIn.Length, ref bufferIn, ref status));
        }

        public void ModeSelect(bool pageFormat, bool savePages, byte[] parameterList)
        {
            // A null list is sent as an empty array.
            byte[] parameters = parameterList ?? new byte[0];
            _Run("Mode Select", 0, (ref byte[] bufferIn, ref byte[] status) => Hba.ModeSelect(Port, Handle, pageFormat, savePages, ref parameters, ref status));
        }

        /// <summary>
        /// Cumulative values (page control 01b).
        /// </summary>
        public void LogSense(bool savePages, int pageCode, int subpageCode, int parameterCode)
        {
            _LogSense(savePages, pageCode, subpageCode, parameterCode, _MAX_ALLOCATION_LENGTH);
        }

        private void _LogSense(bool savePages, int pageCode, int subpageCode, int parameterCode, int allocationLength)
        {
            byte[] outBuffer = new byte[0];
            _Run("Log Sense", allocationLength, (ref byte[] bufferIn, ref byte[] status) =>
                Hba.LogSense(Port, Handle, savePages, 1, pageCode, subpageCode, parameterCode, 0, ref outBuffer, bufferIn.Length, ref bufferIn, ref status));
        }

        /// <summary>
        /// The SMART data of a SAS drive is its Informational Exceptions log page.
        /// </summary>
        public void SMART_ReadData(int logPage, int length)
        {
            // For example, a length of 0 becomes 4096, while 64 asks for 64 bytes; the page is
            // read with no subpage and parameter code 0.
            _LogSense(false, logPage, 0, 0, length > 0 ? length : _MAX_ALLOCATION_LENGTH);
        }

        public void SendDiagnostic(int selfTestCode, int deviceOffline, int unitOffline, int selfTest, int pageFormat, byte[] parameterList)
        {
            // The int flags count as set when non-zero.
            _Run("Send Diagnostic", 0, (ref byte[] bufferIn, ref byte[] status) =>
                Hba.SendDiag(Port, Handle, selfTest != 0, selfTestCode, pageFormat != 0, deviceOffline != 0, unitOffline != 0, parameterList ?? new byte[0], ref status));
        }

        public void Format(int formatProtectionInfo, bool longList, bool completeList, int defectListFormat, byte[] parameterList)
        {
            byte[] parameters = parameterList ?? new byte[0];
            _Run("Format Unit", 0, (ref byte[] bufferIn, ref byte[] status) =>
                Hba.FormatUnit(Port, Handle, formatProtectionInfo, longList, completeList, defectListFormat, ref parameters, ref status));
        }

        public void ReadCapacity16()
        {
            // 32 bytes hold the Read Capacity (16) answer.
            _Run("Read Capacity", 32, (ref byte[] bufferIn, ref byte[] status) => Hba.ReadCapacity(Port, Handle, bufferIn.Length, ref bufferIn, ref status));
        }

        public void ReadDefect(bool plist, bool glist, int defectListFormat)
        {
            byte[] outBuffer = new byte[0];
            _Run("Read Defect Data", _MAX_ALLOCATION_LENGTH, (ref byte[] bufferIn, ref byte[] status) =>
                Hba.ReadDefect(Port, Handle, plist, glist, defectListFormat, 0, ref outBuffer, bufferIn.Length, ref bufferIn, ref status));
        }
    }
}
