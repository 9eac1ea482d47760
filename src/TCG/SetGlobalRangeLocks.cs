/*
 * Builds a ComPacket that sets the global locking range's ReadLockEnabled, WriteLockEnabled,
 * ReadLocked and WriteLocked columns from the four booleans in one Set call. The call is packed
 * through a data subpacket and a packet tagged with the session numbers.
 */
using System.Text;
using ObsaTec.Helpers;
using ObsaTec.Types;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    public sealed class SetGlobalRangeLocks : ComPacket
    {
        private DataSubpacket _datasubpacket = null;

        private Packet _packet = new Packet();

        public SetGlobalRangeLocks(ushort comId,
                                    byte[] hsn,
                                    byte[] tsn,
                                    bool readLockEnabled,
                                    bool writeLockEnabled,
                                    bool readLocked,
                                    bool writeLocked)
        {
            this.Name = "Global Range Locks";
            DataBuffer token = new CallToken();
            token += new ShortAtom(true, false, 8, TableDefaultRowUID.LOCKING_GLOBAL_RANGE);
            token += new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_SET);
            // The arguments are an empty list followed by a list that holds one list of name/value
            // pairs, the same layout SetBand1 uses.
            token += new StartListToken();
            token += new StartListToken();
            token += new EndListToken();
            token += new StartListToken();
            token += new StartListToken();
            token += new StartNameToken();
            token += new ShortAtom(true, false, 15, "ReadLockEnabled".ToByteArray(Encoding.UTF8));
            // Each boolean is sent as a tiny atom of 0 or 1 through Convert.ToByte.
            token += new TinyAtom(false, System.Convert.ToByte(readLockEnabled));
            token += new EndNameToken();
            token += new StartNameToken();
            // At 0x10, or 16 bytes, WriteLockEnabled exceeds the 15-byte limit of a short atom's
            // 4-bit length, so it needs a medium atom. The other names are 15, 10 and 11 bytes and
            // fit in short atoms.
            token += new MediumAtom(true, false, 0x10, "WriteLockEnabled".ToByteArray(Encoding.UTF8));
            token += new TinyAtom(false, System.Convert.ToByte(writeLockEnabled));
            token += new EndNameToken();
            token += new StartNameToken();
            token += new ShortAtom(true, false, 10, "ReadLocked".ToByteArray(Encoding.UTF8));
            token += new TinyAtom(false, System.Convert.ToByte(readLocked));
            token += new EndNameToken();
            token += new StartNameToken();
            token += new ShortAtom(true, false, 11, "WriteLocked".ToByteArray(Encoding.UTF8));
            token += new TinyAtom(false, System.Convert.ToByte(writeLocked));
            token += new EndNameToken();
            token += new EndListToken();
            token += new EndListToken();
            token += new EndListToken();
            token += new EndOfDataToken();
            token += new StartListToken();
            // Three zero bytes form the method status list after the end-of-data token.
            token += new DataBuffer(new byte[3]);
            token += new EndListToken();

            _datasubpacket = SubpacketCreator.Make<DataSubpacket>(
                    token);

            _packet.Session = Utils.CombineByteArrays(tsn, 4, hsn, 4, 8);
            _packet.SeqNumber = 0;
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
            // Lengths are read only after each layer is packed, so a change to the tokens above
            // updates them without further edits.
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
