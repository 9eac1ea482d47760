/*
 * Wraps the SMART Read Log and SMART Write Log commands for one test device, each as a class with
 * PrintHeader, Run and PrintResults plus a results object. ReadLog keeps the returned buffer,
 * decodes it further only for log address 02h, and prints a hex dump of PageCount × 512 bytes.
 * WriteLog sends caller-supplied data and echoes the same bytes back as a hex dump. Run records an
 * AtaError or a success code 0 in Status, or an exception for ReadLog, and PrintResults branches
 * on its type.
 */
using System;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using ObsaTec.SAS;
using ObsaTec.TaskManagement;

namespace ObsaTec.SATA.SMART
{
    public class ReadLog
    {
        /// <summary>
        /// Static, so ReadLog runs on all devices are serialised. WriteLog has a separate lock, so
        /// a read and a write can overlap.
        /// </summary>
        private static readonly object _thisLock = new object();
        private readonly TestDevice _td;
        private readonly SmartReadLogParameters _params;
        public SmartReadLogResults Results { get { return _results; } }
        private SmartReadLogResults _results = new SmartReadLogResults();

        public ReadLog(TestDevice testDevice, SmartReadLogParameters parameters)
        {
            _td = testDevice;
            _params = parameters;
        }

        /// <summary>
        /// Prints the log name when LogDefinitions knows the address. Otherwise the exception is
        /// logged to the device log and the bare address is printed instead, so the header still
        /// identifies the log.
        /// </summary>
        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine("[SMART Read Log]");
            try
            {
                string name = Logs.LogDefinitions.GetLogName(_params.LogAddress);
                if (!string.IsNullOrWhiteSpace(name))
                {
                    _td.ReportWindow.AppendLine(string.Format("Log = {0} ({1:X2}h)", name, _params.LogAddress));
                }
                else
                {
                    // Thrown only to reach the catch below, which prints the address without a
                    // name.
                    throw new ArgumentNullException("No ATA SMART log address name found.");
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _td.DeviceLog);
                _td.ReportWindow.AppendLine(string.Format("Log Address = {0:X2}h", _params.LogAddress));
            }
            _td.ReportWindow.AppendLine(string.Format("Page Count = {0}", _params.PageCount));
        }

