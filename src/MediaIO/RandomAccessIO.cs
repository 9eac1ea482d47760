/*
 * Runs one random read, verify, write or write-verify test against a device and writes its
 * progress and outcome to the device's report window. The constructor turns the LBA and
 * transfer-length parameter strings into numbers. PrintHeader prints the settings, and Run issues
 * the commands under a lock and fills in _results. PrintProgress prints a dot every 15 seconds
 * while Run's _isRunning flag is set, so it only produces output while Run is executing on another
 * thread. PrintResults then reports the stored status as an exception, sense data or ATA error, or
 * on success prints the timing and, for reads, the last sector.
 */
namespace ObsaTec.MediaIO
{
    #region Using Directives
    using System;
    using System.Linq;
    using System.Threading;

    using ObsaTec.CustomClasses;
    using ObsaTec.Helpers;
    using ObsaTec.ExceptionHandlers;
    using ObsaTec.SAS;
    using ObsaTec.SATA;
    using static ObsaTec.Types.IoAccess;
    #endregion Using Directives

    public class RandomAccessIO
    {
        #region Fields (8)

        /// <summary>
        /// Set by Run for as long as the commands are executing, and polled by PrintProgress to
        /// decide when to stop printing dots.
        /// </summary>
        private Boolean _isRunning;
        private UInt64 _minLba;
        private UInt64 _maxLba;
        private Int32 _minXfer;
        private Int32 _maxXfer;
        private RandomAccessParameters _parameters;
        private TestDevice _td;
        /// <summary>
        /// Filled in by Run with the device, duration, transfer rate and a status object;
        /// PrintResults decides what to print from the type of that status.
        /// </summary>
        private MediaIoResults _results;

        #endregion Fields


        #region Properties (3)

