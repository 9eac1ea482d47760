using System;
using ObsaTec.Properties;
using ObsaTec.Translation;

namespace ObsaTec.SATA
{
    /// <summary>
    /// The ATA outcome in a status buffer: the device-to-host register FIS at offset 20 (Status
    /// at 22, Error at 23, LBA 24-26, Count 32-33). Bytes 0-19 may carry SCSI sense data from a
    /// translating HBA.
    /// </summary>
    public class AtaError : ObsaTec.Types.DeviceError
    {
        private const int _FIS = 20;
        private const byte _ERR = 0x01;
        private const byte _DF = 0x20;

        public AtaError(byte[] statusBuffer) : base(statusBuffer)
        {
        }

        private byte _Byte(int index)
        {
            return _statusBuffer != null && index < _statusBuffer.Length ? _statusBuffer[index] : (byte)0;
        }

        public string Status { get { return _Byte(_FIS + 2).ToString("X2"); } }
        public string Error { get { return _Byte(_FIS + 3).ToString("X2"); } }

        /// <summary>
        /// ERR or DF in the status register, or a sense key in the sense bytes.
        /// </summary>
        public override bool HasError
        {
            get { return (_Byte(_FIS + 2) & (_ERR | _DF)) != 0 || (_Byte(2) & 0x0F) != 0; }
        }

        public int StatusDataLength { get { return _statusBuffer == null ? 0 : _statusBuffer.Length; } }

        public override string ToString()
        {
            string text = string.Format("Status={0}h Error={1}h", Status, Error);
            try
            {
                string name = new XSense(Resources.ataerrorcodes).GetDescriptiveName(Status + Error);
                if (!string.IsNullOrEmpty(name))
                {
                    text += " (" + name + ")";
                }
            }
            catch (Exception)
            {
                // No description table: the registers alone are shown.
            }
            return text;
        }
    }
}
