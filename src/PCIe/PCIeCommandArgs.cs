using ObsaTec.AbstractFactory;

namespace ObsaTec.PCIe
{
    /// <summary>
    /// Base of the arguments of the NVMe commands.
    /// </summary>
    public class PCIeCommandArgs : CommandArgs
    {
    }
}
