/*
 * Builds a ComPacket that asks the device to authenticate an authority with a PIN. The constructor
 * encodes the method call as tokens and wraps them in a data subpacket. It places that subpacket
 * in a packet tagged with the session numbers, then stores the packed packet as this ComPacket's
 * payload.
 */
using System.Text;
using ObsaTec.Helpers;
using ObsaTec.Types;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    public sealed class AuthenticateAs : ComPacket
    {
        private DataSubpacket _datasubpacket = null;

        private Packet _packet = new Packet();

        public AuthenticateAs(ushort comId,
                               byte[] pin,
                               AuthorityUID authority,
                               byte[] hsn,
                               byte[] tsn)
        {
            DataBuffer token = new CallToken();
            token += new ShortAtom(true, false, 8, SpecialPurposeUID.SPUID);
            token += new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_AUTHENTICATE);
            token += new StartListToken();
            token += new ShortAtom(true, false, 8, authority);
            token += new StartNameToken();
            token += new ShortAtom(true, false, 9, "Challenge".ToByteArray(Encoding.UTF8));
            // The PIN goes in a medium atom whose declared length is the PIN's byte count cast to
            // ushort.
            token += new MediumAtom(true, false, (ushort)pin.Length, pin);
            token += new EndNameToken();
            token += new EndListToken();
            token += new EndOfDataToken();
            token += new StartListToken();
            // The method status list is three zero bytes, placed after the end-of-data token.
            token += new DataBuffer(new byte[3]);
            token += new EndListToken();
            
            _datasubpacket = SubpacketCreator.Make<DataSubpacket>(
                    token);

            _packet.Session = Utils.CombineByteArrays(tsn, 4, hsn, 4, 8);
            _packet.SeqNumber = 0;
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
            // Each layer is packed after its fields are set, and its length is then read from the
            // packed bytes, so every length matches what is sent.
            _packet.Payload = _datasubpacket.Pack();
            _packet.PayloadLength = (uint)_packet.Payload.Length;

            base.ComID = comId;
            base.ComIDExtension = 0;
            base.OutstandingData = 0;
            base.MinTransfer = 0;
            base.Payload = _packet.Pack();
            base.PayloadLength = (uint)base.Payload.Length;
        }

    }
}
