/*
 * Lookup tables that turn single characters, or a short string for customer codes, into
 * descriptive records for the fields of a model number: NAND technology, controller (ASIC), use
 * case, interface with link rate, and customer. Every class follows the same pattern. A static
 * dictionary holds the entries, a static constructor creates each known entry, and a private
 * constructor writes the new instance into the dictionary under its id. Because that write uses
 * the indexer, the last registration for a repeated id replaces earlier ones. Callers reach
 * entries through the static GetItem methods, which return null for an unknown id instead of
 * throwing.
 */
using System;
using System.Collections.Generic;

namespace ObsaTec.CustomClasses
{
    /// <summary>
    /// Describes the NAND flash behind one model-number character: its process size, cell type and
    /// vendor.
    /// </summary>
    public class NANDTechnology
    {
        /// <summary>
        /// Model-number character under which this entry is registered in _keyInstance.
        /// </summary>
        private char _id;
        /// <summary>
        /// Process geometry of the NAND; getNANDTypeString combines it with the cell type.
        /// </summary>
        private NANDSize _nandSize;
        /// <summary>
        /// The type of NAND flash technology inside the SSD.
        /// </summary>
        private NANDType _nandType;
        /// <summary>
        /// The manufacturer of the NAND flash chip.
        /// </summary>
        private string _nandVendor;

        /// <summary>
        /// Registry of every entry, filled by the private constructor while the static constructor
        /// runs; after type initialization the shown code only reads it.
        /// </summary>
        private static readonly Dictionary<char, NANDTechnology> _keyInstance;

        /// <summary>
        /// Read-only accessors: the backing fields are set only in the private constructor, so an
        /// entry cannot change once registered.
        /// </summary>
        public char Id { get { return _id; } }
        public NANDSize NANDSize { get { return _nandSize; } }
        public NANDType NANDType { get { return _nandType; } }
        public string NANDVendor { get { return _nandVendor; } }

        /// <summary>
        /// Returns the entry for id, or null when the character is not registered, because
        /// TryGetValue leaves item as null on a miss. Lookups are case-sensitive, so 'm' does not
        /// find 'M'.
        /// </summary>
        public static NANDTechnology GetItem(char id)
        {
            NANDTechnology item = null;

            _keyInstance.TryGetValue(id, out item);

            return item;
        }

        public string getNANDTypeString()
        {
            // Builds the text from the enum member names, type first and size second. For 'M' this
            // gives "SLC (_19nm)", keeping the leading underscore of the size name.
            return string.Format("{0} ({1})", Enum.GetName(typeof(NANDType), NANDType), Enum.GetName(typeof(NANDSize), NANDSize));
        }

