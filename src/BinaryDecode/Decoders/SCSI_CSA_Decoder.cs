/*
 * Unpacks a SCSI archive into a new temporary folder and passes each top-level file to
 * SCSI_CSA_Item_Decoder, which writes a .txt next to each file it decodes. Exceptions from
 * individual files are discarded so the loop continues. The folder path is returned only when at
 * least one item produced output; otherwise the result is an empty string.
 */
using System.IO;
using ObsaTec.BinaryDecode.UI;
using ObsaTec.CustomClasses;
using ObsaTec.Types;

namespace ObsaTec.BinaryDecode.Decoders
{
    public class SCSI_CSA_Decoder : ArchiveDecoder, IBinaryDecoder
    {
        public string Decode(string archiveToDecode, string[] decodeDefinitionFiles, FormBinaryDecoder.Tools sourceTool, string productName)
        {
            bool decodedAtLeastOneFile = false;
            DecoderDefinitionFiles = decodeDefinitionFiles;
            ProductName = productName;
            // Extraction goes to the temp path, then a random folder, then the archive name
            // without its extension. For example, "dump.7z" lands in a "dump" subfolder.
            var outputDirectory = Path.Combine(
                Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()),
                Path.GetFileNameWithoutExtension(archiveToDecode));

            SevenZipTools.ExtractAll(archiveToDecode, outputDirectory, string.Empty);
            var itemDecoder = new SCSI_CSA_Item_Decoder();
            // Files in subfolders of the extracted archive are not decoded.
            var filesInDecodedArchive = Directory.GetFiles(outputDirectory);
            string results;
            foreach (var fileInDecodedArchive in filesInDecodedArchive)
            {
                try
                {
                    results = itemDecoder.Decode(fileInDecodedArchive, decodeDefinitionFiles, sourceTool, productName);
                    if (!string.IsNullOrWhiteSpace(results))
                    {
                        decodedAtLeastOneFile = true;
                    }
                }
                catch
                {
                    // just catch the exception so the decoding can continue.
                }
            }
            // The extracted files stay in the temp folder when no item produced output.
            if (!decodedAtLeastOneFile)
            {
                outputDirectory = string.Empty;
            }
            return outputDirectory;
        }
    }
}
