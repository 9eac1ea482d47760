using System;
using System.Collections.Generic;
using System.Linq;
using ObsaTec.Helpers;

namespace ObsaTec.TCG
{
    /// <summary>
    /// A TCG ComPacket: a 20-byte header (4 reserved bytes, ComID, ComID extension, outstanding
    /// data, minimum transfer and length, all big-endian) followed by the payload, one Packet.
    /// </summary>
    public class ComPacket
    {
        private const int _HEADER_LENGTH = 20;

        public string Name { get; set; }

        public ushort ComID { get; set; }

        public ushort ComIDExtension { get; set; }

        public uint OutstandingData { get; set; }

        public uint MinTransfer { get; set; }

        public uint PayloadLength { get; set; }

        public byte[] Payload { get; set; }

        /// <summary>
        /// The payload's packet; null when the ComPacket carries no payload.
        /// </summary>
        public Packet Packet { get; protected set; }

        public ComPacket()
        {
            Payload = new byte[0];
        }

        /// <summary>
        /// Parses a ComPacket received from the drive.
        /// </summary>
        public ComPacket(byte[] data)
        {
            ComID = Unpack.ToUInt16(data, 4);
            ComIDExtension = Unpack.ToUInt16(data, 6);
            OutstandingData = Unpack.ToUInt32(data, 8);
            MinTransfer = Unpack.ToUInt32(data, 12);
            PayloadLength = Unpack.ToUInt32(data, 16);
            Payload = data.Skip(_HEADER_LENGTH).Take((int)PayloadLength).ToArray();
            if (PayloadLength > 0)
            {
                Packet = new Packet(Payload);
            }
        }

        public byte[] Pack()
        {
            List<byte> result = new List<byte>(new byte[4]);
            result.AddRange(ComID.ToByteArray());
            result.AddRange(ComIDExtension.ToByteArray());
            result.AddRange(OutstandingData.ToByteArray());
            result.AddRange(MinTransfer.ToByteArray());
            result.AddRange(PayloadLength.ToByteArray());
            result.AddRange(Payload);
            return result.ToArray();
        }

        /// <summary>
        /// Pack() padded with zeros to a whole number of blocks (at least one).
        /// </summary>
        public byte[] Pack(int blockSize)
        {
            byte[] packed = Pack();
            int blocks = Math.Max(1, (packed.Length + blockSize - 1) / blockSize);
            byte[] result = new byte[blocks * blockSize];
            packed.CopyTo(result, 0);
            return result;
        }
    }
}
