/*
 * Issues a SMART Execute Off-line Immediate command with a chosen subcommand and, for the off-line
 * routines coded 0–4, polls SMART Read Data once a second to show percent complete until the
 * self-test status nibble leaves 0xF. Run stores an AtaError, the caught exception or the boxed
 * success code 0 in Results.Status, along with a wall-clock duration and the last parsed Read Data
 * bytes. PrintResults then branches on the type of that Status to print either an error or a
 * self-test verdict. PrintHeader and PrintResults only read state, so the expected order is
 * PrintHeader, then Run, then PrintResults.
 */
using System;
using System.Threading;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using ObsaTec.SAS;
using ObsaTec.TaskManagement;

namespace ObsaTec.SATA.SMART
{
    public class ExecuteOfflineImmediate
    {
        /// <summary>
        /// Static, so Run calls on every instance of this class, for any device, execute one at a
        /// time. Other command classes have their own locks and are not blocked by this one.
        /// </summary>
        private static readonly object _thisLock = new object();

        private readonly TestDevice _td;
        public ExecuteOfflineImmediateResults Results { get { return _results; } }

        /// <summary>
        /// Created once per instance and filled in place by Run, so reading Results before Run
        /// returns shows default values, with Status still null.
        /// </summary>
        private ExecuteOfflineImmediateResults _results = new ExecuteOfflineImmediateResults();

        /// <summary>
        /// Set at construction and not changed afterwards. Its numeric code decides both the byte
        /// sent to the device and whether Run polls for progress.
        /// </summary>
        private Subcommands _subcmd;

        /// <summary>
        /// Fixed set of subcommand codes with descriptions. The private constructor means only the
        /// ten static instances below exist, and the explicit casts reach them from their code or
        /// from their exact description text.
        /// </summary>
        public sealed class Subcommands
        {
            /// <summary>
            /// Both lookup tables are declared before the instances because static fields
            /// initialise in textual order. If they were moved below the instances, they would
            /// still be null when the constructors add to them.
            /// </summary>
            private static readonly System.Collections.Generic.Dictionary<string, Subcommands> keyInstance
                = new System.Collections.Generic.Dictionary<string, Subcommands>();

            private static readonly System.Collections.Generic.Dictionary<int, Subcommands> valInstance
                = new System.Collections.Generic.Dictionary<int, Subcommands>();

            public static readonly Subcommands OFFLINE = new Subcommands(0, "Execute SMART off-line routine in off-line mode");
            public static readonly Subcommands OFFLINE_SHORT_SELFTEST = new Subcommands(1, "Execute SMART Short self-test routine in off-line mode");
            public static readonly Subcommands OFFLINE_EXT_SELFTEST = new Subcommands(2, "Execute SMART Extended self-test routine in off-line mode");
            public static readonly Subcommands OFFLINE_CONVEYANCE_SELFTEST = new Subcommands(3, "Execute SMART Conveyance self-test routine in off-line mode");
            public static readonly Subcommands OFFLINE_SELECTIVE_SELFTEST = new Subcommands(4, "Execute SMART Selective self-test routine in off-line mode");
            public static readonly Subcommands OFFLINE_ABORT_SELFTEST = new Subcommands(127, "Abort off-line mode self-test routine");
            public static readonly Subcommands CAPTIVE_SHORT_SELFTEST = new Subcommands(129, "Execute SMART Short self-test routine in captive mode");
            public static readonly Subcommands CAPTIVE_EXT_SELFTEST = new Subcommands(130, "Execute SMART Extended self-test routine in captive mode");
            public static readonly Subcommands CAPTIVE_CONVEYANCE_SELFTEST = new Subcommands(131, "Execute SMART Conveyance self-test routine in captive mode");
            public static readonly Subcommands CAPTIVE_SELECTIVE_SELFTEST = new Subcommands(132, "Execute SMART Selective self-test routine in captive mode");

            private readonly string _name;
            private readonly int _value;

            /// <summary>
            /// Registers by assignment, so a repeated name or code would replace the earlier entry
            /// rather than throw.
            /// </summary>
            private Subcommands(int value, string name)
            {
                _name = name;
                _value = value;
                keyInstance[name] = this;
                valInstance[value] = this;
            }

            public override string ToString() { return _name; }

            /// <summary>
            /// Matches the full description text exactly, including case. Any other string, such as
            /// "OFFLINE", throws InvalidCastException.
            /// </summary>
            public static explicit operator Subcommands(string name)
            {
                Subcommands result;
                if (keyInstance.TryGetValue(name, out result))
                    return result;
                throw new InvalidCastException();
            }

            /// <summary>
            /// Codes with no instance, such as 5 or 128, throw InvalidCastException rather than
            /// yielding a default.
            /// </summary>
            public static explicit operator Subcommands(int value)
            {
                Subcommands result;
                if (valInstance.TryGetValue(value, out result))
                    return result;
                throw new InvalidCastException();
            }

            /// <summary>
            /// Gives the code sent to the device. Casting a null reference throws
            /// NullReferenceException.
            /// </summary>
            public static explicit operator int(Subcommands subcmd)
            {
                return subcmd._value;
            }
        }

