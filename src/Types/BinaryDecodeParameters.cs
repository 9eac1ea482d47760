/*
 * Holds a binary type's display name and its decoder, which may be null; both are set once at
 * construction.
 */
using ObsaTec.BinaryDecode.Decoders;

namespace ObsaTec.Types
{
    public class BinaryDecodeParameters
    {
        public string Name { get; private set; }
        public IBinaryDecoder Decoder { get; private set; }
        public BinaryDecodeParameters(string typeName, IBinaryDecoder decoder)
        {
            Name = typeName;
            Decoder = decoder;
        }
    }
}
