/*
 * Relays progress and per-step messages from a long-running library job to the device's report
 * window. Each instance is bound to one device and one command name. The name keys the progress
 * entry, so the caller's later removeProgress must use the same name.
 */
using System;
using System.Drawing;
using sndk_interlib;
using ObsaTec;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using osv_interlib;

namespace ObsaTec.PCIe
{
    class LongRunningOperationHandler
    {
        // Test Device
        private TestDevice _td;
        private string _commandName;

        // Constructor
        public LongRunningOperationHandler(TestDevice td, string commandName)
        {
            _td = td;
            _commandName = commandName;
        }

        /// <summary>
        /// Long Running Operation Progress Callback
        /// </summary>
        public void OnProgressChanged(JobInterLib job)
        {
            // The same percentage feeds both the printed progress and the named progress entry,
            // the second one as a string.
            _td.ReportWindow.printProgress(job.percentCompleted);
            _td.ReportWindow.updateProgress(_commandName, job.percentCompleted.ToString());
        }

        public void OnNewJobMessage(INTERLIB_UTILS_JOB_MESSAGE jobMessage)
        {
            _td.ReportWindow.AppendText(string.Format("{0}....", jobMessage.msg));
            // Any nonzero msgStatus counts as failure and is turned into text by the library's
            // error lookup; zero prints DONE! in green.
            if (jobMessage.msgStatus != 0)
            {
                _td.ReportWindow.AppendText(string.Format("FAILED, Reason: {0}", osv_interlib_api.getErrorString(jobMessage.msgStatus)) + Environment.NewLine,
                                            FontStyle.Bold,
                                            Color.Red);
            }
            else
            {
                _td.ReportWindow.AppendText("DONE!" + Environment.NewLine,
                                            FontStyle.Bold,
                                            Color.Green);
            }
        }
    }
}
