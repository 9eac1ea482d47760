/*
 * Builds a diagnostic report for one test device. Run creates a report folder, reads a fixed
 * series of data sets from the device, saves each as a binary file (often with a .txt rendering
 * beside it), writes a summary text file and archives the folder. SATA and SAS devices take
 * different branches, and some SATA branches also depend on IsCS1KVarient or on the product-name
 * prefix. Most steps catch their own failures, print DONE! or FAILED! to the device's report
 * window and park exceptions for Run to print at the end, so one failing step does not stop the
 * rest. PrintResults then reads the status and the summary that Run left in the fields.
 */
namespace ObsaTec.DiagnosticReport
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using ObsaTec.AbstractFactory;
    using ObsaTec.AppLogging;
    using ObsaTec.CustomClasses;
    using ObsaTec.EventLogs;
    using ObsaTec.ExceptionHandlers;
    using ObsaTec.Helpers;
    using ObsaTec.SAS;
    using ObsaTec.SAS.SMART;
    using ObsaTec.SATA;
    using ObsaTec.SATA.Logs;
    using ObsaTec.SATA.SMART;
    using ObsaTec.Translation;
    using ObsaTec.Types;
    using Types = ObsaTec.Types;

    /// <summary>
    /// Implements the Command sequence PrintHeader, Run, PrintResults. State passes through the
    /// fields: Run creates _diag and _summary, the steps fill the summary and may overwrite
    /// _results.Status, and PrintResults reads both afterwards. _exceptions is never cleared, so
    /// running the same instance twice would print the first run's exceptions again.
    /// </summary>
    public class DiagnosticReport : Command
    {
        /// <summary>
        /// Static, so every instance shares it. Run holds it for the whole collection, which means
        /// reports for different devices are produced one after another and never overlap inside
        /// Run.
        /// </summary>
        private static readonly object _thisLock = new object();
        /// <summary>
        /// Every command runs against this device. After each command the code takes that command's
        /// data from _td.InBuffer, so each file has to be written before the next command runs.
        /// </summary>
        private TestDevice _td;
        /// <summary>
        /// Chosen in Run by bus type, and for three SATA product-name prefixes replaced by a
        /// wrapping summary. Steps fill its fields, and it is rendered both into the _SUMMARY_ file
        /// and by PrintResults.
        /// </summary>
        private DiagnosticSummary _summary;
        /// <summary>
        /// Status may hold an int code, a SenseData, an AtaError or an Exception. PrintResults
        /// branches on the runtime type, so any new kind of status needs a branch there.
        /// </summary>
        private GenericCommandResults _results = new GenericCommandResults();
        /// <summary>
        /// Exceptions caught inside steps are kept here so the report can go on; Run prints them
        /// all in its finally block.
        /// </summary>
        private List<Exception> _exceptions = new List<Exception>();
        /// <summary>
        /// Created at the start of Run from the serial number. It supplies ReportPath, the folder
        /// every file goes into, and TimeStamp, and it is handed to sub-commands that save their
        /// own files.
        /// </summary>
        private DiagnosticReportFile _diag;

        /// <summary>
        /// The device is also stored in _results.Device, which PrintResults uses to reach the
        /// report window.
        /// </summary>
        public DiagnosticReport(TestDevice testDevice)
        {
            this._td = testDevice;
            this._results.Device = this._td;
        }

        /// <summary>
        /// Returns the folder that holds diagnostic reports on this platform and creates it when it
        /// is missing. On Unix this is /usr/local/&lt;app name&gt;; on Windows it is
        /// &lt;Documents&gt;/&lt;app name&gt;/Diagnostic_Reports.
        /// </summary>
        private static string GetDiagnosticReportPath()
        {
            string diagnosticReportPath = string.Empty;

            if (Globals._OS_INFO.Platform == PlatformID.Unix)
            {
                string fileSystemAppData = Path.DirectorySeparatorChar + "usr" + Path.DirectorySeparatorChar + "local" + Path.DirectorySeparatorChar + Globals._APP_NAME;
                diagnosticReportPath = fileSystemAppData;
            }
            else if (Globals._OS_INFO.Platform == PlatformID.MacOSX)
            {
            }
            else if (Globals._OS_INFO.Platform == PlatformID.Win32NT || Globals._OS_INFO.Platform == PlatformID.Win32Windows)
            {
                // DoNotVerify returns the Personal (Documents) path without checking that it
                // exists, so the lookup itself does not fail. The directory check below handles
                // creation.
                string appDir = Environment.GetFolderPath(
                        Environment.SpecialFolder.Personal,
                        Environment.SpecialFolderOption.DoNotVerify);

                appDir = Path.Combine(appDir, Globals._APP_NAME, "Diagnostic_Reports");
                diagnosticReportPath = appDir;
            }

            // Only UnauthorizedAccessException is handled here. Any other failure from
            // CreateDirectory goes to the caller; for OpenDiagnosticFolder that means it is
            // written to stderr.
            if (!Directory.Exists(diagnosticReportPath))
            {
                try
                {
                    Directory.CreateDirectory(diagnosticReportPath);
                }
                catch (UnauthorizedAccessException)
                {
                    MessageBox.Show("Cannot create Diagnostic repository.\n", Globals._APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Console.Error.WriteLine("Cannot create Diagnostic repository.\n");
                    // Application.Exit asks the message loops to close and then returns. This
                    // method therefore still goes on to return the path it could not create.
                    Application.Exit();
                }
            }

            return diagnosticReportPath;
        }

        /// <summary>
        /// Resolves (and if needed creates) the report folder and hands it to
        /// ExternalProcesses.OpenExplorer. Any exception that escapes either call is written to
        /// stderr and is not shown to the user.
        /// </summary>
        public static void OpenDiagnosticFolder(Form owner)
        {
            try
            {
                string diagnosticReportPath = GetDiagnosticReportPath();
                ExternalProcesses.OpenExplorer(diagnosticReportPath);
            }
            catch (Exception errmsg)
            {
                Console.Error.WriteLine("Failed to open " + errmsg.ToString());
            }
        }

        public override void PrintHeader()
        {
            // Writes the section title before Run adds its per-step status lines beneath it.
            this._td.ReportWindow.AppendLine("[Diagnostic Report]");
        }

        /// <summary>
        /// Collects every data set in a fixed order while holding the static lock.
        /// _GetIdentifyingData runs first because its finally block fills the summary's serial,
        /// part number, interface, firmware and WWN; later steps add power-on hours, temperatures
        /// and defect counts. An exception that escapes a step, or the summary write, reaches the
        /// outer catch, skips the remaining steps and becomes _results.Status.
        /// </summary>
        public override void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    // This object fixes the report folder and the time stamp used by every file
                    // below, including the summary file and the archive name.
                    this._diag = new DiagnosticReportFile(this._td.SerialNumber);

                    // The SAS steps cast _summary to SasDiagnosticSummary, so this choice must
                    // agree with isSata.
                    if (this._td.isSata())
                    {
                        this._summary = new SataDiagnosticSummary();
                    }
                    else
                    {
                        this._summary = new SasDiagnosticSummary();
                    }

                    // Stored on the device so that PrintResults can show the folder as a
                    // hyperlink.
                    this._td.DiagnosticReportPath = this._diag.ReportPath;
                    // Each successful command adds its CommandDuration to this total, so the total
                    // starts at zero.
                    _results.Duration = 0;

                    this._GetIdentifyingData();
                    this._GetEventLogData();
                    this._GetCoreDump();

                    // The dump trace is only tried for non-SATA devices, and only when
                    // getDumpTraceStatus on the numeric port handle returns something other than
                    // -222; for -222 a note goes to the device log instead. int.Parse throws when
                    // PortHandle is not a decimal number, which ends the run through the outer
                    // catch.
                    if (!this._td.isSata())
                    {
                        sndk_interlib.sndk_interlib_api sdiapi = new sndk_interlib.sndk_interlib_api();

                        if (sdiapi.getDumpTraceStatus(int.Parse(this._td.PortHandle)) != -222)
                        {
                            this._GetDumpTrace();
                        }
                        else
                        {
                            this._td.DeviceLog.Write(String.Format("Dump Trace does not exist for device {0} {1}", this._td.SerialNumber, Environment.NewLine));
                        }
                    }

                    // These two steps run for both bus types and branch on isSata inside.
                    this._GetSmartData();
                    this._GetDefects();

                    if (this._td.isSata())
                    {
                        SataDevice sata = new SataDevice(this._td);
                        this._GetAtaLogs();
                        this._GetSmartLogs();

                        // Panic logs are read only for product names with these three prefixes.
                        // The SATA summary is then replaced by a new summary constructed from it
                        // with HasPanic set, and every later use of _summary, including the
                        // summary file and PrintResults, sees the new object.
                        if (_td.PartNumber.Product_Name.StartsWith("X") || _td.PartNumber.Product_Name.StartsWith("Secure")
                            || _td.PartNumber.Product_Name.StartsWith("DFF"))
                        {
                            bool hasPanic = this._GetPanicLogs();
                            _summary = new LsiDiagnosticSummary((SataDiagnosticSummary)this._summary);
                            ((LsiDiagnosticSummary)this._summary).HasPanic = hasPanic;
                        }

                        // Set after all steps. Any AtaError a step stored in _results.Status is
                        // replaced here, so PrintResults goes on to print the summary.
                        this._results.Status = (int)Dm.NO_ERROR;
                    }
                    else
                    {
                        SasDevice sas = new SasDevice(this._td);

                        // SAS-only steps, in this order: every supported VPD page, every mode page
                        // and subpage, then every supported log page, each saved as its own file.
                        this._GetVpdData();
                        this._GetModePages();
                        this._GetLogPages();
                        this._results.Status = (int)Dm.NO_ERROR;
                    }

                    // write summary after getting all the data
                    string summaryReportFile = this._diag.ReportPath + "\\" + this._td.SerialNumber + "_SUMMARY_" + this._diag.TimeStamp + ".txt";
                    // Written after every step so that it holds all the values, and before zipping
                    // so that it ends up in the archive. Example: serial ABC and time stamp T give
                    // <ReportPath>\ABC_SUMMARY_T.txt.
                    File.WriteAllText(summaryReportFile, this._summary.GetSummaryReport());

                    // Zipping has its own handler. A failure prints FAILED! and the exception but
                    // leaves _results.Status untouched.
                    try
                    {
                        this._UpdateStatus("Zipping...");
                        // The archive goes beside the folder as <ReportPath>.zip. The default
                        // password is used only when the PasswordProtectArchives setting is on;
                        // otherwise null is passed as the password.
                        SevenZipTools.ZipDirectory(this._diag.ReportPath + ".zip", this._diag.ReportPath, Properties.Settings.Default.PasswordProtectArchives ? SevenZipTools.DefaultPassword : null);
                        this._StatusDone();
                    }
                    catch (Exception exception)
                    {
                        this._StatusFailed();
                        ExceptionReporter.Print(exception);
                    }
                }
                catch (Exception exception)
                {
                    // Storing the exception as the status makes PrintResults report it instead of
                    // the summary.
                    this._results.Status = exception;
                }
                finally
                {
                    // Runs in finally, so parked exceptions are printed whether the run finished
                    // or stopped early.
                    foreach (Exception e in this._exceptions)
                    {
                        ExceptionReporter.Print(e);
                    }
                }
            } // lock
        }

        /// <summary>
        /// Shows the outcome after Run by checking the runtime type of _results.Status. An
        /// Exception goes through ExceptionReporter, SenseData or AtaError is shown as a device
        /// error, and anything else, such as the int NO_ERROR, prints the summary and the report
        /// location. A null status sets the main form's error text and then, because null matches
        /// none of the type tests, still falls through to printing the summary.
        /// </summary>
        public override void PrintResults()
        {
            try
            {
                if (this._results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Diagnostic Report failed!");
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
                    this._results.Device.ReportWindow.AppendLine();
                    this._results.Device.ReportWindow.AppendLine(this._summary.GetSummaryReport());
                    this._results.Device.ReportWindow.AppendLine("Report location:");
                    // This is the report folder that Run copied from _diag.ReportPath, not the
                    // .zip file.
                    this._results.Device.ReportWindow.AppendHyperlink(this._td.DiagnosticReportPath);
                    this._results.Device.ReportWindow.AppendLine("---Diagnostic Report Complete!---" + Environment.NewLine);
                }
            }
            catch (Exception exception)
            {
                // Any failure while printing is handed to ExceptionReporter rather than thrown to
                // the caller.
                ExceptionReporter.Print(exception, this._td, false);
            }
        }

        /// <summary>
        /// Writes without a newline, so the DONE! or FAILED! that follows finishes the same line,
        /// e.g. "Retrieving CORE DUMP... DONE!".
        /// </summary>
        private void _UpdateStatus(string text)
        {
            this._td.ReportWindow.AppendText(text);
        }

        /// <summary>
        /// Ends the current status line in bold red. When no _UpdateStatus text came first, FAILED!
        /// stands on a line of its own.
        /// </summary>
        private void _StatusFailed()
        {
            this._td.ReportWindow.AppendText("FAILED!" + Environment.NewLine, System.Drawing.FontStyle.Bold, System.Drawing.Color.Red);
        }

        /// <summary>
        /// Ends the current status line in bold green.
        /// </summary>
        private void _StatusDone()
        {
            this._td.ReportWindow.AppendText("DONE!" + Environment.NewLine, System.Drawing.FontStyle.Bold, System.Drawing.Color.Green);
        }

        /// <summary>
        /// Reads IDENTIFY data (SATA) or standard INQUIRY data (SAS) and saves the raw buffer plus
        /// a text rendering; for SAS it also fills the date of manufacture. A device error with
        /// HasError marks the step failed and is stored in _results.Status. An Exception status is
        /// rethrown into this method's own catch, so it is parked in _exceptions and does not stop
        /// Run.
        /// </summary>
        private void _GetIdentifyingData()
        {
            try
            {
                if (this._td.isSata())
                {
                    // The cast assumes that a device for which isSata is true is a SataDevice. If
                    // it is not, an InvalidCastException lands in this method's catch.
                    SataDevice sata = (SataDevice)this._td;
                    this._UpdateStatus("Retrieving IDENTIFY data... ");

                    ObsaTec.SATA.Identify command = new Identify(this._td);
                    command.Run();

                    // An AtaError whose HasError is false prints neither FAILED! nor DONE!, and no
                    // file is written.
                    if (command.Results.Status is AtaError)
                    {
                        AtaError ata = (AtaError)command.Results.Status;

                        if (ata.HasError)
                        {
                            this._results.Status = ata;
                            this._StatusFailed();
                        }
                    }
                    else if (command.Results.Status is Exception)
                    {
                        throw (Exception)command.Results.Status;
                    }
                    else
                    {
                        this._results.Duration += this._td.CommandDuration;

                        // The file is named serial + "_" + Binaries.ATA_IDENTIFY_DATA in the
                        // report folder. The whole InBuffer is written, whatever its length.
                        using (BinaryFile binary = new BinaryFile(sata.SerialNumber + "_" + Binaries.ATA_IDENTIFY_DATA, this._diag.ReportPath))
                        {
                            binary.Write(this._td.InBuffer, 0, this._td.InBuffer.Length);
                            // Closed before the text rendering is made; the .txt path is derived
                            // from binary.FileName.
                            binary.Close();

                            // convert to IDENTIFY DEVICE DATA
                            if (command.Results.IdentifyData != null)
                            {
                                // XStruct turns the raw IDENTIFY bytes into named fields, using
                                // the device's XML structure definition.
                                XStruct xstruct = new XStruct(sata.XmlStructDefinition);
                                List<XField> fields = xstruct.TranslateStruct("IdentifyDeviceData", command.Results.IdentifyData, true);

                                StringBuilder formattedIdentifyData = new StringBuilder();
                                formattedIdentifyData.AppendLine(String.Format("{0,-10} {1,-50} {2}", "Word", "Parameter", "Value"));

                                for (int i = 0; i < fields.Count; i++)
                                {
                                    // Field ranges are in bytes; dividing by 2 gives the 16-bit
                                    // word numbers for the Word column. Example: a field at bytes
                                    // 20–39 is shown as "10 - 19". Integer division maps both
                                    // bytes of a word to the same number, so bytes 20 and 21 both
                                    // give word 10.
                                    int iMinWordAddr = fields[i].Range.MinByte / 2;
                                    int iMaxWordAddr = fields[i].Range.MaxByte / 2;
                                    string iRange = String.Format("{0} - {1}", iMinWordAddr, iMaxWordAddr);

                                    formattedIdentifyData.AppendLine(String.Format("{0,-10} {1,-50} {2}", iRange, fields[i].Name, fields[i].Value));
                                }

                                // replace the extension with the formatted IDENTIFY DATA, same filename 
                                string formatted = Path.ChangeExtension(binary.FileName, "txt");
                                // Uses the binary file's name with a .txt extension, so each dump
                                // and its readable form sit side by side.
                                File.WriteAllText(formatted, formattedIdentifyData.ToString());
                            }
                        }

                        this._StatusDone();
                    }
                }
                else
                {
                    // Like the SATA cast, this assumes that a non-SATA device is a SasDevice.
                    SasDevice sas = (SasDevice)this._td;
                    this._UpdateStatus("Retrieving STANDARD INQUIRY data... ");

                    Inquiry command = new Inquiry(this._td);
                    command.Run();

                    if (command.Results.Status is SenseData)
                    {
                        // The sense data is rebuilt from the device's StatusBuffer rather than
                        // taken from the command's status object. Only HasError decides whether
                        // the step fails.
                        SenseData senseData = new SenseData(sas.StatusBuffer);

                        if (senseData.HasError)
                        {
                            this._results.Status = senseData;
                            this._StatusFailed();
                        }
                    }
                    else if (command.Results.Status is Exception)
                    {
                        throw (Exception)command.Results.Status;
                    }
                    else
                    {
                        this._results.Duration += this._td.CommandDuration;

                        try
                        {
                            // Five ASCII characters starting at offset 102 of the INQUIRY data are
                            // parsed with ConvertFromISO8601ToDate and stored as yyyy-MM-dd. A
                            // buffer that is too short, or text that does not parse, is not fatal:
                            // the exception is parked, the date is left empty and the files below
                            // are still written.
                            string date = Encoding.ASCII.GetString(command.Results.RawData, 102, 5);
                            ((SasDiagnosticSummary)this._summary).DateOfManufacture = date.ConvertFromISO8601ToDate().ToString("yyyy-MM-dd");
                        }
                        catch (Exception errmsg)
                        {
                            this._exceptions.Add(errmsg);
                            ((SasDiagnosticSummary)this._summary).DateOfManufacture = string.Empty;
                        }

                        using (BinaryFile binary = new BinaryFile(sas.SerialNumber + "_" + Binaries.SCSI_INQUIRY_DATA, this._diag.ReportPath))
                        {
                            binary.Write(this._td.InBuffer, 0, this._td.InBuffer.Length);
                            binary.Close();

                            // Write out the Inquiry Page Data in a formatted document
                            if (command.Results.InquiryPage != null)
                            {
                                // The text output of InquiryPage's ToString is saved next to the
                                // binary under the .txt extension.
                                string json = Path.ChangeExtension(binary.FileName, "txt");
                                File.WriteAllText(json, command.Results.InquiryPage.ToString());
                            }
                        }

                        this._StatusDone();
                    }
                }
            }
            catch (Exception exception)
            {
                // Both thrown exceptions and rethrown command statuses end up here. The step is
                // marked failed, and the exception is not passed on to Run.
                this._exceptions.Add(exception);
                this._StatusFailed();
            }
            finally
            {
                // Runs on every path, so the summary always gets the device's identity. The values
                // come from the device object, not from the command results.
                this._summary.SerialNumber = this._td.SerialNumber;
                this._summary.PartNumber = (string)this._td.PartNumber;
                this._summary.Interface = this._td.BusInterface.ToString();
                this._summary.Firmware = this._td.FirmwareVersion;
                this._summary.WWN = this._td.WWN;
            }
        }

        /// <summary>
        /// DeviceEventLog does the reading and is given _diag. Only an int status equal to NO_ERROR
        /// counts as done. Any other status object, whether a different code, a SenseData or an
        /// Exception, marks the step failed and is copied into _results.Status.
        /// </summary>
        private void _GetEventLogData()
        {
            this._UpdateStatus("Retrieving EVENT LOG... ");

            try
            {
                DeviceEventLog eventLog = new DeviceEventLog(this._td, this._diag);
                eventLog.Run();

                if (eventLog.Results.Status is int && (int)eventLog.Results.Status == (int)Dm.NO_ERROR)
                {
                    this._StatusDone();
                }
                else
                {
                    this._StatusFailed();
                    this._results.Status = eventLog.Results.Status;
                }

            }
            catch (Exception exception)
            {
                this._exceptions.Add(exception);
                this._StatusFailed();
            }
        }

        /// <summary>
        /// Same pattern as _GetEventLogData, but using DeviceCoreDump, which also receives _diag.
        /// Here the status line is printed inside the try.
        /// </summary>
        private void _GetCoreDump()
        {
            // Retrieve the device's core dump
            try
            {
                this._UpdateStatus("Retrieving CORE DUMP... ");
                DeviceCoreDump d = new DeviceCoreDump(this._td, this._diag);
                d.Run();

                if (d.Results.Status is int && (int)d.Results.Status == (int)Dm.NO_ERROR)
                {
                    this._StatusDone();
                }
                else
                {
                    this._StatusFailed();
                    this._results.Status = d.Results.Status;
                }

            }
            catch (Exception exception)
            {
                this._exceptions.Add(exception);
                this._StatusFailed();
            }
        }

        /// <summary>
        /// Same pattern with the SAS dump trace command. Run calls this only for non-SATA devices
        /// whose dump trace status is not -222.
        /// </summary>
        private void _GetDumpTrace()
        {
            try
            {
                this._UpdateStatus("Retrieving DUMP TRACE... ");
                ObsaTec.SAS.SASDumpTrace d = new ObsaTec.SAS.SASDumpTrace(this._td, this._diag);
                d.Run();

                if (d.Results.Status is int && (int)d.Results.Status == (int)Dm.NO_ERROR)
                {
                    this._StatusDone();
                }
                else
                {
                    this._StatusFailed();
                    this._results.Status = d.Results.Status;
                }

            }
            catch (Exception exception)
            {
                this._exceptions.Add(exception);
                this._StatusFailed();
            }
        }

        /// <summary>
        /// Reads SMART attribute data for either bus, takes power-on hours from attribute number 9,
        /// and saves the raw buffer plus a text rendering. The finally block copies life used,
        /// maximum temperature and current temperature from the device into the summary, whatever
        /// happened above.
        /// </summary>
        private void _GetSmartData()
        {
            try
            {
                this._UpdateStatus("Retrieving SMART ATTRIBUTES data... ");

                if (this._td.isSata())
                {
                    SataDevice sata = (SataDevice)this._td;
                    ObsaTec.SATA.SMART.ReadData command = new ObsaTec.SATA.SMART.ReadData(this._td);
                    command.Run();

                    if (command.Results.Status is AtaError)
                    {
                        AtaError ata = (AtaError)command.Results.Status;

                        if (ata.HasError)
                        {
                            this._results.Status = ata;
                            this._StatusFailed();
                        }
                    }
                    else if (command.Results.Status is Exception)
                    {
                        throw (Exception)command.Results.Status;
                    }
                    else
                    {
                        // First throws InvalidOperationException when no attribute numbered 9
                        // exists. That lands in the catch and marks the step failed, and the SMART
                        // file is then never written because the write comes after this line.
                        ObsaTec.SATA.SMART.SmartAttribute attr = command.Results.Data.Attributes.First(a => a.AttributeNumber == 9);
                        // Reads an unsigned 32-bit value from offset 0 of attribute 9's raw data
                        // and casts it to int. In an unchecked context, values above int.MaxValue
                        // wrap to negative numbers.
                        this._summary.PowerOnHours = (int)ObsaTec.Helpers.Unpack.ToUInt32(attr.RawData, 0, true);
                        this._results.Duration += this._td.CommandDuration;
                        // The concatenated string is itself the format pattern, so {0} is filled
                        // with the serial, giving serial + "_" + Binaries.SMART_DATA.
                        string outputFile = string.Format("{0}_" + Types.Binaries.SMART_DATA, sata.SerialNumber);

                        using (BinaryFile binary = new BinaryFile(outputFile, this._diag.ReportPath))
                        {
                            binary.Write(this._td.InBuffer, 0, this._td.InBuffer.Length);
                            binary.Close();

                            // Write out the SMART Data in a formatted document
                            if (command.Results != null)
                            {
                                string json = Path.ChangeExtension(binary.FileName, "txt");
                                File.WriteAllText(json, command.Results.ToString());
                            }
                        }

                        this._StatusDone();
                    }
                }
                else
                {
                    SasDevice sas = (SasDevice)this._td;
                    ObsaTec.SAS.SMART.ReadData command = new ObsaTec.SAS.SMART.ReadData(this._td);
                    command.Run();

                    if (command.Results.Status is SenseData)
                    {
                        SenseData senseData = (SenseData)command.Results.Status;

                        if (senseData.HasError)
                        {
                            this._results.Status = senseData;
                            this._StatusFailed();
                        }
                    }
                    else if (command.Results.Status is Exception)
                    {
                        throw (Exception)command.Results.Status;
                    }
                    else
                    {
                        // On SAS, PowerOnHours comes from attribute 9's CurrentValue, not from raw
                        // data as on SATA. A missing attribute throws from First and fails the
                        // step.
                        SmartAttributeGeneric attr = command.Results.Attributes.First(a => a.Attribute == 9);
                        this._summary.PowerOnHours = attr.CurrentValue;
                        this._results.Duration += this._td.CommandDuration;
                        string outputFile = string.Format("{0}_" + Types.Binaries.SMART_DATA, sas.SerialNumber);

                        using (BinaryFile binary = new BinaryFile(outputFile, this._diag.ReportPath))
                        {
                            binary.Write(this._td.InBuffer, 0, this._td.InBuffer.Length);
                            binary.Close();

                            // Write out the SMART Data in a formatted document
                            if (command.Results != null)
                            {
                                string json = Path.ChangeExtension(binary.FileName, "txt");
                                File.WriteAllText(json, command.Results.ToString());
                            }
                        }

                        this._StatusDone();
                    }
                }
            }
            catch (Exception exception)
            {
                this._exceptions.Add(exception);
                this._StatusFailed();
            }
            finally
            {
                // These device values are copied even when the SMART read failed, so the summary
                // always has temperature and life-used entries.
                this._summary.LifeUsed = this._td.LifeUsed;
                this._summary.MaxTemperature = this._td.MaxTemp;
                this._summary.Temperature = this._td.CurrentTemp;
            }
        }

        /// <summary>
        /// Gets all the the LSI panic dumps on a device
        /// </summary>
        /// <returns>True if at least one valid panic dump was found</returns>
        private bool _GetPanicLogs()
        {
            // Stays false unless a parsed header reports Valid. It is also returned from the
            // catch, so a failure after a valid dump was found still reports true.
            bool hasPanic = false;

            try
            {
                // The seek request uses the scan type and the seek sector count. The headers below
                // are parsed from InBuffer right after this command runs, so no other command may
                // run in between.
                ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpParameterBlock parameters =
                    new ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpParameterBlock(
                    ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpFunctionCode.Seek,
                    ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpSeekType.Scan,
                    ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpSectorCount.Seek,
                    0);

                ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpExtractUser seekCommand =
                    new ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpExtractUser(this._td, parameters);

                // We need to do a seek operation to indicate how many available panic dumps are in this device
                seekCommand.Run();

                // Now we can figure out which panic dumps are present
                int offset = 36;
                // Four 36-byte headers are cut from the start of InBuffer: dump n uses bytes n*36
                // to n*36+35, so dump 2 takes bytes 72–107. If InBuffer is shorter, Take returns
                // fewer bytes and Parse receives a short array.
                List<ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpHeader> panicDump = new List<ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpHeader>(4);

                for (int panicDumpNumber = 0; panicDumpNumber < 4; panicDumpNumber++)
                {
                    ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpHeader item = new ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpHeader();
                    item.Parse(this._td.InBuffer.Skip(panicDumpNumber * offset).Take(offset).ToArray());
                    panicDump.Add(item);
                }

                // The status line appears only after the seek and the header parsing, so a failure
                // there prints FAILED! with no label before it.
                this._UpdateStatus("Retrieving PANIC LOGS... ");
                ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpExtractUser[] extractCommand = new ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpExtractUser[4];

                // Now read the panic dumps that exist
                for (int panicDumpNumber = 0; panicDumpNumber < 4; panicDumpNumber++)
                {
                    // The dump index is also the last parameter of the extract block, so dump n is
                    // extracted with value n. A command is built for all four slots, but only runs
                    // when its header is Valid.
                    int sectorCount = panicDumpNumber;
                    parameters = new ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpParameterBlock(
                        ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpFunctionCode.Extract,
                        ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpSeekType.Scan,
                        ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpSectorCount.Extract,
                        sectorCount);
                    extractCommand[sectorCount] = new ObsaTec.Controllers.LSI2500.Diagnostics.PanicDumpExtractUser(this._td, parameters, this._diag);

                    if (panicDump[panicDumpNumber].Valid)
                    {
                        // Set before the extract runs, so an extract that throws still leaves true
                        // as the return value.
                        hasPanic = true;
                        extractCommand[panicDumpNumber].Run();
                    }
                }

                // DONE! is printed even when no dump was valid; the caller tells the cases apart
                // by the return value.
                this._StatusDone();
                return hasPanic;

            }
            catch (Exception exception)
            {
                this._exceptions.Add(exception);
                this._StatusFailed();
                return hasPanic;
            }
        }

        /// <summary>
        /// Reads the general purpose log directory, then every listed log, and saves each log as
        /// its own file. The IsCS1KVarient check comes first and its branch runs between
        /// CS1K_VU_Unlock and CS1K_VU_Lock; otherwise four product-name prefixes select a second
        /// branch, and any other SATA device gets no ATA logs. Each log read has its own try, but a
        /// failure while reading the directory propagates to Run and ends the report.
        /// </summary>
        private void _GetAtaLogs()
        {
            if (this._td.PartNumber.IsCS1KVarient())
            {
                // This try has no catch: the finally calls CS1K_VU_Lock even when the directory
                // read throws, and the exception then continues to Run.
                try
                {
                    ((SataDevice)this._td).CS1K_VU_Unlock();
                    // Get Log directory
                    ObsaTec.SATA.ReadLogExtParameters readLogDirParams = new ObsaTec.SATA.ReadLogExtParameters()
                    {
                        Feature = 0x00,
                        LogAddress = 0x0,
                        PageCount = 0x1,
                        PageNumber = 0x0
                    };

                    // retrieve the log directory
                    ObsaTec.SATA.ReadLogExt readLogDir = new ObsaTec.SATA.ReadLogExt(this._td, readLogDirParams);
                    // The PageCount for each read below comes straight from the directory, so all
                    // listed pages of a log are requested in one command.
                    readLogDir.Run();

                    // parse out the KEY (Page Address) and VALUE (Number of Pages) from the GP Log Dir
                    ObsaTec.SATA.Logs.GeneralPurposeLogDirectory gpLogDir = new GeneralPurposeLogDirectory(readLogDir.Results.RawLogData);
                    foreach (KeyValuePair<int, int> entry in gpLogDir.Directory)
                    {
                        // In this branch addresses D5h, D9h, E0h and E1h are skipped and every
                        // other listed address is read. The set is rebuilt for each entry, and Any
                        // with Equals works as a membership test.
                        if (!(new HashSet<int>(new int[] { 0xD5, 0xD9, 0xE0, 0xE1 }).Any(h => h.Equals(entry.Key))))
                        {
                            try
                            {
                                ObsaTec.SATA.ReadLogExtParameters logParams = new ObsaTec.SATA.ReadLogExtParameters()
                                {
                                    Feature = 0x00,
                                    LogAddress = entry.Key,
                                    PageCount = entry.Value,
                                    PageNumber = 0x0
                                };

                                ObsaTec.SATA.ReadLogExt command = new ObsaTec.SATA.ReadLogExt(this._td, logParams);

                                // The address is shown as two upper-case hex digits, e.g. 0x30
                                // gives "Retrieving ATA LOG 30h... ".
                                this._UpdateStatus(string.Format("Retrieving ATA LOG {0:X2}h... ", logParams.LogAddress));
                                command.Run();

                                if (command.Results.Status is AtaError)
                                {
                                    AtaError ata = (AtaError)command.Results.Status;

                                    if (ata.HasError)
                                    {
                                        this._results.Status = ata;
                                        this._StatusFailed();
                                    }
                                }
                                else if (command.Results.Status is Exception)
                                {
                                    throw (Exception)command.Results.Status;
                                }
                                else
                                {
                                    this._results.Duration += this._td.CommandDuration;
                                    // The placeholders are numbered out of order, so the ATA_LOG
                                    // name ({2}) sits between the serial and the hex address.
                                    // Example: serial ABC and address 0x30 give ABC_<ATA_LOG>_30h.
                                    string outputFile = string.Format("{0}_{2}_{1:X2}h", this._td.SerialNumber, logParams.LogAddress, (string)Types.Binaries.ATA_LOG);

                                    using (BinaryFile binary = new BinaryFile(outputFile, this._diag.ReportPath))
                                    {
                                        binary.Write(this._td.InBuffer, 0, this._td.InBuffer.Length);
                                        binary.Close();

                                        // A text file is written only when the log was decoded
                                        // into a LogPage string that is not blank.
                                        if (!String.IsNullOrWhiteSpace(command.Results.LogPage))
                                        {
                                            string json = Path.ChangeExtension(binary.FileName, "txt");
                                            File.WriteAllText(json, command.Results.LogPage.ToString());
                                        }
                                    }

                                    this._StatusDone();
                                }
                            }
                            catch (Exception exception)
                            {
                                this._exceptions.Add(exception);
                                this._StatusFailed();
                            }
                        }
                    }

                }
                finally
                {
                    ((SataDevice)this._td).CS1K_VU_Lock();
                }
            }
            else if (_td.PartNumber.Product_Name.StartsWith("X") ||
                _td.PartNumber.Product_Name.StartsWith("Secure") ||
                _td.PartNumber.Product_Name.StartsWith("DFF") ||
                _td.PartNumber.Product_Name.StartsWith("CloudSpeed"))
            {
                // Get Log directory
                ObsaTec.SATA.ReadLogExtParameters readLogDirParams = new ObsaTec.SATA.ReadLogExtParameters()
                {
                    Feature = 0x00,
                    LogAddress = 0x0,
                    PageCount = 0x1,
                    PageNumber = 0x0
                };

                // retrieve the log directory
                ObsaTec.SATA.ReadLogExt readLogDir = new ObsaTec.SATA.ReadLogExt(this._td, readLogDirParams);
                // Same directory read as in the first branch, but with no unlock or lock around it
                // and no try of its own.
                readLogDir.Run();

                // parse out the KEY (Page Address) and VALUE (Number of Pages) from the GP Log Dir
                ObsaTec.SATA.Logs.GeneralPurposeLogDirectory gpLogDir = new GeneralPurposeLogDirectory(readLogDir.Results.RawLogData);

                // Adds log FBh with a page count of 0xFFFF to the parsed directory, so the loop
                // below also requests that address with that count.
                gpLogDir.Directory.Add(0xFB, 0xFFFF);
                foreach (KeyValuePair<int, int> entry in gpLogDir.Directory)
                {
                    // This branch skips B7h, E0h and E1h instead and reads with UnlockRequired set
                    // to false. Only the binary file is saved, with no text rendering.
                    if (!(new HashSet<int>(new int[] { 0xB7, 0xE0, 0xE1 }).Any(h => h.Equals(entry.Key))))
                    {
                        try
                        {
                            ObsaTec.SATA.ReadLogExtParameters logParams = new ObsaTec.SATA.ReadLogExtParameters()
                            {
                                Feature = 0x00,
                                LogAddress = entry.Key,
                                PageCount = entry.Value,
                                PageNumber = 0x0,
                                UnlockRequired = false
                            };

                            ObsaTec.SATA.ReadLogExt command = new ObsaTec.SATA.ReadLogExt(this._td, logParams);

                            this._UpdateStatus(string.Format("Retrieving ATA LOG {0:X2}h... ", logParams.LogAddress));
                            command.Run();

                            if (command.Results.Status is AtaError)
                            {
                                AtaError ata = (AtaError)command.Results.Status;

                                if (ata.HasError)
                                {
                                    this._results.Status = ata;
                                    this._StatusFailed();
                                }
                            }
                            else if (command.Results.Status is Exception)
                            {
                                throw (Exception)command.Results.Status;
                            }
                            else
                            {
                                this._results.Duration += this._td.CommandDuration;
                                string outputFile = string.Format("{0}_{2}_{1:X2}h", this._td.SerialNumber, logParams.LogAddress, (string)Types.Binaries.ATA_LOG);

                                using (BinaryFile binary = new BinaryFile(outputFile, this._diag.ReportPath))
                                {
                                    binary.Write(this._td.InBuffer, 0, this._td.InBuffer.Length);
                                    binary.Close();
                                }

                                this._StatusDone();
                            }
                        }
                        catch (Exception exception)
                        {
                            this._exceptions.Add(exception);
                            this._StatusFailed();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors _GetAtaLogs but uses SMART READ LOG and the SMART log directory, with the same
        /// two branches, per-log try blocks and directory failures that propagate to Run. The
        /// IsCS1KVarient branch skips D5h, D9h, DAh, DBh, E0h and E1h and adds a text file when
        /// SmartLog is not blank. The other branch skips B7h, E0h and E1h and writes only the
        /// binary.
        /// </summary>
        private void _GetSmartLogs()
        {
            if (this._td.PartNumber.IsCS1KVarient())
            {
                // As in _GetAtaLogs, the finally calls CS1K_VU_Lock even when the directory read
                // throws.
                try
                {
                    ((SataDevice)this._td).CS1K_VU_Unlock();
                    // Get Smart Log directory
                    ObsaTec.SATA.SMART.SmartReadLogParameters readLogDirParams = new ObsaTec.SATA.SMART.SmartReadLogParameters()
                    {
                        LogAddress = 0x0,
                        PageCount = 0x1
                    };

                    // retrieve the log directory
                    ObsaTec.SATA.SMART.ReadLog readLogDir = new ObsaTec.SATA.SMART.ReadLog(this._td, readLogDirParams);
                    // Log address 0 with one page gives the directory; each entry's page count
                    // then sizes that log's read.
                    readLogDir.Run();

                    // parse out the KEY (Page Address) and VALUE (Number of Pages) from the Smart Log Dir
                    ObsaTec.SATA.Logs.SmartLogDirectory smartLogDir = new SmartLogDirectory(readLogDir.Results.RawLogData);
                    foreach (KeyValuePair<int, int> entry in smartLogDir.Directory)
                    {
                        if (!(new HashSet<int>(new int[] { 0xD5, 0xD9, 0xDA, 0xDB, 0xE0, 0xE1 }).Any(h => h.Equals(entry.Key))))
                        {
                            try
                            {
                                ObsaTec.SATA.SMART.SmartReadLogParameters logParams = new ObsaTec.SATA.SMART.SmartReadLogParameters()
                                {
                                    LogAddress = entry.Key,
                                    PageCount = entry.Value
                                };

                                ObsaTec.SATA.SMART.ReadLog command = new ObsaTec.SATA.SMART.ReadLog(this._td, logParams);

                                this._UpdateStatus(string.Format("Retrieving ATA SMART LOG {0:X2}h... ", logParams.LogAddress));
                                command.Run();

                                if (command.Results.Status is AtaError)
                                {
                                    AtaError ata = (AtaError)command.Results.Status;

                                    if (ata.HasError)
                                    {
                                        this._results.Status = ata;
                                        this._StatusFailed();
                                    }
                                }
                                else if (command.Results.Status is Exception)
                                {
                                    throw (Exception)command.Results.Status;
                                }
                                else
                                {
                                    this._results.Duration += this._td.CommandDuration;
                                    // Serial, then the ATA_SMART_LOG name, then the hex address,
                                    // e.g. ABC_<ATA_SMART_LOG>_A0h for address 0xA0.
                                    string outputFile = string.Format("{0}_{2}_{1:X2}h", this._td.SerialNumber, logParams.LogAddress, (string)Types.Binaries.ATA_SMART_LOG);

                                    using (BinaryFile binary = new BinaryFile(outputFile, this._diag.ReportPath))
                                    {
                                        binary.Write(this._td.InBuffer, 0, this._td.InBuffer.Length);
                                        binary.Close();

                                        // Write out the SMART Log Data in a formatted document
                                        if (!String.IsNullOrWhiteSpace(command.Results.SmartLog))
                                        {
                                            string json = Path.ChangeExtension(binary.FileName, "txt");
                                            File.WriteAllText(json, command.Results.SmartLog.ToString());
                                        }
                                    }

                                    this._StatusDone();
                                }
                            }
                            catch (Exception exception)
                            {
                                this._exceptions.Add(exception);
                                this._StatusFailed();
                            }
                        }
                    }

                }
                finally
                {
                    ((SataDevice)this._td).CS1K_VU_Lock();
                }
            }
            else if (_td.PartNumber.Product_Name.StartsWith("X") ||
                _td.PartNumber.Product_Name.StartsWith("Secure") ||
                _td.PartNumber.Product_Name.StartsWith("DFF") ||
                _td.PartNumber.Product_Name.StartsWith("CloudSpeed"))
            {
                // Get Smart Log directory
                var readLogDirParams = new ObsaTec.SATA.SMART.SmartReadLogParameters() { LogAddress = 0x0, PageCount = 0x1 };

                // retrieve the log directory
                var readLogDir = new ObsaTec.SATA.SMART.ReadLog(this._td, readLogDirParams);
                // Unlike the second branch of _GetAtaLogs, no extra entry is added to this
                // directory before the loop.
                readLogDir.Run();

                // parse out the KEY (Page Address) and VALUE (Number of Pages) from the Smart Log Dir
                var smartLogDir = new SmartLogDirectory(readLogDir.Results.RawLogData);
                foreach (KeyValuePair<int, int> entry in smartLogDir.Directory)
                {
                    if (!(new HashSet<int>(new int[] { 0xB7, 0xE0, 0xE1 }).Any(h => h.Equals(entry.Key))))
                    {
                        try
                        {
                            var logParams = new ObsaTec.SATA.SMART.SmartReadLogParameters()
                            {
                                LogAddress = entry.Key,
                                PageCount = entry.Value
                            };

                            var command = new ObsaTec.SATA.SMART.ReadLog(this._td, logParams);

                            this._UpdateStatus(string.Format("Retrieving ATA SMART LOG {0:X2}h... ", logParams.LogAddress));
                            command.Run();

                            if (command.Results.Status is AtaError)
                            {
                                AtaError ata = (AtaError)command.Results.Status;

                                if (ata.HasError)
                                {
                                    this._results.Status = ata;
                                    this._StatusFailed();
                                }
                            }
                            else if (command.Results.Status is Exception)
                            {
                                throw (Exception)command.Results.Status;
                            }
                            else
                            {
                                this._results.Duration += this._td.CommandDuration;
                                string outputFile = string.Format("{0}_{2}_{1:X2}h", this._td.SerialNumber, logParams.LogAddress, (string)Types.Binaries.ATA_SMART_LOG);

                                using (BinaryFile binary = new BinaryFile(outputFile, this._diag.ReportPath))
                                {
                                    binary.Write(this._td.InBuffer, 0, this._td.InBuffer.Length);
                                    binary.Close();
                                }

                                this._StatusDone();
                            }
                        }
                        catch (Exception exception)
                        {
                            this._exceptions.Add(exception);
                            this._StatusFailed();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requests the list of supported VPD pages, then requests each listed page in turn. Each
        /// page's raw buffer and, when decoded, a text rendering are saved under a name that
        /// includes the page code. A failure on one page is parked and the loop goes on; a failure
        /// on the list request stops this step only.
        /// </summary>
        private void _GetVpdData()
        {
            try
            {
                // Inquiry with true and no page number is the request whose reply
                // SupportedVpdPages parses from InBuffer below.
                ObsaTec.SAS.Inquiry command = new ObsaTec.SAS.Inquiry(this._td, true);
                command.Run();

                if (command.Results.Status is SenseData)
                {
                    SenseData senseData = new SenseData(this._td.StatusBuffer);

                    if (senseData.HasError)
                    {
                        this._results.Status = senseData;
                        this._StatusFailed();
                    }
                }
                else if (command.Results.Status is Exception)
                {
                    throw (Exception)command.Results.Status;
                }
                else
                {
                    // Directory holds the page codes the device listed, and they are requested in
                    // that order.
                    ObsaTec.SAS.Logs.SupportedVpdPages sVpdPages = new ObsaTec.SAS.Logs.SupportedVpdPages(this._td.InBuffer);

                    for (int ii = 0; ii < sVpdPages.Directory.Count; ii++)
                    {
                        try
                        {
                            this._UpdateStatus(
                                string.Format(
                                "Retrieving INQUIRY VPD Page {0:X2}h data... ",
                                sVpdPages.Directory[ii]));

                            ObsaTec.SAS.Inquiry command2 = new ObsaTec.SAS.Inquiry(this._td, true, sVpdPages.Directory[ii]);
                            command2.Run();

                            if (command2.Results.Status is SenseData)
                            {
                                SenseData senseData = new SenseData(this._td.StatusBuffer);

                                if (senseData.HasError)
                                {
                                    this._results.Status = senseData;
                                    this._StatusFailed();
                                }
                            }
                            else if (command2.Results.Status is Exception)
                            {
                                throw (Exception)command2.Results.Status;
                            }
                            else
                            {
                                this._results.Duration += this._td.CommandDuration;
                                // Example: serial ABC and page 0x89 give ABC_<SCSI_VPD>_89h.
                                string outputFile = string.Format("{0}_{2}_{1:X2}h", this._td.SerialNumber, sVpdPages.Directory[ii], (string)Types.Binaries.SCSI_VPD);

                                using (BinaryFile binary = new BinaryFile(outputFile.ToString(), this._diag.ReportPath))
                                {
                                    binary.Write(this._td.InBuffer, 0, this._td.InBuffer.Length);
                                    binary.Close();
                                    if (command2.Results.InquiryPage != null)
                                    {
                                        string json = Path.ChangeExtension(binary.FileName, "txt");
                                        File.WriteAllText(json, command2.Results.InquiryPage.ToString());
                                    }
                                }
                                this._StatusDone();
                            }
                        }
                        catch (Exception exception)
                        {
                            this._exceptions.Add(exception);
                            this._StatusFailed();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                this._exceptions.Add(exception);
                this._StatusFailed();
            }
        }

        /// <summary>
        /// Requests all mode pages and subpages (page code 3Fh with subpage FFh, as SCSI MODE SENSE
        /// defines) to learn which page/subpage pairs exist, then requests each pair on its own and
        /// saves it. PageControl 0 selects current values.
        /// </summary>
        private void _GetModePages()
        {
            try
            {
                // Issue a Request Mode Page List
                ObsaTec.SAS.ModeSenseParameters parameters = new ObsaTec.SAS.ModeSenseParameters()
                {
                    DisableBlockDescriptor = false,
                    LongLbaAccepted = false,
                    PageControl = 0x0,
                    PageCode = 0x3F,
                    SubpageCode = 0xFF
                };

                ObsaTec.SAS.ModeSense command = new ObsaTec.SAS.ModeSense(this._td, parameters);
                command.Run();

                if (command.Results.Status is SenseData)
                {
                    SenseData senseData = new SenseData(this._td.StatusBuffer);

                    if (senseData.HasError)
                    {
                        this._results.Status = senseData;
                        this._StatusFailed();
                    }
                }
                else if (command.Results.Status is Exception)
                {
                    throw (Exception)command.Results.Status;
                }
                else
                {
                    // GetDirectory returns one header per page found in the combined reply. Each
                    // header's PageCode and SubpageCode drive one request below.
                    List<ModePageHeader> dir = ScsiModePage.GetDirectory(command.Results.RawModePageData);

                    for (int i = 0; i < dir.Count; i++)
                    {
                        try
                        {
                            parameters = new ObsaTec.SAS.ModeSenseParameters()
                            {
                                DisableBlockDescriptor = false,
                                LongLbaAccepted = false,
                                PageControl = 0x0,
                                PageCode = dir[i].PageCode,
                                SubpageCode = dir[i].SubpageCode
                            };

                            ObsaTec.SAS.ModeSense command2 = new ObsaTec.SAS.ModeSense(this._td, parameters);

                            this._UpdateStatus(string.Format(
                                "Retrieving MODE PAGE {0:X2}{1:X2}h... ",
                                dir[i].PageCode,
                                dir[i].SubpageCode));
                            command2.Run();

                            if (command2.Results.Status is SenseData)
                            {
                                SenseData senseData = new SenseData(this._td.StatusBuffer);

                                if (senseData.HasError)
                                {
                                    this._results.Status = senseData;
                                    this._StatusFailed();
                                }
                            }
                            else if (command2.Results.Status is Exception)
                            {
                                throw (Exception)command2.Results.Status;
                            }
                            else
                            {
                                this._results.Duration += this._td.CommandDuration;
                                // Serial, the SCSI_MODE name, then page and subpage in hex.
                                // Example: page 0x08 with subpage 0x00 gives
                                // ABC_<SCSI_MODE>_08h_00h.
                                using (BinaryFile binary = new BinaryFile(this._td.SerialNumber + string.Format(
                                        "_{2}_{0:X2}h_{1:X2}h",
                                        dir[i].PageCode,
                                        dir[i].SubpageCode,
                                        (string)Types.Binaries.SCSI_MODE),
                                        this._diag.ReportPath))
                                {
                                    // Only GetDataLength(0, 2) bytes are written, not the whole
                                    // InBuffer as in the SATA steps; _GetLogPages passes (2, 2)
                                    // instead.
                                    binary.Write(this._td.InBuffer, 0, this._td.InBuffer.GetDataLength(0, 2));
                                    binary.Close();
                                    if (command2.Results.ModePage != null)
                                    {
                                        string json = Path.ChangeExtension(binary.FileName, "txt");
                                        File.WriteAllText(json, command2.Results.ModePage.ToString());
                                    }
                                }

                                this._StatusDone();
                            }
                        }
                        catch (Exception exception)
                        {
                            this._exceptions.Add(exception);
                            this._StatusFailed();
                        }
                    }
                }

            }
            catch (Exception exception)
            {
                this._exceptions.Add(exception);
                this._StatusFailed();
            }
        }

        /// <summary>
        /// Requests log page 00h with subpage FFh, the list of supported log pages and subpages in
        /// SCSI LOG SENSE, then reads and saves every listed page whose page code is not 0. A
        /// SenseData status at either level is passed over: no FAILED!, no status change and no
        /// file.
        /// </summary>
        private void _GetLogPages()
        {
            try
            {
                // Issue a Log Sense Request for Supported Log Pages
                ObsaTec.SAS.LogSenseParameters parameters = new ObsaTec.SAS.LogSenseParameters()
                {
                    SavePages = false,
                    PageCode = 0x0,
                    SubpageCode = 0xFF,
                    ParameterCode = 0x0,
                    PageHandler = null
                };

                ObsaTec.SAS.LogSense command = new ObsaTec.SAS.LogSense(this._td, parameters);
                command.Run();

                if (!(command.Results.Status is SenseData))
                {
                    if (command.Results.Status is Exception)
                    {
                        throw (Exception)command.Results.Status;
                    }
                    else
                    {
                        // Bytes 2–3 of the reply form a big-endian length, and each entry is a
                        // page code and subpage pair, so the entry count is half that length.
                        // Example: bytes 00h 0Ch give 12 / 2 = 6 entries, read from offsets 4, 6,
                        // 8, 10, 12 and 14.
                        int count = Convert.ToInt32(this._td.InBuffer[2] << 8 | this._td.InBuffer[3]) / 2;

                        // Extract the skip the 4byte header and extract the Page Code 
                        var buffer = this._td.InBuffer;
                        int d = 4;
                        for (int i = 0; i < count; i++)
                        {
                            var pageCode = buffer[d];
                            var subPageCode = buffer[d + 1];

                            // Entries with page code 0 are the supported-page lists themselves and
                            // are skipped, but d still advances below so the next pair is read
                            // from the right offset.
                            if (pageCode != 0x0)
                            {
                                try
                                {
                                    parameters = new ObsaTec.SAS.LogSenseParameters()
                                    {
                                        SavePages = false,
                                        PageCode = pageCode,
                                        SubpageCode = subPageCode,
                                        ParameterCode = 0x0,
                                        PageHandler = null
                                    };

                                    ObsaTec.SAS.LogSense command2 = new ObsaTec.SAS.LogSense(this._td, parameters);

                                    this._UpdateStatus(string.Format(
                                           "Retrieving LOG PAGE {0:X2}{1:X2}h... ",
                                           pageCode, subPageCode));
                                    command2.Run();

                                    if (!(command2.Results.Status is SenseData))
                                    {
                                        if (command2.Results.Status is Exception)
                                        {
                                            throw (Exception)command2.Results.Status;
                                        }
                                        else
                                        {
                                            // Page and subpage are joined in hex with no
                                            // separator. Example: page 0x0D with subpage 0x00
                                            // gives ABC_<SCSI_LOG>_0D00h.
                                            using (BinaryFile binary = new BinaryFile(this._td.SerialNumber + string.Format(
                                                "_{2}_{0:X2}{1:X2}h",
                                                pageCode,
                                                subPageCode,
                                                (string)Types.Binaries.SCSI_LOG),
                                                this._diag.ReportPath))
                                            {
                                                // Writes GetDataLength(2, 2) bytes rather than the
                                                // whole buffer.
                                                binary.Write(this._td.InBuffer, 0, this._td.InBuffer.GetDataLength(2, 2));
                                                binary.Close();

                                                if (command2.Results.LogPage != null)
                                                {
                                                    string json = Path.ChangeExtension(binary.FileName, "txt");
                                                    File.WriteAllText(json, command2.Results.LogPage.ToString());
                                                }
                                            }

                                            this._StatusDone();
                                        }
                                    }
                                }
                                catch (Exception exception)
                                {
                                    this._exceptions.Add(exception);
                                    this._StatusFailed();
                                }
                            }

                            // Runs for skipped and failed entries too, since every entry takes two
                            // bytes whatever happened to it.
                            d += 2;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                this._exceptions.Add(exception);
                this._StatusFailed();
            }
        }

        /// <summary>
        /// Fills ManufacturingDefects and GrownDefects in the summary. SATA devices use one of two
        /// paths, chosen as in the log steps (IsCS1KVarient first, then three product-name
        /// prefixes); other SATA devices get no counts, but the step still prints DONE!. SAS
        /// devices use two READ DEFECT DATA (12) requests.
        /// </summary>
        private void _GetDefects()
        {
            this._UpdateStatus("Retrieving DEFECTS count... ");

            try
            {
                if (this._td.isSata())
                {
                    if (this._td.PartNumber.IsCS1KVarient())
                    {
                        // Reads two pages of log 3Eh with UnlockRequired set, then takes two
                        // 32-bit counts from offsets 212 and 748 of the raw data.
                        ObsaTec.SATA.ReadLogExtParameters readLogDirParams = new ObsaTec.SATA.ReadLogExtParameters()
                        {
                            Feature = 0x00,
                            LogAddress = 0x3E,
                            PageCount = 0x2,
                            PageNumber = 0x0,
                            UnlockRequired = true
                        };

                        // retrieve the log directory
                        ObsaTec.SATA.ReadLogExt readLogDir = new ObsaTec.SATA.ReadLogExt(this._td, readLogDirParams);
                        readLogDir.Run();
                        this._summary.ManufacturingDefects = (int)ObsaTec.Helpers.Unpack.ToUInt32(readLogDir.Results.RawLogData, 212, true);
                        this._summary.GrownDefects = (int)ObsaTec.Helpers.Unpack.ToUInt32(readLogDir.Results.RawLogData, 748, true);
                    }
                    else if (_td.PartNumber.Product_Name.StartsWith("X") ||
                        _td.PartNumber.Product_Name.StartsWith("Secure") ||
                        _td.PartNumber.Product_Name.StartsWith("DFF"))
                    {
                        // A 512-byte buffer is sent to SMART log E0h with WriteLog, and the answer
                        // is read back from log E1h. Each value is kept only when the read's
                        // status is the int NO_ERROR. The first exchange feeds
                        // ManufacturingDefects; the second sends the same buffer with byte 4 set
                        // to 1 and feeds GrownDefects.
                        ushort db_and_page_number = 0xC5C3;
                        byte[] bufferForDefects = new byte[512];

                        // The ToByteArray result for the constant is reversed before being copied
                        // into bytes 0–1, so the request holds those two bytes in the opposite
                        // order.
                        Enumerable.Reverse(db_and_page_number.ToByteArray()).ToArray().CopyTo(bufferForDefects, 0);

                        ObsaTec.SATA.SMART.SmartWriteLogParameters param_ObsaTec = new ObsaTec.SATA.SMART.SmartWriteLogParameters()
                        {
                            LogAddress = 0xE0,
                            PageCount = 1,
                            SmartLogData = bufferForDefects
                        };
                        new ObsaTec.SATA.SMART.WriteLog(this._td, param_ObsaTec).Run();

                        ObsaTec.SATA.SMART.SmartReadLogParameters readLogDirParamsObsaTec = new ObsaTec.SATA.SMART.SmartReadLogParameters()
                        {
                            LogAddress = 0xE1,
                            PageCount = 1,
                        };

                        // retrieve the log directory
                        ObsaTec.SATA.SMART.ReadLog readLogDirObsaTec = new ObsaTec.SATA.SMART.ReadLog(this._td, readLogDirParamsObsaTec);
                        readLogDirObsaTec.Run();
                        if (readLogDirObsaTec.Results.Status is int)
                        {
                            if ((int)readLogDirObsaTec.Results.Status == (int)Dm.NO_ERROR)
                            {
                                // The raw log data is byte-swapped first, then a 16-bit value is
                                // read from offset 0.
                                this._summary.ManufacturingDefects = (int)ObsaTec.Helpers.Unpack.ToUInt16(
                                    readLogDirObsaTec.Results.RawLogData.ByteSwap(),
                                    0);
                            }
                        }

                        // Only byte 4 changes between the two requests; the rest of the buffer,
                        // bytes 0–1 included, is sent again unchanged.
                        bufferForDefects[4] = 0x1;

                        param_ObsaTec = new ObsaTec.SATA.SMART.SmartWriteLogParameters()
                        {
                            LogAddress = 0xE0,
                            PageCount = 1,
                            SmartLogData = bufferForDefects
                        };
                        new ObsaTec.SATA.SMART.WriteLog(this._td, param_ObsaTec).Run();

                        readLogDirParamsObsaTec = new ObsaTec.SATA.SMART.SmartReadLogParameters()
                        {
                            LogAddress = 0xE1,
                            PageCount = 1,
                        };

                        // retrieve the log directory
                        readLogDirObsaTec = new ObsaTec.SATA.SMART.ReadLog(this._td, readLogDirParamsObsaTec);
                        readLogDirObsaTec.Run();
                        if (readLogDirObsaTec.Results.Status is int)
                        {
                            if ((int)readLogDirObsaTec.Results.Status == (int)Dm.NO_ERROR)
                            {
                                this._summary.GrownDefects = (int)ObsaTec.Helpers.Unpack.ToUInt16(
                                    readLogDirObsaTec.Results.RawLogData.ByteSwap(),
                                    0);
                            }
                        }
                    }
                }
                else
                {
                    // When its status is the int NO_ERROR, the first request's result becomes
                    // ManufacturingDefects. The second request swaps the two boolean flags, and
                    // its result becomes GrownDefects.
                    ObsaTec.SAS.ReadDefectData12 command = new ObsaTec.SAS.ReadDefectData12(this._td, true, false, 0x6, true);
                    command.Run();

                    if (command.Results.Status is int)
                    {
                        if ((int)command.Results.Status == (int)Dm.NO_ERROR)
                        {
                            // Integer division by 8: a DefectListLength of 80 gives 10, and so
                            // does 84.
                            this._summary.ManufacturingDefects = command.Results.DefectData.DefectListLength / 8;
                        }
                    }

                    command = new ObsaTec.SAS.ReadDefectData12(this._td, false, true, 0x6, true);
                    command.Run();

                    if (command.Results.Status is int)
                    {
                        if ((int)command.Results.Status == (int)Dm.NO_ERROR)
                        {
                            this._summary.GrownDefects = command.Results.DefectData.DefectListLength / 8;
                        }
                    }
                }

                // DONE! is printed whether or not any count was obtained. A read that did not
                // return NO_ERROR simply leaves that summary field as it was.
                this._StatusDone();
            }
            catch (Exception exception)
            {
                this._exceptions.Add(exception);
                this._StatusFailed();
            }
        }
    }
}
