/*
 * Holds enums that describe a device under test: host interface, link rate, flash process node and
 * cell type, and product family. Protocol holds the command set, and a further enum gives the
 * outcomes of adding a part number.
 */
namespace ObsaTec.CustomClasses {
    public enum Interfacetype {
        SATA,
        SAS,
        PCIE,
        DDR
    }
    public enum LinkRate {
        _3Gbps,
        _6Gbps,
        _12Gbps,
        _12GbpsMulti,
        Unknown
    }
    public enum NANDSize {
        _32nm,
        _24nm,
        _19nm,
        _1Xnm,
        _1Ynm,
        _1Znm,
        Unknown
    }
    public enum NANDType {
        SLC,
        TLC_x3,
        MLC_x2,
        cMLC,
        eMLC,
        iMLC,
        Unknown
    }
    public enum PartNumberAdditionResult {
        Success,
        PartNumberAlreadyExistsInResource,
        PartNumberAlreadyExistsInExtn,
        Failed
    }
    public enum ProductType {
        Teton,
        Kilimanjaro,
        Optimus,
        CloudSpeed,
        XceedIOPS,
        Pegasus,
        Voyager,
        Odyssey,
        Orion,
        Unknown
    }
    /// <summary>
    /// Each protocol's value is a character code, so casting back to char gives the letter; for
    /// example, (char)Protocol.NVMe is 'N'.
    /// </summary>
    public enum Protocol {
        SATA = 'H',
        SAS_SCSI = 'C',
        ENG = 'X',
        DDR3 = 'K',
        NVMe = 'N',
        SAS2_0 = 'L',
        SOP_PQI = 'S',
    }
}
