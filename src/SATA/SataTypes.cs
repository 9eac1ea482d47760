/*
 * Holds the result of an ATA Identify (raw data, device, duration, status) and the options for a
 * Read Log Ext request.
 */
using ObsaTec.CustomClasses;
using SSTesterInterface;

namespace ObsaTec.SATA {
    public struct IdentifyResults {
        public byte[] IdentifyData;
        public TestDevice Device;
        public double Duration;
        public object Status;
    }

    public struct ReadLogExtParameters {
        public int LogAddress;
        public int PageNumber;
        public int PageCount;
        public int Feature;
        public bool UnlockRequired;
    }
}