        public ExecuteOfflineImmediate(TestDevice testDevice, Subcommands subcommand)
        {
            _td = testDevice;
            _subcmd = subcommand;
        }

        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine("[SMART Execute Off-line Immediate]");
            // ToString supplies the description and the code prints as two hex digits, so 129
            // appears as 81h.
            _td.ReportWindow.AppendLine(String.Format("Subcommand = {0} ({1:X2}h)", _subcmd, (int)_subcmd));
        }

        /// <summary>
        /// Issues the command, then for routines 0–4 polls until the test leaves the in-progress
        /// state. It finally re-reads SMART data so PrintResults sees the final status byte. Each
        /// failure path stores its cause in Status and returns early, and the finally block removes
        /// the progress entry on all of them.
        /// </summary>
        public void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    var device = new SataDevice(_td);
                    // Taken before the command is sent, so the duration stored later covers
                    // issuing the command, every poll and each one-second sleep.
                    var cmdStart = DateTime.Now;
                    _results.Device = device;
                    device.SMART_ExeOfflineImm((int)_subcmd);
                    // This device-reported time is kept only when the command fails right here. A
                    // run that gets past the error check overwrites it with wall-clock time.
                    _results.Duration = device.CommandDuration;
                    // Built from the status registers returned with the command; HasError alone
                    // decides whether Run stops here.
                    var err = new SATA.AtaError(device.StatusBuffer);
                    if (err.HasError)
                    {
                        _results.Status = err;
                        return;
                    }

                    //Is this command just starting an off-line routine or a captive task?
                    if ((int)_subcmd < (int)Subcommands.OFFLINE_ABORT_SELFTEST)
                    {
                        //
                        //Get the selftest timings from SMART Read Data
                        //
                        var complete = false;
                        // The enclosing block runs only for subcommands whose code is below 127,
                        // that is, the off-line routines 0–4. Abort (127) and the captive codes
                        // (129–132) skip polling and go straight to the final read. Progress
                        // starts at 0% and is shown before the first poll.
                        var percentComplete = 0;
                        _PrintProgress(percentComplete);
                        _td.ReportWindow.updateProgress("ExecuteOfflineImmediate", percentComplete.ToString());
                        // The loop exits only once the status nibble is no longer 0xF, or when a
                        // read returns an error.
                        while (!complete)
                        {
                            // One poll per second, and each poll is a full SMART Read Data
                            // command.
                            int pollTime = 1000; //1 second
                            Thread.Sleep(pollTime);
                            device.SMART_ReadData();
                            err = new SATA.AtaError(device.StatusBuffer);
                            if (err.HasError)
                            {
                                _results.Status = err;
                                return;
                            }
                            else
                            {
                                // Parses only the fixed DataField bytes, which refreshes
                                // SelfTestExecutionStatus for the checks below.
                                _results.SmartReadDataResults.ParseDataStructure(device.InBuffer);
                                var selfTestExecStatus = _results.SmartReadDataResults.SelfTestExecutionStatus;
                                // Despite its name, this holds percent complete. The low nibble is
                                // treated as tenths of work remaining: a nibble of 7 gives (10 −
                                // 7) × 10 = 30, a nibble of 0 gives 100, and any nibble from 10 to
                                // 15 gives 0.
                                var remainingDecimal = ((selfTestExecStatus) & 0x0F) < 10 ? (10 - ((selfTestExecStatus) & 0x0F)) * 10 : 0;
                                // The high nibble is the self-test status, where 0xF means a test
                                // is still running. For example, byte F7h gives status 0xF with
                                // 30% done.
                                var selfTestStatus = ((selfTestExecStatus) & 0xF0) >> 4;
                                // Progress is printed only when it rises, so repeated polls at the
                                // same value add nothing to the report window.
                                if ((selfTestStatus == 0xF) && (remainingDecimal > percentComplete))
                                {
                                    percentComplete = remainingDecimal;
                                    _PrintProgress(percentComplete);
                                    _td.ReportWindow.updateProgress("ExecuteOfflineImmediate", percentComplete.ToString());
                                }
                                else if ((selfTestStatus != 0xF) || remainingDecimal > percentComplete)
                                {                                    
                                    // Reached whenever the status nibble is anything but 0xF.
                                    // While it stays 0xF and progress has not risen, neither
                                    // branch runs and polling simply continues.
                                    complete = true;
                                }
                            }
                        }

                        
                        // Printed whenever polling ends without a read error, even if the test
                        // ended by abort or failure. The real outcome comes from the final status
                        // byte in PrintResults.
                        _PrintProgress(100);
                        _td.ReportWindow.updateProgress("ExecuteOfflineImmediate", (100).ToString());
                    }

                    var cmdStop = DateTime.Now;
                    // Wall-clock seconds from before the command to now. A command polled for
                    // about 90 seconds stores about 90, replacing the device-reported time.
                    var cmdDurationInSeconds = (cmdStop - cmdStart).TotalSeconds;
                    _results.Duration = cmdDurationInSeconds;

