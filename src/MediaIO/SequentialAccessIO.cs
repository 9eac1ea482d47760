/*
 * Runs one sequential read, verify, write or write-verify pass over an LBA range of a test device
 * and reports it to the device's report window. The constructor resolves the parameter strings
 * into numeric LBA bounds, transfer lengths and a skip count once. Run then issues the whole pass
 * as a single device call and stores the outcome in the results. PrintProgress is a polling loop
 * meant to run beside Run, keyed on a shared running flag. PrintHeader and PrintResults format
 * output before and after the pass.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObsaTec.CustomClasses;
using ObsaTec.Helpers;
using ObsaTec.SAS;
using ObsaTec.SATA;
using static ObsaTec.Types.IoAccess;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec.MediaIO
{
    public class SequentialAccessIO
    {
        // Data Members
        private readonly object _thisLock = new object();
        /// <summary>
        /// Set by Run for the duration of the device call and read by PrintProgress to decide when
        /// to stop printing dots.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Resolved bounds and lengths, computed only in the constructor from the parameter
        /// strings.
        /// </summary>
        private UInt64 _minLba;
        private UInt64 _maxLba;
        private Int32 _minXfer;
        private Int32 _maxXfer;
        /// <summary>
        /// Blocks skipped after each transfer; zero when the parameter is blank.
        /// </summary>
        private Int32 _skipCnt;
        private SequentialAccessParameters _parameters;
        private TestDevice _td;
        private MediaIoResults _results;

        // Accessors
        public SequentialAccessParameters Parameters
        {
            get { return _parameters; }
            // Assigning new parameters does not re-resolve the LBA, transfer and skip values,
            // because _SetIoValues runs only from the constructor.
            set { _parameters = value; }
        }

        public TestDevice CurrentDevice
        {
            get { return _td; }
        }

        public MediaIoResults Results
        {
            get { return _results; }
        }

        public SequentialAccessIO(TestDevice testDevice, SequentialAccessParameters parameters)
        {
            _td = testDevice;
            _parameters = parameters;
            _SetIoValues();
        }

        // Private member functions
        private void _SetIoValues()
        {
            // Calculate<UInt64> the MIN LBA
            _minLba = _td.LogicalCapacity.MaxLBA;
            // A MinLBA string that matches a named range, ignoring case, is scaled against the
            // device's maximum LBA. Any other string is parsed as hex. For example, if Multiplier
            // returned 0.5 for a device whose MaxLBA is 0x1000, _minLba would be 0x800. The cast
            // truncates any fractional block.
            if (LbaRange.GetLbaRanges().Any(r => r.Equals(_parameters.MinLBA, StringComparison.InvariantCultureIgnoreCase)))
            {
                Double multiplier = LbaRange.Multiplier(_parameters.MinLBA);
                _minLba = (UInt64)(_minLba * multiplier);
            }
            else
            {
                _minLba = _parameters.MinLBA.HexStringToUInt64();
            }
            // Calculate<UInt64> the MAX LBA
            _maxLba = _td.LogicalCapacity.MaxLBA;
            // Same resolution as the minimum, applied to the MaxLBA string.
            if (LbaRange.GetLbaRanges().Any(r => r.Equals(_parameters.MaxLBA, StringComparison.InvariantCultureIgnoreCase)))
            {
                Double multiplier = LbaRange.Multiplier(_parameters.MaxLBA);
                _maxLba = (UInt64)(_maxLba * multiplier);
            }
            else
            {
                _maxLba = _parameters.MaxLBA.HexStringToUInt64();
            }
            // Transfer lengths are parsed as hex, so "80" means 128 blocks.
            _minXfer = _parameters.MinXfer.HexStringToInt();
            _maxXfer = _parameters.MaxXfer.HexStringToInt();
            _skipCnt = (string.IsNullOrWhiteSpace(_parameters.SkipCount)) ? 0 : _parameters.SkipCount.HexStringToInt();
        }

        public void PrintHeader()
        {
            try
            {
                _td.ReportWindow.AppendLine();
                _td.ReportWindow.AppendLine(string.Format("[Sequential {0}]", _parameters.AccessType));
                _td.ReportWindow.AppendLine(string.Format("Direction={0}", (_parameters.Reverse) ? "Reverse" : "Forward"));
                _td.ReportWindow.AppendLine(string.Format("LBA Range=0x{0}-0x{1}", _minLba.ToString("X8"), _maxLba.ToString("X8")));
                _td.ReportWindow.AppendLine(string.Format("Transfer Length={0}-{1}", _minXfer, _maxXfer));
                // Print the skipping if count isn't 0
                if (_skipCnt > 0)
                {
                    _td.ReportWindow.AppendLine(string.Format("Skipping {0} blocks after each transfer.", _skipCnt));
                }
                if (_parameters.AccessType.Equals("Read", StringComparison.InvariantCultureIgnoreCase))
                {
                    _td.ReportWindow.AppendLine(string.Format("Data Compare={0}", _parameters.EnableDataCompare));
                }
                if (_parameters.EnableDataCompare || _parameters.AccessType.Equals("Write", StringComparison.InvariantCultureIgnoreCase)
                    || _parameters.AccessType.Equals("Write Verify", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only the first 16 bytes of the pattern are printed, however long the buffer
                    // is.
                    Int32 length = (_parameters.DataPattern.Length <= 16) ? _parameters.DataPattern.Length : 16;
                    _td.ReportWindow.AppendLine(string.Format("Pattern={0}", _parameters.DataPattern.ByteArrayToHexString(0, length, 2, string.Empty)));
                }
            }
            catch (Exception exception)
            {
                ExceptionReporter.Print(exception, _td, false);
            }
        }

        public void Run()
        {
            // Serialises Run calls on the same instance, so two passes cannot share the flag and
            // results at once.
            lock (_thisLock)
            {
                try
                {
                    Boolean executeVerify = false;
                    // These comparisons are case-sensitive, like the switch below, although
                    // PrintHeader matches access types ignoring case.
                    if (_parameters.AccessType.Equals("Verify") || _parameters.AccessType.Equals("Write Verify"))
                    {
                        executeVerify = true;
                    }
                    _td.ReportWindow.SafeInvoke(d => { d.AppendLine("Start Time = " + DateTime.Now); });
                    // Raised before the device call so that a PrintProgress loop started alongside
                    // keeps printing while the pass runs.
                    _isRunning = true;
                    _td.ReportWindow.SafeInvoke(d => { d.AppendText("Running..."); });
                    // Only these four exact strings issue a command. Any other access type skips
                    // the I/O but still fills in the results from the device's current state.
                    switch(_parameters.AccessType)
                    {
                        case "Read":
                        case "Verify":
                            _td.SequentialRead(_minLba, _maxLba, _minXfer, _maxXfer, _parameters.Reverse, executeVerify, _skipCnt, _parameters.DataPattern, _parameters.EnableDataCompare);
                            break;
                        case "Write":
                        case "Write Verify":
                            _td.SequentialWrite(_minLba, _maxLba, _minXfer, _maxXfer, _parameters.Reverse, executeVerify, _skipCnt, _parameters.DataPattern);
                            break;
                    }

                    _results.Device = _td;
                    _results.Duration = _td.CommandDuration;
                    // The rate uses the full span from min to max inclusive, regardless of skip
                    // count. With min 0 and max 0x3FF, 1024 blocks are counted. A non-numeric
                    // SectorSize makes Int32.Parse throw, which the catch records as the status.
                    _results.TransferRate = DeviceMath.GetXferRate(_maxLba - _minLba + 1, Int32.Parse(_td.SectorSize), _td.CommandDuration);
                    Object senseData = new SenseData(_td.StatusBuffer);
                    if ((senseData as SenseData).HasError)
                    {
                        // Status holds the sense data when the device reported an error. Otherwise
                        // it holds the integer 0, which PrintResults treats as success because it
                        // matches none of the error types.
                        _results.Status = senseData;
                    }
                    else
                    {
                        _results.Status = 0;
                    }
                }
                catch (Exception ex)
                {
                    _results.Device = _td;
                    // An exception from any step is stored as the status, for PrintResults to hand
                    // to the exception reporter.
                    _results.Status = ex;
                }
                finally
                {
                    // Cleared in finally so that PrintProgress always leaves its loop, even when
                    // the pass throws.
                    _isRunning = false;
                    _td.ReportWindow.SafeInvoke(d => { d.AppendLine(); });
                    _td.ReportWindow.SafeInvoke(d => { d.AppendLine("Stop Time = " + DateTime.Now); });
                }
            }
        }

        public void PrintProgress()
        {
            
            const String UPDATE = ".";
            // Each dot marks up to 15 seconds of running. Because the flag is checked only between
            // sleeps, the closing newline can lag the end of Run by as much as one interval.
            while (_isRunning)
            {
                _td.ReportWindow.SafeInvoke(d => { d.AppendText(UPDATE); });
                Thread.Sleep(15000); // 15 secs
            }
            
            _td.ReportWindow.SafeInvoke(d => { d.AppendLine(); });
        }

        public void PrintResults()
        {
            try
            {
                Int32 rtn;
                Byte[] tmp;
                Int32 bufSize;
                HexBufferString sectorStr;

                // A missing status only flags the main form. Execution continues to the type
                // checks below.
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Sequential IO failed!");
                }
                if (_results.Status is Exception)
                {
                    ExceptionReporter.Print((_results.Status as Exception), _results.Device, false);
                }
                else if (_results.Status is SenseData)
                {
                    _td.ReportWindow.AppendDeviceError(_results.Status as SenseData);
                }
                else if (_results.Status is AtaError)
                {
                    _td.ReportWindow.AppendDeviceError(_results.Status as AtaError);
                }
                else
                {
                    _results.Device.ReportWindow.SafeInvoke(d => { d.AppendLine(); });
                    _results.Device.ReportWindow.SafeInvoke(d => { d.AppendLine(Outputs.CommandDurationMessage(_results.Duration)); });
                    _results.Device.ReportWindow.SafeInvoke(d => { d.AppendLine(Outputs.TransferRateMessage(_results.TransferRate)); });
                    // Unlike Run, this check is a case-sensitive equality, so the sector dump
                    // appears only for an access type of exactly "Read".
                    if (_parameters.AccessType == "Read")
                    {
                        _results.Device.ReportWindow.SafeInvoke(d => { d.AppendLine("Last Sector Transferred:"); });
                        bufSize = _results.Device.InBuffer.Length;
                        tmp = _results.Device.InBuffer;
                        rtn = (bufSize / Int32.Parse(_results.Device.SectorSize));
                        // When the input buffer holds several sectors, only the last one is
                        // dumped. For example, with a 4096-byte buffer and a 512-byte sector, rtn
                        // is 8 and bytes 3584 to 4095 are kept.
                        if (rtn > 1)
                        {
                            tmp = tmp.Skip((tmp.Length - Int32.Parse(_results.Device.SectorSize))).Take(Int32.Parse(_results.Device.SectorSize)).ToArray();
                            bufSize = Int32.Parse(_results.Device.SectorSize);
                        }

                        // When the buffer holds one sector or less, it is dumped whole with its
                        // own length.
                        sectorStr = new HexBufferString(tmp, bufSize);
                        _results.Device.ReportWindow.SafeInvoke(d => { d.AppendLine(Environment.NewLine + sectorStr.ToString()); });
                    }
                    _results.Device.ReportWindow.SafeInvoke(d => { d.AppendLine(string.Format("---Sequential {0} Complete!---", _parameters.AccessType)); });
                    _results.Device.ReportWindow.SafeInvoke(d => { d.AppendLine(); });
                }
            }
            catch (Exception exception)
            {
                // Formatting failures are reported against the test device rather than propagated
                // to the caller.
                ExceptionReporter.Print(exception, _td, false);
            }
        }
    }
}
