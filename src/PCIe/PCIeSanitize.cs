/*
 * Issues a sanitize command to one device as a long-running job and reports its outcome and
 * duration. Run wraps the library call with start and stop timestamps on the device and routes job
 * progress through a LongRunningOperationHandler. PrintResults then reads the stored status and,
 * on success, the device's measured duration. The results object is shared between the two, so Run
 * must finish first.
 */
using System;
using sndk_interlib;
using ObsaTec;
using ObsaTec.ExceptionHandlers;
using ObsaTec.CustomClasses;
using ObsaTec.CustomClasses.Output;
using osv_interlib;

namespace ObsaTec.PCIe
{
    public class PCIeSanitize : PCIeCommand
    {
        // Table
        private Table _tb;

        // Args
        private PCIeSanitizeArgs _sanitizeArgs;

        public ReadDataResults Results
        {
            get { return _results; }
        }

        private ReadDataResults _results = new ReadDataResults();

        private static readonly object _thisLock = new object();

        public PCIeSanitize(PCIeSanitizeArgs sanitizeArgs)
        {
            _sanitizeArgs = sanitizeArgs;

            _results.Device = sanitizeArgs.td;
        }

        public override void PrintHeader()
        {
            _sanitizeArgs.td.ReportWindow.AppendLine("[Sanitize]");
            // The action's byte code is shown as two hex digits, so CRYPTO_ERASE prints as
            // '(02h)'.
            _sanitizeArgs.td.ReportWindow.AppendLine(
                string.Format("Action = {0} ({1:X2}h)", _sanitizeArgs.sanitizeAction.name, _sanitizeArgs.sanitizeAction.value));
        }

        public override void Run()
        {
            // Static lock, so only one sanitize runs at a time across all instances.
            lock (_thisLock)
            {
            try
            {

                sndk_interlib_api essdApi = new sndk_interlib_api();

                LongRunningOperationHandler lroHandler = new LongRunningOperationHandler(_sanitizeArgs.td,
                            "Sanitize");

                //NULL for NVMe device.
                INTERLIB_SNDK_ERASE_PARAMETERS erase_params = null;

                // set start/stop time
                _sanitizeArgs.td.SetStartTime();

                // The library's erase mode comes from the action's essdLibValue, not its displayed
                // code: for CRYPTO_ERASE it is 3, while the header shows 02h.
                _results.Status = essdApi.sanitize(int.Parse(_sanitizeArgs.td.PortHandle),
                    new sndkjobinterlib_event_delegate(lroHandler.OnProgressChanged),
                    (INTERLIB_SNDK_ERASE_MODE)_sanitizeArgs.sanitizeAction.essdLibValue, erase_params);

                // The stop time is recorded only after the call returns, so the CommandDuration
                // shown in PrintResults spans the whole sanitize job.
                _sanitizeArgs.td.SetStopTime();

            }
                catch (Exception ex)
                {
                    _results.Status = null;
                    ExceptionReporter.Print(ex, _sanitizeArgs.td);
                }
                finally
                {
                    // Runs on success or failure. The name must match the one given to the
                    // handler, because it keys the progress entry.
                    _sanitizeArgs.td.ReportWindow.removeProgress("Sanitize");
                }
                }
        }

        public override void PrintResults()
        {
            try
            {
                // A null Status means Run threw; a nonzero one is a library error code translated
                // to text.
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Command not executed/failed!");

                }
                else if (!_results.Status.Equals(0))
                {
                    String errorMsg = osv_interlib_api.getErrorString((int)_results.Status);
                    _results.Device.ReportWindow.AppendText(Environment.NewLine + errorMsg + Environment.NewLine, System.Drawing.FontStyle.Italic, System.Drawing.Color.Red);
                }
                else
                {
                    //Display Duration
                    _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_sanitizeArgs.td.CommandDuration));
                    _results.Device.ReportWindow.AppendLine("---Sanitize Completed!---");
                    _results.Device.ReportWindow.AppendLine();
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _sanitizeArgs.td);
            }
        }

        public class ReadDataResults : GenericCommandResults
        {
        }
    }
}
