/*
 * Fetches a device dump trace through the fenlavan_interlib API and writes it to a binary file,
 * then reports the outcome. Callers use PrintHeader, then Run, then PrintResults; the header
 * leaves its line open so that PrintResults ends it with DONE! or FAILED!. Run and PrintResults
 * share only the DumpTraceResults object, whose Status is null after an exception, 0 on success,
 * or another code from the API. A report folder passed to the constructor is reused; otherwise one
 * is made after a successful read.
 */
using System;
using System.Linq;
using ObsaTec.CustomClasses;
using ObsaTec.AppLogging;
using ObsaTec.AbstractFactory;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Types;
using osv_interlib;
using fenlavan_interlib;
using System.Drawing;

namespace ObsaTec.SAS
{
    /// <summary>
    /// Reads a dump trace from the device through fenlavan_interlib and saves it as a binary file
    /// in the device's diagnostic report folder.
    /// </summary>
    class SASDumpTrace : SASCommand
    {
        /// <summary>
        /// Stays null with the one-argument constructor until a successful Run creates a folder
        /// from the serial number.
        /// </summary>
        DiagnosticReportFile _diag;

        public DumpTraceResults Results
        {
            get { return _results; }
        }

        /// <summary>
        /// Device must be set by a constructor before PrintHeader, Run or PrintResults is called.
        /// </summary>
        private DumpTraceResults _results = new DumpTraceResults();

        public SASDumpTrace(TestDevice td)
        {
            _results.Device = td;
        }

        public SASDumpTrace(TestDevice td, DiagnosticReportFile diagReport)
        {
            _results.Device = td;
            _diag = diagReport;
        }

        public override void PrintHeader()
        {
            _results.Device.ReportWindow.AppendLine("[Dump Trace]");
            // AppendText adds no line break, so PrintResults completes this line, e.g. "Retrieving
            // dump trace from device X...DONE!".
            _results.Device.ReportWindow.AppendText(String.Format("Retrieving dump trace from device {0}...", _results.Device.SerialNumber));
        }

        public override void Run()
        {
            // The lock object is static, so Run is serialized across every SASDumpTrace instance.
            lock(_thisLock)
            {
                try
                {
                    // create instance of fenlavan_interlib_api
                    fenlavan_interlib_api api = new fenlavan_interlib_api();

                    // PortHandle is held as a string, and a non-numeric value makes int.Parse
                    // throw, which the catch turns into a null Status. The API fills buffer by
                    // reference.
                    _results.Status = api.getDumpTrace(int.Parse(_results.Device.PortHandle), ref _results.buffer);

                    // Equals(0) compares with a boxed int, so only an int status of zero counts as
                    // success; on any other status no file is written.
                    if (_results.Status.Equals(0))
                    {
                        if (_diag == null)
                            _diag = new DiagnosticReportFile(_results.Device.SerialNumber);
                        // The device keeps the folder path so that PrintResults can link to it.
                        _results.Device.DiagnosticReportPath = _diag.ReportPath;
                        // The file name is the serial number, an underscore and the DUMP_TRACE
                        // name.
                        using (BinaryFile fs = new BinaryFile(_results.Device.SerialNumber + "_" + (string)Binaries.DUMP_TRACE, _diag.ReportPath))
                        {
                            fs.Write(_results.buffer, 0, _results.buffer.Length);
                            fs.Flush();
                            fs.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Null marks an exception, kept apart from any API status code.
                    _results.Status = null;
                    ExceptionReporter.Print(ex, _results.Device, false); //suppress DialogBox.
                }
            }//lock;
        }//Run(); override.

        public override void PrintResults()
        {
            try
            {
                /* Prints command results to workspace output window. */
                if (_results.Status == null)
                {
                    _StatusFailed();
                    FormMain._MainForm.SetErrStatus("Command not executed/failed!");
                }
                else if (!_results.Status.Equals(0))
                {
                    _StatusFailed();
                    // The cast expects Status to hold the int set by the API call in Run.
                    String errorMsg = osv_interlib_api.getErrorString((int)_results.Status);
                    _results.Device.ReportWindow.AppendText(errorMsg + Environment.NewLine, System.Drawing.FontStyle.Italic, Color.Red);
                }
                else
                {
                    _StatusDone();
                    _results.Device.ReportWindow.AppendLine("Dump Trace location:");
                    // The link points at the folder, not at the file inside it.
                    _results.Device.ReportWindow.AppendHyperlink(_results.Device.DiagnosticReportPath);
                    _results.Device.ReportWindow.AppendLine("---Dump Trace Completed!---");
                    _results.Device.ReportWindow.AppendLine();
                }
            }
            catch (Exception exc)
            {
                //handle as general exception. doesn't require a device reference.
                ExceptionReporter.Print(exc, _results.Device, false); //suppress DialogBox.
            }
        }

        /// <summary>
        /// Prints "FAILED!" to report window in red.
        /// </summary>
        private void _StatusFailed()
        {
            _results.Device.ReportWindow.AppendText("FAILED!" + Environment.NewLine, System.Drawing.FontStyle.Bold, Color.Red);
        }

        /// <summary>
        /// Prints "DONE!" to report window in green.
        /// </summary>
        private void _StatusDone()
        {
            _results.Device.ReportWindow.AppendText("DONE!" + Environment.NewLine, System.Drawing.FontStyle.Bold, Color.Green);
        }

        #region OutputClasses

        public class DumpTraceResults : GenericCommandResults
        {
            public byte[] buffer;
            public int fileSize;
            #region Constructors
            /// <summary>
            /// Object constructor
            /// </summary>
            public DumpTraceResults()
                : base()
            { }
            #endregion
        }
        #endregion

        private static readonly object _thisLock = new Object();
    }
}
