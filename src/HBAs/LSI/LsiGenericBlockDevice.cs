/*
 * Implements the generic block-device interface in two ways: by calling exports of the native
 * library that LsiDll selects, or by forwarding to a new LsiSasDevice or LsiSataDevice. Discover,
 * Reset and isSata look up their export by name on every call and invoke it through a Cdecl
 * delegate. The four read and write methods create a fresh LsiSasDevice per call and pass this
 * object's progress callback on to it. DownloadMicrocode first asks isSata for the interface type,
 * then sends the image in chunks, either through the SATA download call or through SAS
 * WriteBuffer.
 */
using ObsaTec.CustomClasses;
using SSTesterInterface;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace ObsaTec.HBAs.LSI
{
    public class LsiGenericBlockDevice : IGenericBlockDevice
    {
        public delegate void ReadWriteProgressChanged(String operation, UInt64 minlba, UInt64 maxlba, UInt64 currentlba, bool inProgress);
        /// <summary>
        /// The current value is combined into each new LsiSasDevice when a read or write starts. A
        /// callback assigned after that point is not seen by the operation already running. A null
        /// value adds nothing.
        /// </summary>
        public ReadWriteProgressChanged OnReadWriteProgressChanged { get; set; }

        /// <summary>
        /// Used only to fetch the native handle. The handles are static in LsiDll, so every
        /// instance resolves exports from the same loaded library.
        /// </summary>
        private LsiDll _lsiDll;

        public LsiGenericBlockDevice()
        {
            _lsiDll = new LsiDll();
        }

        #region DLL Method Wrappers

        /// <summary>
        /// Parses hbaAddress with Int32.Parse, which throws FormatException for a non-numeric
        /// address rather than returning an error code. timeOut and status are not used.
        /// </summary>
        int IGenericBlockDevice.Discover(String hbaAddress, int timeOut, ref byte[] discoveredDevices, ref byte[] status)
        {
            // Fixed 512-byte buffer; the GetDevHandle prototype passes no length to native code.
            byte[] discovered_devices = new byte[512];
            // If the export is missing, GetProcAddress returns zero and
            // GetDelegateForFunctionPointer throws ArgumentNullException.
            var getDevHandle = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "GetDevHandle");
            var getDevHandleDelegate = (GetDevHandle)Marshal.GetDelegateForFunctionPointer(getDevHandle, typeof(GetDevHandle));
            int retVal = getDevHandleDelegate(Int32.Parse(hbaAddress), discovered_devices);

            // The caller's discoveredDevices array is replaced by the new 512-byte buffer rather
            // than filled in place.
            discoveredDevices = discovered_devices;

            return retVal;

        }
        int IGenericBlockDevice.WriteSequential(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int sectorSize, bool reverse,
         bool verify, int skipCount, byte[] dataPattern, ref byte[] status)
        {
            int retVal = -1;
            LsiSasDevice lsiSasDevice = new LsiSasDevice();
            //subscribe to events raised in the ISasDevice interface.
            //chain up subscribers from LsiGenericBlockDevice such that it gets the pass through events.
            lsiSasDevice.OnReadWriteProgressChanged += OnReadWriteProgressChanged;
            // The return code and status come entirely from LsiSasDevice's IGenericBlockDevice
            // implementation; this method only forwards them.
            retVal = ((IGenericBlockDevice)lsiSasDevice).WriteSequential(port, portHandle, transferLenMin, transferLenMax, lbaMin, lbaMax, sectorSize, reverse, verify, skipCount, dataPattern, ref status);
            return retVal;
        }
        int IGenericBlockDevice.ReadSequential(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int sectorSize, bool reverse,
        bool verify, int skipCount, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status)
        {
            int retVal = -1;
            LsiSasDevice lsiSasDevice = new LsiSasDevice();
            //subscribe to events raised in the ISasDevice interface.
            //chain up subscribers from LsiGenericBlockDevice such that it gets the pass through events.
            lsiSasDevice.OnReadWriteProgressChanged += OnReadWriteProgressChanged;
            // Same forwarding as WriteSequential. bufferIn is passed by ref, so the SAS device may
            // hand back a different array holding the data read.
            retVal = ((IGenericBlockDevice)lsiSasDevice).ReadSequential(port, portHandle, transferLenMin, transferLenMax, lbaMin, lbaMax, sectorSize, reverse, verify, skipCount,
                dataPattern, compare, ref bufferIn, ref status);
            return retVal;
        }

        int IGenericBlockDevice.WriteRandom(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int commandCount, int sectorSize,
        int seed, bool verify, byte[] dataPattern, ref byte[] status)
        {
            int retVal = -1;
            LsiSasDevice lsiSasDevice = new LsiSasDevice();
            //subscribe to events raised in the ISasDevice interface.
            //chain up subscribers from LsiGenericBlockDevice such that it gets the pass through events.
            lsiSasDevice.OnReadWriteProgressChanged += OnReadWriteProgressChanged;
            // Random-write forwarding. commandCount and seed reach LsiSasDevice unchanged.
            retVal = ((IGenericBlockDevice)lsiSasDevice).WriteRandom(port, portHandle, transferLenMin, transferLenMax, lbaMin, lbaMax, commandCount, sectorSize, seed, verify, dataPattern, ref status);
            return retVal;
        }


        int IGenericBlockDevice.ReadRandom(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int commandCount, int sectorSize,
        int seed, bool verify, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status)
        {
            int retVal = -1;
            LsiSasDevice lsiSasDevice = new LsiSasDevice();
            //subscribe to events raised in the ISasDevice interface.
            //chain up subscribers from LsiGenericBlockDevice such that it gets the pass through events.
            lsiSasDevice.OnReadWriteProgressChanged += OnReadWriteProgressChanged;
             // Random-read forwarding. bufferIn and status are passed by ref straight through.
             retVal = ((IGenericBlockDevice)lsiSasDevice).ReadRandom(port, portHandle, transferLenMin, transferLenMax, lbaMin, lbaMax, commandCount, sectorSize, seed,
             verify, dataPattern, compare, ref bufferIn, ref status);
            return retVal;
        }

        /// <summary>
        /// Calls SoftReset_to_devHandle with status as the native status buffer. Thread.Sleep takes
        /// postDelay in milliseconds: 0 skips the wait, -1 blocks forever, and any other negative
        /// value throws ArgumentOutOfRangeException.
        /// </summary>
        int IGenericBlockDevice.Reset(int port, int portHandle, int postDelay, ref byte[] status)
        {
            var SmartReset = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "SoftReset_to_devHandle");
            var SoftReset_to_devHandle = (SoftReset_to_devHandle)Marshal.GetDelegateForFunctionPointer(SmartReset, typeof(SoftReset_to_devHandle));
            int retVal = -1;


            retVal = SoftReset_to_devHandle(port, portHandle, status);

            // The wait happens only after a reset that returned 0, so a failed reset returns at
            // once.
            if (retVal == 0)
                System.Threading.Thread.Sleep(postDelay);

            return retVal;

        }

        /// <summary>
        /// The image is sent in chunks. For SATA, transferLen counts 512-byte sectors and the
        /// offset advances in sectors. For SAS, transferLen and the offset are both in bytes. Both
        /// paths stop at the first chunk that does not return 0 and return that result.
        /// </summary>
        int IGenericBlockDevice.DownloadMicrocode(int port, int portHandle, int mode, int offset, byte[] fileBuffer, int transferLen, ref byte[] status)
        {
            int fileOffset = offset;
            int retVal = -1;
            // A separate instance is used only to reach isSata. The native handle is static, so it
            // queries the same library this instance would.
            IGenericBlockDevice g = new LsiGenericBlockDevice();
            // Only a result of exactly 1 takes the SATA path. A result of 0 or any other value,
            // including a native error code, goes to the SAS path.
            if (g.isSata(port, portHandle) == 1) //for sata devices
            {
                ISataDevice sataDevice = new LsiSataDevice();
                byte[] fileBytes = new byte[0];
                // Strictly greater than. An image of exactly transferLen*512 bytes or fewer goes
                // out in a single call with transferLen unchanged, even when the image is shorter.
                // transferLen 0 with a non-empty image throws DivideByZeroException in the
                // division below.
                if (fileBuffer.Length > (transferLen * 512))
                {
                    // Example: 2600 bytes with transferLen 2 gives 1024-byte chunks, so numWrites
                    // is 2 and remWrites is 552. Chunks are sent at offset and offset+2, and the
                    // tail at offset+4.
                    int numWrites = (fileBuffer.Length / (transferLen * 512));
                    int remWrites = (fileBuffer.Length % (transferLen * 512));

                    for (int i = 0; i < numWrites; i++)
                    {
                        fileBytes = fileBuffer.Skip(i * transferLen * 512).Take(transferLen * 512).ToArray<byte>();
                        retVal = sataDevice.DownloadMicrocode(port, portHandle, mode, fileOffset, fileBytes, transferLen, ref status);
                        if (retVal != 0)
                            break;
                        fileOffset = fileOffset + transferLen;
                    }

                    // Skipped when a full chunk failed, so retVal keeps that chunk's error code.
                    if (remWrites > 0 && retVal == 0)
                    {
                        fileBytes = fileBuffer.Skip(numWrites * transferLen * 512).Take(remWrites).ToArray<byte>();
                        // The sector count uses integer division. A 552-byte tail is reported as 1
                        // sector while all 552 bytes are passed, and a tail under 512 bytes is
                        // reported as 0.
                        retVal = sataDevice.DownloadMicrocode(port, portHandle, mode, fileOffset, fileBytes, remWrites / 512, ref status);
                    }
                }
                else
                {
                    fileBytes = fileBuffer;
                    retVal = sataDevice.DownloadMicrocode(port, portHandle, mode, fileOffset, fileBytes, transferLen, ref status);
                }
            }
            else //for sas devices
            {
                ISasDevice sasDevice = new LsiSasDevice();
                byte[] fileBytes = new byte[0];
                byte[] dataBytes = new byte[0];

                // Strictly greater than, as on the SATA path. A transferLen of 0 with a non-empty
                // image throws DivideByZeroException.
                if (fileBuffer.Length > transferLen)
                {
                    // Example: 10000 bytes with transferLen 4096 gives two 4096-byte WriteBuffer
                    // calls at offset and offset+4096, then a 1808-byte tail at offset+8192.
                    int numWrites = (fileBuffer.Length / transferLen);
                    int remWrites = (fileBuffer.Length % transferLen);

                    for (int i = 0; i < numWrites; i++)
                    {
                        fileBytes = fileBuffer.Skip((i) * transferLen).Take(transferLen).ToArray<byte>();
                        // Every chunk goes out with the same mode, the constant 0 and an empty
                        // dataBytes array of length 0. Only the data and the running byte offset
                        // change.
                        retVal = sasDevice.WriteBuffer(port, portHandle, mode, 0, fileOffset, transferLen, ref fileBytes, dataBytes.Length, ref dataBytes, ref status);
                        if (retVal != 0)
                            break;
                        fileOffset = fileOffset + transferLen;
                    }

                    if (remWrites > 0 && retVal == 0)
                    {
                        fileBytes = fileBuffer.Skip(numWrites * transferLen).Take(remWrites).ToArray<byte>();
                        retVal = sasDevice.WriteBuffer(port, portHandle, mode, 0, fileOffset, remWrites, ref fileBytes, dataBytes.Length, ref dataBytes, ref status);
                    }
                }
                else
                {
                    fileBytes = fileBuffer;
                    retVal = sasDevice.WriteBuffer(port, portHandle, mode, 0, fileOffset, transferLen, ref fileBytes, dataBytes.Length, ref dataBytes, ref status);
                }

            }

            return retVal;
        }
        #endregion
        /// <summary>
        /// Returns the raw value from Get_Interface_Type_from_devHandle without translating it.
        /// DownloadMicrocode treats only 1 as SATA.
        /// </summary>
        int IGenericBlockDevice.isSata(int port, int portHandle)
        {

            var smartFunctionPointer = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "Get_Interface_Type_from_devHandle");
            var sasOrSataFunctionHandle = (Get_Interface_Type_from_devHandle)Marshal.GetDelegateForFunctionPointer(smartFunctionPointer, typeof(Get_Interface_Type_from_devHandle));


            int retVal = sasOrSataFunctionHandle(port, portHandle);
            return retVal;

        }


        #region CSILib Prototypes
        /// <summary>
        /// Each delegate must match its native export's signature exactly, because
        /// GetDelegateForFunctionPointer does no checking. byte[] arguments are marshalled as
        /// pointers to the array data.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int WriteSectors_DMA_to_devHandle(Int32 handle, Int32 dev_handle, UInt64 start_LBA, UInt32 num_sectors, UInt32 sector_size, byte[] data_pattern, byte[] status_buf);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int ReadSectors_DMA_to_devHandle(Int32 handle, Int32 dev_handle, UInt64 start_LBA, UInt64 num_sectors, UInt64 sector_size, byte[] buf_in, byte[] status_buf);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetDevHandle(Int32 numPorts, byte[] buf_in);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetDrives(Int32 numPorts, byte[] buf_in);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SoftReset_to_devHandle(Int32 handle, Int32 dev_handle, byte[] status_buf);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int DownloadSSDFW_to_devHandle(int handle, Int32 dev_handle, Int32 mode, byte[] file_name, byte[] status_buf);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int isSata_devHandle(Int32 port, Int32 dev_handle);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int Get_Interface_Type_from_devHandle(Int32 handle, Int32 dev_handle);
        #endregion
    }
}
