/*
 * Empty PCIe subtype of Command that PCIe command classes derive from.
 */
using ObsaTec.AbstractFactory;

namespace ObsaTec.PCIe {

    public class PCIeCommand : Command    
    {
    }
}
