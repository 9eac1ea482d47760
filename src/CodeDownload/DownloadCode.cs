/*
 * Describes the firmware download modes for SCSI, ATA and NVMe drives as fixed sets of Mode
 * instances, and runs one firmware download through a DownloadCode command. PrintHeader reports
 * the file, mode and transfer size. Run reads the whole file, sends it to the test device with the
 * selected mode value and transfer length, and then polls the drive until it reports ready, fails
 * or confirms the change. PrintResults reports only what Run stored in the shared results, so it
 * belongs after Run. The SAS and SATA paths differ only in the polling command and the status
 * codes they test.
 */
using ObsaTec.SATA;
using ObsaTec.ExceptionHandlers;
using ObsaTec.SAS;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Text;

namespace ObsaTec.CodeDownload
{
    /// <summary>
    /// Fixed set of SCSI microcode download modes; each instance pairs a display name with the mode
    /// value passed on to the device, and the private constructor limits the set to the static
    /// fields below.
    /// </summary>
    public class ScsiDownloadCodeMode : Mode
    {
        private readonly string _name;
        private readonly int _value;

        /// <summary>
        /// Registers each new instance by name and by value; the indexer assignments mean a
        /// repeated name or value replaces the earlier entry instead of throwing.
        /// </summary>
        private ScsiDownloadCodeMode(string name, int value, bool useOffsets)
            : base(name, value, useOffsets)
        {
            _name = name;
            _value = value;
            _keyInstance[name] = this;
            _valInstance[value] = this;
        }

        /// <summary>
        /// These two dictionaries must stay declared above the static mode fields: static fields
        /// initialize in textual order, so a mode created earlier would reach the constructor while
        /// the dictionaries are still null, and the type initializer would fail.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, ScsiDownloadCodeMode> _keyInstance = new System.Collections.Generic.Dictionary<string, ScsiDownloadCodeMode>();

        private static readonly System.Collections.Generic.Dictionary<int, ScsiDownloadCodeMode> _valInstance = new System.Collections.Generic.Dictionary<int, ScsiDownloadCodeMode>();

        public static readonly ScsiDownloadCodeMode HEADER_AND_DATA = new ScsiDownloadCodeMode("Combined header and data", 0x00, false);

        public static readonly ScsiDownloadCodeMode VENDOR_SPECIFIC = new ScsiDownloadCodeMode("Vendor specific", 0x01, false);

        public static readonly ScsiDownloadCodeMode DATA_ONLY = new ScsiDownloadCodeMode("Data", 0x02, false);

        public static readonly ScsiDownloadCodeMode DOWNLOAD_AND_ACTIVATE = new ScsiDownloadCodeMode("Download microcode and activate", 0x04, false);

        public static readonly ScsiDownloadCodeMode DOWNLOAD_SAVE_ACTIVATE = new ScsiDownloadCodeMode("Download microcode, save, and activate", 0x05, false);

        /// <summary>
        /// Only the values 0x06, 0x07 and 0x0E pass true for useOffsets; every other SCSI mode
        /// passes false.
        /// </summary>
        public static readonly ScsiDownloadCodeMode DOWNLOAD_WITH_OFFSETS_AND_ACTIVATE = new ScsiDownloadCodeMode("Download microcode with offsets and activate", 0x06, true);

        public static readonly ScsiDownloadCodeMode DOWNLOAD_WITH_OFFSETS_SAVE_AND_ACTIVATE = new ScsiDownloadCodeMode("Download microcode with offsets, save, and activate", 0x07, true);

        public static readonly ScsiDownloadCodeMode DOWNLOAD_WITH_OFFSETS_SAVE_AND_DEFER = new ScsiDownloadCodeMode("Download microcode with offsets, save, and defer activate", 0x0E, true);

        public static readonly ScsiDownloadCodeMode ACTIVATE_DEFERRED = new ScsiDownloadCodeMode("Activate deferred microcode", 0x0F, false);

