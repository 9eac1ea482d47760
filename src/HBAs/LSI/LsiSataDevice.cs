/*
 * Sends ATA commands to a SATA drive behind the HBA through the library's ATA pass-through export,
 * resolved from LsiDll on each call. Every command ends up in ISataDevice.Execute, which packs
 * seven register values and sizes the receive buffer. _NonData and _PasswordBlock build the
 * no-data commands and the 512-byte security parameter block. Sequential and random media tests
 * are delegated to a new LsiSasDevice, and discovery, SATA detection and reset to a new
 * LsiGenericBlockDevice, so sector access uses the same exports as for SAS drives.
 */
using ObsaTec.CustomClasses;
using SSTesterInterface;
using System;
using System.Runtime.InteropServices;

namespace ObsaTec.HBAs.LSI
{
    /// <summary>
    /// ATA commands over the HBA library's ATA pass-through export. The registers are passed as
    /// seven 16-bit values (feature, count, LBA low, mid, high, device, command; a 48-bit
    /// command's previous bytes in bits 15:8); the library answers
    /// with the data in bufferIn and the register FIS at status[20]. The return value is the
    /// library's: 0 when the drive answered (check the ATA status), negative when the command
    /// never reached it. Sector reads and writes are the same as for SAS drives.
    /// </summary>
    public class LsiSataDevice : ISataDevice
    {
        /// <summary>
        /// Size in bytes of an IDENTIFY response and of the security parameter block.
        /// </summary>
        private const int _SECTOR = 512;

        private LsiDll _lsiDll;
        /// <summary>
        /// Only stored and returned by the two accessors below.
        /// </summary>
        private int _ataDataMode;

        public LsiSataDevice()
        {
            _lsiDll = new LsiDll();
        }

        #region DLL Method Wrappers

        int ISataDevice.Execute(int port, int portHandle, bool dataIn, int feature, int count, int lbal, int lbam, int lbah, int device, int command, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            var ptr = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "AtaPassThrough_to_devHandle");
            var passThrough = (AtaPassThrough_to_devHandle)Marshal.GetDelegateForFunctionPointer(ptr, typeof(AtaPassThrough_to_devHandle));
            // Each register is cast to ushort, so only its low 16 bits reach the library.
            ushort[] registers = { (ushort)feature, (ushort)count, (ushort)lbal, (ushort)lbam, (ushort)lbah, (ushort)device, (ushort)command };
            // A missing or short receive buffer is replaced and handed back through ref; a longer
            // one is kept.
            if (bufferIn == null || bufferIn.Length < inLen)
            {
                bufferIn = new byte[inLen];
            }
            return passThrough(port, portHandle, registers, dataIn ? 1 : 0, bufferOut ?? new byte[0], outLen, bufferIn, inLen, status);
        }

        private int _NonData(int port, int portHandle, int feature, int count, int lbal, int lbam, int lbah, int command, ref byte[] status)
        {
            byte[] none = new byte[0];
            // Device register 0x40 sets bit 6, the LBA bit. No data moves, so both buffers are
            // empty and both lengths are 0.
            return ((ISataDevice)this).Execute(port, portHandle, false, feature, count, lbal, lbam, lbah, 0x40, command, 0, ref none, 0, ref none, ref status);
        }

        int ISataDevice.Identify(int port, int portHandle, ref byte[] dataBuffer, ref byte[] status)
        {
            byte[] none = new byte[0];
            // Count 1 and a 512-byte data-in transfer, the size of the identify data.
            return ((ISataDevice)this).Execute(port, portHandle, true, 0, 1, 0, 0, 0, 0, 0xEC, 0, ref none, _SECTOR, ref dataBuffer, ref status);
        }

        int ISataDevice.Idle(int port, int portHandle, bool immediate, ref byte[] status)
        {
            // Immediate selects IDLE IMMEDIATE (0xE1), otherwise IDLE (0xE3). Count 0 is passed in
            // either case.
            return _NonData(port, portHandle, 0, 0, 0, 0, 0, immediate ? 0xE1 : 0xE3, ref status);
        }

