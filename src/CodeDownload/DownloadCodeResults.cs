/*
 * Carries a code-download outcome: firmware version, target device, duration and untyped status.
 */
namespace ObsaTec.CodeDownload
{
    public struct DownloadCodeResults
    {
        public string FirmwareVersion;
        public TestDevice Device;
        public double Duration;
        public object Status;
    }
}
