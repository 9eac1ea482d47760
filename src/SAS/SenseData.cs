using System;
using ObsaTec.Properties;
using ObsaTec.Translation;

namespace ObsaTec.SAS
{
    /// <summary>
    /// SCSI sense data at the start of a status buffer (or a REQUEST SENSE answer): fixed format
    /// (70h/71h: key at byte 2, ASC 12, ASCQ 13, FRU 14, sense-key specific 15-17) or descriptor
    /// format (72h/73h: key at byte 1, ASC 2, ASCQ 3).
    /// </summary>
    public class SenseData : ObsaTec.Types.DeviceError
    {
        public SenseData(byte[] statusBuffer) : base(statusBuffer)
        {
        }

        private bool IsDescriptorFormat { get { return (_Byte(0) & 0x7F) >= 0x72; } }

        private byte _Byte(int index)
        {
            return _statusBuffer != null && index < _statusBuffer.Length ? _statusBuffer[index] : (byte)0;
        }

        public byte SenseKey { get { return (byte)(_Byte(IsDescriptorFormat ? 1 : 2) & 0x0F); } }

        public string SK { get { return SenseKey.ToString("X2"); } }
        public string ASC { get { return _Byte(IsDescriptorFormat ? 2 : 12).ToString("X2"); } }
        public string ASCQ { get { return _Byte(IsDescriptorFormat ? 3 : 13).ToString("X2"); } }
        public string FRU { get { return (IsDescriptorFormat ? 0 : _Byte(14)).ToString("X2"); } }

        /// <summary>
        /// A sense key other than NO SENSE.
        /// </summary>
        public override bool HasError { get { return SenseKey != 0; } }

        /// <summary>
        /// The sense data's own length: 8 bytes plus the additional sense length.
        /// </summary>
        public int SenseDataLength { get { return Math.Min(8 + _Byte(7), _statusBuffer == null ? 0 : _statusBuffer.Length); } }

        /// <summary>
        /// The progress indication of the sense-key specific bytes, in percent (0 when not valid).
        /// </summary>
        public int GetProgress()
        {
            if (IsDescriptorFormat || (_Byte(15) & 0x80) == 0)
            {
                return 0;
            }
            return ((_Byte(16) << 8) | _Byte(17)) * 100 / 65536;
        }

        public override string ToString()
        {
            string text = string.Format("Sense Key={0}h ASC={1}h ASCQ={2}h FRU={3}h", SK, ASC, ASCQ, FRU);
            string name = new XSense(Resources.scsisensecodes).GetDescriptiveName(SK + ASC + ASCQ);
            if (!string.IsNullOrEmpty(name))
            {
                text += " (" + name + ")";
            }
            return text;
        }
    }
}
