/*
 * Retrieves a drive's core dump as one command. PrintHeader writes the progress line, Run fetches
 * the dump through the vendor library and saves it as a binary file in the device's diagnostic
 * report folder, and PrintResults reports the outcome from _results.Status. A null status means
 * Run threw, zero means the dump was saved, and any other value is a device error code turned into
 * text. The report folder comes from the constructor or is created in Run from the serial number,
 * and its path is stored on the device for the hyperlink printed later.
 */
using System;
using System.Linq;
using System.Drawing;
using ObsaTec.AppLogging;
using ObsaTec.AbstractFactory;

using osv_interlib;
using sndk_interlib;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Types;

namespace ObsaTec.EventLogs
{
    public sealed class DeviceCoreDump : Command
    {
        static readonly object _thisLock = new object();

        private TestDevice _td = null;

        private DiagnosticReportFile _diag = null;

        public GenericCommandResults Results
        {
            get
            {
                return _results;
            }
        }
        private GenericCommandResults _results = new GenericCommandResults();

        public DeviceCoreDump(TestDevice testDevice)
        {
            _td = testDevice;
            _results.Device = _td;
        }

        /// <summary>
        /// Takes an existing report so the dump is written into that report's folder instead of a
        /// new one.
        /// </summary>
        public DeviceCoreDump(TestDevice testDevice, DiagnosticReportFile diagReport)
        {
            _td = testDevice;
            _results.Device = _td;
            _diag = diagReport;
        }

        public override void PrintHeader()
        {
            _td.ReportWindow.AppendLine("[Core Dump]");
            _td.ReportWindow.AppendText(string.Format("Retrieving core dump from device {0}...", _td.SerialNumber));
        }

        public override void Run()
        {
             try
                {
                    byte[] coredump = null;
                    sndk_interlib_api sndk = new sndk_interlib_api();

                    // PortHandle is held as text; a non-numeric value makes int.Parse throw, which
                    // lands in the catch with Status null.
                    _results.Status = sndk.getCoreDump(int.Parse(_results.Device.PortHandle), out coredump);

                    _td.InBuffer = coredump;
                    _results.Duration = _td.CommandDuration;

                    // Nothing is written to disk for a non-zero status; PrintResults reports the
                    // code instead.
                    if (_results.Status.Equals(0))
                    {
                        if (_diag == null)
                        {
                            _diag = new DiagnosticReportFile(_td.SerialNumber);
                        }

                        _td.DiagnosticReportPath = _diag.ReportPath;

                        // The file name is the serial number, an underscore and
                        // Binaries.CORE_DUMP.
                        using (BinaryFile bf = new BinaryFile(_td.SerialNumber + "_" + Binaries.CORE_DUMP, _diag.ReportPath))
                        {
                            bf.Write(_td.InBuffer, 0, _td.InBuffer.Length);
                            bf.Flush();
                            bf.Close();
                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Null marks an exception as distinct from a device error code; FAILED is
                    // printed here because PrintResults then only sets the main-form error status.
                    _results.Status = null;
                    _StatusFailed();
                    ExceptionReporter.Print(ex, _results.Device, false);
                }
        }

        private void _StatusFailed()
        {
            _td.ReportWindow.AppendText("FAILED!" + Environment.NewLine, FontStyle.Bold, Color.Red);
        }

        private void _StatusDone()
        {
            _td.ReportWindow.AppendText("DONE!" + Environment.NewLine, FontStyle.Bold, Color.Green);
        }

        public override void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Core Dump failed!");
                }
                else
                {
                    // A non-zero code is turned into a message by the osv library and printed in
                    // red italics under FAILED.
                    if (!_results.Status.Equals(0))
                    {
                        _StatusFailed();
                        string errMsg = osv_interlib_api.getErrorString((int)_results.Status);
                        _results.Device.ReportWindow.AppendText(Environment.NewLine + errMsg + Environment.NewLine, FontStyle.Italic, Color.Red);
                    }
                    else
                    {
                        _StatusDone();
                        _results.Device.ReportWindow.AppendLine("Core Dump location:");
                        _results.Device.ReportWindow.AppendHyperlink(_td.DiagnosticReportPath);
                        _results.Device.ReportWindow.AppendLine("---Core Dump Complete!---" + Environment.NewLine);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _td, false);
            }
        }
    }
}