                    //
                    //Re-read SMART Raw Data to detect COMRESET/Self-Test Execution Status values from register
                    //
                    device.SMART_ReadData();
                    // This final read means abort and captive subcommands also get a fresh
                    // self-test byte. Without it, SelfTestExecutionStatus would stay at its
                    // default for them.
                    err = new SATA.AtaError(device.StatusBuffer);
                    if (err.HasError)
                        _results.Status = err;
                    else
                    {
                        _results.SmartReadDataResults.ParseDataStructure(device.InBuffer);
                        // The boxed int 0 marks success. PrintResults treats any Status that is
                        // not null, an Exception, SenseData or AtaError as success.
                        _results.Status = 0x00;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one from the device wrapper or from parsing, is
                    // kept for PrintResults rather than rethrown.
                    _results.Status = ex;
                }
                finally
                {
                    // Runs on every exit, including the early returns after a device error, so the
                    // progress entry does not outlive the command.
                    _td.ReportWindow.removeProgress("ExecuteOfflineImmediate");
                }
            }
        }

        /// <summary>
        /// Builds one report-window fragment. Below 100 it ends with "..." so successive calls
        /// chain on one line; at 100 it ends the line, giving for example "0%...30%...100%"
        /// followed by a newline.
        /// </summary>
        private void _PrintProgress(int percentComplete)
        {
            string update = string.Empty;
            if (percentComplete == 100)
                update = string.Format("{0}%{1}", percentComplete, Environment.NewLine);
            else
                update = string.Format("{0}%...", percentComplete);

            // The text is built first and captured by the lambda, so the delegate handed to
            // SafeInvoke only appends it.
            _td.ReportWindow.SafeInvoke((d) =>
            {
                d.AppendText(update);
            });
        }

        /// <summary>
        /// Reports the outcome stored by Run, so call it after Run. Status is checked in this
        /// order: null, Exception, SenseData, AtaError. Anything else counts as success and prints
        /// the self-test verdict.
        /// </summary>
        public void PrintResults()
        {
            try
            {
                // Null means Run never set a status, for instance because it was not called. Only
                // a generic failure message is shown.
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("SMART Execute Off-line Immediate failed!");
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
                    var selfTestStatusMsg = string.Empty;
                    // Decodes the high nibble of the final self-test byte; for example, 21h
                    // selects case 0x2.
                    switch (((_results.SmartReadDataResults.SelfTestExecutionStatus) & 0xF0) >> 4)
                    {
                        case 0x0:
                            selfTestStatusMsg = "Self-test routine completed without error.";
                            break;
                        case 0x1:
                            selfTestStatusMsg = "Self-test routine was aborted by the host.";
                            break;
                        case 0x2:
                            selfTestStatusMsg = "Self-test routine was interrupted by the host with a hardware or software reset.";
                            break;
                        case 0x3:
                            selfTestStatusMsg = "A fatal error or unknown test error occurred during self-test and was unable to complete.";
                            break;
                        case 0x4:
                            selfTestStatusMsg = "Self-test completed with an unknown test element that failed.";
                            break;
                        case 0x5:
                            selfTestStatusMsg = "Self-test completed with the electrical element of the test failed.";
                            break;
                        case 0x6:
                            selfTestStatusMsg = "Self-test completed with the servo and/or seek test element failed.";
                            break;
                        case 0x7:
                            selfTestStatusMsg = "Self-test completed with the read element of the test failed.";
                            break;
                        case 0x8:
                            selfTestStatusMsg = "Self-test completed with a test element that failed and the device is suspected of having handling damage.";
                            break;
                        // Covers nibbles 0x9 to 0xF, including 0xF, the in-progress value.
                        default:
                            selfTestStatusMsg = "Self-test status unknown or undefined.";
                            break;
                    };
                    
                    _results.Device.ReportWindow.AppendLine(selfTestStatusMsg);
                    // Labels are padded to 40 characters and values shown as two hex digits, so 5
                    // prints as 05h.
                    _results.Device.ReportWindow.AppendLine(string.Format("{0,-40} = {1:X2}h", "Self-test Execution Status Byte", _results.SmartReadDataResults.SelfTestExecutionStatus));
                    _results.Device.ReportWindow.AppendLine(string.Format("{0,-40} = {1:X2}h", "Off-line Data Collection Status Byte", _results.SmartReadDataResults.OfflineDataCollectionStatus));
                    _results.Device.ReportWindow.AppendLine(CustomClasses.Outputs.CommandDurationMessage(_results.Duration));
                    _results.Device.ReportWindow.AppendLine("---SMART Execute Off-line Immediate Complete!---");
                    _results.Device.ReportWindow.AppendLine();
                    // The device list is refreshed only on this success path.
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
    /// Adds a ReadDataResults instance to the common result fields. Run fills only its DataField
    /// bytes and never its attribute table.
    /// </summary>
    public class ExecuteOfflineImmediateResults : CustomClasses.GenericCommandResults
    {
        public ExecuteOfflineImmediateResults() { }

        public ReadDataResults SmartReadDataResults
        {
            get { return _readDataResults; }
            set { _readDataResults = value; }
        }
        private ReadDataResults _readDataResults = new ReadDataResults();

    }

}
