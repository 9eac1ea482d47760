/*
 * Sends SCSI commands and sector read and write tests to a drive behind the HBA by calling exports
 * of the native library that LsiDll loads. Each ISasDevice method packs its arguments into a CDB
 * and passes it to _Pass, which looks up the pass-through export on every call and sizes the
 * receive buffer; _DataIn and _DataOut are the two one-way forms of it. The block-device test
 * methods hand off to _Sequential or _Random, which choose the start LBAs and lengths and call
 * _Transfer for each transfer. After every transfer, and once more at the end, they raise
 * OnReadWriteProgressChanged. Discovery, SATA detection and reset are handed to a new
 * LsiGenericBlockDevice on each call.
 */
using ObsaTec.CustomClasses;
using SSTesterInterface;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace ObsaTec.HBAs.LSI
{
    /// <summary>
    /// SCSI commands over the HBA library's pass-through export. Each method builds the CDB, and
    /// the library answers with the data in bufferIn and the sense data in status. The return
    /// value is the library's: 0 when the drive answered (check the sense data), negative when
    /// the command never reached it. The generic block commands read and write whole sectors and
    /// serve SAS and SATA drives alike.
    /// </summary>
    public class LsiSasDevice : ISasDevice
    {
        /// <summary>
        /// Raised by _Progress with inProgress true after each transfer, giving that transfer's
        /// start LBA, then once with inProgress false when the run ends.
        /// </summary>
        public event LsiGenericBlockDevice.ReadWriteProgressChanged OnReadWriteProgressChanged;

        /// <summary>
        /// Supplies the module handle from which every export is resolved by name.
        /// </summary>
        private LsiDll _lsiDll;

        public LsiSasDevice()
        {
            _lsiDll = new LsiDll();
        }

        #region DLL Method Wrappers

        /// <summary>
        /// The single route for all CDB-based commands. Its result is the library's return value,
        /// passed through unchanged.
        /// </summary>
        private int _Pass(int port, int portHandle, byte[] cdb, bool dataIn, byte[] bufferOut, int outLen, ref byte[] bufferIn, int inLen, ref byte[] status)
        {
            // The export is looked up again on every command and never cached. Each call therefore
            // pays for a GetProcAddress lookup.
            var ptr = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "ScsiPassThrough_to_devHandle");
            var passThrough = (ScsiPassThrough_to_devHandle)Marshal.GetDelegateForFunctionPointer(ptr, typeof(ScsiPassThrough_to_devHandle));
            // A missing or too short receive buffer is replaced, and because bufferIn is passed by
            // ref the caller sees the new array. A longer buffer is kept as it is, so bytes past
            // inLen keep their old contents.
            if (bufferIn == null || bufferIn.Length < inLen)
            {
                bufferIn = new byte[inLen];
            }
            // CDB length comes from the array itself. A null send buffer becomes an empty array,
            // so the library always gets an array.
            return passThrough(port, portHandle, cdb, cdb.Length, dataIn ? 1 : 0, bufferOut ?? new byte[0], outLen, bufferIn, inLen, status);
        }

        /// <summary>
        /// Data-in command with nothing to send.
        /// </summary>
        private int _DataIn(int port, int portHandle, byte[] cdb, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            return _Pass(port, portHandle, cdb, true, null, 0, ref bufferIn, inLen, ref status);
        }

        /// <summary>
        /// Data-out command. A throwaway empty array takes the place of the receive buffer, with
        /// length 0. A null bufferOut sends a length of 0.
        /// </summary>
        private int _DataOut(int port, int portHandle, byte[] cdb, byte[] bufferOut, ref byte[] status)
        {
            byte[] none = new byte[0];
            return _Pass(port, portHandle, cdb, false, bufferOut, bufferOut == null ? 0 : bufferOut.Length, ref none, 0, ref status);
        }

        /// <summary>
        /// Sets one bit when value is true. For example, _Bit(true, 4) gives 0x10 and _Bit(false,
        /// 4) gives 0.
        /// </summary>
        private static byte _Bit(bool value, int bit)
        {
            return (byte)(value ? 1 << bit : 0);
        }

        int ISasDevice.Inquiry(int port, int portHandle, bool enableVPD, int pageCode, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            // The allocation length goes big-endian into bytes 3-4, so only its low 16 bits are
            // used: inLen 0x0124 gives 0x01, 0x24. The page code is sent only when enableVPD is
            // set.
            byte[] cdb = { 0x12, _Bit(enableVPD, 0), (byte)(enableVPD ? pageCode : 0), (byte)(inLen >> 8), (byte)inLen, 0 };
            return _DataIn(port, portHandle, cdb, inLen, ref bufferIn, ref status);
        }

        int ISasDevice.ReadCapacity(int port, int portHandle, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            byte[] cdb = new byte[16];
            cdb[0] = 0x9E;
            cdb[1] = 0x10;
            // Only the low byte of the allocation length (bytes 10-13) is filled, so inLen is
            // taken modulo 256.
            cdb[13] = (byte)inLen;
            return _DataIn(port, portHandle, cdb, inLen, ref bufferIn, ref status);
        }

        int ISasDevice.FormatUnit(int port, int portHandle, int formatPI, bool longListHdrs, bool cmpList, int defectListFmt, ref byte[] parameters, ref byte[] status)
        {
            bool fmtData = parameters != null && parameters.Length > 0;
            // Byte 1 packs the protection field, the long-list, format-data, complete-list and
            // defect-format bits. For example, formatPI 1, fmtData true and cmpList true with
            // format 0 give 0x40|0x10|0x08 = 0x58. FmtData is set only when a non-empty parameter
            // list is sent.
            byte[] cdb = { 0x04, (byte)(((formatPI & 0x3) << 6) | _Bit(longListHdrs, 5) | _Bit(fmtData, 4) | _Bit(cmpList, 3) | (defectListFmt & 0x7)), 0, 0, 0, 0 };
            return _DataOut(port, portHandle, cdb, parameters, ref status);
        }

        int ISasDevice.ModeSelect(int port, int portHandle, bool pageFmt, bool savePages, ref byte[] parameters, ref byte[] status)
        {
            int len = parameters == null ? 0 : parameters.Length;
            // The parameter list length goes into bytes 7-8 and is taken from the array itself, so
            // a null list sends length 0.
            byte[] cdb = { 0x55, (byte)(_Bit(pageFmt, 4) | _Bit(savePages, 0)), 0, 0, 0, 0, 0, (byte)(len >> 8), (byte)len, 0 };
            return _DataOut(port, portHandle, cdb, parameters, ref status);
        }

        int ISasDevice.ModeSense(int port, int portHandle, bool longLBA, bool disableBlkDescriptor, int pageControl, int pageCode, int subpageCode, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            // Byte 2 holds page control in bits 7:6 and a six-bit page code. For example,
            // pageControl 1 and pageCode 0x3F give 0x7F. The outLen and bufferOut arguments are
            // not used by this command.
            byte[] cdb = { 0x5A, (byte)(_Bit(longLBA, 4) | _Bit(disableBlkDescriptor, 3)), (byte)(((pageControl & 0x3) << 6) | (pageCode & 0x3F)), (byte)subpageCode, 0, 0, 0, (byte)(inLen >> 8), (byte)inLen, 0 };
            return _DataIn(port, portHandle, cdb, inLen, ref bufferIn, ref status);
        }

        int ISasDevice.LogSelect(int port, int portHandle, bool pcReset, bool savePages, int pageControl, int pageCode, int subpageCode, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            // The length in bytes 7-8 comes from outLen, while _DataOut sends the whole of
            // bufferOut.
            byte[] cdb = { 0x4C, (byte)(_Bit(pcReset, 1) | _Bit(savePages, 0)), (byte)(((pageControl & 0x3) << 6) | (pageCode & 0x3F)), (byte)subpageCode, 0, 0, 0, (byte)(outLen >> 8), (byte)outLen, 0 };
            return _DataOut(port, portHandle, cdb, bufferOut, ref status);
        }

        int ISasDevice.LogSense(int port, int portHandle, bool savePages, int pageControl, int pageCode, int subpageCode, int parameterCode, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            // The parameter pointer goes into bytes 5-6 and the allocation length into bytes 7-8,
            // both big-endian.
            byte[] cdb = { 0x4D, _Bit(savePages, 0), (byte)(((pageControl & 0x3) << 6) | (pageCode & 0x3F)), (byte)subpageCode, 0, (byte)(parameterCode >> 8), (byte)parameterCode, (byte)(inLen >> 8), (byte)inLen, 0 };
            return _DataIn(port, portHandle, cdb, inLen, ref bufferIn, ref status);
        }

        int ISasDevice.ReadDefect(int port, int portHandle, bool getPList, bool getGList, int defectListFmt, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            // The allocation length takes all four bytes 6-9, so a full 32-bit inLen reaches the
            // drive, unlike the 16-bit fields of the other commands.
            byte[] cdb = { 0xB7, (byte)(_Bit(getPList, 4) | _Bit(getGList, 3) | (defectListFmt & 0x7)), 0, 0, 0, 0, (byte)(inLen >> 24), (byte)(inLen >> 16), (byte)(inLen >> 8), (byte)inLen, 0, 0 };
            return _DataIn(port, portHandle, cdb, inLen, ref bufferIn, ref status);
        }

        int ISasDevice.WriteBuffer(int port, int portHandle, int Mode, int bufferId, int offset, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            // The offset and length each fill a 24-bit big-endian field, so bits above 23 are
            // dropped. Mode is masked to five bits.
            byte[] cdb = { 0x3B, (byte)(Mode & 0x1F), (byte)bufferId, (byte)(offset >> 16), (byte)(offset >> 8), (byte)offset, (byte)(outLen >> 16), (byte)(outLen >> 8), (byte)outLen, 0 };
            return _DataOut(port, portHandle, cdb, bufferOut, ref status);
        }

        int ISasDevice.ReadBuffer(int port, int portHandle, int Mode, int bufferId, int offset, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            // Same layout as WriteBuffer, but the length field carries inLen because data flows
            // in.
            byte[] cdb = { 0x3C, (byte)(Mode & 0x1F), (byte)bufferId, (byte)(offset >> 16), (byte)(offset >> 8), (byte)offset, (byte)(inLen >> 16), (byte)(inLen >> 8), (byte)inLen, 0 };
            return _DataIn(port, portHandle, cdb, inLen, ref bufferIn, ref status);
        }

        int ISasDevice.RequestSense(int port, int portHandle, int descFmt, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            // The allocation length is a single byte, so inLen above 255 wraps.
            byte[] cdb = { 0x03, (byte)(descFmt & 0x1), 0, 0, (byte)inLen, 0 };
            return _DataIn(port, portHandle, cdb, inLen, ref bufferIn, ref status);
        }

        int ISasDevice.ReceiveDiag(int port, int portHandle, bool pageCodeValid, int pageCode, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            byte[] cdb = { 0x1C, _Bit(pageCodeValid, 0), (byte)pageCode, (byte)(inLen >> 8), (byte)inLen, 0 };
            return _DataIn(port, portHandle, cdb, inLen, ref bufferIn, ref status);
        }

        int ISasDevice.SendDiag(int port, int portHandle, bool selfTestEnable, int selfTestCode, bool pageFormat, bool deviceOffline, bool unitOffline, byte[] parameters, ref byte[] status)
        {
            int len = parameters == null ? 0 : parameters.Length;
            // Byte 1 packs the self-test code (bits 7:5), PF, SelfTest, DevOffL and UnitOffL. For
            // example, selfTestCode 1 with nothing else gives 0x20.
            byte[] cdb = { 0x1D, (byte)(((selfTestCode & 0x7) << 5) | _Bit(pageFormat, 4) | _Bit(selfTestEnable, 2) | _Bit(deviceOffline, 1) | _Bit(unitOffline, 0)), 0, (byte)(len >> 8), (byte)len, 0 };
            return _DataOut(port, portHandle, cdb, parameters, ref status);
        }

        /// <summary>
        /// A six-byte all-zero CDB is TEST UNIT READY, opcode 0x00, with no data in either
        /// direction.
        /// </summary>
        int ISasDevice.TestUnitReady(int port, int portHandle, ref byte[] status)
        {
            return _DataOut(port, portHandle, new byte[6], null, ref status);
        }

        /// <summary>
        /// Sends a caller-built CDB unchanged. Direction and both buffers are the caller's to
        /// choose.
        /// </summary>
        int ISasDevice.Execute(int port, int portHandle, bool dataIn, byte[] command, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            return _Pass(port, portHandle, command, dataIn, bufferOut, outLen, ref bufferIn, inLen, ref status);
        }

        /// <summary>
        /// These three are delegated to a new LsiGenericBlockDevice each time, so no state is kept
        /// between calls here.
        /// </summary>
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
        /// One WRITE BUFFER of the image chunk at the given offset; LsiGenericBlockDevice splits
        /// the image.
        /// </summary>
        int IGenericBlockDevice.DownloadMicrocode(int port, int portHandle, int mode, int offset, byte[] fileBuffer, int transferLen, ref byte[] status)
        {
            byte[] none = new byte[0];
            // Buffer ID 0, and the length field is taken from fileBuffer.Length. The offset
            // travels in the 24-bit buffer offset field.
            return ((ISasDevice)this).WriteBuffer(port, portHandle, mode, 0, offset, fileBuffer.Length, ref fileBuffer, 0, ref none, ref status);
        }

        int IGenericBlockDevice.WriteSequential(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int sectorSize, bool reverse, bool verify, int skipCount, byte[] dataPattern, ref byte[] status)
        {
            // A write has no caller buffer, so a local empty array is passed. Sequential runs use
            // only transferLenMax as the fixed transfer length.
            byte[] bufferIn = new byte[0];
            return _Sequential("Write", port, portHandle, transferLenMax, lbaMin, lbaMax, sectorSize, reverse, verify, skipCount, dataPattern, false, ref bufferIn, ref status);
        }

        int IGenericBlockDevice.ReadSequential(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int sectorSize, bool reverse, bool verify, int skipCount, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status)
        {
            return _Sequential("Read", port, portHandle, transferLenMax, lbaMin, lbaMax, sectorSize, reverse, verify, skipCount, dataPattern, compare, ref bufferIn, ref status);
        }

        int IGenericBlockDevice.WriteRandom(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int commandCount, int sectorSize, int seed, bool verify, byte[] dataPattern, ref byte[] status)
        {
            byte[] bufferIn = new byte[0];
            return _Random("Write", port, portHandle, transferLenMin, transferLenMax, lbaMin, lbaMax, commandCount, sectorSize, seed, verify, dataPattern, false, ref bufferIn, ref status);
        }

        int IGenericBlockDevice.ReadRandom(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int commandCount, int sectorSize, int seed, bool verify, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status)
        {
            return _Random("Read", port, portHandle, transferLenMin, transferLenMax, lbaMin, lbaMax, commandCount, sectorSize, seed, verify, dataPattern, compare, ref bufferIn, ref status);
        }

        #endregion

        #region Media access

        /// <summary>
        /// The same seed and arguments give the same sequence of LBAs and lengths, so a run can be
        /// repeated exactly.
        /// </summary>
        private int _Random(string operation, int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int commandCount, int sectorSize, int seed, bool verify, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status)
        {
            // Random.Next throws if transferLenMin is greater than transferLenMax once both are
            // raised to at least 1.
            Random random = new Random(seed);
            int retVal = 0;
            // Stops after commandCount transfers or at the first non-zero result, which is then
            // returned with its status.
            for (int i = 0; i < commandCount && retVal == 0; i++)
            {
                // A transfer may end on lbaMax but not past it; a range shorter than the length
                // shortens it.
                int length = (int)Math.Min((UInt64)random.Next(Math.Max(1, transferLenMin), Math.Max(1, transferLenMax) + 1), lbaMax - lbaMin + 1);
                // Counts the start LBAs at which a transfer of this length still ends on or before
                // lbaMax, plus one. NextDouble is below 1, so the added offset stays below span -
                // 1. For example, with lbaMin 100, lbaMax 199 and length 16, span is 85 and lba is
                // at most 184, and 184 + 16 - 1 = 199.
                UInt64 span = lbaMax >= lbaMin ? lbaMax - lbaMin - (UInt64)length + 2 : 1;
                UInt64 lba = lbaMin + (UInt64)(random.NextDouble() * span);
                retVal = _Transfer(operation, port, portHandle, lba, length, sectorSize, verify, dataPattern, compare, ref bufferIn, ref status);
                _Progress(operation, lbaMin, lbaMax, lba, true);
            }
            // Sends the final event with lbaMax even when the loop stopped early on an error.
            _Progress(operation, lbaMin, lbaMax, lbaMax, false);
            return retVal;
        }

        /// <summary>
        /// Transfers of transferLen sectors from lbaMin to lbaMax (or back), leaving skipCount
        /// sectors between transfers.
        /// </summary>
        private int _Sequential(string operation, int port, int portHandle, int transferLen, UInt64 lbaMin, UInt64 lbaMax, int sectorSize, bool reverse, bool verify, int skipCount, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status)
        {
            // A transferLen below 1 is treated as 1, and a negative skipCount as 0.
            int length = Math.Max(1, transferLen);
            UInt64 step = (UInt64)(length + Math.Max(0, skipCount));
            // Start LBAs are lbaMin plus multiples of step, up to lbaMax. For example, lbaMin 0,
            // lbaMax 89, length 16 and skip 4 give step 20 and starts 0, 20, 40, 60, 80.
            var starts = Enumerable.Range(0, (int)((lbaMax - lbaMin) / step) + 1).Select(i => lbaMin + (UInt64)i * step);
            int retVal = 0;
            // Reverse visits the same starts in descending order, so the transfers cover the same
            // ranges either way.
            foreach (UInt64 lba in reverse ? starts.Reverse() : starts)
            {
                // Shortens the last transfer so it ends on lbaMax. In the example above, the start
                // at 80 gets min(16, 10) = 10 sectors.
                int count = (int)Math.Min((UInt64)length, lbaMax - lba + 1);
                retVal = _Transfer(operation, port, portHandle, lba, count, sectorSize, verify, dataPattern, compare, ref bufferIn, ref status);
                _Progress(operation, lbaMin, lbaMax, lba, true);
                if (retVal != 0)
                {
                    break;
                }
            }
            // The closing event reports the end the run moved toward: lbaMin when reversed,
            // otherwise lbaMax.
            _Progress(operation, lbaMin, lbaMax, reverse ? lbaMin : lbaMax, false);
            return retVal;
        }

        /// <summary>
        /// One read or write of count sectors. A write sends the pattern repeated over the
        /// sectors; verify reads a write back, and compare checks read data against the pattern.
        /// A mismatch returns 2 with MISCOMPARE sense data in status.
        /// </summary>
        private int _Transfer(string operation, int port, int portHandle, UInt64 lba, int count, int sectorSize, bool verify, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status)
        {
            // The expected data is built for every transfer: it is the data a write sends and the
            // reference a read compares against.
            byte[] expected = _Fill(dataPattern, count * sectorSize);
            int retVal;
            if (operation == "Write")
            {
                var write = (WriteSectors_DMA_to_devHandle)Marshal.GetDelegateForFunctionPointer(
                    WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "WriteSectors_DMA_to_devHandle"), typeof(WriteSectors_DMA_to_devHandle));
                retVal = write(port, portHandle, lba, (UInt32)count, (UInt32)sectorSize, expected, status);
                // After a write, verify alone decides whether the read-back is compared, whatever
                // compare was passed in.
                compare = verify;
                if (retVal != 0 || !verify)
                {
                    return retVal;
                }
            }
            var read = (ReadSectors_DMA_to_devHandle)Marshal.GetDelegateForFunctionPointer(
                WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "ReadSectors_DMA_to_devHandle"), typeof(ReadSectors_DMA_to_devHandle));
            // A fresh buffer for each transfer, so after a multi-transfer run the caller's
            // bufferIn holds only the last transfer's data.
            bufferIn = new byte[count * sectorSize];
            retVal = read(port, portHandle, lba, (UInt64)count, (UInt64)sectorSize, bufferIn, status);
            // Data is compared only when the read itself returned 0, so a failed read keeps the
            // library's own sense data.
            if (retVal == 0 && compare && !bufferIn.SequenceEqual(expected))
            {
                // MISCOMPARE, MISCOMPARE DURING VERIFY OPERATION
                status[0] = 0x70;
                // Fixed-format sense data: sense key at byte 2, additional length 10 at byte 7,
                // ASC and ASCQ at bytes 12-13. Status must hold at least 14 bytes.
                status[2] = 0x0E;
                status[7] = 10;
                status[12] = 0x1D;
                status[13] = 0x00;
                retVal = 2;
            }
            return retVal;
        }

        /// <summary>
        /// Repeats the pattern from its start across the buffer. For example, pattern AA 55 with
        /// length 5 gives AA 55 AA 55 AA.
        /// </summary>
        private static byte[] _Fill(byte[] pattern, int length)
        {
            byte[] data = new byte[length];
            // A null or empty pattern leaves the buffer all zeros.
            if (pattern != null && pattern.Length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    data[i] = pattern[i % pattern.Length];
                }
            }
            return data;
        }

        /// <summary>
        /// The null-conditional call makes an event with no subscribers a no-op.
        /// </summary>
        private void _Progress(string operation, UInt64 lbaMin, UInt64 lbaMax, UInt64 lba, bool inProgress)
        {
            OnReadWriteProgressChanged?.Invoke(operation, lbaMin, lbaMax, lba, inProgress);
        }

        #endregion

        #region CSILib Prototypes
        /// <summary>
        /// Cdecl signatures for the three exports. Each byte[] is marshalled as a pointer to its
        /// first element, with lengths passed separately.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int ScsiPassThrough_to_devHandle(Int32 handle, Int32 dev_handle, byte[] cdb, Int32 cdb_len, Int32 data_in, byte[] buf_out, Int32 out_len, byte[] buf_in, Int32 in_len, byte[] status_buf);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int WriteSectors_DMA_to_devHandle(Int32 handle, Int32 dev_handle, UInt64 start_LBA, UInt32 num_sectors, UInt32 sector_size, byte[] data_pattern, byte[] status_buf);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int ReadSectors_DMA_to_devHandle(Int32 handle, Int32 dev_handle, UInt64 start_LBA, UInt64 num_sectors, UInt64 sector_size, byte[] buf_in, byte[] status_buf);
        #endregion
    }
}
