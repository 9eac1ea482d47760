/*
 * Runs the controller snapshot diagnostic. The constructor gives the base LsiDiagnosticCommand a
 * GetSnapshotParameterBlock, and the inherited Run sends it through the SMART logs and fills
 * _results. PrintHeader warns that the device will panic and needs a power cycle. PrintResults
 * then reads _results.Status to pick the report. A DeviceException whose IocStatus is
 * MPI2_IOCSTATUS_SCSI_IOC_TERMINATED counts as completion, and other exceptions, sense data and
 * ATA errors are printed as device errors.
 */
using System;
using System.Text;
using ObsaTec.ExceptionHandlers;
using ObsaTec.HBAs.LSI.MPI2;
using ObsaTec.SAS;
using ObsaTec.SATA;

namespace ObsaTec.Controllers.LSI2500.Diagnostics
{
    public class GetSnapshot : LsiDiagnosticCommand
    {
        private readonly GetSnapshotParameterBlock _gspb = new GetSnapshotParameterBlock();
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="testDevice"></param>
        public GetSnapshot(TestDevice testDevice)
            : base(testDevice, new GetSnapshotParameterBlock())
        {
            // Run writes Device, Duration, Status and RawData into this object, so it must exist
            // before Run is called.
            _results = new GetSnapshotResults();
        }
        public override void PrintHeader()
        {
            _td.ReportWindow.AppendLine("[GET SNAPSHOT]");
            _td.ReportWindow.AppendLine(string.Format("- Device {0} will panic, creating a system snapshot.", _td.SerialNumber));
            _td.ReportWindow.AppendLine("- ObsaTec is now paused and no further commands will work.");
            _td.ReportWindow.AppendLine("- Please power cycle this device to restore functionality.");
            _td.ReportWindow.AppendLine("- Retrieve the panic logs with Test->Panic Log->Extract.");
        }
        public override void PrintResults()
        {
            try
            {
                // A null Status only sets the main form's error text. Control goes on, and because
                // null matches none of the type tests below, the final branch still prints the
                // completion line.
                if(_results.Status == null)
                    FormMain._MainForm.SetErrStatus("GetSnapshot failed!");

                // This is tested ahead of the general Exception branch so that the terminated IOC
                // status can be reported as completion rather than printed as an exception.
                if (_results.Status is DeviceException)
                {
                    if (((DeviceException)_results.Status).IocStatus == IocStatus.MPI2_IOCSTATUS_SCSI_IOC_TERMINATED)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("---GetSnapshot Complete!---");
                        _results.Device.ReportWindow.AppendLine(sb.ToString());
                    }
                    else
                        ExceptionReporter.Print((Exception)_results.Status, _results.Device);
                }
                else if (_results.Status is Exception)
                {
                    ExceptionReporter.Print((Exception)_results.Status, _results.Device);
                }
                else if (_results.Status is SenseData)
                {
                    _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
                }
                else if (_results.Status is AtaError)
                {
                    _td.ReportWindow.AppendDeviceError((AtaError)_results.Status);
                }
                else
                {
                    // Any other status, such as the integer 0 that the base Run stores after all
                    // three log commands succeed, ends here.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("---GetSnapshot Complete!---");
                    _results.Device.ReportWindow.AppendLine(sb.ToString());
                }
            }
            catch (Exception ex)
            {
                // Errors raised while reporting are printed to the device's report window and are
                // not rethrown.
                ExceptionReporter.Print(ex, _td);
            }
        }
    }
}