        public RandomAccessParameters Parameters
        {
            get { return _parameters; }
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

        #endregion Properties

        #region Constructors (1)

        public RandomAccessIO(TestDevice testDevice, RandomAccessParameters parameters)
        {
            _td = testDevice;
            _parameters = parameters;

            this._SetIoValues();
        }

        #endregion Constructors

        #region Methods (5)
        
        private readonly Object _thisLock = new Object();

        /// <summary>
        /// Each LBA bound is either a named range or a hex number. If the parameter matches one of
        /// LbaRange's names, ignoring case, the bound is the device's MaxLBA times that range's
        /// multiplier, cast back to UInt64. Otherwise the text is parsed with HexStringToUInt64.
        /// </summary>
        private void _SetIoValues()
        {
            this._minLba = _td.LogicalCapacity.MaxLBA;

            if (LbaRange.GetLbaRanges().Any(r => r.Equals(_parameters.MinLBA, StringComparison.InvariantCultureIgnoreCase)))
            {
                var m = LbaRange.Multiplier(_parameters.MinLBA);
                this._minLba = (UInt64)(_minLba * m);
            }
            else
            {
                this._minLba = _parameters.MinLBA.HexStringToUInt64();
            }

            this._maxLba = _td.LogicalCapacity.MaxLBA;

            if (LbaRange.GetLbaRanges().Any(r => r.Equals(_parameters.MaxLBA, StringComparison.InvariantCultureIgnoreCase)))
            {
                var m = LbaRange.Multiplier(_parameters.MaxLBA);
                this._maxLba = (UInt64)(this._maxLba * m);
            }
            else
            {
                this._maxLba = _parameters.MaxLBA.HexStringToUInt64();
            }

            // The transfer lengths always go through HexStringToInt; there is no named-range
            // option for them.
            this._minXfer = _parameters.MinXfer.HexStringToInt();
            this._maxXfer = _parameters.MaxXfer.HexStringToInt();
        }
        public void PrintHeader()
        {
            this._td.ReportWindow.AppendLine(string.Format("[Random {0}]", _parameters.AccessType));
            this._td.ReportWindow.AppendLine(string.Format("Commands={0}", _parameters.CommandCount));
            // X8 pads the LBAs to at least eight hex digits; larger values print in full.
            this._td.ReportWindow.AppendLine(string.Format("LBA Range=0x{0}-0x{1}", _minLba.ToString("X8"), _maxLba.ToString("X8")));
            this._td.ReportWindow.AppendLine(string.Format("Transfer Length={0}-{1}", _minXfer, _maxXfer));

            // The data-compare setting is printed only for the Read access type, matched without
            // regard to case.
            if (_parameters.AccessType.Equals("Read", StringComparison.InvariantCultureIgnoreCase))
            {
                this._td.ReportWindow.AppendLine(string.Format("Data Compare={0}", _parameters.EnableDataCompare));
            }

            if (_parameters.EnableDataCompare || _parameters.AccessType.Equals("Write", StringComparison.InvariantCultureIgnoreCase) || _parameters.AccessType.Equals("Write Verify", StringComparison.InvariantCultureIgnoreCase))
            {
                // Shows at most the first 16 bytes of the pattern, so a 512-byte pattern prints
                // only its first 16.
                var bytes = _parameters.DataPattern.Length <= 16 ? _parameters.DataPattern.Length : 16;

                this._td.ReportWindow.AppendLine(string.Format("Pattern={0}", _parameters.DataPattern.ByteArrayToHexString(0, bytes, 2, string.Empty)));
            }
        }

        public void Run()
        {
            try
            {
                // The lock makes concurrent calls to Run on the same instance take turns.
                lock (_thisLock)
                {

                    var verify = false;
                    // These comparisons are case-sensitive, unlike those in PrintHeader, so
                    // "verify" in lower case would not set the flag.
                    if (_parameters.AccessType.Equals("Verify") || _parameters.AccessType.Equals("Write Verify"))
                    {
                        verify = true;
                    }

                    this._td.ReportWindow.SafeInvoke(d => d.AppendLine("Start Time = " + DateTime.Now.ToString()));
                    this._isRunning = true;
                    this._td.ReportWindow.SafeInvoke(d => d.AppendText("Running..."));

                    // Matching is exact. Any other AccessType issues no command, but the results
                    // below are still filled in from the device's current state.
                    switch (_parameters.AccessType)
                    {
                        case "Read":
                        case "Verify":
                            this._td.RandomRead(_minLba, _maxLba, _minXfer, _maxXfer, _parameters.CommandCount, verify, _parameters.DataPattern, _parameters.EnableDataCompare);
                            break;
                        
                        case "Write":
                        case "Write Verify":
                            this._td.RandomWrite(_minLba, _maxLba, _minXfer, _maxXfer, _parameters.CommandCount, verify, _parameters.DataPattern);
                            break;
                    }

                    _results.Device = _td;
                    this._results.Duration = _td.CommandDuration;
                    // The rate assumes every command moved _maxXfer sectors. For example, 100
                    // commands with a maximum of 256 give 25,600 sectors, scaled by the sector
                    // size parsed from the device's SectorSize string.
                    this._results.TransferRate = DeviceMath.GetXferRate(((UInt64)_parameters.CommandCount * (UInt64)_maxXfer), int.Parse(_td.SectorSize), _td.CommandDuration);

                    // The device's status buffer is read after the commands finish. An error
                    // stores the SenseData, and anything else stores 0, which leads PrintResults
                    // into its success branch.
                    var ss = new SenseData(_td.StatusBuffer);

                    if (ss.HasError)
                        this._results.Status = ss;
                    else
                        this._results.Status = 0;
                }
            }
            catch (Exception ex)
            {
                // An exception becomes the status, so PrintResults reports it through
                // ExceptionReporter.
                _results.Device = _td;
                _results.Status = ex;
            }
            finally
            {
                // Clearing the flag in finally stops the PrintProgress loop even when Run throws.
                this._isRunning = false;
                this._td.ReportWindow.SafeInvoke(d => d.AppendLine());
                this._td.ReportWindow.SafeInvoke(d => d.AppendLine("Stop Time = " + DateTime.Now.ToString()));
            }
        }

        public void PrintProgress()
        {
            var update = ".";

            // Checks the flag once per 15-second sleep, so it can keep running for up to 15
            // seconds after Run finishes.
            while (this._isRunning)
            {
                this._td.ReportWindow.SafeInvoke(d => d.AppendText(update));
                Thread.Sleep(1000 * 15);
            }

            this._td.ReportWindow.SafeInvoke(d => d.AppendLine());
        }
        public void PrintResults()
        {
            try
            {
                // A null status means Run never stored one; the main form's status line is set to
                // show the failure.
                if (this._results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Random IO failed!");
                }

                if (this._results.Status is Exception)
                {
                    ExceptionReporter.Print((Exception)this._results.Status, this._results.Device, false);
                }
                else if (this._results.Status is SenseData)
                {
                    this._td.ReportWindow.AppendDeviceError((SenseData)this._results.Status);
                }
                else if (this._results.Status is AtaError)
                {
                    this._td.ReportWindow.AppendDeviceError((AtaError)this._results.Status);
                }
                else
                {
                    this._results.Device.ReportWindow.SafeInvoke(d => d.AppendLine());
                    this._results.Device.ReportWindow.SafeInvoke(d => d.AppendLine(Outputs.CommandDurationMessage(this._results.Duration)));
                    this._results.Device.ReportWindow.SafeInvoke(d => d.AppendLine(Outputs.TransferRateMessage(this._results.TransferRate)));
                    
                    // Only the exact Read access type dumps data, since only reads leave
                    // transferred sector data in InBuffer.
                    if (this._parameters.AccessType == "Read")
                    {
                        this._results.Device.ReportWindow.SafeInvoke(d => d.AppendLine("Last Sector Transferred:"));
                        var len = _results.Device.InBuffer.Length;
                        var buff = _results.Device.InBuffer;
                        // If the buffer holds more than one sector, only its last sector is kept.
                        // For example, a 2048-byte InBuffer with 512-byte sectors gives a count of
                        // 4, so bytes 1536–2047 are shown; with one sector or less, the whole
                        // buffer is shown.
                        var count = len / int.Parse(_results.Device.SectorSize);

                        if (count > 1)
                        {
                            buff = buff.Skip(buff.Length - int.Parse(_results.Device.SectorSize))
                                .Take(int.Parse(_results.Device.SectorSize)).ToArray();

                            len = int.Parse(_results.Device.SectorSize);
                        }

                        var hexString = new HexBufferString(buff, len);

                        this._results.Device.ReportWindow.SafeInvoke(d => d.AppendLine(Environment.NewLine + hexString.ToString()));
                    }

                    this._results.Device.ReportWindow.SafeInvoke(d => d.AppendLine(string.Format("---Random {0} Complete!---", _parameters.AccessType)));
                    
                    this._results.Device.ReportWindow.SafeInvoke(d => d.AppendLine());
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _td, false);
            }
        }

        #endregion Methods
    }
}
