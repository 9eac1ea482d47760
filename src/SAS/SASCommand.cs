using ObsaTec.Types;
using ObsaTec.AppLogging;
using ObsaTec.ExceptionHandlers;
using ObsaTec.AbstractFactory;

namespace ObsaTec.SAS
{
    /// <summary>
    /// Base class for all non-template SAS commands.
    /// </summary>
    public class SASCommand: Command
    {
        /// <summary>
        /// Constructor for command object.
        /// </summary>
        public SASCommand()
            : base()
        {
        }

    }

}
