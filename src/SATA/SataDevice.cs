using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using SSTesterInterface;

namespace ObsaTec.SATA
{
    /// <summary>
    /// A SATA drive. Every command goes through the HBA library's ISataDevice and leaves its data
    /// in InBuffer, the ATA registers in StatusBuffer (register FIS at offset 20) and its duration
    /// in CommandDuration. A drive that answers with ERR set is not an exception: callers decode
    /// StatusBuffer as AtaError. A command that never reached the drive throws an AtaException.
    /// </summary>
    public class SataDevice : TestDevice
    {
        private const int _SECTOR = 512;
        private const byte _LBA_MODE = 0x40;
        private const byte _SMART = 0xB0;
        private const ushort _SMART_LBA_MID = 0x4F;
        private const ushort _SMART_LBA_HIGH = 0xC2;

        public SataDevice()
        {
        }

        /// <summary>
        /// Wraps any TestDevice; the wrapper shares the device's state and results.
        /// </summary>
        public SataDevice(TestDevice td) : base(td)
        {
        }

        private ISataDevice Hba { get { return DeviceDllTypes.GetSataDevice(); } }

        private int Handle { get { return int.Parse(PortHandle); } }

        private void _Run(string command, int inLen, HbaCall call)
        {
            _RunHbaCommand(command, inLen, call, (message, result, status) => new AtaException(message, result, status, this));
        }

        public void ExecuteATA(CommandRegisters registers, byte[] dataOut, int dataInLength)
        {
            byte[] outBuffer = dataOut ?? new byte[0];
            _Run("Execute ATA", dataInLength, (ref byte[] bufferIn, ref byte[] status) =>
                Hba.Execute(Port, Handle, dataInLength > 0, registers.Feature, registers.Count, registers.LbaLow, registers.LbaMiddle, registers.LbaHigh,
                    registers.Device, registers.Command, outBuffer.Length, ref outBuffer, dataInLength, ref bufferIn, ref status));
        }

        /// <summary>
        /// IDENTIFY DEVICE; also refreshes FirmwareVersion (words 23-26).
        /// </summary>
        public void Identify()
        {
            _Run("Identify Device", _SECTOR, (ref byte[] bufferIn, ref byte[] status) => Hba.Identify(Port, Handle, ref bufferIn, ref status));
            if (!new AtaError(StatusBuffer).HasError)
            {
                byte[] firmware = new byte[8];
                System.Array.Copy(InBuffer, 46, firmware, 0, 8);
                FirmwareVersion = System.Text.Encoding.ASCII.GetString(AtaData.ByteSwap(firmware)).Trim();
            }
        }

        public void ReadLogExt(int logAddress, int pageNumber, int pageCount, int feature)
        {
            _Execute("Read Log Ext", true, feature, pageCount, logAddress, pageNumber, 0, _LBA_MODE, 0x2F, null, pageCount * _SECTOR);
        }

        public void SetFeatures(int feature, int count, int lbaLow, int lbaMid, int lbaHigh)
        {
            _Run("Set Features", 0, (ref byte[] bufferIn, ref byte[] status) => Hba.SetFeatures(Port, Handle, feature, count, lbaLow, lbaMid, lbaHigh, ref status));
        }

        public void SMART_ReadData()
        {
            _Run("SMART Read Data", _SECTOR, (ref byte[] bufferIn, ref byte[] status) => Hba.SmartReadData(Port, Handle, bufferIn.Length, ref bufferIn, ref status));
        }

        public void SMART_ReadLog(int logAddress, int pageCount)
        {
            _Execute("SMART Read Log", true, 0xD5, pageCount, logAddress, _SMART_LBA_MID, _SMART_LBA_HIGH, 0, _SMART, null, pageCount * _SECTOR);
        }

        public void SMART_WriteLog(int logAddress, int pageCount, byte[] data)
        {
            _Execute("SMART Write Log", false, 0xD6, pageCount, logAddress, _SMART_LBA_MID, _SMART_LBA_HIGH, 0, _SMART, data, 0);
        }

        public void SMART_ExeOfflineImm(int subcommand)
        {
            _Execute("SMART Execute Off-line Immediate", false, 0xD4, 0, subcommand, _SMART_LBA_MID, _SMART_LBA_HIGH, 0, _SMART, null, 0);
        }

        /// <summary>
        /// The drive's answer is in the LBA mid/high registers: StatusBuffer[25..26].
        /// </summary>
        public void SMART_ReturnStatus()
        {
            _Execute("SMART Return Status", false, 0xDA, 0, 0, _SMART_LBA_MID, _SMART_LBA_HIGH, 0, _SMART, null, 0);
        }

        /// <summary>
        /// The vendor-unique unlock of this product line is the drive library's unlock.
        /// </summary>
        public void CS1K_VU_Unlock()
        {
            DeviceUnlock();
        }

        /// <summary>
        /// The drive library has no lock command; the drive locks again at its next power cycle.
        /// </summary>
        public void CS1K_VU_Lock()
        {
        }

        private void _Execute(string command, bool dataIn, int feature, int count, int lbaLow, int lbaMid, int lbaHigh, int device, int opCode, byte[] dataOut, int inLen)
        {
            byte[] outBuffer = dataOut ?? new byte[0];
            _Run(command, inLen, (ref byte[] bufferIn, ref byte[] status) =>
                Hba.Execute(Port, Handle, dataIn, feature, count, lbaLow, lbaMid, lbaHigh, device, opCode, outBuffer.Length, ref outBuffer, inLen, ref bufferIn, ref status));
        }
    }
}
