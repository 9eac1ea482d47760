/*
 * Single-file NVMe decoder. Decode always throws NotSupportedException for every input, so no NVMe
 * item is decoded or written.
 */
using System;
using ObsaTec.BinaryDecode.UI;
using ObsaTec.Types;

namespace ObsaTec.BinaryDecode.Decoders
{
    public class NVMe_CSA_Item_Decoder : BaseDecoder, IBinaryDecoder
    {
        public string Decode(string fileToDecode, string[] decodeDefinitionFiles, FormBinaryDecoder.Tools sourceTool, string productName)
        {
            throw new NotSupportedException();
        }
    }
}
