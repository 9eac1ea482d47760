/*
 * Builds a ComPacket that closes a session. Its data subpacket holds only the end-of-session
 * token, and it travels in a packet whose session field combines tsn and hsn.
 */
using System;
using ObsaTec.Types;

namespace ObsaTec.TCG
{
    public sealed class EndSession : ComPacket
    {
        private static readonly byte _ENDOFSESSIONTOKEN = 0xFA;

        DataSubpacket _datasubpacket = null;
        Packet _packet = new Packet();

        public EndSession(ushort comId,
                          byte[] hsn,
                          byte[] tsn)
        {
            _datasubpacket = SubpacketCreator.Make<DataSubpacket>(new byte[] 
            {
                _ENDOFSESSIONTOKEN
            });

            int hsnLength = hsn.Length;
            int tsnLength = tsn.Length;

            byte[] TperSessionNumber;
            byte[] HostSessionNumber;
            byte[] SessionId = new byte[8]; // 8 being the return of the length of the two bytes arrays

            TperSessionNumber = new byte[4];
            HostSessionNumber = new byte[4];
            // Each number is right-aligned in four bytes, so a two-byte hsn of 0x10,0x01 becomes
            // 0,0,0x10,0x01. An input longer than four bytes gives a negative offset, and CopyTo
            // throws.
            hsn.CopyTo(HostSessionNumber, HostSessionNumber.Length - hsnLength);
            tsn.CopyTo(TperSessionNumber, TperSessionNumber.Length - tsnLength);

            // The session field is tsn in bytes 0 to 3, followed by hsn in bytes 4 to 7.
            TperSessionNumber.CopyTo(SessionId, 0);
            HostSessionNumber.CopyTo(SessionId, 4);

            _packet.Session = SessionId;
            _packet.SeqNumber = 0;          // Seq Numbers always 0 if no ACKS are used.
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
            _packet.PayloadLength = (uint)16;
            _packet.Payload = _datasubpacket.Pack();

            base.ComID = comId;
            base.ComIDExtension = 0;
            base.OutstandingData = 0;
            base.MinTransfer = 0;
            base.PayloadLength = (uint)40;
            base.Payload = _packet.Pack();
        }
    }
}
