/*
 * Decodes one file from a SATA archive. It chooses the decoder by keywords in the upper-cased file
 * name without its extension, then writes the text result next to the input with a .txt extension.
 * Keywords are tested in a fixed order and the first match wins. For log files, getPageCode
 * extracts the page number from the name, and only certain page numbers are decoded. The method
 * returns the written .txt path, or an empty string when the name matches no keyword or the page
 * is not handled.
 */
using System;
using System.IO;
using ObsaTec.BinaryDecode.UI;
using ObsaTec.EventLogs;
using ObsaTec.SATA;
using ObsaTec.SATA.Logs;
using ObsaTec.SATA.SMART;
using ObsaTec.Types;

namespace ObsaTec.BinaryDecode.Decoders
{
    public class SATA_CSA_Item_Decoder : BaseDecoder, IBinaryDecoder
    {
        public string Decode(string fileToDecode, string[] decodeDefinitionFiles, FormBinaryDecoder.Tools sourceTool, string productName)
        {
            DecoderDefinitionFiles = decodeDefinitionFiles;
            ProductName = productName;
            string filename = Path.GetFileNameWithoutExtension(fileToDecode);
            string decodedString = string.Empty;
            string decodedFileName = string.Empty;

            // Because IDENTIFY is tested first, a name containing both IDENTIFY and ATALOG is
            // decoded as identify data.
            if (filename.ToUpper().Contains("IDENTIFY"))
            {
                decodedString = ObsaTec.SATA.Identify.Decode(File.ReadAllBytes(fileToDecode), SATAStruct);
            }
            else if (filename.ToUpper().Contains("ATALOG"))
            {
                int pageCode = 0;
                // A name whose page code cannot be read throws InvalidDataException, which the
                // archive decoder catches. A readable code other than 0x3E or 0x03 just leaves the
                // result empty.
                if (getPageCode(filename, sourceTool, out pageCode))
                {
                    if (pageCode == 0x3E)
                    {
                        decodedString = ObsaTec.SATA.Logs.SmartInternalLog.Decode(SATAStruct, File.ReadAllBytes(fileToDecode));
                    }
                    if (pageCode == 0x03)
                    {
                        decodedString = new ExtComprehensiveSmartErrorLog(File.ReadAllBytes(fileToDecode)).ToString();
                    }
                }
                else
                {
                    throw new InvalidDataException(string.Format("File name '{0}' is not valid", fileToDecode));
                }
            }
            else if (filename.ToUpper().Contains("SMARTLOG"))
            {
                int pageCode = 0;
                if (getPageCode(filename, sourceTool, out pageCode))
                {
                    // Only page 0x02 is decoded from SMARTLOG names. Any other parsed page yields
                    // no output and no error.
                    if (pageCode == 0x02)
                    {
                        decodedString = new ComprehensiveSmartErrorLog(File.ReadAllBytes(fileToDecode)).ToString();
                    }
                }
                else
                {
                    throw new InvalidDataException(string.Format("File name '{0}' is not valid", fileToDecode));
                }
            }
            else if (filename.ToUpper().Contains("SMARTATTRIBUTEDUMP"))
            {
                decodedString = ReadData.Decode(File.ReadAllBytes(fileToDecode), SATAStruct, ProductName);
            }
            else if (filename.ToUpper().Contains("EVENTLOG"))
            {
                // This decoder receives the file path rather than its bytes, together with the
                // chosen event log decoder path or "Default".
                decodedString = DeviceEventLog.Decode(EventLogDecoder, fileToDecode, ProductName);
            }

            if (!string.IsNullOrEmpty(decodedString))
            {
                // ChangeExtension swaps the last extension. For example, "D_IDENTIFY.bin" becomes
                // "D_IDENTIFY.txt", and a name without an extension gets ".txt" appended.
                decodedFileName = Path.ChangeExtension(fileToDecode, "txt");
                File.WriteAllText(decodedFileName, decodedString);
            }

            return decodedFileName;
        }

        /// <summary>
        /// Reads the hex page code from the underscore-separated name. Only SCLI and GaldaBex names
        /// are understood; any other tool returns false.
        /// </summary>
        public bool getPageCode(string fileName, FormBinaryDecoder.Tools sourceTool, out int pageCode)
        {
            bool processSuccessful = false;
            // Fields are split on underscores from the name as given; the caller has already
            // removed the extension.
            var components = fileName.Split('_');
            pageCode = 0;
            // Only names containing ATALOG or SMARTLOG are parsed. For any other name the method
            // returns false with pageCode 0.
            if (fileName.ToUpper().Contains("ATALOG") ||
                fileName.ToUpper().Contains("SMARTLOG"))
            {
                if (sourceTool == FormBinaryDecoder.Tools.SCLI)
                {
                    // SCLI keeps the page in the second field. For example, "ATALOG_3E" gives
                    // 0x3E, which is 62. HexNumber does not accept a "0x" prefix, so "0x3E" fails
                    // the parse.
                    if ((components.Length >= 2) &&
                        int.TryParse(components[1], System.Globalization.NumberStyles.HexNumber, null, out pageCode))
                    {
                        processSuccessful = true;
                    }
                }
                else if (sourceTool == FormBinaryDecoder.Tools.GaldaBex)
                {
                    // GaldaBex keeps it in the third field with a trailing uppercase H, so
                    // "X_ATALOG_03H" gives 3. A lowercase h is not trimmed and fails the parse.
                    if ((components.Length >= 3) &&
                        int.TryParse(components[2].TrimEnd('H'), System.Globalization.NumberStyles.HexNumber, null,
                            out pageCode))
                    {
                        processSuccessful = true;
                    }
                }
            }

            return processSuccessful;
        }
    }
}
