/*
 * Decodes a reply into one Status flag: the base constructor fills Payload, which is parsed here
 * as a Packet whose payload is parsed as a DataSubpacket.
 */
using System;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    public class SetMethodResults : ComPacket
    {
        private DataSubpacket _datasubpacket;

        public bool Status { get; set; }

        private Packet _packet = new Packet();

        public SetMethodResults(byte[] data) : base(data)
        {
            _packet = new Packet(Payload);

            _datasubpacket = (DataSubpacket)SubpacketCreator.ParseSubpacket(_packet.Payload);

            _GetProperties(_datasubpacket.Payload);
        }

        private void _GetProperties(byte[] data)
        {
            // Only a second byte of 1 gives true; 0 or any other value gives false.
            byte start = data[1];

            if (start == 0 || start == 1)
            {
                Status = Convert.ToBoolean(data[1]); //Status
            }
            else
            {
                Status = false;
            }
        }
    }
}
