/*
 * Decodes one file from a SCSI archive. It picks Inquiry, log sense, mode sense or event log
 * decoding from keywords in the upper-cased file name. getPageCode pulls the page numbers from the
 * name in a layout that depends on the source tool, and raw bytes go to the chosen decoder along
 * with the SCSI structure and table definitions. The text result is written to a .txt file in the
 * same folder. The method returns that path, or an empty string when nothing was decoded.
 */
using System;
using System.IO;
using ObsaTec.BinaryDecode.UI;
using ObsaTec.EventLogs;
using ObsaTec.SAS;
using ObsaTec.Types;

namespace ObsaTec.BinaryDecode.Decoders
{
    public class SCSI_CSA_Item_Decoder : BaseDecoder, IBinaryDecoder
    {
        public string Decode(string fileToDecode, string[] decodeDefinitionFiles, FormBinaryDecoder.Tools sourceTool, string productName)
        {
            DecoderDefinitionFiles = decodeDefinitionFiles;
            string filename = Path.GetFileNameWithoutExtension(fileToDecode);
            string decodedString = string.Empty;
            string decodedFileName = string.Empty;

            // INQ is tested first, so a name that contains INQ and also LOGPAGE or MODEPAGE is
            // treated as inquiry data.
            if (filename.ToUpper().Contains("INQ"))
            {
                int pageCode = 0;
                int useEVPD = 0;
                // For inquiry names, the second value is an EVPD flag of 0 or 1; Convert.ToBoolean
                // makes any nonzero value true.
                if (getPageCode(filename, sourceTool, out pageCode, out useEVPD))
                {
                    decodedString = Inquiry.Decode(File.ReadAllBytes(fileToDecode), Convert.ToBoolean(useEVPD), pageCode, SCSIStruct, SCSITable);
                }
                else
                {
                    throw new InvalidDataException(string.Format("File name '{0}' is not valid", fileToDecode));
                }
            }
            else if (filename.ToUpper().Contains("LOGPAGE"))
            {
                int pageCode = 0;
                int subPage = 0;
                // For log and mode pages, the second value is the subpage code.
                if (getPageCode(filename, sourceTool, out pageCode, out subPage))
                {
                    decodedString = LogSense.Decode(File.ReadAllBytes(fileToDecode), pageCode, subPage, SCSIStruct, SCSITable);
                }
                else
                {
                    throw new InvalidDataException(string.Format("File name '{0}' is not valid", fileToDecode));
                }
            }
            else if (filename.ToUpper().Contains("MODEPAGE"))
            {
                int pageCode = 0;
                int subPage = 0;
                if (getPageCode(filename, sourceTool, out pageCode, out subPage))
                {
                    decodedString = ModeSense.Decode(File.ReadAllBytes(fileToDecode), pageCode, subPage, SCSIStruct, SCSITable);
                }
                else
                {
                    throw new InvalidDataException(string.Format("File name '{0}' is not valid", fileToDecode));
                }
            }
            else if (filename.ToUpper().Contains("COREDUMP"))
            {
                // core dumps are not decoded
            }
            else if (filename.ToUpper().Contains("EVENTLOG"))
            {
                // ProductName is not assigned from the productName argument in this method, so it
                // keeps its current value, which is "Unknown" for a new instance.
                decodedString = DeviceEventLog.Decode(EventLogDecoder, fileToDecode, ProductName);
            }

            if (!string.IsNullOrEmpty(decodedString))
            {
                // The output name is the input name without its extension plus ".txt" in the same
                // folder. For example, "Inq_00.bin" gives "Inq_00.txt".
                decodedFileName = Path.Combine(Path.GetDirectoryName(fileToDecode), filename + ".txt");
                File.WriteAllText(decodedFileName, decodedString);
            }

            return decodedFileName;
        }

        /// <summary>
        /// Returns the page code and a second value whose meaning depends on the name: the subpage
        /// for LOGPAGE and MODEPAGE, or an EVPD flag for INQ. It returns false, with both values 0,
        /// for unknown tools and names.
        /// </summary>
        public bool getPageCode(string fileName, FormBinaryDecoder.Tools sourceTool, out int pageCode, out int val)
        {
            bool processSuccessful = false;
            var components = fileName.Split('_');
            pageCode = 0;
            val = 0;
            if (fileName.ToUpper().Contains("LOGPAGE") ||
                fileName.ToUpper().Contains("MODEPAGE"))
            {
                if (sourceTool == FormBinaryDecoder.Tools.SCLI)
                {
                    // SCLI uses separate fields for the page and the subpage. For example,
                    // "LogPage_0D_01" gives page 0x0D, which is 13, and subpage 1.
                    if ((components.Length >= 3) &&
                        int.TryParse(components[1], System.Globalization.NumberStyles.HexNumber, null, out pageCode) &&
                        int.TryParse(components[2], System.Globalization.NumberStyles.HexNumber, null, out val))
                    {
                        processSuccessful = true;
                    }
                }
                else if ((sourceTool == FormBinaryDecoder.Tools.GaldaBex) || (sourceTool == FormBinaryDecoder.Tools.hsas))
                {
                    // Both values come from the first two characters of the third field, so they
                    // are always equal. For example, "X_LOGPAGE_0DH" gives 13 for both. A third
                    // field shorter than two characters makes Substring throw instead of returning
                    // false.
                    if ((components.Length >= 3) &&
                        int.TryParse(components[2].Substring(0,2), System.Globalization.NumberStyles.HexNumber, null, out pageCode) &&
                        int.TryParse(components[2].Substring(0,2), System.Globalization.NumberStyles.HexNumber, null, out val))
                    {
                        processSuccessful = true;
                    }
                }
            }
            else if (fileName.ToUpper().Contains("INQ"))
            {
                if (sourceTool == FormBinaryDecoder.Tools.SCLI)
                {
                    if ((components.Length >= 2) &&
                        int.TryParse(components[1], System.Globalization.NumberStyles.HexNumber, null, out pageCode))
                    {
                        processSuccessful = true;
                        // StartsWith is case-sensitive. "Inq_80" sets EVPD, but "INQ_80" parses
                        // page 0x80 with the flag left at 0.
                        if (fileName.StartsWith("Inq"))
                        {
                            val = 1;
                        }
                    }
                }
                else if (sourceTool == FormBinaryDecoder.Tools.GaldaBex)
                {
                    if (components.Length >= 3)
                    {
                        // Trimming H allows "X_INQUIRYVPD_80H" to give 0x80, which is 128. The
                        // Contains check is case-sensitive, so only an upper-case INQUIRYVPD sets
                        // the flag.
                        if (int.TryParse(components[2].TrimEnd('H'), System.Globalization.NumberStyles.HexNumber, null, out pageCode))
                        {
                            processSuccessful = true;
                            if (fileName.Contains("INQUIRYVPD"))
                            {
                                val = 1;
                            }
                        }
                    }
                }
                else if (sourceTool == FormBinaryDecoder.Tools.hsas)
                {
                    // For hsas names, the page is in the second field, and EVPD is set only when
                    // the name starts with "InquiryEVPD".
                    if ((components.Length >= 2) &&
                        int.TryParse(components[1], System.Globalization.NumberStyles.HexNumber, null, out pageCode))
                    {
                        processSuccessful = true;
                        if (fileName.StartsWith("InquiryEVPD"))
                        {
                            val = 1;
                        }
                    }
                }
            }

            return processSuccessful;
        }
    }
}
