using ObsaTec.PCIe;
using ObsaTec.Types;

namespace ObsaTec
{
    /// <summary>
    /// The commands of the main window that work on a drive of any interface.
    /// </summary>
    public partial class FormMain
    {
        public void DoDownload()
        {
            SetErrStatus("Firmware download is not joined yet");
        }

        public void DoDiagReport()
        {
            RunOnSelectedDevices(td =>
            {
                if (td.BusInterface == DeviceInterface.PCIE)
                {
                    _RunCommand(new PCIeDiagnosticReport(new DiagnosticReportArgs { td = td, diag = new AppLogging.DiagnosticReportFile(td.SerialNumber) }));
                }
                else
                {
                    _RunCommand(new DiagnosticReport.DiagnosticReport(td));
                }
            });
        }

        /// <summary>
        /// The SMART attributes of the selected drives, read the way each interface reads them.
        /// </summary>
        public void DoSmartReadAttributes()
        {
            RunOnSelectedDevices(td =>
            {
                if (td.BusInterface == DeviceInterface.SAS)
                {
                    _RunCommand(new SAS.SMART.ReadData(td));
                }
                else if (td.BusInterface == DeviceInterface.SATA)
                {
                    _RunCommand(new SATA.SMART.ReadData(td));
                }
                else
                {
                    _RunCommand(new ReadSMARTData(new ReadSMARTDataArgs { td = td }));
                }
            });
        }
    }
}
