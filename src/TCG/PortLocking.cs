/*
 * Builds and reads TCG method calls that fetch one column of one table row. GetMethod encodes a
 * call token, the row UID, the Get method UID and a parameter list naming the same column as start
 * and end column, then a data end and a closing list. It wraps that token stream three times: in a
 * data subpacket, in a packet, then in the ComPacket itself, each payload being the packed bytes
 * of the layer inside it. GetMethodResults searches a raw response for the column name and checks
 * that an atom of a known size class follows it. PortLocking holds fixed row UIDs for four ports.
 */
using System;
using System.Linq;
using System.Text;
using ObsaTec.Helpers;

namespace ObsaTec.TCG
{
    public sealed class GetMethod : ComPacket
    {
        private DataSubpacket _datasubpacket = null;
        private Packet _packet = new Packet();

        /// <summary>
        /// columnName must be ASCII. Its length byte is the char count while the data is the UTF-8
        /// bytes. Names under 16 characters go in a short atom, longer ones in a medium atom.
        /// </summary>
        public GetMethod(ushort comId, byte[] hsn, byte[] tsn, DataEncoding.TableDefaultRowUID rowId, string columnName)
        {
            // The stream opens with the call token, the invoking row and the method UID; the
            // nested lists after it carry named startColumn and endColumn pairs that both point at
            // columnName, so exactly one column is requested.
            Types.DataBuffer buff = new Types.DataBuffer(new DataEncoding.CallToken());
            buff += new Types.DataBuffer(new DataEncoding.ShortAtom(true, false, 8, rowId));
            buff += new Types.DataBuffer(new DataEncoding.ShortAtom(true, false, 8, DataEncoding.MethodIdUID.ENTERPRISE_GET));
            buff += new Types.DataBuffer(new DataEncoding.StartListToken());
            buff += new Types.DataBuffer(new DataEncoding.StartListToken());
            buff += new Types.DataBuffer(new DataEncoding.StartNameToken());
            // The length byte is the literal's character count, which equals its UTF-8 byte count
            // only because these names are ASCII.
            buff += new Types.DataBuffer(new DataEncoding.ShortAtom(true, false, (byte)"startColumn".Length, Encoding.UTF8.GetBytes("startColumn")));
            buff += NameAtom(columnName);
            buff += new Types.DataBuffer(new DataEncoding.EndNameToken());
            buff += new Types.DataBuffer(new DataEncoding.StartNameToken());
            buff += new Types.DataBuffer(new DataEncoding.ShortAtom(true, false, (byte)"endColumn".Length, Encoding.UTF8.GetBytes("endColumn")));
            buff += NameAtom(columnName);
            buff += new Types.DataBuffer(new DataEncoding.EndNameToken());
            buff += new Types.DataBuffer(new DataEncoding.EndListToken());
            buff += new Types.DataBuffer(new DataEncoding.EndListToken());
            buff += new Types.DataBuffer(new DataEncoding.EndOfDataToken());
            buff += new Types.DataBuffer(new DataEncoding.StartListToken());
            buff += new Types.DataBuffer(new byte[3]);
            buff += new Types.DataBuffer(new DataEncoding.EndListToken());

            // Append token list and update length
            _datasubpacket =  SubpacketCreator.Make<DataSubpacket>(buff);

            // Make the Packet
            _packet.Session = Helpers.Utils.CombineByteArrays(tsn, 4, hsn, 4, 8);
            // Sequence number and acknowledgement stay zero with no ack type; only the session and
            // the payload carry data.
            _packet.SeqNumber = 0;
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
            // The subpacket is packed before its length is read, so PayloadLength always matches
            // the bytes actually stored.
            _packet.Payload = _datasubpacket.Pack();
            _packet.PayloadLength = (uint)_packet.Payload.Length;

            // Make the ComPacket
            ComID = comId;
            ComIDExtension = 0;
            OutstandingData = 0;
            MinTransfer = 0;
            // The packet must be fully filled in before this Pack call, because its bytes are
            // copied into this payload here and later changes to _packet are not seen.
            Payload = _packet.Pack();
            PayloadLength = (uint)Payload.Length;
        }

