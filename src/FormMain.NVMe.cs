using ObsaTec.PCIe;
using sndk_interlib;

namespace ObsaTec
{
    /// <summary>
    /// The NVMe commands of the main window.
    /// </summary>
    public partial class FormMain
    {
        /// <summary>
        /// Identify Namespace on the selected NVMe drives.
        /// </summary>
        public void NVMeIdentifyNamespace()
        {
            RunOnSelectedDevices(td => _RunCommand(new PCIeIdentify(new PCIeIdentifyArgs { td = td, identifyType = INTERLIB_SNDK_NVME_IDENTIFY_TYPE.NAMESPACE })));
        }
    }
}
