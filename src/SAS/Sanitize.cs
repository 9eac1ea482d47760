/*
 * Sends a SCSI SANITIZE command with an optional overwrite parameter list, then polls the device
 * about once a second until the operation finishes, printing progress along the way and a report
 * at the end. The device, action and lock come from the ASanitize base. Run records either 0 or
 * the final sense data together with a wall-clock duration, or the exception with a zero duration;
 * PrintResults must follow and reports according to the type of Status.
 */
using System;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using ObsaTec.Types;
using ObsaTec.AppLogging;
using ObsaTec.AbstractFactory;
using SanitizeAction = ObsaTec.SAS.Types.SanitizeAction;
using ScsiOpCode = ObsaTec.SAS.OpCodes;

namespace ObsaTec.SAS
{
    internal class Sanitize : ASanitize, ICommandRequest, ICommand
    {
        /// <summary>
        /// Null when the no-list constructor is used; PrintHeader, the CDB length bytes and the
        /// payload all check it.
        /// </summary>
        private SanitizeOverwriteParameterList _owParamList;

        public GenericCommandResults ReturnData { get { return this._results; } }
        private GenericCommandResults _results = new GenericCommandResults();

        /// <summary>
        /// No parameter list used.
        /// </summary>
        /// <param name="testDevice"></param>
        /// <param name="action"></param>
        public Sanitize(TestDevice testDevice, SanitizeAction action) : base(testDevice, action) { }
        
        /// <summary>
        /// Performs a sanitize command of the AbstractSanitize type.
        /// </summary>
        /// <param name="testDevice"></param>
        /// <param name="action"></param>
        /// <param name="owPlist"></param>
        public Sanitize(TestDevice testDevice, SanitizeAction action, SanitizeOverwriteParameterList owPlist) : this(testDevice, action)
        {
            this._owParamList = owPlist;
        }

        public TestDevice Device { get { return this._td; } }

        public void PrintHeader()
        {
            this._td.ReportWindow.AppendLine();
            this._td.ReportWindow.AppendLine("[Sanitize]");
            this._td.ReportWindow.AppendLine(string.Format("Action = {0} ({1:X2}h)", (SanitizeAction)_action, (int)(SanitizeAction)_action));
            if (this._owParamList != null) { this._td.ReportWindow.AppendLine(this._owParamList.ToString()); }
        }

