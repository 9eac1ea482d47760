/*
 * Builds the bytes of one Erase method call on the row given by invokingUid, all inside the
 * constructor. The token stream is wrapped in a DataSubpacket, that in a Packet carrying the
 * session numbers, and that in this ComPacket's Payload, so Payload and PayloadLength are final
 * once construction ends.
 */
using ObsaTec.Helpers;
using ObsaTec.TCG.DataEncoding;
using ObsaTec.Types;

namespace ObsaTec.TCG
{
    public class EraseBand : ComPacket
    {
        private DataSubpacket _datasubpacket;

        private Packet _packet = new Packet();

        public EraseBand(ushort comId, byte[] hsn, byte[] tsn, TableDefaultRowUID invokingUid)
        {
            Name = "Erase " + invokingUid.Name;
            // The call names invokingUid and MethodIdUID.ERASE as 8-byte atoms and gives an empty
            // argument list, then ends with end-of-data and a list of three zero bytes.
            DataBuffer buffer = new DataBuffer(new CallToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 8, invokingUid)) +
                                    new DataBuffer(new ShortAtom(true, false, 8, MethodIdUID.ERASE)) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndOfDataToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new byte[3]) +
                                    new DataBuffer(new EndListToken());

            _datasubpacket = SubpacketCreator.Make<DataSubpacket>((byte[])buffer);

            _packet.Session = Utils.CombineByteArrays(tsn, 4, hsn, 4, 8);
            _packet.SeqNumber = 0;
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
            _packet.Payload = _datasubpacket.Pack();
            _packet.PayloadLength = (uint)_packet.Payload.Length;

            ComID = comId;
            ComIDExtension = 0;
            OutstandingData = 0;
            MinTransfer = 0;
            Payload = _packet.Pack();
            PayloadLength = (uint)Payload.Length;
        }
    }
}
