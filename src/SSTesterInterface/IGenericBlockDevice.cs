using System;

namespace SSTesterInterface
{
    /// <summary>
    /// Every command returns an int and reports detail through the ref status buffer. isSata
    /// returns 1, 0 or a negative error, so test for a value below zero before treating it as a
    /// bool.
    /// </summary>
    interface IGenericBlockDevice
    {
        /******
         * 
         * Generic Block Device Commands
         * 
         *****/
        int Discover(string hbaAddress, int timeOut, ref byte[] discoveredDevices, ref byte[] status);
        /// <summary>
        /// This fnuction returns 1 if true, 0 if false, otherwise it returns an error value less than 0 for an error
        /// </summary>
        
        int isSata(int port, int portHandle);

        /// <summary>
        /// Wrapper function for a SCSI Write Sequential command.  This function returns the disconnect time in the buffer status.
        /// </summary>
        ///
        int WriteSequential(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int sectorSize, bool reverse, bool verify, int skipCount, byte[] dataPattern, ref byte[] status);
        /// <summary>
        /// Wrapper function for a SCSI Read Sequential command.  This function returns the disconnect time in the buffer status.
        /// </summary>
        ///
        int ReadSequential(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int sectorSize, bool reverse, bool verify, int skipCount, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status);
        /// <summary>
        /// Wrapper function for a SCSI Write Random command.  This function returns the disconnect time in the buffer status.
        /// </summary>
        ///
        int WriteRandom(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int commandCount, int sectorSize, int seed, bool verify, byte[] dataPattern, ref byte[] status);
        /// <summary>
        /// Wrapper function for a SCSI Read Random command.  This function returns the disconnect time in the buffer status.
        /// </summary>
        ///
        int ReadRandom(int port, int portHandle, int transferLenMin, int transferLenMax, UInt64 lbaMin, UInt64 lbaMax, int commandCount, int sectorSize, int seed, bool verify, byte[] dataPattern, bool compare, ref byte[] bufferIn, ref byte[] status);

        /// <summary>
        /// This reset targets a port and handle, unlike IHostDevice.Reset, which takes a port
        /// string. postDelay is passed through unchanged.
        /// </summary>
        int Reset(int port, int portHandle, int postDelay, ref byte[] status);
        /// <summary>
        /// Wrapper function for a SCSI Download Microcode
        /// </summary>
        int DownloadMicrocode(int port, int portHandle, int mode, int offset, byte[] fileBuffer, int transferLen, ref byte[] status);
    }
}
