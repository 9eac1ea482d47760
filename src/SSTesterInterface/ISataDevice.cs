/*
 * Extends the generic block-device contract with ATA commands. Each addresses a port and
 * portHandle, returns an int code and fills a status buffer by ref. Execute takes raw register
 * fields (feature, count, the three LBA bytes, device and command) to issue any ATA command.
 * SetAtaDataMode and GetAtaDataMode write and read an int mode.
 */
namespace SSTesterInterface
{
    interface ISataDevice : IGenericBlockDevice
    {
        int Identify(int port, int portHandle, ref byte[] dataBuffer, ref byte[] status);
        int Idle(int port, int portHandle, bool immediate, ref byte[] status);
        int Standby(int port, int portHandle, bool immediate, ref byte[] status);
        int SecurityErase(int port, int portHandle, bool enhancedMode, bool useMasterPwd, byte[] password, ref byte[] status);
        /// <summary>
        /// Argument order differs from SecurityErase: here password comes before useMasterPwd.
        /// </summary>
        int SecurityUnlock(int port, int portHandle, byte[] password, bool useMasterPwd, ref byte[] status);
        int SetFeatures(int port, int portHandle, int featureField, int countField, int lbal, int lbam, int lbah, ref byte[] status);
        int SmartReadData(int port, int portHandle, int inLen, ref byte[] bufferIn, ref byte[] status);
        int SmartReadThreshold(int port, int portHandle, int inLen, ref byte[] bufferIn, ref byte[] status);
        int Execute(int port, int portHandle, bool dataIn, int feature, int count, int lbal, int lbam, int lbah, int device, int command, int outLen, ref byte[] bufferOut, int inLen, ref byte[] bufferIn, ref byte[] status);
        void SetAtaDataMode(int mode);
        int GetAtaDataMode();
    }
}