        static NANDTechnology()
        {
            // The dictionary must exist before any entry below is created, because each private
            // constructor writes into it.
            _keyInstance = new Dictionary<char, NANDTechnology>();

            new NANDTechnology('K', NANDSize._24nm, NANDType.SLC, "Other");
            new NANDTechnology('L', NANDSize._24nm, NANDType.eMLC, "Other");
            new NANDTechnology('M', NANDSize._19nm, NANDType.SLC, "SelleTor");
            new NANDTechnology('N', NANDSize._19nm, NANDType.MLC_x2, "SelleTor");
            new NANDTechnology('O', NANDSize._19nm, NANDType.eMLC, "SelleTor");
            new NANDTechnology('P', NANDSize._19nm, NANDType.TLC_x3, "SelleTor");
            new NANDTechnology('Q', NANDSize._1Xnm, NANDType.SLC, "SelleTor");
            new NANDTechnology('R', NANDSize._1Xnm, NANDType.MLC_x2, "SelleTor");
            new NANDTechnology('S', NANDSize._1Xnm, NANDType.eMLC, "SelleTor");
            new NANDTechnology('T', NANDSize._1Xnm, NANDType.TLC_x3, "SelleTor");
            new NANDTechnology('U', NANDSize._1Ynm, NANDType.SLC, "SelleTor");
            new NANDTechnology('V', NANDSize._1Ynm, NANDType.MLC_x2, "SelleTor");
            new NANDTechnology('W', NANDSize._1Ynm, NANDType.eMLC, "SelleTor");
            new NANDTechnology('X', NANDSize._1Ynm, NANDType.TLC_x3, "SelleTor");
            new NANDTechnology('1', NANDSize._1Znm, NANDType.MLC_x2, "SelleTor");
            new NANDTechnology('2', NANDSize._1Znm, NANDType.eMLC, "SelleTor");
            new NANDTechnology('3', NANDSize._1Znm, NANDType.TLC_x3, "SelleTor");
            // 'K' was already registered above with vendor "Other"; this later call replaces that
            // entry, so GetItem('K') returns the Toshiba 24nm SLC entry.
            new NANDTechnology('K', NANDSize._24nm, NANDType.SLC, "Toshiba");
            new NANDTechnology('E', NANDSize._24nm, NANDType.eMLC, "Toshiba");
            new NANDTechnology('H', NANDSize._19nm, NANDType.SLC, "Toshiba");
            new NANDTechnology('A', NANDSize._24nm, NANDType.cMLC, "Toshiba");
            new NANDTechnology('B', NANDSize._32nm, NANDType.eMLC, "Toshiba");
            new NANDTechnology('G', NANDSize._19nm, NANDType.cMLC, "Toshiba");
            new NANDTechnology('C', NANDSize._24nm, NANDType.iMLC, "Toshiba");
            new NANDTechnology('F', NANDSize._32nm, NANDType.eMLC, "Micron");
            new NANDTechnology('J', NANDSize._32nm, NANDType.SLC, "Micron");
        }

        private NANDTechnology(char id, NANDSize nandSize, NANDType nandType, string nandVendor)
        {
            _id = id;
            _nandSize = nandSize;
            _nandType = nandType;
            _nandVendor = nandVendor;

            // Self-registration: the instance stores itself under its id and overwrites any
            // earlier entry that has the same character.
            _keyInstance[id] = this;
        }
    }

    /// <summary>
    /// Maps a model-number character to a controller description string.
    /// </summary>
    public class ASIC
    {
        private char _id;
        private string _description;

        /// <summary>
        /// Key of the catch-all entry that GetUnknownASIC returns; the static constructor registers
        /// it as its last entry.
        /// </summary>
        private static char _unknown = '.';
        private static readonly Dictionary<char, ASIC> _keyInstance;

        public char Id { get { return _id; } }
        public string Description { get { return _description; } }

        /// <summary>
        /// Returns null for an unregistered character; a caller that wants a non-null fallback can
        /// use GetUnknownASIC instead.
        /// </summary>
        public static ASIC GetItem(char id)
        {
            ASIC item = null;

            _keyInstance.TryGetValue(id, out item);

            return item;
        }

        /// <summary>
        /// Uses the indexer rather than TryGetValue and relies on the static constructor
        /// registering '.'; without that entry this call would throw KeyNotFoundException.
        /// </summary>
        public static ASIC GetUnknownASIC()
        {
            return _keyInstance[_unknown];
        }