        /// <summary>
        /// Declared after the instances so that it captures initialized references; moved above
        /// them, it would hold nulls. It is a public, non-readonly field, so callers can replace
        /// the array and change what FindMode searches.
        /// </summary>
        public static ScsiDownloadCodeMode[] Modes = { HEADER_AND_DATA, VENDOR_SPECIFIC, DATA_ONLY, DOWNLOAD_AND_ACTIVATE, DOWNLOAD_SAVE_ACTIVATE, DOWNLOAD_WITH_OFFSETS_AND_ACTIVATE, DOWNLOAD_WITH_OFFSETS_SAVE_AND_ACTIVATE, DOWNLOAD_WITH_OFFSETS_SAVE_AND_DEFER, ACTIVATE_DEFERRED };

        /// <summary>
        /// Returns the first mode whose Value matches, e.g. FindMode(0x05) gives
        /// DOWNLOAD_SAVE_ACTIVATE; for a value with no mode, such as 0x03, First throws
        /// InvalidOperationException and the catch rethrows it unchanged.
        /// </summary>
        public static Mode FindMode(int value)
        {
            try
            {
                return Modes.First(m => m.Value == value);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Looks the value up in the registry filled by the constructor instead of scanning Modes,
        /// and returns the concrete type; (ScsiDownloadCodeMode)0x0F gives ACTIVATE_DEFERRED, while
        /// an unregistered value such as 0x08 throws InvalidCastException.
        /// </summary>
        public static explicit operator ScsiDownloadCodeMode(int value)
        {
            ScsiDownloadCodeMode instance;
            if (_valInstance.TryGetValue(value, out instance))
            {
                return instance;
            }
            throw new InvalidCastException();
        }

        /// <summary>
        /// Lets a mode be used directly where an int is expected; this operator and the string one
        /// below both read a field of the instance, so converting a null mode throws
        /// NullReferenceException.
        /// </summary>
        public static implicit operator int(ScsiDownloadCodeMode mode)
        {
            return mode._value;
        }

        public static implicit operator string(ScsiDownloadCodeMode mode)
        {
            return mode._name;
        }
    }

    /// <summary>
    /// ATA counterpart of the SCSI mode set, built and registered the same way, with the same rule
    /// that the two dictionaries must precede the static mode fields; 0x03 and 0x0E are its
    /// offset-based modes.
    /// </summary>
    public class AtaDownloadCodeMode : Mode
    {
        private readonly string _name;
        private readonly int _value;

        private AtaDownloadCodeMode(string name, int value, bool useOffsets)
            : base(name, value, useOffsets)
        {
            _name = name;
            _value = value;
            _keyInstance[name] = this;
            _valInstance[value] = this;
        }

        private static readonly System.Collections.Generic.Dictionary<string, AtaDownloadCodeMode> _keyInstance = new System.Collections.Generic.Dictionary<string, AtaDownloadCodeMode>();

        private static readonly System.Collections.Generic.Dictionary<int, AtaDownloadCodeMode> _valInstance = new System.Collections.Generic.Dictionary<int, AtaDownloadCodeMode>();

        public static readonly AtaDownloadCodeMode DOWNLOAD_WITH_OFFSET = new AtaDownloadCodeMode("Download with offsets and save microcode for immediate and future use", 0x03, true);

        public static readonly AtaDownloadCodeMode DOWNLOAD = new AtaDownloadCodeMode("Download and save microcode for immediate and future use", 0x07, false);

        public static readonly AtaDownloadCodeMode DOWNLOAD_WITH_OFFSET_AND_DEFER = new AtaDownloadCodeMode("Download with offsets and save microcode for future use", 0x0E, true);

        public static readonly AtaDownloadCodeMode ACTIVATE = new AtaDownloadCodeMode("Activate downloaded microcode", 0x0F, false);

        public static AtaDownloadCodeMode[] Modes = { DOWNLOAD_WITH_OFFSET, DOWNLOAD, DOWNLOAD_WITH_OFFSET_AND_DEFER, ACTIVATE };

        /// <summary>
        /// Searches only the four ATA modes, so a SCSI-only value such as 0x05 throws
        /// InvalidOperationException here.
        /// </summary>
        public static Mode FindMode(int value)
        {
            try
            {
                return Modes.First(m => m.Value == value);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Registry lookup with the same failure rule as the SCSI cast: (AtaDownloadCodeMode)0x07
        /// gives DOWNLOAD, and any unlisted value throws InvalidCastException.
        /// </summary>
        public static explicit operator AtaDownloadCodeMode(int value)
        {
            AtaDownloadCodeMode instance;
            if (_valInstance.TryGetValue(value, out instance))
            {
                return instance;
            }
            throw new InvalidCastException();
        }

        public static implicit operator int(AtaDownloadCodeMode mode)
        {
            return mode._value;
        }

        public static implicit operator string(AtaDownloadCodeMode mode)
        {
            return mode._name;
        }
    }

    /// <summary>
    /// NVMe mode set; unlike the SCSI and ATA sets it keeps no name or value registry and defines
    /// no conversion operators, so lookups go through FindMode or the Modes array. Each mode also
    /// carries up to two extra values in _specModeValues.
    /// </summary>
    public class NVMeDownloadCodeMode : Mode
    {
        private readonly string _name;
        private readonly int _essdLibValue;
        /// <summary>
        /// Fixed at two slots; slots not supplied by the constructor stay 0.
        /// </summary>
        public readonly int[] _specModeValues = new int[2];

        private NVMeDownloadCodeMode(string name, int value, bool useOffsets, int[] specModeValues)
            : base(name, value, useOffsets)
        {

            _name = name;
            _essdLibValue = value;
            // Copies as many entries as the caller supplied, so the one-element array given to
            // ACTIVATE_IMMEDIATELY yields {0x3, 0x0}, and an array longer than two makes
            // Array.Copy throw ArgumentException during type initialization.
            Array.Copy(specModeValues, _specModeValues, specModeValues.Length);
        }

        public static readonly NVMeDownloadCodeMode DOWNLOAD_WITH_OFFSETS_AND_REPLACE = new NVMeDownloadCodeMode("Download microcode with offsets, replace image in FW slot", 0x08, true, new[] { 0x0 });

        public static readonly NVMeDownloadCodeMode DOWNLOAD_AND_REPLACE_AND_ACTIVATE_IMMEDIATELY = new NVMeDownloadCodeMode("Download microcode, replace image in FW slot and activate immediately", 0x02, false, new[] { 0x0, 0x3 });

        public static readonly NVMeDownloadCodeMode DOWNLOAD_WITH_OFFSETS_AND_REPLACE_AND_ACTIVATE_IMMEDIATELY = new NVMeDownloadCodeMode("Download microcode with offsets, replace image in FW slot and activate immediately", 0x04, true, new[] { 0x0, 0x3 });

        public static readonly NVMeDownloadCodeMode ACTIVATE_IMMEDIATELY = new NVMeDownloadCodeMode("Immediately activate downloaded microcode", 0x01, false, new[] { 0x3 });

        /// <summary>
        /// 15 + 1 evaluates to 16, a value no other NVMe mode uses, so FindMode(16) returns this
        /// mode.
        /// </summary>
        public static readonly NVMeDownloadCodeMode DEFAULT = new NVMeDownloadCodeMode("Default", 15 + 1, false, new[] { 0x0, 0x3 });

        public static NVMeDownloadCodeMode[] Modes = { DOWNLOAD_WITH_OFFSETS_AND_REPLACE, DOWNLOAD_AND_REPLACE_AND_ACTIVATE_IMMEDIATELY, DOWNLOAD_WITH_OFFSETS_AND_REPLACE_AND_ACTIVATE_IMMEDIATELY, ACTIVATE_IMMEDIATELY, DEFAULT };

        /// <summary>
        /// Same scan as the other FindMode methods, over the five NVMe modes: FindMode(0x02)
        /// returns DOWNLOAD_AND_REPLACE_AND_ACTIVATE_IMMEDIATELY, and an unknown value throws
        /// InvalidOperationException.
        /// </summary>
        public static Mode FindMode(int value)
        {
            try
            {
                return Modes.First(m => m.Value == value);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Downloads a firmware file to one test device; the device is fixed by the constructor, the
    /// parameters can be replaced through the Parameters setter before Run, and Run leaves the
    /// outcome in Results for PrintResults.
    /// </summary>
    public class DownloadCode : ObsaTec.AbstractFactory.Command
    {
        private CodeDownloadParameters _params;
        private TestDevice _td;
        private DownloadCodeResults _results;

        public CodeDownloadParameters Parameters
        {
            get { return _params; }
            set { _params = value; }
        }

        public TestDevice CurrentDevice
        {
            get { return _td; }
        }

        public DownloadCodeResults Results
        {
            get { return _results; }
        }

        /// <summary>
        /// Per-instance lock, so it only serializes overlapping Run calls on the same command
        /// object, not downloads to the same device made by different command objects.
        /// </summary>
        readonly object _thisLock = new object();

        public DownloadCode(TestDevice testDevice, CodeDownloadParameters parameters)
        {
            _td = testDevice;
            _params = parameters;
        }

        /// <summary>
        /// Writes the download settings to the device's report window and leaves "Updating..." on
        /// the last line, so Run's dots and DONE!/FAILED! text continue that line.
        /// </summary>
        public override void PrintHeader()
        {
            // FileInfo.Length throws FileNotFoundException when the path does not exist, so a
            // missing file fails here as well as in Run.
            FileInfo firmwareFile = new FileInfo(_params.FilePath);
            StringBuilder header = new StringBuilder();
            header.AppendLine(Environment.NewLine + "[Update Firmware]");
            // The {2:0,#} format groups the byte count with the current culture's separator, e.g.
            // 1048576 shows as 1,048,576 under en-US.
            header.AppendLine(string.Format("{0,-15} = {1} ({2:0,#} B)", "Download File", _params.FilePath, firmwareFile.Length));
            // The mode value is shown as two uppercase hex digits, so
            // DOWNLOAD_WITH_OFFSETS_SAVE_AND_DEFER prints as 0Eh.
            header.AppendLine(string.Format("{0,-15} = {1} ({2:X2}h)", "Xfer Mode", _params.Mode.Name, _params.Mode.Value));
            header.AppendLine(string.Format("{0,-15} = {1}", "Bytes per Xfer", _params.TransferLength));
            _td.ReportWindow.AppendLine(header.ToString());
            _td.ReportWindow.AppendText("Updating...");
        }

        /// <summary>
        /// Fills Results with the device, the download command's duration, the firmware version and
        /// a Status that is a SenseData or AtaError on a device error, the caught Exception on a
        /// thrown error, or the int 0 on success.
        /// </summary>
        public override void Run()
        {
            lock (_thisLock)
            {
                byte[] bufferData = new byte[0];

                // The file is read whole before any device command and outside the try blocks, so
                // an I/O error here escapes Run without setting Status.
                using (FileStream fileStream = File.OpenRead(_params.FilePath))
                using (BinaryReader binaryReader = new BinaryReader(fileStream))
                {
                    bufferData = binaryReader.ReadBytes((int)fileStream.Length);
                }

                // Only SAS and SATA are handled; for any other bus interface, Run returns without
                // touching Results.
                if ((string)_td.BusInterface == "SAS")
                {
                    try
                    {
                        // The mode value and transfer length from the parameters are passed
                        // through as given, and the outcome is read back from the device's
                        // StatusBuffer.
                        _td.DownloadMicrocode(_params.Mode.Value, _params.TransferLength, bufferData);
                        var cmdStatus = new SenseData(_td.StatusBuffer);
                        // An error on the download command itself is recorded against the original
                        // device, and no polling is done.
                        if (cmdStatus.HasError)
                        {
                            _td.ReportWindow.AppendText("FAILED!" + Environment.NewLine, FontStyle.Bold, Color.Red);
                            _results.Device = _td;
                            _results.Duration = _td.CommandDuration;
                            _results.FirmwareVersion = _td.FirmwareVersion;
                            _results.Status = cmdStatus;
                        }
                        else
                        {
                            // Only the download command's time is kept; the readiness polling
                            // below is not added to it, so the reported duration excludes the wait
                            // for the drive to come back.
                            var totalDuration = _td.CommandDuration;
                            var sasDevice = new SasDevice(_td);
                            bool complete = false;
                            while (!complete)
                            {
                                // Test Unit Ready is reissued on each pass with no delay, and the
                                // loop ends only when a branch sets complete.
                                sasDevice.TestUnitReady();
                                cmdStatus = new SenseData(sasDevice.StatusBuffer);
                                if (cmdStatus.HasError)
                                {
                                    // Sense key 02 with ASC 04 means the unit is not ready yet, so
                                    // a dot is printed and the drive is polled again. A unit
                                    // attention other than the one matched below is also polled
                                    // again, without a dot.
                                    if (cmdStatus.SK == "02" && cmdStatus.ASC == "04")
                                    {
                                        _td.ReportWindow.AppendText("...");
                                    }
                                    else if (cmdStatus.SK != "06")
                                    {
                                        // Any other sense key, such as 05 (illegal request) or 04
                                        // (hardware error), ends the wait as a failure.
                                        complete = true;
                                        _td.ReportWindow.AppendText("FAILED!" + Environment.NewLine, FontStyle.Bold, Color.Red);
                                        _results.Device = sasDevice;
                                        _results.Duration = totalDuration;
                                        _results.FirmwareVersion = sasDevice.FirmwareVersion;
                                        _results.Status = cmdStatus;
                                    }
                                    else if (cmdStatus.SK == "06" && cmdStatus.ASC == "3F" && cmdStatus.ASCQ == "01")
                                    {
                                        // ASC 3F with ASCQ 01 under a unit attention is the SPC
                                        // code for microcode has been changed, so it counts as
                                        // success even though the command reported an error.
                                        complete = true;
                                        _td.ReportWindow.AppendText("DONE!" + Environment.NewLine, FontStyle.Bold, Color.Green);
                                        // Inquiry is reissued before FirmwareVersion is read, so
                                        // the recorded version comes from a query made after the
                                        // drive came back.
                                        sasDevice.Inquiry(false);
                                        _results.Device = sasDevice;
                                        _results.Duration = totalDuration;
                                        _results.FirmwareVersion = sasDevice.FirmwareVersion;
                                        // The int 0 marks success: PrintResults treats any Status
                                        // that is not null, an Exception, a SenseData or an
                                        // AtaError as the completed path.
                                        _results.Status = 0;
                                    }
                                }
                                else
                                {
                                    // A clean Test Unit Ready ends the wait as success, just like
                                    // the microcode-changed unit attention.
                                    complete = true;
                                    _td.ReportWindow.AppendText("DONE!" + Environment.NewLine, FontStyle.Bold, Color.Green);
                                    sasDevice.Inquiry(false);
                                    _results.Device = sasDevice;
                                    _results.Duration = totalDuration;
                                    _results.FirmwareVersion = sasDevice.FirmwareVersion;
                                    _results.Status = 0;
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any exception from the download or the polling is stored as the Status
                        // with the original device, so PrintResults reports it through
                        // ExceptionReporter.
                        _results.Device = _td;
                        _results.Duration = _td.CommandDuration;
                        _results.FirmwareVersion = _td.FirmwareVersion;
                        _results.Status = exception;
                    }
                }
                else if ((string)_td.BusInterface == "SATA")
                {
                    try
                    {
                        _td.DownloadMicrocode(_params.Mode.Value, _params.TransferLength, bufferData);
                        // ATA status is decoded from the same StatusBuffer as on the SAS path, but
                        // read as status and error register values.
                        var ataStatus = new AtaError(_td.StatusBuffer);
                        if (ataStatus.HasError)
                        {
                            _td.ReportWindow.AppendText("FAILED!" + Environment.NewLine, FontStyle.Bold, Color.Red);
                            _results.Device = _td;
                            _results.Duration = _td.CommandDuration;
                            _results.FirmwareVersion = _td.FirmwareVersion;
                            _results.Status = ataStatus;
                        }
                        else
                        {
                            var totalDuration = _td.CommandDuration;
                            var ataDevice = new SataDevice(_td);
                            bool complete = false;
                            while (!complete)
                            {
                                // IDENTIFY is the readiness probe; like the SAS loop, it repeats
                                // without delay until a branch sets complete.
                                ataDevice.Identify();
                                ataStatus = new AtaError(ataDevice.StatusBuffer);
                                if (ataStatus.HasError)
                                {
                                    // Status 51h with any error value other than 04h counts as
                                    // busy: a dot is printed and IDENTIFY is sent again.
                                    if (ataStatus.Status == "51" && ataStatus.Error != "04")
                                    {
                                        _td.ReportWindow.AppendText("...");
                                    }
                                    else if (ataStatus.Status == "51" && ataStatus.Error == "04")
                                    {
                                        // Status 51h with error 04h ends the wait as a failure,
                                        // and the decoded AtaError is kept for PrintResults.
                                        complete = true;
                                        _td.ReportWindow.AppendText("FAILED!" + Environment.NewLine, FontStyle.Bold, Color.Red);
                                        _results.Device = ataDevice;
                                        _results.Duration = totalDuration;
                                        _results.FirmwareVersion = ataDevice.FirmwareVersion;
                                        _results.Status = ataStatus;
                                    }
                                    else if (ataStatus.Status == "50" && ataStatus.Error == "00")
                                    {
                                        // Status 50h with error 00h is accepted as done even
                                        // though HasError was set; any other status with HasError
                                        // set matches none of these branches and is polled again
                                        // without output.
                                        complete = true;
                                        _td.ReportWindow.AppendText("DONE!" + Environment.NewLine, FontStyle.Bold, Color.Green);
                                        // IDENTIFY is sent once more before FirmwareVersion is
                                        // read, so the recorded version comes from a query made
                                        // after the drive answered.
                                        ataDevice.Identify();
                                        _results.Device = ataDevice;
                                        _results.Duration = totalDuration;
                                        _results.FirmwareVersion = ataDevice.FirmwareVersion;
                                        _results.Status = 0;
                                    }
                                }
                                else
                                {
                                    // A clean IDENTIFY ends the wait as success.
                                    complete = true;
                                    _td.ReportWindow.AppendText("DONE!" + Environment.NewLine, FontStyle.Bold, Color.Green);
                                    ataDevice.Identify();
                                    _results.Device = ataDevice;
                                    _results.Duration = totalDuration;
                                    _results.FirmwareVersion = ataDevice.FirmwareVersion;
                                    _results.Status = 0;
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        _results.Device = _td;
                        _results.Duration = _td.CommandDuration;
                        _results.FirmwareVersion = _td.FirmwareVersion;
                        _results.Status = exception;
                    }
                }
            }
        }

        /// <summary>
        /// Reports Run's outcome by the runtime type of Status, checked in this order: null,
        /// Exception, SenseData, AtaError, and then anything else, such as the int 0 set on
        /// success, as a completed update.
        /// </summary>
        public override void PrintResults()
        {
            try
            {
                // A null Status means Run set none, as when the bus interface is neither SAS nor
                // SATA; only the main form's error status is set.
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Update Firmware failed!");
                }
                else if (_results.Status is Exception)
                {
                    ExceptionReporter.Print((Exception)_results.Status, _results.Device, false);
                }
                else if (_results.Status is SenseData)
                {
                    _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
                }
                else if (_results.Status is AtaError)
                {
                    _td.ReportWindow.AppendDeviceError((AtaError)_results.Status);
                }
                else
                {
                    // On success the device list is updated with the device Run recorded, which
                    // after polling is the new SasDevice or SataDevice wrapper rather than the
                    // original TestDevice.
                    FormMain._FormDevices.UpdateDevice(_results.Device);
                    _results.Device.ReportWindow.AppendLine();
                    _results.Device.ReportWindow.AppendLine(string.Format("{0,-40} = {1}", "Updated Device Firmware Rev", _results.FirmwareVersion));
                    _results.Device.ReportWindow.AppendLine(CustomClasses.Outputs.CommandDurationMessage(_results.Duration));
                    _results.Device.ReportWindow.AppendLine("---Update Firmware Complete!---" + Environment.NewLine);
                    // A sound plays only on success, and only when the PlaySounds user setting is
                    // on.
                    if (Properties.Settings.Default.PlaySounds)
                    {
                        SystemSounds.Exclamation.Play();
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions raised while reporting go to ExceptionReporter against the command's
                // own device rather than _results.Device.
                ExceptionReporter.Print(exception, _td, false);
            }
        }
    }
}
