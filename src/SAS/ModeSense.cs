/*
 * Runs one mode sense command on a SAS test device with caller-supplied parameters and decodes the
 * returned page when a single page was asked for. Run stores the device, command duration, status
 * and raw buffer in _results. PrintResults, called afterwards, branches on the stored status type.
 * On success it prints the duration, the decoded page when there is one, and a hex dump sized from
 * the mode data length, then refreshes the device list. Decode applies the same page translation
 * to data and table definitions the caller supplies, without a device.
 */
#region

using System;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Translation;

#endregion

namespace ObsaTec.SAS
{
    public class ModeSense
    {
        #region Fields

        /// <summary>
        /// Supplies the long-LBA, block-descriptor, page-control, page and subpage arguments that
        /// Run passes through unchanged, and the page codes PrintHeader shows.
        /// </summary>
        private ModeSenseParameters _parameters;
        private TestDevice _td;
        private ModeSenseResults _results;
        private readonly object _thisLock = new object();

        #endregion
        #region Properties

        public ModeSenseResults Results
        {
            get { return _results; }
        }

        #endregion

        public ModeSense(TestDevice testDevice, ModeSenseParameters parameters)
        {
            _td = testDevice;
            _parameters = parameters;
        }

        //Prints header with parameter variables to report window
        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine();
            _td.ReportWindow.AppendLine("[Mode Sense]");
            // X2 gives two uppercase hex digits, so page 8 prints as 08h.
            _td.ReportWindow.AppendLine(string.Format("Page = {0:X2}h", _parameters.PageCode));
            _td.ReportWindow.AppendLine(string.Format("SubPage = {0:X2}h", _parameters.SubpageCode));
        }

        //performs a mode sense command and decodes results if applicable
        public void Run()
        {
            // Serializes Run calls on this instance only.
            lock (_thisLock)
            {
                try
                {
                    SasDevice dev = new SasDevice(_td);
                    dev.ModeSense(_parameters.LongLbaAccepted, _parameters.DisableBlockDescriptor,
                        _parameters.PageControl, _parameters.PageCode, _parameters.SubpageCode);
                    SenseData senseData = new SenseData(dev.StatusBuffer);
                    if (senseData.HasError)
                    {
                        // Device and duration are kept even on a sense error so PrintResults can
                        // report against the device.
                        _results.Device = dev;
                        _results.Duration = dev.CommandDuration;
                        _results.Status = senseData;
                        return;
                    }
                    int pageCode = _parameters.PageCode;
                    int subPageCode = _parameters.SubpageCode;
                    // The translation key is page then subpage as four hex digits: page 0x08,
                    // subpage 0x00 gives "0800".
                    string page = pageCode.ToString("X2") + subPageCode.ToString("X2");

                    // 3F00 and 3FFF request all pages, so nothing is decoded and ModePage is not
                    // assigned; only the raw buffer is shown for them.
                    if (!page.Equals("3FFF") && !page.Equals("3F00")) //if not all pages
                    {
                        // Both table and struct definitions are rebuilt from the device's XML on
                        // each call.
                        XTable xtab = new XTable(dev.XmlTableDefinition);
                        ScsiModePage modePage = xtab.TranslateModePage(page, dev.InBuffer, new XStruct(dev.XmlStructDefinition));
                        _results.ModePage = modePage;
                    }

                    _results.Device = dev;
                    _results.Duration = dev.CommandDuration;
                    _results.Status = 0;
                    _results.RawModePageData = dev.InBuffer;
                }
                catch (Exception e)
                {
                    // The exception is printed here directly rather than stored in _results.
                    ExceptionReporter.Print(e, _td, false);
                }
            }
        }

        //prints results to report window after run is complete
        public void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Mode Sense failed!");
                }
                else if (_results.Status is Exception) //if exception
                {
                    ExceptionReporter.Print((Exception)_results.Status, _results.Device, false);
                }
                else if (_results.Status is SenseData) //if sense data
                {
                    _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
                }
                else if (_results.Status is ObsaTec.SATA.AtaError) //if ATA error
                {
                    _td.ReportWindow.AppendDeviceError((ObsaTec.SATA.AtaError)_results.Status);
                }
                else
                {
                    _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
                    _results.Device.ReportWindow.AppendLine();

                    if (_results.ModePage != null)
                    {
                        _results.Device.ReportWindow.AppendLine(_results.ModePage.ToString()); //send decoded data to report window
                    }
                    // The first two bytes hold the mode data length, which does not count itself,
                    // so 2 is added: bytes 0x00 and 0x2A give 42 + 2 = 44 bytes dumped.
                    int dataLength = Convert.ToInt32((_results.RawModePageData[0] << 8) | _results.RawModePageData[1]) + 2; // length field plus the field itself
                    HexBufferString hex = new HexBufferString(_results.RawModePageData, dataLength);
                    _results.Device.ReportWindow.AppendLine(hex.ToString()); //send hex representation to report window

                    _results.Device.ReportWindow.AppendLine("---Mode Sense Complete!---");

                    // Pushes the device from this run to the device list after a successful read.
                    FormMain._FormDevices.UpdateDevice(_results.Device);
                }
            }
            catch (Exception e)
            {
                ExceptionReporter.Print(e, _td, false);
            }
        }

        /// <summary>
        /// Uses the same page-plus-subpage key as Run, for example page 0x1C with subpage 0x01
        /// gives "1C01", with the caller's struct and table definitions in place of a device's.
        /// </summary>
        internal static string Decode(byte[] data, int pageCode, int subPageCode, XStruct xStruct, XTable xTable)
        {
            string page = pageCode.ToString("X2") + subPageCode.ToString("X2");
            ScsiModePage modePage = xTable.TranslateModePage(page, data, xStruct);


            return modePage.ToString();
        }
    }
}