        static ASIC()
        {
            // Created before the entries, because each private constructor adds itself to it; the
            // field initializer of _unknown has already run by this point.
            _keyInstance = new Dictionary<char, ASIC>();

            new ASIC('K', "HEMI12");
            new ASIC('O', "HX4X");
            new ASIC('M', "HX3P");
            new ASIC('P', "HX5X");
            new ASIC('H', "SandForce 1500");
            new ASIC('Q', "2582 without TCG security 128b");
            new ASIC('1', "2682 without TCG security 128b");
            new ASIC('8', "2682 without TCG security 256b");
            new ASIC('B', "2682 with TCG security 128b");
            new ASIC('C', "2682 with TCG security 256b");
            new ASIC('2', "2581 @ 3Gbps");
            new ASIC('3', "2581 @ 6Gbps");
            new ASIC('6', "Einstein , Optimus 40K PE, 19nm 20K PE");
            new ASIC('7', "Monet , 15K PE, 100K PE (SLC)");
            new ASIC('G', "Marvell Einstein OP");
            new ASIC('9', "Marvell Einstein OP +");
            new ASIC('A', "Renoir");
            new ASIC('R', "Renoir +");
            new ASIC('D', "Einstein, 40K PE");
            new ASIC('N', "Monet , 40K PE");
            new ASIC('L', "Insignia");
            new ASIC('S', "Insignia 3.2");
            new ASIC('E', "Eldora");
            new ASIC('F', "Renoir + RushA1");
            new ASIC('.', "Unknown");
        }

        private ASIC(char id, string description)
        {
            _id = id;
            _description = description;

            // Adds the entry for this id, or replaces the one already stored under it.
            _keyInstance[id] = this;
        }
    }

    /// <summary>
    /// Maps one model-number character to a workload category.
    /// </summary>
    public class UseCase
    {
        private char _id;
        private string _description;

        private static readonly Dictionary<char, UseCase> _keyInstance;

        public char Id { get { return _id; } }
        public string Description { get { return _description; } }

        /// <summary>
        /// Returns null for any character other than the upper-case W, M, R or B registered below.
        /// </summary>
        public static UseCase GetItem(char id)
        {
            UseCase item = null;

            _keyInstance.TryGetValue(id, out item);

            return item;
        }

        static UseCase()
        {
            _keyInstance = new Dictionary<char, UseCase>();

            new UseCase('W', "Write Intensive");
            new UseCase('M', "Mixed Use");
            new UseCase('R', "Read Intensive");
            new UseCase('B', "Boot Drive");
        }

        private UseCase(char id, string description)
        {
            _id = id;
            _description = description;

            _keyInstance[id] = this;
        }
    }


    /// <summary>
    /// Maps a model-number character to the host interface and its link rate. Many codes carry
    /// LinkRate.Unknown, so the rate alone does not tell codes apart for PCIE, DDR and several SATA
    /// and SAS entries.
    /// </summary>
    public class InterfaceAndLinkRate
    {
        private char _id;
        private Interfacetype _interfaceType;
        private LinkRate _linkRate;

        private static readonly Dictionary<char, InterfaceAndLinkRate> _keyInstance;

        public char Id { get { return _id; } }
        public Interfacetype Interfacetype { get { return _interfaceType; } }
        public LinkRate LinkRate { get { return _linkRate; } }

        /// <summary>
        /// Returns null on a miss, like the other tables.
        /// </summary>
        public static InterfaceAndLinkRate GetItem(char id)
        {
            InterfaceAndLinkRate item = null;

            _keyInstance.TryGetValue(id, out item);

            return item;
        }

