/*
 * Retrieves a core dump from the device and saves it as a binary file in the device's diagnostic
 * report folder. PrintHeader starts a progress line without a line break, so the DONE! or FAILED!
 * text written by Run or PrintResults completes that same line. Run fetches the dump under a
 * class-wide lock and stores the status and the dump bytes in the results. PrintResults then
 * checks the status and, on success, writes the bytes to disk and shows the folder as a hyperlink.
 */
using System;
using System.Linq;
using sndk_pcie_interlib;
using sndk_interlib;
using ObsaTec.CustomClasses;
using System.Windows.Forms;
using System.Drawing;
using ObsaTec.ExceptionHandlers;
using ObsaTec.CustomClasses.Output;
using ObsaTec.AppLogging;
using ObsaTec.Types;

namespace ObsaTec.PCIe
{
    class PCIeCoreDump : PCIeCommand
    {
        DiagnosticReportFile _diag;
        public PCIeCoreDump(TestDevice td)
        {
            _results.Device = td;
        }

        public CoreDumpResults Results
        {
            get { return _results; }
        }

        CoreDumpResults _results = new CoreDumpResults();
        public class CoreDumpResults : GenericCommandResults
        {
            public byte[] buffer;
        }

        /// <summary>
        /// Static, so core dump retrievals from all instances run one at a time.
        /// </summary>
        private static readonly object _thisLock = new object();
        public override void PrintHeader()
        {
            _results.Device.ReportWindow.AppendLine("[NVMe Core Dump]");
            _results.Device.ReportWindow.AppendText(string.Format("Retrieving core dump from device {0}...", _results.Device.SerialNumber));
        }

        public override void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    var api = new sndk_interlib_api();

                    // The status is boxed to object so that null can mean an exception was thrown;
                    // on success the dump bytes land in _results.buffer.
                    _results.Status = (object)api.getCoreDump(int.Parse(_results.Device.PortHandle), out _results.buffer);                   
                }
                catch (Exception exc)
                {
                    _results.Status = null;
                    // Closes the progress line started by PrintHeader before the exception details
                    // are printed.
                    _StatusFailed();
                    ExceptionReporter.Print(exc, _results.Device, false);
                }
            }
        }

        public override void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Command not executed/failed!");
                }
                else
                {
                    if (!_results.Status.Equals(0))
                    {
                        // A nonzero status closes the progress line with FAILED! before the error
                        // text is printed.
                        _StatusFailed();
                        //output error
                        var message = osv_interlib.osv_interlib_api.getErrorString((int)_results.Status);
                        _results.Device.ReportWindow.AppendText(Environment.NewLine + message + Environment.NewLine, FontStyle.Italic, Color.Red);
                    }
                    else
                    {

                        _StatusDone();

                        // Handle logic for the log file
                        if (_diag == null)
                            _diag = new DiagnosticReportFile(_results.Device.SerialNumber);

                        // The report file is created once per instance just above, so printing
                        // results again on this instance reuses its folder; the path is stored on
                        // the device so the hyperlink below can read it back.
                        _results.Device.DiagnosticReportPath = _diag.ReportPath;

                        // The file name is the serial number, an underscore and the core dump name
                        // from Binaries, placed in the report folder; the using block disposes the
                        // file even if writing throws.
                        using (var _bin = new BinaryFile(_results.Device.SerialNumber + "_" + Binaries.CORE_DUMP, _diag.ReportPath))
                        {
                            _bin.Write(_results.buffer, 0, _results.buffer.Length);
                            _bin.Flush();
                            _bin.Close();
                        }

                        _results.Device.ReportWindow.AppendHyperlink(_results.Device.DiagnosticReportPath);


                        _results.Device.ReportWindow.AppendLine("---NVMe Core Dump Completed!---");

                    }

                    // Runs after both the error branch and the success branch, but not when the
                    // status is null.
                    _results.Device.ReportWindow.AppendLine();
                }
            }
            catch (Exception exc)
            {
                ExceptionReporter.Print(exc, _results.Device, false);
            }
        }

        private void _StatusFailed()
        {
            _results.Device.ReportWindow.AppendText("FAILED!" + Environment.NewLine, FontStyle.Bold, Color.Red);
        }

        private void _StatusDone()
        {
            _results.Device.ReportWindow.AppendText("DONE!" + Environment.NewLine, FontStyle.Bold, Color.Green);
        }
    }
}
