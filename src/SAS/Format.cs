/*
 * Reformats a SAS test device to a requested sector size, optionally with type 2 protection
 * information, and reports progress and outcome to the device's report window. Run first compares
 * the device's sector size with the requested one. When they differ, it reads the mode data,
 * patches the block length in the block descriptor and writes it back with mode select. It then
 * issues the format with an immediate-mode header from FormatLongParameterListHeader and polls
 * request sense once a second until the in-progress sense stops. Run leaves a duration and a
 * status in _results, and PrintResults, called after Run, picks its output by the type of that
 * status.
 */
#region

using System;
using System.Linq;
using System.Media;
using System.Threading;
using ObsaTec.AppLogging;
using ObsaTec.CustomClasses;
using ObsaTec.Helpers;
using ObsaTec.ExceptionHandlers;

#endregion

namespace ObsaTec.SAS
{
    public class Format
    {
        #region Fields

        /// <summary>
        /// Requested bytes per logical block, fixed at construction; Run compares it with the
        /// device's current value to decide whether a mode select must precede the format.
        /// </summary>
        private int _sectorSize;
        private bool _enablePI;
        private TestDevice _td;
        private FormatResults _results;
        /// <summary>
        /// Per-instance lock, so overlapping Run calls on one Format object run one after another;
        /// separate instances do not block each other.
        /// </summary>
        private readonly object _thisLock = new object();

        #endregion
        #region Properties

        /// <summary>
        /// Replaced on every Run that reaches the format step with a new header that has immediate
        /// mode set; null before that.
        /// </summary>
        public FormatLongParameterListHeader LongParameterListHeader { get; set; }

        public int SectorSizeInBytes
        {
            get { return _sectorSize; }
        }

        public bool IsProtInfoType2
        {
            get { return _enablePI; }
        }

        public TestDevice CurrentDevice
        {
            get { return _td; }
        }

        public FormatResults Results
        {
            get { return _results; }
        }

        #endregion

        /// <summary>
        /// Only stores the settings; no device command is sent until Run.
        /// </summary>
        public Format(TestDevice testDevice, int sectorSizeInBytes, bool enableProtInfoType2)
        {
            _td = testDevice;
            _sectorSize = sectorSizeInBytes;
            _enablePI = enableProtInfoType2;
        }

        //Prints header with parameter variables to report window
        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine(Environment.NewLine + "[Format]");
            _td.ReportWindow.AppendLine(string.Format("Bytes/Sector = {0}", _sectorSize));
            // Convert.ToString on a bool writes True or False.
            _td.ReportWindow.AppendLine(string.Format("Enable Protection Information (Type 2) = {0}", Convert.ToString(_enablePI)));
            _td.ReportWindow.AppendLine("Formatting...");
        }

        //performs a format, changing the sector size first if needed, and polls until it completes
        public void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    SasDevice dev = new SasDevice(_td);

                    //compare current sector size with what the user input; if different, change it with mode sense/mode select
                    if (_sectorSize != int.Parse(dev.SectorSize))
                    {
                        // Capacities above 2,000,000,000,000 bytes take the long-LBA layout: a
                        // 4,000,000,000,000-byte drive gets a 16-byte descriptor after the 8-byte
                        // header, 24 bytes in all, while a 1,000,000,000,000-byte drive gets the
                        // 8-byte descriptor and 16 bytes in all.
                        bool longLba = dev.LogicalCapacity.CapacityBytes > UInt64.Parse("2000000000000");
                        int blockDescriptorLength = longLba ? 24 : 16;
                        // Arguments follow the order used in ModeSense.Run: long-LBA accepted,
                        // block descriptor not disabled, page control 0, page code 3Fh (all
                        // pages), subpage 0.
                        dev.ModeSense(longLba, false, 0, 0x3f, 0); //used to change sector size before performing format
                        SenseData senseData = new SenseData(dev.StatusBuffer);
                        // A failed mode sense ends the run with zero duration and the sense as
                        // status; the finally block still removes the progress entry.
                        if (senseData.HasError)
                        {
                            _results.Duration = 0;
                            _results.Status = senseData;
                            return;
                        }
                        int modeDataMinusLength = DeviceBuffer.GetDataLength(dev.InBuffer, 0, 2);
                        byte[] modeData = new byte[modeDataMinusLength];
                        modeData = dev.InBuffer.Take(modeDataMinusLength).ToArray();
                        // The mode data length field in bytes 0 and 1 is reserved in a MODE SELECT
                        // parameter list, so it is zeroed before the data goes back, along with
                        // byte 3.
                        modeData[0] = 0;
                        modeData[1] = 0;
                        modeData[3] = 0;
                        //clear bit 7 of the first byte after the block descriptor
                        modeData[blockDescriptorLength] = (byte)(modeData[blockDescriptorLength] & (0x7f));
                        // The requested size goes in as three big-endian bytes at the end of the
                        // block descriptor: 4096 (0x001000) becomes 0x00, 0x10, 0x00 and 520
                        // (0x000208) becomes 0x00, 0x02, 0x08.
                        if (longLba)
                        {
                            modeData[21] = (byte)((_sectorSize & 0xFF0000) >> 16);
                            modeData[22] = (byte)((_sectorSize & 0xFF00) >> 8);
                            modeData[23] = (byte)(_sectorSize & 0xFF);
                        }
                        else
                        {
                            modeData[13] = (byte)((_sectorSize & 0xFF0000) >> 16);
                            modeData[14] = (byte)((_sectorSize & 0xFF00) >> 8);
                            modeData[15] = (byte)(_sectorSize & 0xFF);

                        }

                        // Only the header and block descriptor, 24 or 16 bytes, are sent, so the
                        // mode pages read above are not written back.
                        dev.ModeSelect(true, true, modeData.Take(longLba ? 24 : 16).ToArray());
                        senseData = new SenseData(dev.StatusBuffer);
                        if (senseData.HasError)
                        {
                            _results.Duration = 0;
                            _results.Status = senseData;
                            return;
                        }
                    }

