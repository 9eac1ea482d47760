/*
 * Sends an ATA IDENTIFY command to a test device and writes the outcome to that device's report
 * window. Run issues the command through a SataDevice while holding a lock, then stores the
 * device, the duration and a status object in the shared results. PrintResults picks its output
 * from the runtime type of that status: an exception, a device error, or a decoded table followed
 * by a hex dump of the returned data. Run must therefore come before PrintResults. Decode turns
 * the raw data into word-range rows using a named struct definition.
 */
namespace ObsaTec.SATA
{
    using ExceptionHandlers;
    using Helpers;
    using ObsaTec.SAS;
    using ObsaTec.Translation;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using CustomClasses;
    using static CustomClasses.Outputs;

    public class Identify
    {
        #region Properties

        public IdentifyResults Results { get { return _results; } }

        #endregion Properties

        #region Internal Fields

        private TestDevice _td;
        /// <summary>
        /// Run fills this in and PrintResults reads it back. Status holds an exception, an error
        /// object or the integer 0.
        /// </summary>
        private IdentifyResults _results;

        /// <summary>
        /// Serializes Run calls on one instance. PrintResults does not take this lock.
        /// </summary>
        private readonly object _thisLock = new object();

        #endregion Internal Fields

        #region Constructors

        public Identify(TestDevice testDevice)
        {
            _td = testDevice;
        }

        #endregion Constructors

        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine("[Identify]");
        }

        public void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    var device = new SataDevice(_td);
                    device.Identify();

                    // The status buffer is checked even when the command call returns normally. An
                    // error found there is stored as the status, and no data is stored.
                    var err = new AtaError(device.StatusBuffer);

                    if (err.HasError)
                    {
                        _results.Device = device;
                        _results.Duration = device.CommandDuration;
                        _results.Status = err;
                    }
                    else
                    {
                        _results.Device = device;
                        _results.Duration = device.CommandDuration;
                        // The 0 is boxed as an int, which matches none of the type tests in
                        // PrintResults, so it leads to the decode branch.
                        _results.Status = 0;
                        _results.IdentifyData = device.InBuffer;

                        // Only a successful identify refreshes the device list in the main form.
                        FormMain._FormDevices.UpdateDevice(device);
                    }
                }
                catch (Exception ex)
                {
                    // A failure anywhere in the device calls is stored rather than rethrown, so
                    // that PrintResults reports it.
                    _results.Status = ex;
                }
            }
        }

        public void PrintResults()
        {
            try
            {
                // A missing status only sets the main form's error text. The type tests below
                // still run.
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Identify failed!");
                }

                if (_results.Status is Exception)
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
                    // Report duration
                    _results.Device.ReportWindow.AppendLine(_results.Duration.CommandDurationMessage());
                    _results.Device.ReportWindow.AppendLine();

                    // Print results
                    XStruct xStruct = null;
                    // A device-specific XML definition takes precedence. The bundled resource is
                    // used only when that string is null, empty or whitespace.
                    if (string.IsNullOrWhiteSpace(_results.Device.XmlStructDefinition))
                    {
                        xStruct = new XStruct(Properties.Resources.satastructdefs);
                    }
                    else
                    {
                        xStruct = new XStruct(_results.Device.XmlStructDefinition);
                    }

                    _results.Device.ReportWindow.AppendLine(Decode(_results.IdentifyData, xStruct));

                    HexBufferString identifyData = new HexBufferString(_results.IdentifyData, 512);
                    _results.Device.ReportWindow.AppendLine(identifyData.ToString());

                    _results.Device.ReportWindow.AppendLine("---Identify Complete!---");
                }
            }
            catch (Exception ex)
            {
                // Errors raised while printing are reported against the test device.
                ExceptionReporter.Print(ex, _td, false);
            }
        }

        /// <summary>
        /// Translates the data through the struct named IdentifyDeviceData and returns one padded
        /// row per field. Byte offsets are halved with integer division to give 16-bit word
        /// numbers, so a field spanning bytes 20 to 39 shows as 10 - 19.
        /// </summary>
        internal static string Decode(byte[] identifyData, XStruct xStruct)
        {
            List<XField> interSectorGaps = xStruct.TranslateStruct("IdentifyDeviceData", identifyData, true);

            StringBuilder identInfo = new StringBuilder();
            identInfo.AppendLine(string.Format("{0,-10} {1,-50} {2}", "Word", "Parameter", "Value"));

            for (int i = 0; i < interSectorGaps.Count; i++)
            {
                // Get translation for IDENTIFY DEVICE data struct fields.
                int wordStart = interSectorGaps[i].Range.MinByte / 2;
                int wordStop = interSectorGaps[i].Range.MaxByte / 2;
                string wordRange = string.Format("{0} - {1}", wordStart, wordStop);

                // Print decoded IDENTIFY DEVICE data struct fields.
                identInfo.AppendLine(string.Format("{0,-10} {1,-50} {2}", wordRange, interSectorGaps[i].Name, interSectorGaps[i].Value));
            }

            return identInfo.ToString();
        }
    }
}
