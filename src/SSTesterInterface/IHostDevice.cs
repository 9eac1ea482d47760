/*
 * Defines a host-adapter contract: initialise to list adapters, set a log level, reset a port,
 * query status and revision, turn status codes into text, and unload. Each call returns an int
 * code.
 */
namespace SSTesterInterface
{
    public enum LOG_LEVEL
    {
        LEVEL_INFO = 0,
        LEVEL_DEBUG = 1,
        LEVEL_WARNING = 2,
        LEVEL_ERROR = 3,
        LEVEL_NONE = 0xFFFF
    }

    interface IHostDevice
    {
        LOG_LEVEL LogLevel { get; }
        int Init(ref string[] hbas, ref byte[] status);
        int SetLogLevel(LOG_LEVEL logLevel);
        int Reset(string port, ref byte[] status);
        int Unload();
        int GetStatus(int inLen, ref byte[] bufferIn, ref byte[] status);
        int GetRevision(ref string revision, ref byte[] status);
        string GetErrorString(int status);
        string GetDeviceName(int devId);
    }
}
