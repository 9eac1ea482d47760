/*
 * Implements host-level HBA operations by looking up exports in the native library that LsiDll
 * selects. Most methods branch on the global HBA type. For LSI, SetLogLevel, GetErrorString and
 * GetDeviceName return at once, and Init calls a no-argument Initialize. For the other type, Init
 * passes the log path and the level held in _logLevel. SetLogLevel updates _logLevel, so calling
 * it before Init changes the level that Init hands to the native library.
 */
using ObsaTec.AppLogging;
using ObsaTec.CustomClasses;
using System;
using System.Runtime.InteropServices;
using System.Text;
using SSTesterInterface;

namespace ObsaTec.HBAs.LSI
{
    public class LsiHostDevice : IHostDevice
    {
        public const String WINDOWS_DLL_FILENAME = "lsidll.dll";
        public const String WINDOWS_SMARTLIB_DLL_FILENAME = "OSVInterLib.dll";
        public const String LINUX_DLL_FILENAME = "liblsidll.so.1";
        private LsiDll _lsiDll;
        /// <summary>
        /// Starts at LEVEL_INFO. It changes only through SetLogLevel on the non-LSI path.
        /// </summary>
        private LOG_LEVEL _logLevel;
        /// <summary>
        /// When true, Init does not touch the native library and reports HBA "0".
        /// </summary>
        public Boolean _VirtualMode = false;
        /// <summary>
        /// Buffer size passed to the native GetErrorString as its length limit.
        /// </summary>
        private int _errorStringLen = 256;
        /// <summary>
        /// Buffer size for GetDeviceName. The native export receives no length, unlike
        /// GetErrorString.
        /// </summary>
        private int _devNameLen = 80;


        public LsiHostDevice()
        {
            _lsiDll = new LsiDll();
            //Default smart library log level is enabled as Info.
            _logLevel = LOG_LEVEL.LEVEL_INFO;
        }

        #region DLL Method Wrappers

		public LOG_LEVEL LogLevel
        {
            get { return _logLevel; }
        }

        /// <summary>
        /// Always returns 0. The native Initialize result is written as text into hbas[0] instead,
        /// so hbas must already have at least one element or the assignment throws.
        /// </summary>
        int IHostDevice.Init(ref string[] hbas, ref byte[] status)
        {   
            if (_VirtualMode == true)
            {
                hbas[0] = "0";
                return 0;
            }

            int status_int = -1;

            if (DeviceDllTypes.HBA == DllVendors.HbaTypes.LSI)
            {
                var initializePtr = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "Initialize");
                var Initialize = (Initialize)Marshal.GetDelegateForFunctionPointer(initializePtr, typeof(Initialize));
                status_int = Initialize();
            }
            else
            {
                // Both branches bind the export named Initialize, but with different signatures
                // depending on which library is loaded.
                var initializePtr = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "Initialize");
                var ESSDLib_Initialize = (ESSDLib_Initialize)Marshal.GetDelegateForFunctionPointer(initializePtr, typeof(ESSDLib_Initialize));

                status_int = ESSDLib_Initialize(LogFile.GetSmartLibLogPath(), (int)LogLevel);
            }
            hbas[0] = Convert.ToString(status_int);

            return 0;
        }

        int IHostDevice.SetLogLevel(LOG_LEVEL logLevel)
        {
            if (DeviceDllTypes.HBA == DllVendors.HbaTypes.LSI)
            {
                return 0;
            }

            var smartLogLevelPtr = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "SetLogLevel");
            var SmartSetLogLevel = (SetLogLevel)Marshal.GetDelegateForFunctionPointer(smartLogLevelPtr, typeof(SetLogLevel));
            // _logLevel is updated before the native call, so it holds the new level even when
            // that call fails.
            _logLevel = logLevel;
            return SmartSetLogLevel((int)logLevel);
        }

        int IHostDevice.Reset(string port, ref byte[] status)
        {
            int portInt = 0;

            // A non-numeric port returns -1 without loading or calling the native library. status
            // is never written.
            if (Int32.TryParse(port, out portInt))
            {
                var softResetPortPtr = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "ResetPort");
                var softResetPort = (ResetPort)Marshal.GetDelegateForFunctionPointer(softResetPortPtr, typeof(ResetPort));

                return softResetPort(portInt);
            }
            else
            {
                return -1;
            }
        }

        int IHostDevice.Unload()
        {
            // Does not call LsiDll.Unload, so the native library stays loaded.
            return -1;
        }

        int IHostDevice.GetStatus(int inLen, ref byte[] bufferIn, ref byte[] status)
        {
            throw new NotSupportedException();
        }

        int IHostDevice.GetRevision(ref string revision, ref byte[] status)
        {
            throw new NotSupportedException();
        }

        string IHostDevice.GetErrorString(int status)
        {
            if (DeviceDllTypes.HBA == DllVendors.HbaTypes.LSI)
            {
                return String.Empty;
            }

            var SmartGetErrorString = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "GetErrorString");
            var GetErrorString = (GetErrorString)Marshal.GetDelegateForFunctionPointer(SmartGetErrorString, typeof(GetErrorString));

            byte[] errorArray = new byte[_errorStringLen];
            GetErrorString(status, errorArray, (UInt32)_errorStringLen);
            // The whole 256-byte buffer is decoded, and Trim removes NULs only at the ends. Any
            // text after an embedded NUL stays in the result.
            String errorStr = Encoding.UTF8.GetString(errorArray);

            return errorStr.Trim('\0');

        }

        string IHostDevice.GetDeviceName(int devId)
        {
            if (DeviceDllTypes.HBA == DllVendors.HbaTypes.LSI)
            {
                return string.Empty;
            }

            var SmartGetDeviceName = WindowsNativeMethods.GetProcAddress(_lsiDll.GetDllPtr(), "GetDeviceName");
            var GetDeviceName = (GetDeviceName)Marshal.GetDelegateForFunctionPointer(SmartGetDeviceName, typeof(GetDeviceName));

            byte[] devNameArray = new byte[_devNameLen];
            GetDeviceName(devId, devNameArray);
            String devNameStr = Encoding.UTF8.GetString(devNameArray);
            String result = devNameStr.Trim('\0');
            // Trim leaves inner NULs, so the name is cut at the first one. Example: "SSD\0x\0\0"
            // trims to "SSD\0x" and becomes "SSD".
            if (result.IndexOf('\0') != -1)
            {
                result = result.Substring(0, result.IndexOf('\0'));
            }

            return result;
        }
        #endregion

        #region LSILib Prototypes
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int Initialize();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SetLogLevel(int logLevel);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int ResetPort(int port);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int Terminate(int numPorts);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int ESSDLib_Initialize(string logFilePath, int logLevel);
        #endregion
        #region CSILib Prototypes
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void GetErrorString(int status, byte[] statusString, UInt32 size);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void GetDeviceName(int dev_id, byte[] statusString);
        #endregion
    }
}
