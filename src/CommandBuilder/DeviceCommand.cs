/*
 * Runs one raw command against a test device, either a SCSI CDB through a SasDevice wrapper or an
 * ATA register set through a SataDevice wrapper, chosen by the CommandSet text. Run fills the
 * results with the device, the command duration, a Status and, on success, the returned data;
 * PrintResults then reports the outcome by the type of Status.
 */
using ObsaTec.SATA;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using ObsaTec.SAS;
using System;

namespace ObsaTec.CommandBuilder
{
    public class DeviceCommand
    {
        private TestDevice _td;
        private DeviceCommandParameters _parameters;
        private DeviceCommandResults _results;

        public DeviceCommandParameters Parameters
        {
            get { return _parameters; }
        }

        public DeviceCommandResults Results
        {
            get { return _results; }
        }

        /// <summary>
        /// Per-instance lock; it serializes only concurrent Run calls on this object.
        /// </summary>
        readonly object _thisLock = new object();

        public DeviceCommand(TestDevice testDevice, DeviceCommandParameters parameters)
        {
            _td = testDevice;
            _parameters = parameters;
        }

        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine(string.Format("[Execute {0} Command]", _parameters.CommandSet));
            _td.ReportWindow.AppendLine(string.Format("Command: {0}", _parameters.Command.ToString()));
        }

        public void Run()
        {
            try
            {
                lock (_thisLock)
                {
                    // Device is set before dispatch, so error reporting has a device even when the
                    // wrapper or the command throws.
                    _results.Device = _td;
                    // CommandSet is compared ignoring case, so "scsi" and "Ata" both match; any
                    // other value leaves Status unset by Run.
                    if (_parameters.CommandSet.Equals("SCSI", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var SasDrive = new SasDevice(_td);
                        // Command must be a Cdb here; any other type throws InvalidCastException,
                        // which the catch stores as the Status.
                        SasDrive.ExecuteCDB(((Cdb)_parameters.Command).GetBytes(), _parameters.DataOutBuffer, _parameters.DataInLength);
                        _results.Duration = SasDrive.CommandDuration;
                        var cmdStatus = new SenseData(SasDrive.StatusBuffer);
                        if (cmdStatus.HasError)
                        {
                            _results.Status = cmdStatus;
                        }
                        else
                        {
                            _results.Status = 0;
                            // DataInBuffer is filled only on success; after a device error it
                            // keeps whatever it held before Run.
                            _results.DataInBuffer = SasDrive.InBuffer;
                        }
                    }
                    else if (_parameters.CommandSet.Equals("ATA", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var SataDrive = new SataDevice(_td);
                        // Same pattern for ATA: Command must be a CommandRegisters, and the status
                        // buffer is decoded as an AtaError.
                        SataDrive.ExecuteATA((CommandRegisters)_parameters.Command, _parameters.DataOutBuffer, _parameters.DataInLength);
                        _results.Duration = SataDrive.CommandDuration;
                        var cmdStatus = new AtaError(SataDrive.StatusBuffer);
                        if (cmdStatus.HasError)
                        {
                            _results.Status = cmdStatus;
                        }
                        else
                        {
                            _results.Status = 0;
                            _results.DataInBuffer = SataDrive.InBuffer;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                _results.Device = _td;
                _results.Status = exception;
            }
        }

        /// <summary>
        /// Reports the result by the type of Status, in the same order as the firmware command:
        /// Exception, SenseData, AtaError, and then anything else as success with the duration and
        /// any returned data.
        /// </summary>
        public void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Command Builder failed!");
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
                    // Success output goes through SafeInvoke on the report window, unlike the
                    // error branches above, which call the window directly.
                    _results.Device.ReportWindow.SafeInvoke(d => d.AppendLine());
                    _results.Device.ReportWindow.SafeInvoke(d => d.AppendLine(CustomClasses.Outputs.CommandDurationMessage(_results.Duration)));
                    // Return data is printed only when the command produced a non-empty buffer; a
                    // zero-length buffer prints just the duration and completion lines.
                    if (_results.DataInBuffer.Length > 0)
                    {
                        _results.Device.ReportWindow.SafeInvoke(d => d.AppendLine("Return data:"));
                        // The whole buffer is formatted, with its length passed explicitly as the
                        // full array length.
                        var returnData = new CustomClasses.HexBufferString(_results.DataInBuffer, _results.DataInBuffer.Length);
                        _results.Device.ReportWindow.SafeInvoke(d => d.AppendLine(returnData.ToString()));
                    }
                    _results.Device.ReportWindow.SafeInvoke(d => d.AppendLine("---Command Complete!---"));
                    _results.Device.ReportWindow.SafeInvoke(d => d.AppendLine());
                }
            }
            catch (Exception exception)
            {
                ExceptionReporter.Print(exception, _td, false);
            }
        }
    }
}
