/*
 * Holds one packet header and its payload and converts both ways: Pack writes the fields in a
 * fixed order, and the byte-array constructor reads them back through _Parse, then also decodes
 * the payload as a subpacket. The 8-byte Session stays in step with TSN and HSN, since setting
 * Session re-reads both numbers and setting either number writes its four bytes back into Session.
 * Pack writes PayloadLength as stored rather than measuring Payload, so callers keep the two in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObsaTec.Helpers;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    public class Packet
    {
        private uint _tsn;

        private uint _hsn;

        private byte[] _session = new byte[8];

        public byte[] Session
        {
            get
            {
                return _session;
            }

            set
            {
                // The caller's array is kept as is, so later TSN or HSN writes change it in place;
                // it needs eight bytes for the reads at offsets 0 and 4.
                _session = value;
                _tsn = Unpack.ToUInt32(_session, 0);
                _hsn = Unpack.ToUInt32(_session, 4);
            }
        }

        public uint TSN
        {
            get
            {
                return _tsn;
            }

            set
            {
                _tsn = value;
                // Writes bytes 0 to 3 of the current Session array; the HSN setter writes bytes 4
                // to 7.
                Array.Copy(_tsn.ToByteArray(), 0, Session, 0, 4);
            }
        }

        public uint HSN
        {
            get
            {
                return _hsn;
            }

            set
            {
                _hsn = value;
                Array.Copy(_hsn.ToByteArray(), 0, Session, 4, 4);
            }
        }

        public uint SeqNumber { get; set; }

        public byte[] Reserved { get; set; }

        public AckType AckType { get; set; }

        public UInt32 Acknowledgement { get; set; }

        public UInt32 PayloadLength { get; set; }

        public byte[] Payload { get; set; }

        public Subpacket Subpacket { get; set; }

        public Packet()
        {
            // Session keeps its zeroed 8-byte initializer, so TSN and HSN can be set without
            // assigning Session first.
            Reserved = new byte[2];
        }

        public Packet(byte[] session, uint seqNum, AckType ackType, uint ack, byte[] payloadData)
        {
            Reserved = new byte[2];

            Session = session;
            SeqNumber = seqNum;
            AckType = ackType;
            Acknowledgement = ack;

            PayloadLength = (uint)payloadData.Length;
            Payload = payloadData;
        }

        public Packet(uint tperSn, uint hostSn, uint seqNum, AckType ackType, uint ack, byte[] payloadData)
        {
            Reserved = new byte[2];

            TSN = tperSn;
            HSN = hostSn;
            SeqNumber = seqNum;
            AckType = ackType;
            Acknowledgement = ack;

            PayloadLength = (uint)payloadData.Length;
            Payload = payloadData;
        }

        public Packet(byte[] data)
        {
            _Parse(data);
        }

        public byte[] Pack()
        {
            List<byte> result = new List<byte>();

            result.AddRange(Session);
            result.AddRange(SeqNumber.ToByteArray());
            result.AddRange(Reserved);
            result.AddRange(((ushort)AckType).ToByteArray());
            result.AddRange(Acknowledgement.ToByteArray());
            // _Parse reads these fields at offsets 0, 8, 12, 14, 16 and 20, with the payload from
            // 24, so both methods must keep the same order.
            result.AddRange(PayloadLength.ToByteArray());
            result.AddRange(Payload);

            return result.ToArray();
        }

        private void _Parse(byte[] data)
        {
            Session = data.Take(8).ToArray();
            SeqNumber = Unpack.ToUInt32(data, 8);
            Reserved = data.Skip(12).Take(2).ToArray();
            AckType = (AckType)Unpack.ToUInt16(data, 14);
            Acknowledgement = Unpack.ToUInt32(data, 16);
            PayloadLength = Unpack.ToUInt32(data, 20);
            Payload = data.Skip(24).Take((int)PayloadLength).ToArray();
            Subpacket = SubpacketCreator.ParseSubpacket(Payload);
        }
    }
}
