/*
 * Requests and decodes the settings of a table row. GetLockingSettings encodes a Get call on the
 * given row and packs it into a ComPacket. GetLockingSettingsResults takes the reply and requires
 * a data subpacket. It cuts the payload into name/value pairs by walking the encoded tokens, and
 * its ToString lists the pairs one per line.
 */
using System.Text;
using System.Collections.Generic;
using System.Linq;
using ObsaTec.Helpers;
using ObsaTec.Types;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    public sealed class GetLockingSettings : ComPacket
    {
        private DataSubpacket _datasubpacket = null;

        private Packet _packet = new Packet();

        public GetLockingSettings(ushort comId,
                                    byte[] hsn,
                                    byte[] tsn,
                                    TableDefaultRowUID invokingUid)
        {
            this.Name = invokingUid.Name+" Settings";

            DataBuffer token = new CallToken();
            token += new ShortAtom(true, false, 8, invokingUid);
            token += new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_GET);
            token += new StartListToken();
            // The argument is an empty inner list, so no start or end column is named.
            token += new StartListToken();
            token += new EndListToken();
            token += new EndListToken();
            token += new EndOfDataToken();
            token += new StartListToken();
            token += new DataBuffer(new byte[3]);
            token += new EndListToken();

            _datasubpacket = SubpacketCreator.Make<DataSubpacket>(
                    token);

            _packet.Session = Utils.CombineByteArrays(tsn, 4, hsn, 4, 8);
            _packet.SeqNumber = 0;
            _packet.AckType = AckType.NONE;
            _packet.Acknowledgement = 0;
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

    public sealed class GetLockingSettingsResults : ComPacket
    {
        DataSubpacket _datasubpacket = null;
        public TcgNameValuePair[] Parameters { get; private set; }

        private Packet _packet = new Packet();

        public GetLockingSettingsResults(byte[] data) :
            base(data)
        {
            if (base.Packet.Subpacket is DataSubpacket)
            {
                _Parse((DataSubpacket)base.Packet.Subpacket);
            }
            else
            {
                throw new System.ApplicationException("Locking Settings results ComPacket is the wrong type.");
            }
        }

        private void _Parse(DataSubpacket dataSubpacket)
        {
            // Each pass finds the next start-name token at or after i, then the end-name token
            // after it. It copies both tokens and everything between them into one
            // TcgNameValuePair. The scan stops when no start-name token remains or when i reaches
            // the payload length.
            int i = 0;
            List<TcgNameValuePair> parameters = new List<TcgNameValuePair>();

            while (i < dataSubpacket.PayloadLength)
            {
                int startNameTokenLoc = _IndexOfToken(dataSubpacket.Payload, new StartNameToken(), i);

                if (startNameTokenLoc == -1)
                {
                    break;
                }

                int endNameTokenLoc = _IndexOfToken(dataSubpacket.Payload, new EndNameToken(), startNameTokenLoc);
                i = endNameTokenLoc;

                byte[] t = new byte[endNameTokenLoc - startNameTokenLoc + 1];
                System.Array.Copy(dataSubpacket.Payload, startNameTokenLoc, t, 0, t.Length);

                parameters.Add(new TcgNameValuePair(t));
            }

            Parameters = parameters.ToArray();
        }

        /// <summary>
        /// Finds the first token equal to the given byte at or after start. It steps over whole
        /// atoms by their header, so bytes inside atom data are never compared. Headers below 0x80
        /// are one-byte tiny atoms. Headers 0x80 to 0xBF are short atoms with a 4-bit length, so
        /// 0xA3 advances 4. Headers 0xC0 to 0xDF are medium atoms with an 11-bit length, so
        /// 0xD0,0x10 advances 18. Headers 0xE0 to 0xEF are long atoms with a 24-bit length. Other
        /// bytes are one-byte tokens. Returns -1 when nothing matches.
        /// </summary>
        internal static int _IndexOfToken(byte[] payload, byte token, int start)
        {
            int j = start;
            while (j < payload.Length)
            {
                byte b = payload[j];
                if (b == token) return j;
                if (b < 0x80) j += 1;
                else if (b < 0xC0) j += 1 + (b & 0x0F);
                else if (b < 0xE0) j += 2 + (((b & 0x07) << 8) | payload[j + 1]);
                else if (b < 0xF0) j += 4 + ((payload[j + 1] << 16) | (payload[j + 2] << 8) | payload[j + 3]);
                else j += 1;
            }
            return -1;
        }

        public override string ToString()
        {
            if (Parameters.Length == 0)
            {
                return "No Parameters Found!";
            }

            System.Text.StringBuilder s = new System.Text.StringBuilder();

            // Each line shows the name padded to 30 characters, then the value converted to its
            // ValueType. A null value prints as empty, and ChangeType throws if the conversion is
            // impossible.
            for (int c = 0; c < Parameters.Length; c++)
            {
                string str = string.Empty;

                if (Parameters[c].Value == null)
                {
                    str = string.Empty;
                }
                else
                {
                    str = System.Convert.ToString(System.Convert.ChangeType(Parameters[c].Value, Parameters[c].ValueType));
                }

                s.AppendFormat("{0,-30} = {1}", Parameters[c].Name, str);
                s.AppendLine();
            }

            return s.ToString();
        }
    }
}