                    int protectionFieldUsage = _enablePI ? 3 : 0; //if PI enabled then prot field usage set to 3h for protection info type 2 per SBC 3.72-8
                    // Immediate mode makes the format command return before the format finishes,
                    // which is why completion is tracked by the polling loop below.
                    LongParameterListHeader = new FormatLongParameterListHeader(true); //create long parameter list header

                    // Timing starts before the format command, so the duration includes the
                    // one-second polling sleeps and is no finer than that polling.
                    DateTime start = System.DateTime.Now;
                    dev.Format(protectionFieldUsage, true, false, 0, LongParameterListHeader.GetList());
                    SenseData sd = new SenseData(dev.StatusBuffer);
                    // A format rejected outright records zero duration and its sense data and
                    // skips polling.
                    if (sd.HasError)
                    {
                        _results.Duration = 0;
                        _results.Status = sd;
                    }
                    else
                    {
                        bool continueFormat = false;
                        int currentProgress = 0;
                        _PrintProgress(currentProgress);
                        _td.ReportWindow.updateProgress("Format", currentProgress.ToString());
                        int requestSenseWait = 1000;
                        // The loop polls once a second, and 02/04/04 means format in progress. A
                        // progress of -1, a reply with no error or any other error ends the
                        // loop.
                        while (!continueFormat)
                        {
                            System.Threading.Thread.Sleep(requestSenseWait);
                            dev.TestUnitReady();
                            dev.RequestSense();
                            sd = new SenseData(dev.InBuffer); //sense data should be in dev.InBuffer from RS
                            if (sd.HasError) //check for 02/04/04 format in progress
                            {
                                if (sd.SK == "02" && sd.ASC == "04" && sd.ASCQ == "04")
                                {
                                    int newProgress = sd.GetProgress();
                                    if (newProgress == -1)
                                    {
                                        continueFormat = true;
                                    }
                                    else
                                    {
                                        // Shown readings must be multiples of ten and higher than
                                        // the last shown one: readings 7, 10, 10, 23, 30 print 10
                                        // and 30 once each.
                                        if (newProgress % 10 == 0) //output progress only when the percent complete is divisible by 10
                                        {
                                            if (newProgress > currentProgress)
                                            {
                                                currentProgress = newProgress;
                                                _PrintProgress(currentProgress);
                                                _td.ReportWindow.updateProgress("Format", currentProgress.ToString());
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    continueFormat = true;
                                }
                            }
                            else
                            {
                                continueFormat = true;
                            }
                        }
                        // 100% is shown however the loop ended, including when it stopped on a
                        // different error.
                        _PrintProgress(100);
                        _td.ReportWindow.updateProgress("Format", 100.ToString());

                        DateTime stop = System.DateTime.Now;
                        double duration = (stop - start).TotalSeconds; //take the difference and store the number of seconds elapsed during the format as duration
                        dev.TestUnitReady();
                        // sd holds the last polled sense: an error in it is kept as the status
                        // with the measured duration, while a clean reply stores status 0, which
                        // PrintResults treats as success.
                        if (sd.HasError)
                        {
                            _results.Duration = duration;
                            _results.Status = sd;
                        }
                        else
                        {
                            _results.Duration = duration;
                            _results.Status = 0;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception, such as a parse failure or a failing device call, is stored
                    // as the status with zero duration for PrintResults to report.
                    _results.Duration = 0;
                    _results.Status = e;
                }
                finally
                {
                    // Runs on every exit, including the early returns after a failed mode sense or
                    // mode select, so the Format progress entry is removed each time.
                    _td.ReportWindow.removeProgress("Format");
                }
            }
        }

        /// <summary>
        /// The update text carries no line break of its own, so successive readings are appended
        /// one after another in the report window.
        /// </summary>
        private void _PrintProgress(int percentComplete)
        {
            string update = string.Format("...{0}%", percentComplete);
            _td.ReportWindow.SafeInvoke((d) => d.AppendText(update));
        }

        //prints results to report window after run is complete
        public void PrintResults()
        {

            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Format failed!");
                }
                // Dispatch is by the stored status type: an exception goes to the exception
                // reporter and both logs, SenseData goes to the device error output, and anything
                // else, such as the 0 stored on success, prints the duration and a completion
                // banner.
                if (_results.Status is Exception) //if exception
                {
                    ExceptionReporter.Print((Exception)_results.Status, _td, new LogFile[] { Program._ApplicationLog, _td.DeviceLog }, false);
                }
                else if (_results.Status is SenseData) //if sense data
                {
                    _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
                }
                else
                {
                    _td.ReportWindow.AppendLine();
                    _td.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
                    _td.ReportWindow.AppendLine("---Format Complete!---");
                    _td.ReportWindow.AppendLine();

                    // A sound plays only on the success branch and only when the PlaySounds
                    // setting is on.
                    if (Properties.Settings.Default.PlaySounds)
                    {
                        SystemSounds.Exclamation.Play();
                    }
                }
            }
            catch (Exception e)
            {
                // Failures while printing are reported here, not rethrown.
                ExceptionReporter.Print(e, _td, false);
            }
        }
    }
}
