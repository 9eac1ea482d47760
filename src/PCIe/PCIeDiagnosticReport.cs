/*
 * Produces a diagnostic report for a PCIe device through the interlib API and writes it into the
 * folder given in the arguments. Run holds a process-wide lock while the API call runs, shows
 * progress and records timing and status. PrintResults must follow Run. On success it builds a
 * summary from cached device fields plus a fresh SMART read, saves it as a text file beside the
 * report and echoes it to the device's report window.
 */
#region Using
using System;
using System.IO;
using System.Drawing;

using osv_interlib;
using sndk_interlib;

using ObsaTec.CustomClasses;
using ObsaTec.CodeDownload;
using ObsaTec.AppLogging;
using ObsaTec.DiagnosticReport;
#endregion

namespace ObsaTec.PCIe
{
    class PCIeDiagnosticReport : PCIeCommand
    {
        /// <summary>
        /// Static, so only one diagnostic report runs at a time across all devices in the process.
        /// </summary>
        private static readonly object _thisLock = new object();

        private DiagnosticReportArgs _diagnosticReportArgs;
        public ReadDataResults Results { get { return _results; } }
        /// <summary>
        /// Status stays null if Run threw, and PrintResults treats null as not executed.
        /// </summary>
        private ReadDataResults _results = new ReadDataResults();
        private DiagnosticSummary _summary;

        public PCIeDiagnosticReport(DiagnosticReportArgs args)
        {
            _results.Device = args.td;
            _diagnosticReportArgs = args;
        }

        public override void PrintHeader()
        {
            _diagnosticReportArgs.td.ReportWindow.AppendLine("[Diagnostic Report]");
        }

        public override void Run()
        {
            sndk_interlib_api osvInterlib;
            lock (_thisLock)

            {
                try
                {
                    // Forwards the API's job messages as a progress entry named "Diagnostic
                    // Report", which the finally block removes whether or not the call succeeds.
                    var longWaitHandler = new LongRunningOperationHandler(_diagnosticReportArgs.td, "Diagnostic Report"); // give message
                    osvInterlib = new sndk_interlib_api();

                    _diagnosticReportArgs.td.SetStartTime();
                    // PortHandle is a string parsed to int here. A parse failure lands in the
                    // catch, leaving Status null.
                    _results.Status = osvInterlib.diagnosticReport(int.Parse(_diagnosticReportArgs.td.PortHandle),
                                                                   new sndkjobmessageinterlib_event_delegate(longWaitHandler.OnNewJobMessage),
                                                                   _diagnosticReportArgs.diag.ReportPath);
                    _diagnosticReportArgs.td.SetStopTime();
                }
                catch (Exception ex)
                {
                    // Null separates an exception from a nonzero status returned by the API.
                    _results.Status = null;
                    ExceptionHandlers.ExceptionReporter.Print(ex, _diagnosticReportArgs.td);
                }
                finally
                {
                    _diagnosticReportArgs.td.ReportWindow.removeProgress("Diagnostic Report");
                }
            }
        }

        public override void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                    FormMain._MainForm.SetErrStatus("Command not executed/failed!");
                else if (!_results.Status.Equals(0))
                {
                    // A nonzero status prints the library's error text in red italics, and no
                    // summary is built.
                    string errorString = osv_interlib_api.getErrorString((int)_results.Status);
                    _results.Device.ReportWindow.AppendText(Environment.NewLine + errorString + Environment.NewLine, FontStyle.Italic, Color.Red);
                }
                else
                {

                    _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_diagnosticReportArgs.td.CommandDuration));
                    setSummaryParameters();

                    // For example, ReportPath R, serial S and TimeStamp T give R\S_SUMMARY_T.txt.
                    string _summary_report = _diagnosticReportArgs.diag.ReportPath + "\\" + _diagnosticReportArgs.td.SerialNumber + "_SUMMARY_"
                                           + _diagnosticReportArgs.diag.TimeStamp + ".txt";
                    // The same summary text goes to the file and then to the report window.
                    File.WriteAllText(_summary_report, _summary.GetSummaryReport());
                    _results.Device.ReportWindow.AppendLine(_summary.GetSummaryReport());
                    _results.Device.ReportWindow.AppendLine("Report location:");
                    _results.Device.ReportWindow.AppendHyperlink(_diagnosticReportArgs.diag.ReportPath);
                    _results.Device.ReportWindow.AppendLine("---Diagnostic Report Completed!---");
                    _results.Device.ReportWindow.AppendLine();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlers.ExceptionReporter.Print(ex, _diagnosticReportArgs.td);
            }
        }
        
        /// <summary>
        /// Copies cached device fields, then runs a SMART read synchronously on the same device to
        /// get the temperature, life used and power-on hours.
        /// </summary>
        private void setSummaryParameters()
        {

            _summary = new PCIeDiagnosticSummary();
            _summary.Interface = _diagnosticReportArgs.td.BusInterface.ToString();
            _summary.SerialNumber = _diagnosticReportArgs.td.SerialNumber;
            _summary.PartNumber = _diagnosticReportArgs.td.PartNumber;
            _summary.Firmware = _diagnosticReportArgs.td.FirmwareVersion;
            _summary.WWN = _diagnosticReportArgs.td.WWN;

            // This SMART read runs synchronously on the calling thread and outside _thisLock.
            ReadSMARTData cmdSMARTData = new ReadSMARTData(new ReadSMARTDataArgs() { td = _diagnosticReportArgs.td});
            cmdSMARTData.Run();
            _summary.Temperature = _diagnosticReportArgs.td.CurrentTemp;
            _summary.LifeUsed = _diagnosticReportArgs.td.LifeUsed;
            foreach (INTERLIB_SNDK_SMART_ATTRIBUTE_INFO nvmeAttr in cmdSMARTData.Results.attributeList.nvmeSmartAttributesList.nvmeSmartAttrList)
            {
                // The first attribute named PowerOnHours wins. If none is found, the field keeps
                // its default. A value Convert.ToInt32 cannot parse throws, and then PrintResults'
                // catch reports it before any summary file is written.
                if (nvmeAttr.smartAtrParam == "PowerOnHours")
                {
                    _summary.PowerOnHours = Convert.ToInt32(nvmeAttr.smartAtrValue);
                    break;
                }
            }
        }

        #region Nested Classes
        /// <summary>
        /// Adds nothing to GenericCommandResults. It exists to give this command's results their
        /// own type.
        /// </summary>
        public class ReadDataResults : GenericCommandResults
        {
        }

        #endregion
    }
}
