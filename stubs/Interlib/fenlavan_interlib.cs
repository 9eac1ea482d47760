// Stands in for: fenlavan_interlib, the vendor's per-product managed library: the SAS dump trace
// (fenlavan_interlib_api.getDumpTrace) and the SATA security erase parameters, which are passed to
// sndk_interlib_api.sanitize.
//
// It answers from the drive folders (see SimulatedDrive.cs). File of a drive folder used here:
//   dumptrace.hex  getDumpTrace returns its bytes; without it the status is -222 (no dump trace),
//                  as sndk_interlib_api.getDumpTraceStatus reports.

using Interlib;

namespace fenlavan_interlib
{
    /// <summary>
    /// Derives from the common erase parameters, so sanitize takes both kinds.
    /// </summary>
    public class INTERLIB_FENLAVAN_ERASE_PARAMETERS : sndk_interlib.INTERLIB_SNDK_ERASE_PARAMETERS
    {
        public bool isMasterPassword;
    }

    public class fenlavan_interlib_api
    {
        /// <summary>
        /// buffer is replaced by the dump trace; on failure it is left as it was.
        /// </summary>
        public int getDumpTrace(int portHandle, ref byte[] buffer)
        {
            byte[] data;
            int status = SimulatedDrive.ReadHex(portHandle, "dumptrace.hex", out data);
            if (status == InterlibStatus.Success)
            {
                buffer = data;
            }
            return status == InterlibStatus.NotSupported ? InterlibStatus.NoDumpTrace : status;
        }
    }
}
