/*
 * Defines the argument holder that carries a TestDevice to a command, and the enumeration naming
 * each kind of device command that can be requested.
 */
namespace ObsaTec.AbstractFactory
{
    public class CommandArgs
    {
        public TestDevice td;
    }

    public class CommandTypes
    {
        public enum CommandType
        {
            Identify,
            ReadSMARTAttributes,
            NVMeGetFeatures,
            NVMeSetFeatures,
            NVMeGetLog,
            NVMeFormat,
            FirmwareImageDownload,
            Sanitize,
            DiagnosticReport,
            SMARTReturnStatus,
            CoreDump,
            DumpTrace,
            EventLog,
            VendorUniqueUnlock,
            SecurityErase,
            SecurityUnlock,
        }
    }
}