        int ISataDevice.Standby(int port, int portHandle, bool immediate, ref byte[] status)
        {
            // Immediate selects STANDBY IMMEDIATE (0xE0), otherwise STANDBY (0xE2).
            return _NonData(port, portHandle, 0, 0, 0, 0, 0, immediate ? 0xE0 : 0xE2, ref status);
        }

        /// <summary>
        /// SECURITY ERASE UNIT with its 512-byte parameter block: control word (bit 1 enhanced,
        /// bit 0 master) and the password in words 1-16.
        /// </summary>
        int ISataDevice.SecurityErase(int port, int portHandle, bool enhancedMode, bool useMasterPwd, byte[] password, ref byte[] status)
        {
            // For example, enhanced plus master gives control word 3, and normal with the user
            // password gives 0.
            byte[] block = _PasswordBlock((enhancedMode ? 2 : 0) | (useMasterPwd ? 1 : 0), password);
            byte[] none = new byte[0];
            // Count 1 announces one 512-byte data-out block, whose length comes from the block
            // array.
            return ((ISataDevice)this).Execute(port, portHandle, false, 0, 1, 0, 0, 0, 0x40, 0xF4, block.Length, ref block, 0, ref none, ref status);
        }

        int ISataDevice.SecurityUnlock(int port, int portHandle, byte[] password, bool useMasterPwd, ref byte[] status)
        {
            byte[] block = _PasswordBlock(useMasterPwd ? 1 : 0, password);
            byte[] none = new byte[0];
            return ((ISataDevice)this).Execute(port, portHandle, false, 0, 1, 0, 0, 0, 0x40, 0xF2, block.Length, ref block, 0, ref none, ref status);
        }

        private static byte[] _PasswordBlock(int control, byte[] password)
        {
            // The control word is stored little-endian, so its value sits in byte 0 and byte 1
            // stays 0.
            byte[] block = new byte[_SECTOR];
            block[0] = (byte)control;
            if (password != null)
            {
                // The password starts at byte 2 (word 1). At most 32 bytes are copied, so a
                // shorter password is zero-padded and a longer one is cut. A null password leaves
                // it all zeros.
                Array.Copy(password, 0, block, 2, Math.Min(password.Length, 32));
            }
            return block;
        }

        int ISataDevice.SetFeatures(int port, int portHandle, int featureField, int countField, int lbal, int lbam, int lbah, ref byte[] status)
        {
            // The subcommand goes in the feature field and its value in the count field, with no
            // data phase.
            return _NonData(port, portHandle, featureField, countField, lbal, lbam, lbah, 0xEF, ref status);
        }

        int ISataDevice.SmartReadData(int port, int portHandle, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            byte[] none = new byte[0];
            // Feature 0xD0 is SMART READ DATA. LBA mid 0x4F and LBA high 0xC2 are the signature
            // that every SMART command carries.
            return ((ISataDevice)this).Execute(port, portHandle, true, 0xD0, 1, 0, 0x4F, 0xC2, 0, 0xB0, 0, ref none, inLen, ref bufferIn, ref status);
        }

        int ISataDevice.SmartReadThreshold(int port, int portHandle, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            byte[] none = new byte[0];
            // Same command with feature 0xD1, the threshold read.
            return ((ISataDevice)this).Execute(port, portHandle, true, 0xD1, 1, 0, 0x4F, 0xC2, 0, 0xB0, 0, ref none, inLen, ref bufferIn, ref status);
        }

        void ISataDevice.SetAtaDataMode(int mode)
        {
            _ataDataMode = mode;
        }

        int ISataDevice.GetAtaDataMode()
        {
            return _ataDataMode;
        }

