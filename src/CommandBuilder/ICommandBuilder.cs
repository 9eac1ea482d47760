/*
 * Pairs the input for one device command with its result. The input holds the command, the bytes
 * to send and the expected reply length. The result holds the device, status, duration and
 * received bytes.
 */
using ObsaTec.Types;
using ObsaTec.CustomClasses;

namespace ObsaTec.CommandBuilder
{
    public struct DeviceCommandParameters
    {
        public ACommand Command;
        public byte[] DataOutBuffer;
        /// <summary>
        /// Number of bytes expected back from the device; the received bytes come back in
        /// DeviceCommandResults.DataInBuffer.
        /// </summary>
        public int DataInLength;
        public string CommandSet;
    }

    public struct DeviceCommandResults
    {
        public TestDevice Device;
        public object Status;
        public double Duration;
        public byte[] DataInBuffer;
    }
}
