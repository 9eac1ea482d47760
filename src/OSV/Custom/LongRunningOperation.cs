/*
 * Names the operations that can take long to finish. They range from format, firmware update and
 * sanitize to power-state changes and test execution. A comment splits them into common ones and
 * ones listed under SATA.
 */
using ObsaTec.SATA;
using ObsaTec.SAS;
using ObsaTec.SATA.SMART;
using ObsaTec.CustomClasses;
namespace ObsaTec.OSV.Custom {
    public enum LongRunningOperation {
        //Common
        Format,
        Update,
        GetEventLog,
        MarkEventLog,
        GetCoreDump,
        VendorUniqueUnlock,
        ModeSelect,
        StartUnit,
        StopUnit,
        Sanitize,
        Write,
        CommandBuilder,
        SecureErase,
        SecurityUnlock,
        Power_Standby,
        Power_Idel,
        Power_Sleep,

        //SATA
        SetFeatures,        
        GetDiagnosticsReport,
        SelfTest,
        OSVTestExecution
    }
}
