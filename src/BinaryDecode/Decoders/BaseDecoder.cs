/*
 * Holds the definition file paths and the product name that each decoder sets at the start of
 * Decode. It turns them into parsed structure and table definitions. Each definition property
 * searches DecoderDefinitionFiles for the first path ending in a fixed file name. When one is
 * found, that file's text is read from disk; otherwise a built-in resource is used. Every read of
 * these properties builds a new XStruct or XTable, so a matching file is read from disk again each
 * time.
 */
using System.IO;
using System.Linq;
using ObsaTec.Properties;
using ObsaTec.Translation;

namespace ObsaTec.BinaryDecode.Decoders
{
    public class BaseDecoder
    {
        private string[] _decoderDefinitionFiles;

        public BaseDecoder()
        {
            DecoderDefinitionFiles = new string[0];
            ProductName = "Unknown";
        }

        public string ProductName { get; set; }

        /// <summary>
        /// The getter replaces a null backing field with an empty array, so the lookups below never
        /// see null, even after null is assigned.
        /// </summary>
        public string[] DecoderDefinitionFiles
        {
            get
            {
                if (_decoderDefinitionFiles == null)
                {
                    _decoderDefinitionFiles = new string[0];
                }
                return _decoderDefinitionFiles;
            }
            set { _decoderDefinitionFiles = value; }
        }
        /// <summary>
        /// Returns the first path ending in that executable name, or the literal "Default" when
        /// none matches. The item decoders pass this string to DeviceEventLog.Decode.
        /// </summary>
        public string EventLogDecoder
        {
            get
            {
                // EndsWith here is case-sensitive, so a path whose ending differs only in letter
                // case is not picked.
                string EventLogDecoderFile = DecoderDefinitionFiles.Where(fileName => fileName.EndsWith("dump_event_log.exe")).FirstOrDefault();
                if (EventLogDecoderFile == null)
                {
                    EventLogDecoderFile = "Default";
                }
                return EventLogDecoderFile;
            }
        }

        public XStruct SCSIStruct
        {
            get
            {
                // A path is picked only by its ending. With no match, the embedded resource is
                // parsed instead of a file.
                string structsFile = DecoderDefinitionFiles.Where(fileName => fileName.EndsWith("scsi.xml")).FirstOrDefault();
                if (structsFile == null)
                {
                    return new XStruct(Resources.scsistructdefs);
                }
                else
                    return new XStruct(File.ReadAllText(structsFile));
            }
        }

        /// <summary>
        /// Works like SCSIStruct but builds a lookup table from the handler definitions.
        /// </summary>
        public XTable SCSITable
        {
            get
            {
                string tableFile = DecoderDefinitionFiles.Where(fileName => fileName.EndsWith("scsihandler.xml")).FirstOrDefault();
                if (tableFile == null)
                {
                    return new XTable(Resources.scsitabledefs);
                }
                else
                    return new XTable(File.ReadAllText(tableFile));
            }
        }

        public XStruct SATAStruct
        {
            get
            {
                // Any path ending in "sata.xml" matches, including one with a longer file name
                // such as "mysata.xml".
                string structsFile = DecoderDefinitionFiles.Where(fileName => fileName.EndsWith("sata.xml")).FirstOrDefault();
                if (structsFile == null)
                {
                    return new XStruct(Resources.satastructdefs);
                }
                else
                    return new XStruct(File.ReadAllText(structsFile));
            }
        }

        public XStruct NVMeStruct
        {
            get
            {
                string structsFile = DecoderDefinitionFiles.Where(fileName => fileName.EndsWith("nvme.xml")).FirstOrDefault();
                if (structsFile == null)
                {
                    return new XStruct(Resources.nvmeStructDefs);
                }
                else
                    return new XStruct(File.ReadAllText(structsFile));
            }
        }
    }
}