        static InterfaceAndLinkRate()
        {
            _keyInstance = new Dictionary<char, InterfaceAndLinkRate>();

            // Codes A to D are all SAS, with rates rising from _3Gbps through _12Gbps to
            // _12GbpsMulti.
            new InterfaceAndLinkRate('A', Interfacetype.SAS, LinkRate._3Gbps);
            new InterfaceAndLinkRate('B', Interfacetype.SAS, LinkRate._6Gbps);
            new InterfaceAndLinkRate('C', Interfacetype.SAS, LinkRate._12Gbps);
            new InterfaceAndLinkRate('D', Interfacetype.SAS, LinkRate._12GbpsMulti);

            // The three PCIE codes carry no rate, so only their key distinguishes them.
            new InterfaceAndLinkRate('2', Interfacetype.PCIE, LinkRate.Unknown);
            new InterfaceAndLinkRate('3', Interfacetype.PCIE, LinkRate.Unknown);
            new InterfaceAndLinkRate('4', Interfacetype.PCIE, LinkRate.Unknown);

            new InterfaceAndLinkRate('1', Interfacetype.SATA, LinkRate.Unknown);

            new InterfaceAndLinkRate('5', Interfacetype.SAS, LinkRate.Unknown);

            new InterfaceAndLinkRate('6', Interfacetype.DDR, LinkRate.Unknown);

            new InterfaceAndLinkRate('7', Interfacetype.SATA, LinkRate.Unknown);

            new InterfaceAndLinkRate('W', Interfacetype.SATA, LinkRate._3Gbps);

            new InterfaceAndLinkRate('G', Interfacetype.SATA, LinkRate._3Gbps);

            new InterfaceAndLinkRate('T', Interfacetype.SATA, LinkRate._3Gbps);

            new InterfaceAndLinkRate('N', Interfacetype.SATA, LinkRate._3Gbps);

            new InterfaceAndLinkRate('Q', Interfacetype.SATA, LinkRate._6Gbps);

            new InterfaceAndLinkRate('Y', Interfacetype.SAS, LinkRate._6Gbps);

            new InterfaceAndLinkRate('Z', Interfacetype.SAS, LinkRate._6Gbps);

            new InterfaceAndLinkRate('L', Interfacetype.SATA, LinkRate.Unknown);

            // Registers 'A' a second time with the same SAS and _3Gbps values, so the first entry
            // is replaced by an equal one and lookups are unchanged.
            new InterfaceAndLinkRate('A', Interfacetype.SAS, LinkRate._3Gbps);
        }

        private InterfaceAndLinkRate(char id, Interfacetype interfaceType, LinkRate linkRate)
        {
            _id = id;
            _interfaceType = interfaceType;
            _linkRate = linkRate;

            _keyInstance[id] = this;
        }
    }

    /// <summary>
    /// Maps a customer code to a customer name and a longer description; unlike the other tables,
    /// the key is a string.
    /// </summary>
    public class CustomerCode
    {
        private string _id;
        private string _customer;
        private string _description;

        private static readonly Dictionary<string, CustomerCode> _keyInstance;

        public string Id { get { return _id; } }
        public string Customer { get { return _customer; } }
        public string Description { get { return _description; } }

        /// <summary>
        /// Any id beginning with "Q" is folded onto the single "Q" entry, so "Q7" and "QA" both
        /// return ENG. Every other id must match a key exactly and case-sensitively, or null is
        /// returned. A null id throws at StartsWith instead of returning null.
        /// </summary>
        public static CustomerCode GetItem(string id)
        {
            CustomerCode item = null;

            if (id.StartsWith("Q"))
            {
                _keyInstance.TryGetValue("Q", out item);
            }
            else
            {
                _keyInstance.TryGetValue(id, out item);
            }

            return item;
        }