        int IGenericBlockDevice.Discover(string hbaAddress, int timeOut, ref byte[] discoveredDevices, ref byte[] status)
        {
            return ((IGenericBlockDevice)new LsiGenericBlockDevice()).Discover(hbaAddress, timeOut, ref discoveredDevices, ref status);
        }

        int IGenericBlockDevice.isSata(int port, int portHandle)
        {
            return ((IGenericBlockDevice)new LsiGenericBlockDevice()).isSata(port, portHandle);
        }

        int IGenericBlockDevice.Reset(int port, int portHandle, int postDelay, ref byte[] status)
        {
            return ((IGenericBlockDevice)new LsiGenericBlockDevice()).Reset(port, portHandle, postDelay, ref status);
        }

        /// <summary>
        /// One DOWNLOAD MICROCODE of transferLen sectors at the given sector offset; the count is
        /// split over count (7:0) and LBA low (15:8), the offset over LBA mid and high.
        /// </summary>
        int IGenericBlockDevice.DownloadMicrocode(int port, int portHandle, int mode, int offset, byte[] fileBuffer, int transferLen, ref byte[] status)
        {
            byte[] none = new byte[0];
            // The mode goes in the feature register. For example, transferLen 0x0123 gives count
            // 0x23 and LBA low 0x01, and offset 0x0456 gives LBA mid 0x56 and LBA high 0x04. The
            // bytes sent are the whole of fileBuffer.
            return ((ISataDevice)this).Execute(port, portHandle, false, mode, transferLen & 0xFF, (transferLen >> 8) & 0xFF, offset & 0xFF, (offset >> 8) & 0xFF, 0x40, 0x92,
                fileBuffer.Length, ref fileBuffer, 0, ref none, ref status);
        }

        int IGenericBlockDevice.WriteSequential(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int sectorSize, bool reverse, bool verify, int skipCount, byte[] dataPattern, ref byte[] status)
        {
            // Each call creates its own LsiSasDevice. Progress events are raised on that instance,
            // not on anything this class exposes.
            return ((IGenericBlockDevice)new LsiSasDevice()).WriteSequential(port, portHandle, transferLenMin, transferLenMax, lbaMin, lbaMax, sectorSize, reverse, verify, skipCount, dataPattern, ref status);
        }

        int IGenericBlockDevice.ReadSequential(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int sectorSize, bool reverse, bool verify, int skipCount, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status)
        {
            return ((IGenericBlockDevice)new LsiSasDevice()).ReadSequential(port, portHandle, transferLenMin, transferLenMax, lbaMin, lbaMax, sectorSize, reverse, verify, skipCount, dataPattern, compare, ref bufferIn, ref status);
        }

        int IGenericBlockDevice.WriteRandom(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int commandCount, int sectorSize, int seed, bool verify, byte[] dataPattern, ref byte[] status)
        {
            return ((IGenericBlockDevice)new LsiSasDevice()).WriteRandom(port, portHandle, transferLenMin, transferLenMax, lbaMin, lbaMax, commandCount, sectorSize, seed, verify, dataPattern, ref status);
        }

        int IGenericBlockDevice.ReadRandom(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int commandCount, int sectorSize, int seed, bool verify, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status)
        {
            return ((IGenericBlockDevice)new LsiSasDevice()).ReadRandom(port, portHandle, transferLenMin, transferLenMax, lbaMin, lbaMax, commandCount, sectorSize, seed, verify, dataPattern, compare, ref bufferIn, ref status);
        }

        #endregion

        #region CSILib Prototypes
        /// <summary>
        /// Cdecl signature. The seven registers are marshalled as a pointer to an array of 16-bit
        /// values, and status_buf receives the register FIS.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int AtaPassThrough_to_devHandle(Int32 handle, Int32 dev_handle, ushort[] registers, Int32 data_in, byte[] buf_out, Int32 out_len, byte[] buf_in, Int32 in_len, byte[] status_buf);
        #endregion
    }
}