        public void Run()
        {
            lock (_thisLock)
            {
                // The test device must already be a SasDevice; the cast sits before the try, so a
                // failed cast leaves Run instead of being stored in Status.
                SasDevice dev = (SasDevice)this._td;
                this._results.Device = dev;

                try
                {
                    byte ZONE_CTL_OUT = 1; //00b => Outer Track, 01b => Inner Track
                    byte IMMED = 0; // 1b Check Condition Status and GOOD Device Status returned as soon as CDB validated
                    Cdb10Byte scsiCmd = new Cdb10Byte();
                    scsiCmd.OpCode = (byte)ScsiOpCode.SANITIZE;
                    // Byte 1 takes ZONE_CTL_OUT at bit 7, IMMED at bit 5 and the action code in
                    // the low bits; with the values above that is 0x80 plus the action code.
                    scsiCmd.Byte1 = (byte)((ZONE_CTL_OUT << 7) + (IMMED << 5) + (byte)((SanitizeAction)_action));
                    scsiCmd.Byte2 = 0;
                    scsiCmd.Byte3 = 0;
                    scsiCmd.Byte4 = 0;
                    scsiCmd.Byte5 = 0;
                    scsiCmd.Byte6 = 0;
                    
                    // Bytes 7-8 carry the parameter list length high byte first, so 0x0104 becomes
                    // 0x01 and 0x04; both are zero without a list.
                    scsiCmd.Byte7 = this._owParamList != null ? (byte)((this._owParamList.ParameterListLength & 0xFF00) >> 8) : (byte)0;
                    scsiCmd.Byte8 = _owParamList != null ? (byte)(this._owParamList.ParameterListLength & 0xFF) : (byte)0;
                    scsiCmd.Control = 0;

                    // The start time is taken before the command is sent, so the reported duration
                    // covers the polling wait as well as the command itself.
                    DateTime sanitizeStart = DateTime.Now;
                    dev.ExecuteCDB(scsiCmd.GetBytes(), _owParamList != null ? this._owParamList.ToScsiPayload() : new byte[] { }, 0);
                    this._results.Duration = dev.CommandDuration;
                    var sd = new SenseData(dev.StatusBuffer);
                    if (sd.HasError)
                    {
                        this._results.Status = sd;
                    }
                    else
                    {
                        bool isSanitized = false;
                        var progress = 0;

                        this._PrintProgress(progress);
                        _td.ReportWindow.updateProgress("Sanitize", progress.ToString());
                        var interval = 1000;
                        // The loop ends when REQUEST SENSE returns no error, or returns an error
                        // sense other than sanitize in progress. Only that sense polls again.
                        while (!isSanitized)
                        {
                            System.Threading.Thread.Sleep(interval);
                            // Progress comes from the sense data that REQUEST SENSE places in
                            // InBuffer, not from StatusBuffer as for the command itself.
                            dev.TestUnitReady();
                            dev.RequestSense(); //fixed-format, formatted-progress-indicator - in buffer[2],[7-17]

                            sd = new SenseData(dev.InBuffer);
                            if (sd.HasError)
                            {
                                if (sd.SK == "02" && sd.ASC == "04" && (sd.ASCQ == "04" || sd.ASCQ == "1B"))
                                {
                                    var newProgress = sd.GetProgress();
                                    // Progress is only reported at multiples of 10 that exceed the
                                    // last shown value: after 30, a reading of 37 is skipped and
                                    // 40 is printed.
                                    if (newProgress % 10 == 0 && newProgress > progress)
                                    {
                                        progress = newProgress;
                                        this._PrintProgress(progress);
                                        _td.ReportWindow.updateProgress("Sanitize", progress.ToString());
                                    }
                                    continue;
                                }
                                // Breaking out keeps this error sense in sd, which later becomes
                                // Status.
                                break;
                            }
                            else { isSanitized = true; }
                        }
                        // 100% is printed on either exit from the loop, including one ended by an
                        // error sense.
                        this._PrintProgress(100);
                        _td.ReportWindow.updateProgress("Sanitize", 100.ToString());
                        DateTime sanitizeEnd = DateTime.Now;
                        // This wall-clock figure in seconds replaces the CommandDuration stored
                        // earlier.
                        var duration = (double)(sanitizeEnd - sanitizeStart).TotalSeconds;
                        dev.TestUnitReady();
                        if (sd.HasError)
                        {
                            this._results.Duration = duration;
                            this._results.Status = sd;
                        }
                        else
                        {
                            this._results.Duration = duration;
                            this._results.Status = 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one from the polling calls, ends the operation with
                    // a zero duration and the exception as Status.
                    this._results.Duration = 0;
                    this._results.Status = ex;
                }
                finally
                {
                    // The progress indicator is removed on every path through the try, including
                    // error senses and exceptions.
                    _td.ReportWindow.removeProgress("Sanitize");
                }
            }
        }
        private void _PrintProgress(int percentComplete)
        {
            var update = string.Format("...{0}%", percentComplete);
            // The update is appended as text with no newline, so successive calls build one line
            // such as ...0%...10%...100%.
            _td.ReportWindow.SafeInvoke(d => d.AppendText(update));
        }

        public void PrintResults()
        {
            try
            {
                if (this._results.Status == null) { ObsaTec.FormMain._MainForm.SetErrStatus("Sanitize failed!"); }

                // Exceptions go to both the application log and the device log.
                if (this._results.Status is Exception) { ExceptionReporter.Print((Exception)_results.Status, this._td, new LogFile[] { Program._ApplicationLog, this._td.DeviceLog }); }
                else if (this._results.Status is SenseData) { this._td.ReportWindow.AppendDeviceError((SenseData)_results.Status); }
                else
                {
                    ObsaTec.FormMain._FormDevices.UpdateDevice(this._td);
                    this._td.ReportWindow.AppendLine();
                    this._td.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
                    _td.ReportWindow.AppendLine("---Sanitize Complete!---");
                    _td.ReportWindow.AppendLine();
                }
            }
            catch (Exception ex) { ExceptionReporter.Print(ex, _td); }
        }
    }
}
