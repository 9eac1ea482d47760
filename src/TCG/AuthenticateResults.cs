/*
 * Unwraps an authenticate reply from ComPacket to packet to data subpacket and reports the result
 * as Status.
 */
using ObsaTec.Types;

namespace ObsaTec.TCG
{
    public sealed class AuthenticateResults : ComPacket
    {
        private DataSubpacket _datasubpacket = null;
        public bool Status { get; set; }

        private Packet _packet = new Packet();

        public AuthenticateResults(byte[] data) :
            base(data)
        {
            _packet = new Packet(this.Payload);
            _datasubpacket = (DataSubpacket)SubpacketCreator.ParseSubpacket(_packet.Payload);

            _GetProperties(_datasubpacket.Payload);
        }
        private void _GetProperties(byte[] data)
        {
            // Reads only payload byte 1: any nonzero value gives true and zero gives false.
            this.Status = System.Convert.ToBoolean(data[1]);
        }
    }
}
