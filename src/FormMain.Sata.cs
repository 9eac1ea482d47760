using ObsaTec.SATA;

namespace ObsaTec
{
    /// <summary>
    /// The SATA commands of the main window.
    /// </summary>
    public partial class FormMain
    {
        /// <summary>
        /// IDENTIFY DEVICE on the selected SATA drives.
        /// </summary>
        public void DoIdentify()
        {
            RunOnSelectedDevices(td => _RunCommand(new Identify(td)));
        }
    }
}
