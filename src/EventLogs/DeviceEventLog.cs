/*
 * Retrieves a drive's event log, tags the log with short text, and runs an external decoder over a
 * saved log. The instance methods follow the header, run and results sequence: Run fetches the log
 * through the vendor library into the device's input buffer and saves it in the diagnostic report
 * folder. PrintResults then reads _results.Status, where null means an exception. MarkLog sends a
 * message of at most 16 characters to the drive, through a vendor diagnostic command on SATA
 * drives and SasDevice.SendDiagnostic otherwise. Decode launches the decoder and returns its
 * standard output as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using osv_interlib;
using sndk_interlib;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using ObsaTec.AppLogging;
using ObsaTec.Helpers;
using ObsaTec.SAS;
using ObsaTec.AbstractFactory;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec.EventLogs
{
    public sealed class DeviceEventLog : Command
    {
        static readonly object _thisLock = new object();

        /// <summary>
        /// Caps MarkLog messages in characters and is also written into the header of the SAS
        /// diagnostic buffer.
        /// </summary>
        public const Int32 _MAX_MESSAGE_LENGTH = 16;

        private TestDevice _td = null;

        private DiagnosticReportFile _diag = null;

        private bool _translated;

        public GenericCommandResults Results
        {
            get
            {
                return _results;
            }
        }
        private GenericCommandResults _results = new GenericCommandResults();

        public DeviceEventLog(TestDevice testDevice)
        {
            _td = testDevice;
            _results.Device = _td;
        }

        public DeviceEventLog(TestDevice testDevice, DiagnosticReportFile diagReport)
        {
            _td = testDevice;
            _results.Device = _td;
            _diag = diagReport;
        }

        public override void PrintHeader()
        {
            _td.ReportWindow.AppendLine("[Event Log]");
            _td.ReportWindow.AppendText(string.Format("Retrieving event log from device {0}...", _td.SerialNumber));
        }

        public override void Run()
        {
            try
            {
                // Starts as an empty array, so if the call leaves it unchanged an empty file is
                // written below.
                byte[] eventlog = new byte[0];
                sndk_interlib_api sndk = new sndk_interlib_api();

                _results.Status = sndk.getEventLog(int.Parse(_results.Device.PortHandle), ref eventlog);

                _td.InBuffer = eventlog;
                _results.Duration = _td.CommandDuration;

                // The file is written whatever status getEventLog returned; only an exception
                // skips it.
                if (_diag == null)
                {
                    _diag = new DiagnosticReportFile(_td.SerialNumber);
                }

                _td.DiagnosticReportPath = _diag.ReportPath;

                // Saved as the serial number followed by "_EVENTLOG" in the report folder.
                using (BinaryFile bf = new BinaryFile(_td.SerialNumber + "_EVENTLOG", _diag.ReportPath))
                {
                    bf.Write(_td.InBuffer, 0, _td.InBuffer.Length);
                    bf.Close();
                }
            }
            catch (Exception ex)
            {
                // Null marks an exception as distinct from a device error code; PrintResults then
                // only sets the main-form error status, since FAILED is printed here.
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
                    FormMain._MainForm.SetErrStatus("Event Log failed!");
                }
                else
                {
                    if (!_results.Status.Equals(0))
                    {
                        _StatusFailed();
                        string errMsg = osv_interlib_api.getErrorString((int)_results.Status);
                        _results.Device.ReportWindow.AppendText(Environment.NewLine + errMsg + Environment.NewLine, FontStyle.Italic, Color.Red);
                    }
                    else
                    {
                        _StatusDone();
                        if (_translated)
                        {
                            _results.Device.ReportWindow.AppendLine("Event log has been decoded to text.");
                        }
                        _results.Device.ReportWindow.AppendLine("Event Log location:");
                        _results.Device.ReportWindow.AppendHyperlink(_td.DiagnosticReportPath);
                        _results.Device.ReportWindow.AppendLine("---Event Log Complete!---" + Environment.NewLine);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _td, false);
            }
        }

        /// <summary>
        /// Tags the drive's event log with text. Null or whitespace text becomes empty, and longer
        /// text is cut to 16 characters, so "Hello world, this is long" is sent as "Hello world,
        /// thi". Errors, including the unsupported LSI case, are caught and reported against the
        /// device instead of being thrown to the caller.
        /// </summary>
        public static void MarkLog(TestDevice td, string text)
        {
            try
            {
                string s = text;
                if (string.IsNullOrWhiteSpace(s))
                {
                    s = string.Empty;
                }
                if (s.Length > _MAX_MESSAGE_LENGTH)
                {
                    s = s.Substring(0, _MAX_MESSAGE_LENGTH);
                }
                Byte[] b = new Byte[s.Length];
                // The text is encoded as UTF-8, and these bytes are copied to the start of the
                // command buffer.
                b = s.ToByteArray(new System.Text.UTF8Encoding());
                if (td.isSata())
                {
                    td.ReportWindow.AppendLine("[MARK EVENT LOG]");
                    if (td.PartNumber.IsLSIController())
                    {
                        // SATA drives whose part number marks an LSI controller are refused; the
                        // exception is caught below and printed for the device.
                        throw new NotImplementedException("Event Log marking not supported on this device.");
                    }
                    else
                    {
                        Byte[] outbuffer = new Byte[0];
                        sndk_interlib_api sndk = new sndk_interlib_api();
                        // A fixed 512-byte input holds the message at the start with the rest
                        // zero; the empty outbuffer means no data comes back.
                        Byte[] inbuffer = new Byte[512];
                        b.CopyTo(inbuffer, 0);

                        Int32 status = sndk.sendDiagCommand(Int32.Parse(td.PortHandle), INTERLIB_SNDK_DIAG_CTRL_CODE.SNDK_DIAG_TAG_EVENT_LOG, (UInt32)inbuffer.Length, ref inbuffer, (UInt32)outbuffer.Length, ref outbuffer);
                        if (!status.Equals(0))
                        {
                            string errMsg = osv_interlib_api.getErrorString(status);
                            td.ReportWindow.AppendText(Environment.NewLine + errMsg + Environment.NewLine, FontStyle.Italic, Color.Red);
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendLine();
                            sb.AppendLine(string.Format("Insert \"{0}\"", s));
                            sb.AppendLine("---Mark Event Log Complete!---");
                            sb.AppendLine();
                            td.ReportWindow.AppendLine(sb.ToString());
                        }
                    }
                }
                else
                {
                    // Twenty bytes: a four-byte header whose last byte is _MAX_MESSAGE_LENGTH,
                    // then the message bytes from offset 4, with unused bytes left zero.
                    byte[] buffer = new Byte[20];
                    buffer[0] = 0xDB;
                    buffer[1] = 0x00;
                    buffer[2] = 0x00;
                    buffer[3] = _MAX_MESSAGE_LENGTH;
                    b.CopyTo(buffer, 4);
                    // Wraps the generic device to issue the command; the outcome is read from the
                    // sense data in its status buffer, not from a return code.
                    SasDevice td_sas = new SasDevice(td);
                    td_sas.SendDiagnostic(
                            (byte)SelfTestCode.NO_SELFTEST,
                            1,
                            0,
                            0,
                            0,
                            buffer);
                    SenseData sd;
                    sd = new SenseData(td_sas.StatusBuffer);
                    if (sd.HasError)
                    {
                        td_sas.ReportWindow.AppendDeviceError(sd);
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine();
                        sb.AppendLine("[MARK EVENT LOG]");
                        sb.AppendLine(string.Format("Insert \"{0}\"", s));
                        sb.AppendLine("---Mark Event Log Complete!---");
                        sb.AppendLine();
                        td_sas.ReportWindow.AppendLine(sb.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, td, false);
            }
        }

        /// <summary>
        /// Runs the decoder executable hidden, from its own folder, on the given event log file and
        /// returns what it writes to standard output. The Orion, Odyssey and Voyager product names
        /// add a --alpine option before the quoted file name; any other or null product name passes
        /// the quoted file name alone.
        /// </summary>
        public static string Decode(string decoderPath, string eventLogFileName, string productName = null)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.WorkingDirectory = Path.GetDirectoryName(decoderPath);
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            psi.FileName = decoderPath;
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            if (productName == ProductNames.Orion || productName == ProductNames.Odyssey || productName == ProductNames.Voyager)
            {
                psi.Arguments = string.Format("--{0} \"{1}\"", "alpine", eventLogFileName);
            }
            else
            {
                psi.Arguments = string.Format("\"{0}\"", eventLogFileName);
            }
            psi.Verb = "runas";
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;

            using (Process p = Process.Start(psi))
            {
                // Standard error is read asynchronously so a full error pipe cannot stall the
                // decoder while standard output is awaited.
                p.BeginErrorReadLine();
                // Peek blocks until the decoder writes something or closes its output, so it runs
                // on a task that the loop below can poll without blocking.
                System.Threading.Tasks.Task<int> peek = System.Threading.Tasks.Task.Factory.StartNew(() => p.StandardOutput.Peek());
                bool ready = false;
                int i = 0;
                int timeout = 10000;
                // Polls every 50 ms and throws TimeoutException to the caller once 10000 ms pass
                // without output. If the decoder ends with no output, Peek completes with -1, so
                // the loop still waits the full 10 seconds and throws.
                do 
                {
                    if (peek.IsCompleted && peek.Result > -1) 
                    { 
                        ready = true; 
                    }
                    else
                    {
                        int loop = 50;
                        System.Threading.Thread.Sleep(loop);
                        i += loop;
                        if (i >= timeout)
                        {
                            throw new TimeoutException("Timeout occurred while retrieving Event Log.");
                        }
                    }
                } while (!ready);

                // Once output has started, this reads until the decoder closes standard output,
                // with no further timeout.
                string result = p.StandardOutput.ReadToEnd();
                return result;
            }
        }
    }
}
