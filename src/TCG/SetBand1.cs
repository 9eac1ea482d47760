/*
 * Builds a ComPacket that sets locking band 1's start, length, read lock-enable and write
 * lock-enable columns in one Set call. The call is wrapped in a data subpacket, which goes in a
 * packet tagged with the session numbers, which becomes this ComPacket's payload.
 */
using System.Text;
using ObsaTec.Helpers;
using ObsaTec.Types;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    public class SetBand1 : ComPacket
    {
        private DataSubpacket _datasubpacket = null;

        private Packet _packet = new Packet();

        public SetBand1(ushort comId,
                                    byte[] hsn,
                                    byte[] tsn,
                                    ulong rangeStart,
                                    ulong rangeLength,
                                    bool readLockEnabled,
                                    bool writeLockEnabled)
        {
            this.Name = "Set Band1 Start and Size";

            DataBuffer token = new CallToken();
            token += new ShortAtom(true, false, 8, TableDefaultRowUID.LOCKING_BAND_1);
            token += new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_SET);
            token += new StartListToken();
            // The first argument is an empty list. The second holds a single list of name/value
            // pairs for the columns to set.
            token += new StartListToken();
            token += new EndListToken();

            token += new StartListToken();
            token += new StartListToken();
            token += new StartNameToken();
            token += new ShortAtom(true,false,10, "RangeStart".ToByteArray(Encoding.UTF8));
            // Start and length are each encoded as 8-byte atoms with the first constructor flag
            // false, unlike the true used for column names and UIDs.
            token += new ShortAtom(false, false, 8, rangeStart.ToByteArray());
            token += new EndNameToken();
            token += new StartNameToken();
            token += new ShortAtom(true, false, 11, "RangeLength".ToByteArray(Encoding.UTF8));
            token += new ShortAtom(false, false, 8, rangeLength.ToByteArray());
            token += new EndNameToken();
            token += new StartNameToken();
            token += new ShortAtom(true, false, 15, "ReadLockEnabled".ToByteArray(Encoding.UTF8));
            // Convert.ToByte turns each boolean into a tiny atom of 0 or 1.
            token += new TinyAtom(false, System.Convert.ToByte(readLockEnabled));
            token += new EndNameToken();
            token += new StartNameToken();
            // "WriteLockEnabled" is 16 bytes, one more than a short atom's 4-bit length field can
            // hold, so it goes in a medium atom. The 15-byte "ReadLockEnabled" still fits in a
            // short one.
            token += new MediumAtom(true, false, 16, "WriteLockEnabled".ToByteArray(Encoding.UTF8));
            token += new TinyAtom(false, System.Convert.ToByte(writeLockEnabled));
            token += new EndNameToken();
            token += new EndListToken();
            token += new EndListToken();
            token += new EndListToken();
            token += new EndOfDataToken();


            token += new StartListToken();
            // The method status list is three zero bytes.
            token += new DataBuffer(new byte[3]);
            token += new EndListToken();

            _datasubpacket = SubpacketCreator.Make<DataSubpacket>(
                    token);

            _packet.Session = Utils.CombineByteArrays(tsn, 4, hsn, 4, 8);
            _packet.SeqNumber = 0;
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
            // Each payload is packed before its length is read, so each length matches the packed
            // bytes.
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
