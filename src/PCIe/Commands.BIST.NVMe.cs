/*
 * Sends a text mark into the device's event log through a diagnostic command and reports the
 * outcome in the device's report window. The constructor binds the results to the target device.
 * Run encodes the text and sends it under a class-wide lock. PrintResults reads the status that
 * Run stored, so PrintHeader, Run and PrintResults are meant to be called in that order.
 */
using System;
using sndk_pcie_interlib;
using sndk_interlib;
using ObsaTec.CustomClasses;
using System.Windows.Forms;
using System.Drawing;
using ObsaTec.ExceptionHandlers;
using ObsaTec.CustomClasses.Output;
using ObsaTec.AppLogging;

namespace ObsaTec.PCIe
{
    class MarkEventLog : PCIeCommand
    {
        DiagnosticReportFile _diag;
        uint _fileSize;
        MarkEventLogArgs _args;
        public MarkEventLog(MarkEventLogArgs args)
        {
            _results.Device = args.td;
            _args = args;
        }

        public MarkEventLogResults Results
        {
            get { return _results; }
        }

        MarkEventLogResults _results = new MarkEventLogResults();
        public class MarkEventLogResults : GenericCommandResults
        {
        }

        /// <summary>
        /// The bytes of text the command carries.
        /// </summary>
        public const int _MAX_TEXT_LENGTH = 512;

        /// <summary>
        /// Static, so only one MarkEventLog Run proceeds at a time across every instance and device
        /// in the process.
        /// </summary>
        private static readonly object _thisLock = new object();
        public override void PrintHeader()
        {
            _results.Device.ReportWindow.AppendLine("[Mark Event Log]");
            _results.Device.ReportWindow.AppendLine();
        }

        public override void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    var api = new sndk_interlib.sndk_interlib_api();
                    // The text goes at the start of a zeroed 512-byte buffer, as DeviceEventLog
                    // marks the log; bytes past the buffer are cut.
                    byte[] outbuffer = new byte[0];
                    byte[] inbuffer = new byte[_MAX_TEXT_LENGTH];
                    byte[] text = System.Text.Encoding.UTF8.GetBytes(_args.text);
                    // Copies the smaller of the encoded length and 512 bytes: a 600-byte encoding
                    // sends its first 512 bytes, and a 20-byte one sends those 20 followed by
                    // zeros.
                    Array.Copy(text, inbuffer, Math.Min(text.Length, inbuffer.Length));
                    // PortHandle is stored as text and parsed here, so a non-numeric handle throws
                    // into the catch below; no reply is read, so the empty output buffer goes with
                    // length 0.
                    _results.Status = api.sendDiagCommand(int.Parse(_results.Device.PortHandle), INTERLIB_SNDK_DIAG_CTRL_CODE.SNDK_DIAG_TAG_EVENT_LOG,
                        (uint)inbuffer.Length, ref inbuffer, (uint)outbuffer.Length, ref outbuffer);
                }
                catch (Exception exc)
                {
                    // Null marks the command as not executed, which PrintResults reports on the
                    // main form instead of the report window.
                    _results.Status = null;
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
                    // A status of 0 means success; any other value is cast to int and turned into
                    // an error string by the library.
                    if (!_results.Status.Equals(0))
                    {
                        //output error
                        var message = osv_interlib.osv_interlib_api.getErrorString((int)_results.Status);
                        _results.Device.ReportWindow.AppendText(Environment.NewLine + message + Environment.NewLine, FontStyle.Italic, Color.Red);
                    }
                    else
                    {
                        _results.Device.ReportWindow.AppendLine("---Mark Event Log Completed!---");

                        _results.Device.ReportWindow.AppendLine();
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionReporter.Print(exc, _results.Device, false);
            }
        }
    }
}