        /// <summary>
        /// Under 16 characters the name becomes a short atom whose length byte is the character
        /// count. Otherwise it becomes a two-byte header followed by the UTF-8 bytes: the first
        /// byte is 0xD0 with bits 8 to 10 of the byte count in its low three bits, and the second
        /// byte holds the low eight bits. For a 20-character ASCII name that gives 0xD0 0x14 and
        /// then 20 bytes.
        /// </summary>
        private static Types.DataBuffer NameAtom(string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name);
            if (name.Length < 16)
                return new Types.DataBuffer(new DataEncoding.ShortAtom(true, false, (byte)name.Length, bytes));
            byte[] atom = new byte[bytes.Length + 2];
            atom[0] = (byte)(0xD0 | ((bytes.Length >> 8) & 0x07));
            atom[1] = (byte)(bytes.Length & 0xFF);
            Array.Copy(bytes, 0, atom, 2, bytes.Length);
            return new Types.DataBuffer(atom);
        }
    }

    public sealed class GetMethodResults<T> : ComPacket
    {
        private DataSubpacket _datasubpacket = null;
        private byte[] _COL_STRING = null;
        private Packet _packet = new Packet();

        /// <summary>
        /// The base constructor takes the whole response first. The column name's UTF-8 bytes are
        /// then searched from offset 0, and the byte right after them decides the atom kind, tested
        /// in order: tiny, short, medium. A missing name, an unknown kind or a failed parse each
        /// throw ApplicationException.
        /// </summary>
        public GetMethodResults(byte[] data, string columnName)
            : base(data)
        {
            // Convert column name to a byte array
            _COL_STRING = columnName.ToByteArray(Encoding.UTF8);

            // Find column name in the data
            int idx = data.IndexOfSubList(_COL_STRING, 0);

            // If result found, try to parse it
            if (idx > -1)
            {
                // idx now points at the first byte after the name, where the column value's atom
                // is expected.
                idx += _COL_STRING.Length;
                if (DataEncoding.TinyAtom.IsTinyAtom(data[idx]))
                {
                    DataEncoding.TinyAtom ta;
                    if (!DataEncoding.TinyAtom.TryParse(data[idx], out ta))
                        throw new ApplicationException("Error parsing result.");
                }
                else if (DataEncoding.ShortAtom.IsShortAtom(data[idx]))
                {
                    DataEncoding.ShortAtom sa;
                    // Short and medium atoms are parsed from a copy of everything from idx to the
                    // end, since their header is followed by data bytes; a tiny atom is checked
                    // from its single byte.
                    if (!DataEncoding.ShortAtom.TryParse(data.Skip(idx).Take(data.Length - idx).ToArray(), out sa))
                        throw new ApplicationException("Error parsing result.");
                }
                else if (DataEncoding.MediumAtom.IsMediumAtom(data[idx]))
                {
                    DataEncoding.MediumAtom ma;
                    if (!DataEncoding.MediumAtom.TryParse(data.Skip(idx).Take(data.Length - idx).ToArray(), out ma))
                        throw new ApplicationException("Error parsing result.");
                }
                else
                    throw new ApplicationException("Invalid result length.");
            }
            else
                throw new ApplicationException("Cannot find result in return data!");
        }
    }
}

namespace ObsaTec.TCG.IBM
{
    public class PortLocking
    {
        /// <summary>
        /// These are of the type GetMethod takes as rowId, so any of them can be passed to read a
        /// column of that port's row.
        /// </summary>
        internal static readonly DataEncoding.TableDefaultRowUID DIAGNOSTIC_PORT = new DataEncoding.TableDefaultRowUID("Diagnostic Port", new byte[] { 0, 1, 0, 2, 0, 1, 0, 1 });
        internal static readonly DataEncoding.TableDefaultRowUID FW_DOWNLOAD_PORT = new DataEncoding.TableDefaultRowUID("Firmware Download Port", new byte[] { 0, 1, 0, 2, 0, 1, 0, 2 });
        internal static readonly DataEncoding.TableDefaultRowUID STATE_DUMP_PORT = new DataEncoding.TableDefaultRowUID("Encrypted Statedump Port", new byte[] { 0, 1, 0, 2, 0, 1, 0, 3 });
        internal static readonly DataEncoding.TableDefaultRowUID CHANGE_DEFN_PORT = new DataEncoding.TableDefaultRowUID("ChangeDefn Port", new byte[] { 0, 1, 0, 2, 0, 1, 0, 5 });

        public PortLocking()
        {
        }
    }
}
