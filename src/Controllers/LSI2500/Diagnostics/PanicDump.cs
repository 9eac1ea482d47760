/*
 * Defines function codes, sector counts and seek modes for panic-dump seek, extract and erase
 * operations.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObsaTec.SATA;
using ObsaTec.SATA.SMART;

namespace ObsaTec.Controllers.LSI2500.Diagnostics {
    public enum PanicDumpFunctionCode : ushort {
        Seek = 0x0000,
        Extract = 0x0001,
        Erase = 0x0002
    }
    /// <summary>
    /// Seek and Erase both equal 0x02, so the value 2 alone does not tell which operation it
    /// belongs to.
    /// </summary>
    public enum PanicDumpSectorCount : byte {
        Seek = 0x02,
        Extract = 0x80,
        Erase = 0x02
    }
    public enum PanicDumpSeekType : ushort {
        Scan = 0x0000,
        UseRootTable = 0x0001
    }
}
