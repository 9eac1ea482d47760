using ObsaTec.AbstractFactory;

namespace ObsaTec.SATA
{
    /// <summary>
    /// Base of the arguments of the SATA security commands.
    /// </summary>
    public class SATACommandArgs : CommandArgs
    {
    }
}
