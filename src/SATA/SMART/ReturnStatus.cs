/*
 * Sends a SMART return status command to a test device and reports whether the device signals a
 * threshold exceeded condition. Run sends the command under a lock, stores the duration and an
 * outcome in a shared results object, and decodes a 16-bit word from the status buffer into a
 * three-state flag. PrintResults is meant to follow Run: it reads the stored outcome and writes
 * either an error or the decoded verdict to the device's report window.
 */
using System;
using ObsaTec;
using ObsaTec.SAS;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec.SATA.SMART
{
    public class ReturnStatus
    {
        TestDevice _td;
        /// <summary>
        /// Status doubles as the outcome code: null after an exception in Run, an AtaError when the
        /// device reported one, and 0 on success. PrintResults branches on it by type.
        /// </summary>
        GenericCommandResults _results = new GenericCommandResults();        
        int _smartStatus;
        /// <summary>
        /// Three states: false means no threshold exceeded, true means exceeded, and null means the
        /// status word matched neither known value.
        /// </summary>
        bool? _thresholdExceeded = false;
        /// <summary>
        /// Static, so Run calls on every ReturnStatus instance are serialised, not only calls on
        /// the same device.
        /// </summary>
        private static readonly object _thisLock = new object();

        public ReturnStatus(TestDevice testDevice)
        {
            _td = testDevice;
            _results.Device = _td;
        }

        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine("[SMART Return Status]");
        }

        /// <summary>
        /// Runs a SMART_RETURN_STATUS test on the supplied device
        /// </summary>
        public void Run()
        {
            lock (_thisLock)
            {
                try
                {                    
                    //Create Controller class instance and direct it to run the SMART Return Status command.                    
                    SataDevice sataCmd = new SataDevice(_td);
                    sataCmd.SMART_ReturnStatus();
                    _results.Duration = sataCmd.CommandDuration;

                    AtaError error = new AtaError(sataCmd.StatusBuffer);
                    if (error.HasError)
                    {
                        _results.Status = error;
                    }
                    else
                    {
                        _results.Status = 0;
                        // Reads bytes 25 and 26 as one word in the machine's byte order. On a
                        // little-endian host, bytes 0x4F then 0xC2 give 0xC24F.
                        _smartStatus = BitConverter.ToUInt16(sataCmd.StatusBuffer, 25);
                        if (_smartStatus == 0xC24F)
                        {
                            _thresholdExceeded = false;
                        }
                        else if (_smartStatus == 0x2CF4)
                        {
                            _thresholdExceeded = true;
                        }
                        else
                        {
                            // Any other word, such as 0x0000, stays in _smartStatus so
                            // PrintResults can show it as undefined.
                            _thresholdExceeded = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Null marks the run as failed, so PrintResults reports a failure instead of
                    // reading the SMART fields.
                    _results.Status = null;
                    ExceptionReporter.Print(ex, _td, false);
                }
            }
        }//end void Run

        /// <summary>
        /// Print the Results
        /// </summary>
        public void PrintResults()
        {            
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("SMART Return Status failed!");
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
                    // Reached only when Status holds none of the checked types, which after Run
                    // means the success value 0.
                    _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));

                    //Display the results in the Status Box
                    if (_thresholdExceeded == null)
                    {
                        // {0:X4} prints the word as four uppercase hex digits, so 0x1234 shows as
                        // 1234.
                        _results.Device.ReportWindow.AppendLine(string.Format("The device has returned an undefined SMART status of {0:X4}!", _smartStatus));
                    }
                    else if (_thresholdExceeded == true)
                    {
                        _results.Device.ReportWindow.AppendLine("The device has detected a threshold exceeded condition!");
                    }
                    else
                    {
                        _results.Device.ReportWindow.AppendLine("No SMART Thresholds Exceeded.");
                    }
                    _results.Device.ReportWindow.AppendLine("---SMART Return Status Complete!---");
                    _results.Device.ReportWindow.AppendLine();

                    //Update the Devices Form to a True Pass Status
                    FormMain._FormDevices.UpdateDevice(_results.Device);
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _td, false);
            }            
        }//end void PrintResults
    }//end public class ReturnStatus
}//end namespace ObsaTec.SATA.SMART
