/*
 * Builds a ComPacket holding one ENTERPRISE_SET call on the LOCKING_BAND_1 row that writes its
 * ReadLocked and WriteLocked columns together. The constructor wraps the token stream in a
 * DataSubpacket, that in a Packet with the session numbers, and that in Payload.
 */
using System;
using ObsaTec.Helpers;
using ObsaTec.TCG.DataEncoding;
using ObsaTec.Types;

namespace ObsaTec.TCG
{
    public class SetBand1Locks : ComPacket
    {
        private DataSubpacket _datasubpacket;

        private Packet _packet = new Packet();

        public SetBand1Locks(ushort comId, byte[] hsn, byte[] tsn, bool readLocked, bool writeLocked)
        {
            Name = string.Format("Set Band1 ReadLocked = {0} WriteLocked = {1}", readLocked, writeLocked);
            // The argument list holds an empty list, then a list wrapping one list of two
            // name/value pairs, closed by the three EndList tokens after the second pair. The 10
            // and 11 are the UTF-8 byte counts of the column names and must change with them;
            // Convert.ToByte maps true to 1 and false to 0, so (true, false) sends the values 1
            // and 0.
            DataBuffer buffer = new DataBuffer(new CallToken()) +
                                    new DataBuffer(new ShortAtom(true, false, 8, TableDefaultRowUID.LOCKING_BAND_1)) + 
                                    new DataBuffer(new ShortAtom(true, false, 8, MethodIdUID.ENTERPRISE_SET)) + 
                                    new DataBuffer(new StartListToken()) +

                                    new DataBuffer(new StartListToken()) + 
                                    new DataBuffer(new EndListToken()) + 
                                    new DataBuffer(new StartListToken()) + 

                                    new DataBuffer(new StartListToken()) + 
                                    new DataBuffer(new StartNameToken()) + 
                                    new DataBuffer(new ShortAtom(true, false, 10, "ReadLocked".ToByteArray(System.Text.Encoding.UTF8))) + 
                                    new DataBuffer(new TinyAtom(false, Convert.ToByte(readLocked))) + 
                                    new DataBuffer(new EndNameToken()) + 

                                    new DataBuffer(new StartNameToken()) + 
                                    new DataBuffer(new ShortAtom(true, false, 11, "WriteLocked".ToByteArray(System.Text.Encoding.UTF8))) + 
                                    new DataBuffer(new TinyAtom(false, Convert.ToByte(writeLocked))) + 
                                    new DataBuffer(new EndNameToken()) +

                                    new DataBuffer(new EndListToken()) + 
                                    new DataBuffer(new EndListToken()) + 
                                    new DataBuffer(new EndListToken()) + 

                                    new DataBuffer(new EndOfDataToken()) + 
                                    new DataBuffer(new StartListToken()) +
                                    new DataBuffer(new byte[3]) + 
                                    new DataBuffer(new EndListToken());

            _datasubpacket = SubpacketCreator.Make<DataSubpacket>((byte[])buffer);

            // hsn is the earlier parameter but supplies the last four session bytes, while tsn
            // supplies the first four.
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
            // Packing happens once here, so _packet must be complete before this line; later
            // changes to it never reach Payload.
            Payload = _packet.Pack();
            PayloadLength = (uint)Payload.Length;
        }
    }
}