        /// <summary>
        /// Stores Device first so PrintResults can report even when the command throws.
        /// </summary>
        public void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    _results.Device = _td;
                    var device = new SataDevice(_td);
                    device.SMART_ReadLog(_params.LogAddress, _params.PageCount);
                    _results.Duration = device.CommandDuration;
                    var err = new SATA.AtaError(device.StatusBuffer);
                    if (err.HasError)
                    {
                        _results.Status = err;
                        return;
                    }
                    else
                    {
                        _results.Status = 0x00;
                        _results.LogAddress = _params.LogAddress;
                        _results.PageCount = _params.PageCount;
                        // The raw log bytes are taken from the TestDevice's InBuffer after the
                        // command completes.
                        _results.RawLogData = _td.InBuffer;
                        //Parse data based on selected log address
                        var smartLog = string.Empty;
                        try
                        {
                            // Only address 02h gets a decoded form. Every other address leaves
                            // SmartLog empty and is shown as hex only.
                            switch (_results.LogAddress)
                            {
                                //SMART Comprehensive Error Log: 00 00 00 00 02 d0 4f
                                //SMART Extended Comprehensive SMART Error Log: 00 00 00 00 03 d0 4f
                                case 0x02:
                                    smartLog = (new Logs.ComprehensiveSmartErrorLog(_results.RawLogData)).ToString();
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (FormatException)
                        {
                            // A FormatException while decoding means there is no decoded form: the
                            // command still counts as success and only the hex dump prints. Other
                            // exceptions reach the outer catch and become the Status.
                            smartLog = string.Empty;
                        }
                        _results.SmartLog = smartLog;
                        
                    }
                }
                catch (Exception ex)
                {
                    _results.Status = ex;
                }
            }
        }

        /// <summary>
        /// Status is checked in the order null, Exception, SenseData, AtaError. On success it
        /// prints the duration, the decoded log when there is one, and then the hex dump.
        /// </summary>
        public void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("SMART Read Log failed!");
                    return;
                }
                else if (_results.Status is Exception)
                {
                    ExceptionReporter.Print((Exception)_results.Status, _results.Device, false);
                    return;
                }
                else if (_results.Status is SenseData)
                {
                    _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
                    return;
                }
                else if (_results.Status is AtaError)
                {
                    _td.ReportWindow.AppendDeviceError((AtaError)_results.Status);
                    return;
                }
                else
                {
                    _results.Device.ReportWindow.AppendLine(CustomClasses.Outputs.CommandDurationMessage(_results.Duration));
                    _results.Device.ReportWindow.AppendLine();
                    if (!string.IsNullOrWhiteSpace(_results.SmartLog))
                    {
                        _results.Device.ReportWindow.AppendLine(_results.SmartLog);
                    }
                    // One log page is 512 bytes, so a PageCount of 2 dumps 1024 bytes of
                    // RawLogData.
                    var bufLen = _results.PageCount * 512;
                    var hex = new HexBufferString(_results.RawLogData, bufLen);
                    _results.Device.ReportWindow.AppendLine(hex.ToString());
                    _results.Device.ReportWindow.AppendLine("---SMART Read Log Complete!---");
                    _results.Device.ReportWindow.AppendLine();
                    FormMain._FormDevices.UpdateDevice(_results.Device);
                    return;
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _td, false);
            }
        }

    }

    /// <summary>
    /// Holds the request echo (address and page count), the raw buffer and, for address 02h only,
    /// its decoded text.
    /// </summary>
    public class SmartReadLogResults : CustomClasses.GenericCommandResults
    {
        public SmartReadLogResults() { }
        //Result Properties
        public byte[] RawLogData { get; set; }
        public int LogAddress { get; set; }
        public int PageCount { get; set; }
        public string SmartLog { get; set; }

    }

    public class WriteLog
    {
        private readonly TestDevice _td;
        private readonly SmartWriteLogParameters _params;
        public SmartWriteLogResults Results { get { return _results; } }
        private SmartWriteLogResults _results = new SmartWriteLogResults();
        private static readonly object _thisLock = new object();
        
        /// <summary>
        /// Device and the outgoing data are captured here, so PrintResults can dump them whatever
        /// Run does.
        /// </summary>
        public WriteLog(TestDevice testDevice, SmartWriteLogParameters parameters)
        {
            _td = testDevice;
            _params = parameters;
            _results.Device = _td;
            _results.SmartLogData = _params.SmartLogData;
        }

        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine("[SMART Write Log]");
            _td.ReportWindow.AppendLine(String.Format("Log Address = {0:X2}h", _params.LogAddress));
            _td.ReportWindow.AppendLine(String.Format("Page Count = {0}", _params.PageCount));
        }
        /// <summary>
        /// Writes the caller's buffer to the given log address. On success it records the address
        /// and page count that PrintResults uses for the dump size.
        /// </summary>
        public void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    var device = new SataDevice(_td);
                    device.SMART_WriteLog(_params.LogAddress, _params.PageCount, _params.SmartLogData);
                    _results.Duration = device.CommandDuration;
                    var err = new SATA.AtaError(device.StatusBuffer);
                    if (err.HasError)
                    {
                        _results.Status = err;
                        return;
                    }
                    else
                    {
                        _results.Status = 0x00;
                        _results.LogAddress = _params.LogAddress;
                        _results.PageCount = _params.PageCount;
                    }
                }
                catch (Exception ex)
                {
                    // Unlike ReadLog, the exception is reported immediately and Status is set to
                    // null, so PrintResults later shows only the generic failure message.
                    _results.Status = null;
                    ExceptionReporter.Print(ex, _td, false);
                }
            }
        }

        /// <summary>
        /// Has no Exception branch because Run stores only null, an AtaError or 0. On success it
        /// echoes the written data as a hex dump.
        /// </summary>
        public void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("SMART Write Log failed!");
                    return;
                }
                else if (_results.Status is SenseData)
                {
                    _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
                    return;
                }
                else if (_results.Status is AtaError)
                {
                    _td.ReportWindow.AppendDeviceError((AtaError)_results.Status);
                    return;
                }
                else
                {
                    _results.Device.ReportWindow.AppendLine(CustomClasses.Outputs.CommandDurationMessage(_results.Duration));
                    _results.Device.ReportWindow.AppendLine();
                    // Dumps PageCount × 512 bytes of the sent buffer, so one page gives 512 bytes.
                    var bufLen = _results.PageCount * 512;
                    var hex = new HexBufferString(_results.SmartLogData, bufLen);
                    _results.Device.ReportWindow.AppendLine(hex.ToString());
                    _results.Device.ReportWindow.AppendLine("---SMART Write Log Complete!---");
                    _results.Device.ReportWindow.AppendLine();
                    FormMain._FormDevices.UpdateDevice(_results.Device);
                    return;
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _td, false);
            }
        }

    }

    /// <summary>
    /// Mirrors the write request; SmartLogData is the buffer that was sent, not data read back.
    /// </summary>
    public class SmartWriteLogResults : CustomClasses.GenericCommandResults
    {
        public SmartWriteLogResults() { }
        //Result Properties
        public byte[] SmartLogData { get; set; }
        public int LogAddress { get; set; }
        public int PageCount { get; set; }
    }

}
