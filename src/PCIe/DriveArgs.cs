/*
 * Argument holders for drive commands. Each class adds only the public fields its command reads on
 * top of PCIeCommandArgs or CommandArgs. Empty classes carry only the base fields.
 */
using ObsaTec.AbstractFactory;

namespace ObsaTec.PCIe
{

    public class DiagnosticReportArgs : PCIeCommandArgs 
    {
        /// <summary>
        /// PCIeDiagnosticReport takes the report folder and the timestamp for the summary file name
        /// from this object.
        /// </summary>
        public AppLogging.DiagnosticReportFile diag;
    }

    public class FormatArgs : PCIeCommandArgs
    {
        public sndk_interlib.INTERLIB_SNDK_DEVICE_PROTECTION_TYPE protectionType;
        public int lbaFormatTypeId; //required in case of changing format type
        public bool isFormatTypeGiven;
    }

    public class GetFeaturesArgs : PCIeCommandArgs
    {
    }

    public class PCIeIdentifyArgs : CommandArgs
    {
        public sndk_interlib.INTERLIB_SNDK_NVME_IDENTIFY_TYPE identifyType;
    }

    public class MarkEventLogArgs : CommandArgs
    {
        public string text;
    }

    public class NVMeGetLogArgs : PCIeCommandArgs
    {
        public int logPageCode;
        public sndk_interlib.INTERLIB_SNDK_NVME_LOG_PAGE_TYPE logPageType;
        public int noOfErrorEntries;//required in case of error information
    }

    public class PCIeCodeDownloadParameters : CommandArgs
    {
        public string FilePath;
        public CodeDownload.NVMeDownloadCodeMode Mode;
        public int TransferLength;
    }

    public class ReadSMARTDataArgs : PCIeCommandArgs
    {
    }

    public class PCIeSanitizeArgs : CommandArgs
    {
        public Types.PCIeSanitizeAction sanitizeAction;
    }

    public class SetFeaturesArgs : PCIeCommandArgs
    {
        public sndk_interlib.INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST operationalParameterList;
    }

}
