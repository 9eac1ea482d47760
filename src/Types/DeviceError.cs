/*
 * Base for device status results: keeps the status bytes as given, and subclasses decide whether
 * they show an error.
 */
namespace ObsaTec.Types
{
    public abstract class DeviceError
    {
        protected byte[] _statusBuffer;
        public abstract bool HasError { get; }
        public byte[] RawData {
            get { return _statusBuffer; }
        }
        public DeviceError(byte[] statusBuffer)
        {
            _statusBuffer = statusBuffer;
        }
    }
}
