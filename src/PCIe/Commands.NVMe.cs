/*
 * Three device commands: reading an NVMe log page and printing it as a table, updating device
 * firmware from a file, and saving the device event log as a binary file. Each follows the same
 * pattern: PrintHeader writes a heading, Run calls the device library under a lock shared by all
 * instances of that class and stores a status in the results, and PrintResults turns that status
 * into either an error message or formatted output. A status of 0 means success. The firmware
 * update stores a caught exception as its status, while the other two store null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using sndk_pcie_interlib;
using sndk_interlib;
using ObsaTec.CustomClasses;
using System.Windows.Forms;
using System.Drawing;
using ObsaTec.ExceptionHandlers;
using ObsaTec.CustomClasses.Output;
using ObsaTec.AppLogging;
using ObsaTec.Types;
using System.IO;

namespace ObsaTec.PCIe
{
    class NVMeGetLog : PCIeCommand
    {
        /// <summary>
        /// Built fresh by PrintResults for each supported page type and rendered as text into the
        /// report window.
        /// </summary>
        Table _tb;
        public NVMeGetLog(NVMeGetLogArgs getLogArgs)
        {
            _getLogArgs = getLogArgs;
            _results.Device = getLogArgs.td;
        }

        public ReadDataResults Results
        {
            get { return _results; }
        }

        NVMeGetLogArgs _getLogArgs;
        ReadDataResults _results = new ReadDataResults();
        public class ReadDataResults : GenericCommandResults
        {
            public INTERLIB_SNDK_NVME_GET_LOG_PAGE logPage;
        }

        /// <summary>
        /// Static, so log page reads from all instances run one at a time.
        /// </summary>
        private static readonly object _thisLock = new object();


        public override void PrintHeader()
        {
            _getLogArgs.td.ReportWindow.AppendLine("[NVMe Log Data]");
            // Shows the page code as two hex digits, for example a code of 2 as 0x02; Run selects
            // the page by logPageType, which is a separate field.
            _getLogArgs.td.ReportWindow.AppendLine( string.Format("Page = 0x{0:X2}", _getLogArgs.logPageCode));
            _getLogArgs.td.ReportWindow.AppendLine();
        }

        public override void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    var api = new sndk_pcie_interlib_api();
                    // The library fills logPage in place through ref; noOfErrorEntries is passed
                    // along whatever the page type.
                    _results.Status = (object)api.getLogPage(int.Parse(_getLogArgs.td.PortHandle), _getLogArgs.logPageType, ref _results.logPage,
                        _getLogArgs.noOfErrorEntries);
                }
                catch (Exception exc)
                {
                    _results.Status = null;
                    ExceptionReporter.Print(exc, _getLogArgs.td, false);
                }
            }
        }

        public override void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Log Data not executed/failed!");
                }
                else
                {
                    // A nonzero status prints only the library's error text, and no table is
                    // built.
                    if (!_results.Status.Equals(0))
                    {
                        //output error
                        var message = osv_interlib.osv_interlib_api.getErrorString((int)_results.Status);
                        _results.Device.ReportWindow.AppendText(Environment.NewLine + message + Environment.NewLine, FontStyle.Italic, Color.Red);
                    }
                    else
                    {
                        // Only the error information, firmware slot and SMART page types build a
                        // table; for any other type _tb keeps whatever an earlier call on this
                        // instance left.
                        if (_getLogArgs.logPageType == INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.ERROR_INFORMATION)
                        {
                            _tb = new Table();
                            _tb.Columns.Add("Entry Number");
                            _tb.Columns.Add(" ");
                            // Each error entry becomes a block: a numbered heading row counted
                            // from 1, a dash separator, one row per field, then a row whose first
                            // cell is a line break to space the blocks apart.
                            for (int i = 0; i < _results.logPage.errorLog.logBuffer.Count; i++)
                            {
                                _tb.Rows.Add(string.Format("Entry [{0}]", i + 1), "Values");
                                _tb.Rows.Add(string.Concat(Enumerable.Repeat("-", 15)), string.Concat(Enumerable.Repeat("-", 15)));
                                _tb.Rows.Add("ErrorCount", _results.logPage.errorLog.logBuffer[i].errorCount);
                                _tb.Rows.Add("SubmissionQueueID", _results.logPage.errorLog.logBuffer[i].submissionQueueID);
                                // Id, status and parameter location are shown in hex without
                                // padding, for example 26 as 0x1A; the remaining fields go in as
                                // their raw values.
                                _tb.Rows.Add("Command Id", string.Format("0x{0:X}", _results.logPage.errorLog.logBuffer[i].commandId));
                                _tb.Rows.Add("Status Field", string.Format("0x{0:X}", _results.logPage.errorLog.logBuffer[i].statusField));
                                _tb.Rows.Add("ParamErrorLoc", string.Format("0x{0:X}", _results.logPage.errorLog.logBuffer[i].parameterErrorLocation));
                                _tb.Rows.Add("Lba", _results.logPage.errorLog.logBuffer[i].lba);
                                _tb.Rows.Add("NamespaceId", _results.logPage.errorLog.logBuffer[i].namespaceInfo);
                                _tb.Rows.Add("VendorSpecificInfo", _results.logPage.errorLog.logBuffer[i].isVendorSpecificInfoAvailable);
                                _tb.Rows.Add("\n");
                            }
                        }
                        else if (_getLogArgs.logPageType == INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.FIRMWARE_SLOT)
                        {
                            _tb = new Table();
                            _tb.Columns.Add("FW Slot Log Data");
                            _tb.Columns.Add(" ");
                            _tb.Rows.Add(string.Concat(Enumerable.Repeat("-", 20)), string.Concat(Enumerable.Repeat("-", 20)));
                            // Element 0 of fwRevisonSlots is shown as the active slot and elements
                            // 1 to 7 as slots 1 to 7, so the array must hold at least 8 entries.
                            _tb.Rows.Add("ActiveFW Slot", string.Format("0x{0:X2}", (Int32)_results.logPage.fwSlot.fwRevisonSlots[0]));
                            for (int slotcount = 1; slotcount <= 7; slotcount++)
							{
                                _tb.Rows.Add(string.Format("FWSlotID {0}",slotcount), string.Format("0x{0:X2}", (Int32)_results.logPage.fwSlot.fwRevisonSlots[slotcount]));
							}
                        }
                        else if (_getLogArgs.logPageType == INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.SMART)
                        {

                            _tb = new Table();
                            _tb.Columns.Add("Attribute Name");
                            _tb.Columns.Add("Attribute Value");
                            _tb.Rows.Add(string.Concat(Enumerable.Repeat("-", 30)), string.Concat(Enumerable.Repeat("-", 30)));
                            // One row per SMART attribute, in the order the library returned them.
                            foreach (INTERLIB_SNDK_SMART_ATTRIBUTE_INFO attr in _results.logPage.smartLog.nvmeSmartAttributesList.nvmeSmartAttrList)
                            {
                                _tb.Rows.Add(attr.smartAtrParam, attr.smartAtrValue);
                            }
                        }
                        _results.Device.ReportWindow.AppendLine(_tb.ToString());
                        _results.Device.ReportWindow.AppendLine("---NVMe Log Data Completed!---");

                        _results.Device.ReportWindow.AppendLine();
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionReporter.Print(exc, _getLogArgs.td, false);
            }
        }
    }

    class PCIeDownloadCode : PCIeCommand
    {
        PCIeCodeDownloadParameters _params;
        /// <summary>
        /// Held apart from _params.td because Run may replace it through the ref call that re-reads
        /// the device.
        /// </summary>
        TestDevice _td;
        Table _tb;

        public PCIeCodeDownloadParameters Parameters
        {
            get { return _params; }
            set { _params = value; }
        }

        public PCIeDownloadCode(PCIeCodeDownloadParameters parameters)
        {
            _td = parameters.td;
            _results.Device = _td;
            _params = parameters;
        }

        public ReadDataResults Results
        {
            get { return _results; }
        }

        ReadDataResults _results = new ReadDataResults();
        public class ReadDataResults : GenericCommandResults
        {
            public string FirmwareVersion;
        }

        /// <summary>
        /// Static, so firmware updates from all instances run one at a time.
        /// </summary>
        private static readonly object _thisLock = new object();
        public override void PrintHeader()
        {
            var sb = new StringBuilder();
            sb.AppendLine(Environment.NewLine + "[Update Firmware]");
            // The file size line is shown only when the file exists.
            if (File.Exists(_params.FilePath))
            {
                var fi = new FileInfo(_params.FilePath);
                // The label is padded to 15 characters, and the size uses digit grouping, so
                // 1048576 prints as 1,048,576 under a culture using commas for grouping.
                sb.AppendLine(string.Format("{0,-15} = {1} ({2:0,#} B)", "Download File", _params.FilePath, fi.Length));
            }
            // Mode values are listed as two-digit hex joined by commas, for example values 1 and
            // 10 as 01,0A.
            sb.AppendLine(string.Format("{0,-15} = {1} {2}", "Xfer Mode", _params.Mode.Name,
                string.Join(",", Array.ConvertAll(_params.Mode._specModeValues, x => x.ToString("X2")))));
            sb.AppendLine(string.Format("{0,-15} = {1}", "Bytes per Xfer", _params.TransferLength));
            _params.td.ReportWindow.AppendLine(sb.ToString());
            // No line break, so the result output continues after Updating...
            _td.ReportWindow.AppendText("Updating...");
        }

        public override void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    // The inner catch stores the exception as the status, and the outer finally
                    // removes the progress display whether or not the update threw.
                    try
                    {
                        _results.Device = _td;
                        // Its OnProgressChanged is handed to the library as the progress callback;
                        // the name given here matches the one removed in the finally block.
                        var handler = new LongRunningOperationHandler(_td, "Update Firmware");
                        var api = new sndk_interlib_api();
                        // Start and stop times bracket only the library call, not the
                        // re-initialisation that follows.
                        _td.SetStartTime();
                        _results.Status = (object)api.updateFirmware(int.Parse(_td.PortHandle), new sndkjobinterlib_event_delegate(handler.OnProgressChanged),
                            _params.FilePath, (INTERLIB_SNDK_UPDATE_FW_MODE_TYPE)_params.Mode.Value, _params.TransferLength, _params.Mode.UseOffsets);
                        _td.SetStopTime();
                        var errors = new List<Exception>();
                        // Re-reads the device after the update whatever status it returned;
                        // because _td is passed by ref it may be replaced, so the results pick up
                        // the device, duration and firmware version only after this call.
                        TestDevices.InitializePCIeTestDevice(errors, ref _td);
                        _results.Duration = _td.CommandDuration;
                        _results.Device = _td;
                        _results.FirmwareVersion = _td.FirmwareVersion;
                    }
                    catch (Exception exc)
                    {
                        // The exception is kept rather than reported here, so that PrintResults
                        // prints it in sequence with the rest of the output.
                        _results.Status = exc;
                    }
                }
                finally
                {
                    _td.ReportWindow.removeProgress("Update Firmware");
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
                    // Checked first because an Exception status cannot be cast to int for the
                    // error lookup below.
                    if (_results.Status is Exception)
                    {
                        ExceptionReporter.Print((Exception)_results.Status, _td, false);
                    }
                    else if (!_results.Status.Equals(0))
                    {
                        //output error
                        var message = osv_interlib.osv_interlib_api.getErrorString((int)_results.Status);
                        _results.Device.ReportWindow.AppendText(Environment.NewLine + message + Environment.NewLine, FontStyle.Italic, Color.Red);
                    }
                    else
                    {
                        // The device list is refreshed only on success, and the version shown is
                        // the one read after the update.
                        FormMain._FormDevices.UpdateDevice(_results.Device);
                        _results.Device.ReportWindow.AppendLine();
                        _results.Device.ReportWindow.AppendLine(string.Format("{0,-40} = {1}", "Updated Device Firmware Rev", _results.FirmwareVersion));
                        _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
                        _results.Device.ReportWindow.AppendLine("---Update Firmware Complete!---" + Environment.NewLine);
                        _results.Device.ReportWindow.AppendLine();
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionReporter.Print(exc, _td, false);
            }
        }
    }

    class PCIeEventLog : PCIeCommand
    {
        public PCIeEventLog(TestDevice td)
        {
            _results.Device = td;
        }

        public EventLogResults Results
        {
            get { return _results; }
        }

        EventLogResults _results = new EventLogResults();
        /// <summary>
        /// Created on the first successful PrintResults and reused by later ones on this instance.
        /// </summary>
        DiagnosticReportFile _diag;
        public class EventLogResults : GenericCommandResults
        {
            public byte[] buffer;
            public int fileSize;
        }

        /// <summary>
        /// Static, so event log retrievals from all instances run one at a time.
        /// </summary>
        private static readonly object _thisLock = new object();
        public override void PrintHeader()
        {
            _results.Device.ReportWindow.AppendLine("[NVMe Event Log]");
            // Left without a line break so DONE! or FAILED! finishes this line.
            _results.Device.ReportWindow.AppendText(string.Format("Retrieving event log from device {0}...", _results.Device.SerialNumber));
        }

        public override void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    var api = new sndk_interlib_api();

                    // The library fills buffer through ref; the status is boxed so that null can
                    // mark a thrown exception.
                    _results.Status = (object)api.getEventLog(int.Parse(_results.Device.PortHandle), ref _results.buffer);
                }
                catch (Exception exc)
                {
                    _results.Status = null;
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
                    // A nonzero status closes the progress line with FAILED! and then prints the
                    // error text.
                    if (!_results.Status.Equals(0))
                    {
                        _StatusFailed();
                        //output error
                        var message = osv_interlib.osv_interlib_api.getErrorString((int)_results.Status);
                        _results.Device.ReportWindow.AppendText(Environment.NewLine + message + Environment.NewLine, FontStyle.Italic, Color.Red);
                    }
                    else
                    {
                        _StatusDone();
                        // Handle the Device Event Log logic
                        if (_diag == null)
                            _diag = new DiagnosticReportFile(_results.Device.SerialNumber);

                        _results.Device.DiagnosticReportPath = _diag.ReportPath;

                        // Saved as the serial number, an underscore and the event log name from
                        // Binaries inside the report folder; disposal by using also covers a
                        // failed write.
                        using (var _bin = new BinaryFile(_results.Device.SerialNumber + "_" + Binaries.EVENT_LOG, _diag.ReportPath))
                        {
                            _bin.Write(_results.buffer, 0, _results.buffer.Length);
                            _bin.Flush();
                            _bin.Close();
                        }

                        _results.Device.ReportWindow.AppendLine("Event Log location:");
                        _results.Device.ReportWindow.AppendHyperlink(_results.Device.DiagnosticReportPath);
                        _results.Device.ReportWindow.AppendLine("---NVMe Event Log Completed!---");
                    }

                    // Printed after both the error output and the success output, but not when the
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
