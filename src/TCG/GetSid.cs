/*
 * Builds a ComPacket that reads the PIN column of one credential row, chosen from the authority
 * passed in. It uses a Get call whose cell range starts and ends at the PIN column.
 */
using System.Text;
using ObsaTec.Helpers;
using ObsaTec.Types;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    public sealed class GetSid : ComPacket
    {
        DataSubpacket _datasubpacket = null;
        byte[] _invokingUid;
        Packet _packet = new Packet();

        public GetSid(ushort comId,
                      AuthorityUID authority,
                      byte[] hsn,
                      byte[] tsn)
        {
            // Maps each supported authority to its credential row: SID reads the MSID row, and the
            // two band masters and the erase master read their own rows. Any other authority
            // leaves _invokingUid null.
            if (authority == AuthorityUID.SID)
            {
                _invokingUid = TableDefaultRowUID.C_PIN_MSID;
            }
            else if (authority == AuthorityUID.BANDMASTER_0)
            {
                _invokingUid = TableDefaultRowUID.C_PIN_BM0_PIN;
            }
            else if (authority == AuthorityUID.BANDMASTER_1)
            {
                _invokingUid = TableDefaultRowUID.C_PIN_BM1_PIN;
            }
            else if (authority == AuthorityUID.ERASEMASTER)
            {
                _invokingUid = TableDefaultRowUID.C_PIN_EM_PIN;
            }

            DataBuffer token = new CallToken();
            token += new ShortAtom(true, false, 8, _invokingUid);
            token += new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_GET);
            token += new StartListToken();
            token += new StartListToken();
            token += new StartNameToken();
            // Each name's declared atom length must equal its UTF-8 byte count: 11 for
            // startColumn, 3 for PIN and 9 for endColumn. Changing a name means changing its
            // length too.
            token += new ShortAtom(true, false, 11, "startColumn".ToByteArray(Encoding.UTF8));
            token += new ShortAtom(true, false, 3, "PIN".ToByteArray(Encoding.UTF8));
            token += new EndNameToken();
            token += new StartNameToken();
            token += new ShortAtom(true, false, 9, "endColumn".ToByteArray(Encoding.UTF8));
            token += new ShortAtom(true, false, 3, "PIN".ToByteArray(Encoding.UTF8));
            token += new EndNameToken();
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
            // The packet and ComPacket lengths here are fixed values, 76 and 20 + 80, not computed
            // from the packed bytes the way AuthenticateAs computes them.
            _packet.PayloadLength = 76;
            _packet.Payload = _datasubpacket.Pack();

            base.ComID = comId;
            base.ComIDExtension = 0;
            base.OutstandingData = 0;
            base.MinTransfer = 0;
            base.PayloadLength = (uint)(20 + 80);
            base.Payload = _packet.Pack();
        }
    }
}
