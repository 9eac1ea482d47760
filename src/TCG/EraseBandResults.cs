/*
 * Builds a ComPacket from raw bytes through the base constructor alone, adding no further
 * decoding.
 */
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    public class EraseBandResults : ComPacket
    {
        private DataSubpacket _datasubpacket;

        private Packet _packet = new Packet();

        public EraseBandResults(byte[] data) : base(data)
        {
        }
    }
}
