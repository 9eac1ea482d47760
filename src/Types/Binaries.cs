/*
 * Defines a closed set of binary types, each pairing a keyword string with a display name and an
 * optional decoder. Each static instance adds itself to a shared list as it is created, so
 * TypeList holds every declared type in declaration order. Only the six Drive Essentials entries
 * (SCSI, SATA and NVMe, each whole and as an item) carry a decoder; the rest pass null.
 */
using System.Collections.Generic;
using ObsaTec.Helpers;
using ObsaTec.BinaryDecode.Decoders;

namespace ObsaTec.Types
{
    public class Binaries : EnumeratedType<string, BinaryDecodeParameters>
    {
        /// <summary>
        /// Returns the registry list itself, not a copy, so a caller that adds or removes items
        /// changes it for every other user.
        /// </summary>
        public static List<Binaries> TypeList {
            get { return _list; }
        }
        /// <summary>
        /// The constructor is private, so the set of instances is limited to the fields below, and
        /// each one appends itself to _list.
        /// </summary>
        private Binaries(string binaryFileKeyWord, BinaryDecodeParameters parameters) : base (binaryFileKeyWord, parameters) { _list.Add(this); }
        /// <summary>
        /// Lets an instance be used where a string is expected, yielding the base type's Name.
        /// </summary>
        public static implicit operator string(Binaries bin) { return bin.Name; }
        /// <summary>
        /// _list must stay declared above the static instances: static initialisers run in text
        /// order, and an instance created before _list is assigned would call Add on null and fail
        /// type initialisation.
        /// </summary>
        private static List<Binaries> _list = new List<Binaries>();
        public static readonly Binaries DUMP_TRACE          = new Binaries("DUMPTRACE", new BinaryDecodeParameters("Microcode dump trace", null));
        public static readonly Binaries CORE_DUMP           = new Binaries("COREDUMP", new BinaryDecodeParameters("Microcode Core dump", null));
        public static readonly Binaries EVENT_LOG           = new Binaries("EVENTLOG", new BinaryDecodeParameters("Microcode events log", null));
        public static readonly Binaries LSI_PANIC           = new Binaries("PANIC", new BinaryDecodeParameters("LSI (SandForce) Panic log", null));
        public static readonly Binaries SMART_DATA          = new Binaries("SMARTDATA", new BinaryDecodeParameters("S.M.A.R.T. Attributes", null));
        public static readonly Binaries ATA_IDENTIFY_DATA   = new Binaries("IDENTIFY", new BinaryDecodeParameters("ATA Identify", null));
        public static readonly Binaries ATA_LOG             = new Binaries("ATALOG", new BinaryDecodeParameters("ATA Log Address", null));
        public static readonly Binaries ATA_SMART_LOG       = new Binaries("SMARTLOG", new BinaryDecodeParameters("ATA SMART Log Address", null));
        public static readonly Binaries SCSI_INQUIRY_DATA   = new Binaries("INQUIRY", new BinaryDecodeParameters("SCSI Inquiry", null));
        public static readonly Binaries SCSI_LOG            = new Binaries("LOGPAGE", new BinaryDecodeParameters("SCSI Log Page", null));
        public static readonly Binaries SCSI_VPD            = new Binaries("INQUIRYVPD", new BinaryDecodeParameters("SCSI Inquiry Vital Product Data", null));
        public static readonly Binaries SCSI_MODE           = new Binaries("MODEPAGE", new BinaryDecodeParameters("SCSI Mode Page", null));
        public static readonly Binaries SCSI_CSA            = new Binaries("SCSI CSA", new BinaryDecodeParameters("SCSI Drive Essentials", new SCSI_CSA_Decoder()));
        public static readonly Binaries SCSI_CSA_ITEM       = new Binaries("SCSI CSA Item", new BinaryDecodeParameters("SCSI Drive Essentials Item", new SCSI_CSA_Item_Decoder()));
        public static readonly Binaries SATA_CSA            = new Binaries("SATA CSA", new BinaryDecodeParameters("SATA Drive Essentials", new SATA_CSA_Decoder()));
        public static readonly Binaries SATA_CSA_ITEM       = new Binaries("SATA CSA Item", new BinaryDecodeParameters("SATA Drive Essentials Item", new SATA_CSA_Item_Decoder()));
        public static readonly Binaries NVME_CSA            = new Binaries("NVMe CSA", new BinaryDecodeParameters("NVMe Drive Essentials", new NVMe_CSA_Decoder()));
        public static readonly Binaries NVME_CSA_ITEM       = new Binaries("NVMe CSA Item", new BinaryDecodeParameters("NVMe Drive Essentials Item", new NVMe_CSA_Item_Decoder()));
    }
}
