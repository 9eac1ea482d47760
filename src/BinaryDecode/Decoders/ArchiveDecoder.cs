/*
 * Adds nothing to BaseDecoder. The archive-level decoders derive from it.
 */
namespace ObsaTec.BinaryDecode.Decoders
{
    public class ArchiveDecoder : BaseDecoder
    {
        public ArchiveDecoder() { }

    }
}
