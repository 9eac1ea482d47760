/*
 * Extends the generic block-device contract with SCSI commands. Each method addresses a device by
 * port and portHandle, returns an int code and fills a caller-supplied status buffer by ref.
 * Commands that read data take an expected inLen and a ref bufferIn; commands that send data take
 * an outLen and bufferOut. Execute sends any command block, with dataIn choosing the transfer
 * direction.
 */
namespace SSTesterInterface
{
    interface ISasDevice : IGenericBlockDevice
    {
        int Inquiry(int port, int portHandle, bool enableVPD, int pageCode, int inLen, ref byte[] bufferIn, ref byte[] status);
        int ReadCapacity(int port, int portHandle, int inLen, ref byte[] bufferIn, ref byte[] status);
        /// <summary>
        /// Parameters is passed by ref, so an implementation may replace the array the caller
        /// holds.
        /// </summary>
        int FormatUnit(int port, int portHandle, int formatPI, bool longListHdrs, bool cmpList, int defectListFmt, ref byte[] parameters, ref byte[] status);
        int ModeSelect(int port, int portHandle, bool pageFmt, bool savePages, ref byte[] parameters, ref byte[] status);
        int ModeSense(int port, int portHandle, bool longLBA, bool disableBlkDescriptor, int pageControl, int pageCode, int subpageCode, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status);
        int LogSelect(int port, int portHandle, bool pcReset, bool savePages, int pageControl, int pageCode, int subpageCode, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status);
        int LogSense(int port, int portHandle, bool savePages, int pageControl, int pageCode, int subpageCode, int parameterCode, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status);
        int ReadDefect(int port, int portHandle, bool getPList, bool getGList, int defectListFmt, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status);
        /// <summary>
        /// WriteBuffer and ReadBuffer share one signature; Mode, bufferId and offset choose the
        /// buffer and the position within it.
        /// </summary>
        int WriteBuffer(int port, int portHandle, int Mode, int bufferId, int offset, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status);
        int ReadBuffer(int port, int portHandle, int Mode, int bufferId, int offset, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status);
        int RequestSense(int port, int portHandle, int descFmt, int inLen, ref byte[] bufferIn, ref byte[] status);
        int ReceiveDiag(int port, int portHandle, bool pageCodeValid, int pageCode, int inLen, ref byte[] bufferIn, ref byte[] status);
        /// <summary>
        /// Unlike the other methods that send data, parameters here is passed by value; only status
        /// is by ref.
        /// </summary>
        int SendDiag(int port, int portHandle, bool selfTestEnable, int selfTestCode, bool pageFormat, bool deviceOffline, bool unitOffline, byte[] parameters, ref byte[] status);
        int TestUnitReady(int port, int portHandle, ref byte[] status);
        int Execute(int port, int portHandle, bool dataIn, byte[] command, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status);
    }
}