        static CustomerCode()
        {
            _keyInstance = new Dictionary<string, CustomerCode>();

            // Codes 00 and 02 to 05 all share the customer CHANNEL; Customer groups the entries
            // and Description tells them apart.
            new CustomerCode("00", "CHANNEL", "CHANNEL");
            new CustomerCode("02", "CHANNEL", "CHANNEL - 10 pack (Hot Swap, P-Fail, Low Power not Supported)");
            new CustomerCode("03", "CHANNEL", "CHANNEL - Bulk (Hot Swap, P-Fail, Low Power not Supported)");
            new CustomerCode("04", "CHANNEL", "CHANNEL - 10 pack (Hot Swap, non-pFail, Low Power not Supported)");
            new CustomerCode("05", "CHANNEL", "CHANNEL - Bulk (Hot Swap, non-pFail, Low Power not Supported)");
            new CustomerCode("01", "DDN", "DDN");
            new CustomerCode("10", "HP", "HP");
            new CustomerCode("11", "HP", "HP SMART (0HP)");
            new CustomerCode("12", "HP", "HP SMART (1HP)");
            new CustomerCode("13", "HP", "HP 3PAR TCG Enabled");
            new CustomerCode("14", "HP", "HP ISS");            
            new CustomerCode("20", "DELL", "DELL");
            new CustomerCode("21", "DELL", "DELL/EQ");
            new CustomerCode("22", "DELL", "DEL(SMART)");
            new CustomerCode("23", "DELL", "DELL(DCS)");
            new CustomerCode("M1", "MICROSOFT", "MICROSOFT");
            new CustomerCode("30", "NETAPP", "NETAPP-520");
            new CustomerCode("31", "NETAPP", "NETAPP-512");
            new CustomerCode("40", "EMC", "EMC");
            new CustomerCode("41", "EMC", "EMC SMART");
            new CustomerCode("50", "IBM", "IBM");
            new CustomerCode("51", "IBM", "IBM SMART");
            new CustomerCode("52", "IBM", "IBM System Z");
            new CustomerCode("53", "IBM", "IBM TCG Enabled");
            new CustomerCode("60", "ORACLE", "ORACLE");
            new CustomerCode("70", "NETAPP", "NETAPP");
            new CustomerCode("80", "TERADATA", "TERADATA");
            new CustomerCode("DC", "DATACENTER", "DATACENTER");
            new CustomerCode("99", "OPS", "OPS - EXPERIMENT BUILDS");
            // One-character key reached through the prefix rule in GetItem; "CQ" below does not
            // begin with Q, so it is looked up exactly.
            new CustomerCode("Q", "ENG", "ENG");
            new CustomerCode("CQ", "SALES", "SALES");
            new CustomerCode("C1", "CISCO", "CISCO");
            new CustomerCode("LI", "LSI", "LSI SMART");
            new CustomerCode("LO", "LSI", "LSI SMART (Oracle)");
            new CustomerCode("LE", "Lenovo", "Lenovo");
            new CustomerCode("LF", "LSI", "LSI SMART (Facebook)");
            new CustomerCode("PG", "APG", "APG");
            new CustomerCode("KM", "KAM", "KAM");
            new CustomerCode("NP", "NAP", "NAP");
            new CustomerCode("NB", "NMB", "NMB");
            new CustomerCode("RS", "Rackspace", "Rackspace");
            new CustomerCode("SB", "SCB", "SCB");
            new CustomerCode("WF", "WFD", "WFD");
            new CustomerCode("XO", "XIO", "XIO");
            new CustomerCode("XR", "XYR", "XYR");
            new CustomerCode("ST", "SLT", "SLT");
            new CustomerCode("TL", "TEL", "TEL");
            new CustomerCode("TW", "TWITTER", "TWITTER");
            new CustomerCode("LC", "LEC", "LEC");
            new CustomerCode("ES", "ERS", "ERS");
            new CustomerCode("EB", "eBay", "eBay");
            new CustomerCode("F0", "Fujitsu", "Fujitsu");
            new CustomerCode("ZT", "ZT Systems", "ZT Systems");
            new CustomerCode("AW", "AWS", "Amazon Web Services");
            new CustomerCode("DB", "DEB", "DEB");
            new CustomerCode("DR", "DER", "DER");
            new CustomerCode("A1", "Generic", "Generic:  Hot Swap, PF Fail, Low Power not Supported");
            new CustomerCode("A2", "Generic", "Generic: Hot Swap, NO Pfail, Low Power not supported");
            new CustomerCode("A3", "Generic", "Generic: TCG, Hot Swap, PF Fail, Low Power not Supported");
            new CustomerCode("B1", "Generic", "Generic:  Not Hot Swap, PF Fail, Low Power not Supported");
        }

        private CustomerCode(string id, string customer, string description)
        {
            _id = id;
            _customer = customer;
            _description = description;

            // A repeated code would replace the entry stored earlier under the same key.
            _keyInstance[id] = this;
        }
    }
}
