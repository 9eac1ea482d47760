/*
 * Builds a ComPacket with one ENTERPRISE_SET call that writes a single named column of any row.
 * The column name is encoded by ColumnNameAtom and the value by Token.ConvertToToken, and the
 * token stream is then wrapped in a DataSubpacket, a Packet with the session numbers, and this
 * object's Payload.
 */
using System;
using System.Text;
using ObsaTec.Helpers;
using ObsaTec.TCG.DataEncoding;
using ObsaTec.Types;

namespace ObsaTec.TCG
{
    public class SetMethod : ComPacket
    {
        private object _value;

        private DataSubpacket _datasubpacket;

        private Packet _packet = new Packet();

        public SetMethod(ushort comId, byte[] hsn, byte[] tsn, TableDefaultRowUID rowId, string columnName, object value)
        {
            // value feeds both Name, through ToString, and the value token, so null is refused
            // before either is built.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            _value = value;
            Name = String.Format("Set {0} = {1}",columnName, value.ToString());
            // Same list nesting as SetBand1Locks, but with one name/value pair. The column name's
            // atom length is its UTF-8 byte count; names over 15 bytes use a medium atom, which
            // holds up to 2047 bytes.
            DataBuffer buffer = new DataBuffer(new CallToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 8, rowId)) +
                                    new DataBuffer(new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_SET)) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new StartNameToken()) +
                                    ColumnNameAtom(columnName) +
                                    new DataBuffer(Token.ConvertToToken(_value)) +
                                    new DataBuffer(new EndNameToken()) +

                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndListToken()) +
                                    new DataBuffer(new EndListToken()) +

                                    new DataBuffer(new EndOfDataToken()) +
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new byte[3]) +
                                    new DataBuffer(new EndListToken());

            _datasubpacket = SubpacketCreator.Make<DataSubpacket>((byte[])buffer);

            // As in the fixed-column Set classes, tsn fills the first four session bytes even
            // though hsn is the earlier parameter.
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

        /// <summary>
        /// Chooses the atom by UTF-8 byte count, not character count: "ReadLocked" is 10 bytes and
        /// gets a 10-byte short atom, while a 20-byte name gets the two header bytes 0xD0 and 0x14.
        /// </summary>
        private static DataBuffer ColumnNameAtom(string columnName)
        {
            // Encoding.UTF8.GetBytes throws ArgumentNullException when columnName is null.
            byte[] nameBytes = Encoding.UTF8.GetBytes(columnName);
            if (nameBytes.Length <= 15)
            {
                return new DataBuffer(new ShortAtom(true, false, (byte)nameBytes.Length, nameBytes));
            }
            // Medium atom header: bits 110, byte flag set, sign clear, then an 11-bit length.
            byte[] atom = new byte[2 + nameBytes.Length];
            // For a 300-byte name (0x12C), 300 >> 8 is 1, so atom[0] is 0xD1 and atom[1] takes the
            // low eight bits, 0x2C.
            atom[0] = (byte)(0xD0 | ((nameBytes.Length >> 8) & 0x07));
            atom[1] = (byte)(nameBytes.Length & 0xFF);
            // The name bytes start at index 2, right after the two header bytes, so the array is
            // exactly two bytes longer than the name.
            Array.Copy(nameBytes, 0, atom, 2, nameBytes.Length);
            return new DataBuffer(atom);
        }
    }
}
