/*
 * Parses a reply to EndSession and sets IsEnded when the data subpacket's payload begins with the
 * end-of-session token 0xFA.
 */
using ObsaTec.Types;

namespace ObsaTec.TCG
{
    public sealed class EndSessionResponse : ComPacket
    {
        private static readonly byte _ENDOFSESSIONTOKEN = 0xFA;

        private DataSubpacket _datasubpacket = null;

        public bool IsEnded { get; set; }

        private Packet _packet = new Packet();

        public EndSessionResponse(byte[] data) :
            base(data)
        {
            _packet = new Packet(this.Payload);
            // The cast throws if the parsed subpacket is not a DataSubpacket.
            _datasubpacket = (DataSubpacket)SubpacketCreator.ParseSubpacket(_packet.Payload);

            this.IsEnded = (_datasubpacket.Payload[0] == _ENDOFSESSIONTOKEN);
        }

    }
}
