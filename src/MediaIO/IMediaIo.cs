/*
 * Defines the inputs and results for media read and write tests. There are random and sequential
 * access parameters, and a result holding device, status, duration and transfer rate.
 */
using ObsaTec.Types;

namespace ObsaTec.MediaIO {
    public struct MediaIoResults {
        public TestDevice Device;
        public object Status;
        public double Duration;
        public double TransferRate;
    }

    /// <summary>
    /// A class, unlike the sequential struct, so assigning it shares one instance rather than
    /// copying the fields.
    /// </summary>
    public class RandomAccessParameters {
        /// <summary>
        /// LBA and transfer bounds are held as strings, not numbers.
        /// </summary>
        public string MinLBA, MaxLBA;
        public string MinXfer, MaxXfer;
        public string AccessType;
        public int CommandCount;
        public bool EnableDataCompare;
        public byte[] DataPattern;
    }

    public struct SequentialAccessParameters {
        public string MinLBA, MaxLBA;
        public string MinXfer, MaxXfer;
        public string AccessType;
        public bool Reverse;
        public string SkipCount;
        public bool EnableDataCompare;
        public byte[] DataPattern;
    }
}
