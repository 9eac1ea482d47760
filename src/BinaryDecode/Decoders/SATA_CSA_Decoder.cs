/*
 * Unpacks a SATA archive into a new temporary folder and runs SATA_CSA_Item_Decoder on each
 * top-level file. The item decoder writes a .txt file beside every file it decodes. The method
 * returns the folder path if at least one file produced output, otherwise an empty string. An
 * exception from any single file is swallowed, so one unreadable or badly named file does not stop
 * the rest.
 */
using System.IO;
using ObsaTec.BinaryDecode.UI;
using ObsaTec.CustomClasses;
using ObsaTec.Types;

namespace ObsaTec.BinaryDecode.Decoders
{
    public class SATA_CSA_Decoder : ArchiveDecoder, IBinaryDecoder
    {
        public string Decode(string archiveToDecode, string[] decodeDefinitionFiles, FormBinaryDecoder.Tools sourceTool, string productName)
        {
            bool decodedAtLeastOneFile = false;
            DecoderDefinitionFiles = decodeDefinitionFiles;
            ProductName = productName;
            // The random folder keeps runs apart. For example, "C:\in\logs.zip" extracts to the
            // temp path, then a random name, then "logs".
            var outputDirectory = Path.Combine(
                Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()),
                Path.GetFileNameWithoutExtension(archiveToDecode));

            SevenZipTools.ExtractAll(archiveToDecode, outputDirectory, string.Empty);
            var itemDecoder = new SATA_CSA_Item_Decoder();
            // Only files directly in the folder are decoded; files in subfolders of the archive
            // are not visited.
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
            // The extracted folder is left on disk even when an empty string is returned.
            if (!decodedAtLeastOneFile)
            {
                outputDirectory = string.Empty;
            }
            return outputDirectory;
        }
    }
}
