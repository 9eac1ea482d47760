/*
 * Builds ComPackets that write a new PIN into a C_PIN row with one ENTERPRISE_SET call. SetNewSID
 * picks the row from an AuthorityUID, while the other three classes are fixed to the BandMaster0,
 * BandMaster1 or EraseMaster PIN row. Apart from that choice, all four build the same token
 * stream, with the PIN column named in a 3-byte short atom and the PIN bytes in a medium atom.
 * Each constructor nests the stream in a DataSubpacket, then in a Packet carrying the session
 * numbers, then in the ComPacket Payload.
 */
using ObsaTec.Helpers;
using ObsaTec.TCG.DataEncoding;
using ObsaTec.Types;

namespace ObsaTec.TCG
{
    /// <summary>
    /// Sets a new PIN in the C_PIN row of the given authority.
    /// Method = Set
    /// Where = PIN
    /// </summary>
    public sealed class SetNewSID : ComPacket
    {
        private DataSubpacket _datasubpacket;

        /// <summary>
        /// UID of the C_PIN row picked from the authority, sent as the 8-byte invoking atom of the
        /// call.
        /// </summary>
        private byte[] _invokingUid;

        private Packet _packet = new Packet();

        /// <summary>
        /// Tests the authority against SID, BANDMASTER_0, BANDMASTER_1 and ERASEMASTER in turn,
        /// setting _invokingUid on the first match; everything after that is the same for each of
        /// the four.
        /// </summary>
        public SetNewSID(ushort comId, AuthorityUID authority, byte[] hsn, byte[] tsn, byte[] pin)
        {
            if (authority == AuthorityUID.SID)
            {
                _invokingUid = (byte[])TableDefaultRowUID.C_PIN_SID;
            }
            else if (authority == AuthorityUID.BANDMASTER_0)
            {
                _invokingUid = (byte[])TableDefaultRowUID.C_PIN_BM0_PIN;
            }
            else if (authority == AuthorityUID.BANDMASTER_1)
            {
                _invokingUid = (byte[])TableDefaultRowUID.C_PIN_BM1_PIN;
            }
            else if (authority == AuthorityUID.ERASEMASTER)
            {
                _invokingUid = (byte[])TableDefaultRowUID.C_PIN_EM_PIN;
            }

            // The argument list holds an empty list, then a list wrapping one list that holds the
            // single PIN name/value pair; the three EndList tokens after it close the pair list,
            // the wrapper and the argument list, and a list of three zero bytes follows
            // end-of-data. The 3 is the UTF-8 length of "PIN", and the medium atom's length is
            // pin.Length, so a 32-byte PIN is sent as 32 data bytes after the medium atom header.
            DataBuffer buffer = new DataBuffer(new CallToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 8, _invokingUid)) +
                                    new DataBuffer(new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_SET)) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new StartNameToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 3, "PIN".ToByteArray(System.Text.Encoding.UTF8))) +
                                    new DataBuffer(new MediumAtom(true, false, (ushort)pin.Length, pin)) +
                                    new DataBuffer(new EndNameToken()) +

                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndListToken()) +

                                    new DataBuffer(new EndOfDataToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new byte[3]) +
                                    new DataBuffer(new EndListToken());

            // The subpacket's packed bytes, not the raw token stream, become the packet payload
            // below.
            _datasubpacket = SubpacketCreator.Make<DataSubpacket>((byte[])buffer);

            // The session is tsn followed by hsn.
            _packet.Session = Utils.CombineByteArrays(tsn, 4, hsn, 4, 8);
            // Sequence number, acknowledgement type and acknowledgement stay zero or NONE, as in
            // SetBand1Locks, SetMethod and EraseBand.
            _packet.SeqNumber = 0;
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
            _packet.Payload = _datasubpacket.Pack();
            // Packet.Pack writes PayloadLength as stored, so it is set right after Payload from
            // that array's length.
            _packet.PayloadLength = (uint)_packet.Payload.Length;

            // comId is the only ComPacket header value taken from the caller; the extension,
            // outstanding-data and minimum-transfer fields are zero.
            ComID = comId;
            ComIDExtension = 0;
            OutstandingData = 0;
            MinTransfer = 0;
            // The packet is packed once here, so any change to _packet after this line never
            // reaches Payload.
            Payload = _packet.Pack();
            PayloadLength = (uint)Payload.Length;
        }
    }

    /// <summary>
    /// Sets the PIN to be used for BandMaster0
    /// </summary>
    public sealed class SetNewBandMaster0Pin : ComPacket
    {
        private DataSubpacket _datasubpacket;

        private Packet _packet = new Packet();

        /// <summary>
        /// Always targets the C_PIN_BM0_PIN row, in the session that hsn and tsn name, as
        /// SetNewSID does.
        /// </summary>
        public SetNewBandMaster0Pin(ushort comId, byte[] hsn, byte[] tsn, byte[] pin)
        {
            // Each of the four PIN classes repeats this list nesting, so a change to the argument
            // layout has to be made in all of them.
            DataBuffer buffer = new DataBuffer(new CallToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 8, TableDefaultRowUID.C_PIN_BM0_PIN)) +
                                    new DataBuffer(new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_SET)) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new StartNameToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 3, "PIN".ToByteArray(System.Text.Encoding.UTF8))) +
                                    new DataBuffer(new MediumAtom(true, false, (ushort)pin.Length, pin)) +
                                    new DataBuffer(new EndNameToken()) +

                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndListToken()) +

                                    new DataBuffer(new EndOfDataToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new byte[3]) +
                                    new DataBuffer(new EndListToken());

            // As in SetNewSID, the subpacket's packed bytes become the packet payload.
            _datasubpacket = SubpacketCreator.Make<DataSubpacket>((byte[])buffer);

            // The session is tsn followed by hsn, as in the BandMaster1 and EraseMaster PIN
            // classes. The Session setter splits them into TSN and HSN.
            _packet.Session = Utils.CombineByteArrays(tsn, 4, hsn, 4, 8);
            // Zero sequence and acknowledgement values, the same as in SetNewSID.
            _packet.SeqNumber = 0;
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
            _packet.Payload = _datasubpacket.Pack();
            // Payload must be assigned first, since this length is read from it.
            _packet.PayloadLength = (uint)_packet.Payload.Length;

            // Only comId comes from the caller; the other ComPacket header values stay zero.
            ComID = comId;
            ComIDExtension = 0;
            OutstandingData = 0;
            MinTransfer = 0;
            // Packing happens once here, so _packet must be finished before this line.
            Payload = _packet.Pack();
            PayloadLength = (uint)Payload.Length;
        }
    }

    /// <summary>
    /// Sets the PIN to be used for BandMaster1
    /// </summary>
    public sealed class SetNewBandMaster1Pin : ComPacket
    {
        private DataSubpacket _datasubpacket;

        private Packet _packet = new Packet();

        /// <summary>
        /// Always targets the C_PIN_BM1_PIN row, in the session that hsn and tsn name, as
        /// SetNewSID does.
        /// </summary>
        public SetNewBandMaster1Pin(ushort comId, byte[] hsn, byte[] tsn, byte[] pin)
        {
            // Same layout as SetNewBandMaster0Pin apart from the invoking row; the medium atom
            // length is pin.Length, so a 16-byte PIN carries 16 data bytes.
            DataBuffer buffer = new DataBuffer(new CallToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 8, TableDefaultRowUID.C_PIN_BM1_PIN)) +
                                    new DataBuffer(new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_SET)) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new StartNameToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 3, "PIN".ToByteArray(System.Text.Encoding.UTF8))) +
                                    new DataBuffer(new MediumAtom(true, false, (ushort)pin.Length, pin)) +
                                    new DataBuffer(new EndNameToken()) +

                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndListToken()) +

                                    new DataBuffer(new EndOfDataToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new byte[3]) +
                                    new DataBuffer(new EndListToken());

            // The subpacket's packed bytes become the packet payload below.
            _datasubpacket = SubpacketCreator.Make<DataSubpacket>((byte[])buffer);

            // The session is tsn followed by hsn, as in the other PIN classes.
            _packet.Session = Utils.CombineByteArrays(tsn, 4, hsn, 4, 8);
            // Zero sequence and acknowledgement values, as in the other PIN classes.
            _packet.SeqNumber = 0;
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
            _packet.Payload = _datasubpacket.Pack();
            // Set from Payload just above, because Packet.Pack writes the stored length without
            // measuring Payload.
            _packet.PayloadLength = (uint)_packet.Payload.Length;

            // comId is the only ComPacket header value taken from the caller.
            ComID = comId;
            ComIDExtension = 0;
            OutstandingData = 0;
            MinTransfer = 0;
            // The packet is packed once here; later changes to _packet never reach Payload.
            Payload = _packet.Pack();
            PayloadLength = (uint)Payload.Length;
        }
    }

    /// <summary>
    /// Sets the PIN to be used for EraseMaster
    /// </summary>
    public sealed class SetNewEraseMasterPin : ComPacket
    {
        private DataSubpacket _datasubpacket;

        private Packet _packet = new Packet();

        /// <summary>
        /// Always targets the C_PIN_EM_PIN row, in the session that hsn and tsn name, as
        /// SetNewSID does.
        /// </summary>
        public SetNewEraseMasterPin(ushort comId, byte[] hsn, byte[] tsn, byte[] pin)
        {
            // Same layout as the other PIN classes, with C_PIN_EM_PIN as the invoking row; the
            // name atom's 3 must stay equal to the UTF-8 length of "PIN".
            DataBuffer buffer = new DataBuffer(new CallToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 8, TableDefaultRowUID.C_PIN_EM_PIN)) +
                                    new DataBuffer(new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_SET)) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new StartNameToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 3, "PIN".ToByteArray(System.Text.Encoding.UTF8))) +
                                    new DataBuffer(new MediumAtom(true, false, (ushort)pin.Length, pin)) +
                                    new DataBuffer(new EndNameToken()) +

                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndListToken()) +

                                    new DataBuffer(new EndOfDataToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new byte[3]) +
                                    new DataBuffer(new EndListToken());

            // The packed subpacket, not the raw tokens, becomes _packet.Payload below.
            _datasubpacket = SubpacketCreator.Make<DataSubpacket>((byte[])buffer);

            // The session is tsn followed by hsn, as in the two BandMaster PIN classes, split into
            // TSN and HSN by the Session setter.
            _packet.Session = Utils.CombineByteArrays(tsn, 4, hsn, 4, 8);
            // Sequence number, acknowledgement type and acknowledgement stay zero or NONE.
            _packet.SeqNumber = 0;
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
            _packet.Payload = _datasubpacket.Pack();
            // PayloadLength follows Payload here, since Pack writes the stored length as is.
            _packet.PayloadLength = (uint)_packet.Payload.Length;

            // Only comId is taken from the caller; the remaining ComPacket header values are zero.
            ComID = comId;
            ComIDExtension = 0;
            OutstandingData = 0;
            MinTransfer = 0;
            // Payload is taken from the finished packet, and PayloadLength then counts those
            // bytes.
            Payload = _packet.Pack();
            PayloadLength = (uint)Payload.Length;
        }
    }
}
