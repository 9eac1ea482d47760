using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ObsaTec.AppLogging;
using ObsaTec.CustomControls;
using ObsaTec.Helpers;

namespace ObsaTec.ExceptionHandlers {
    /// <summary>
    /// Utility class for Exception reporting, error logging and display.
    /// </summary>
    public static class ExceptionReporter {
        #region Public Methods
        /// <summary>
        /// Reports exceptions thrown by Program to the application's log.
        /// </summary>
        /// <param name="exception">The exception to report</param>
        public static void Print(Exception exception) {
            // Writes to the application log only, with no dialog and no report window.
            Print(exception, new LogFile[] { Program._ApplicationLog }, false);
        }

        /// <summary>
        /// Reports exceptions having a device's data stream to that device's log.
        /// </summary>
        /// <param name="exception">The exception to report</param>
        /// <param name="deviceLog">The device's log</param>
        public static void Print(Exception exception, LogFile deviceLog) {
            // The application log is written first, then the device log. No dialog or report
            // window is shown.
            Print(exception, new LogFile[] { Program._ApplicationLog, deviceLog }, false);
        }

        /// <summary>
        /// Reports exceptions to the application and test device specified by <paramref name="testDevice"/>.
        /// </summary>
        /// <param name="exception">The exception to write.</param>
        /// <param name="testDevice">The test device for which the exception is being reported.</param>
        /// <param name="logFiles">An array of LogFile objects to write the exception.  Typically these logs are the application log and a test device's log.</param>
        /// <param name="showMessage">True to display a message dialog.</param>
        /// <param name="customMessage">A custom message that is displayed in the dialog, as well as the Rtf report control and log(s).</param>
        public static void Print(Exception exception, TestDevice testDevice, LogFile[] logFiles, bool showMessage, string customMessage) {
            // Log text puts the custom message first and the exception after it. A null, empty or
            // whitespace-only custom message adds nothing.
            string output = string.Empty;

            #region Custom Message
            if (!string.IsNullOrWhiteSpace(customMessage)) {
                output += customMessage + Environment.NewLine;
            }
            #endregion Custom Message

            #region Exception
            // For SGException subclasses this calls their overridden ToString, so the logs also
            // get the device serial, firmware, IOC status and buffer dump.
            output += exception.ToString();
            #endregion Exception

            #region Write to log files
            for (int i = 0; i < logFiles.Length; i++) {
                // Each entry is written as newline, text, newline, so entries stay separated by a
                // blank line. Every element must be non-null; an empty array writes nothing.
                logFiles[i].Write(string.Format("{1}{0}{1}", output, Environment.NewLine));
            }
            #endregion Write to log files

            #region Tell the device that we are reporting an error
            // A null device skips only the report window; the logs and the dialog still happen.
            if (testDevice != null) {
                // The report window shows the exception first and then the custom message in red
                // italics, the reverse of the log order.
                testDevice.ReportWindow.SafeInvoke(d => d.AppendException(exception));
                if (!string.IsNullOrWhiteSpace(customMessage)) {
                    testDevice.ReportWindow.SafeInvoke(d => d.AppendText(customMessage + Environment.NewLine, FontStyle.Italic, Color.Red));
                }
            }
            #endregion Tell the device that we are reporting an error

            #region Show the warning message box
            if (showMessage) {
                // First throws InvalidOperationException when no element has IsApplicationLog set.
                // So when showMessage is true, logFiles must contain the application log. The logs
                // have already been written by the time this throws.
                LogFile appLog = logFiles.AsEnumerable().First(f => f.IsApplicationLog == true);

                string message = string.Format("ObsaTec has encountered the following error:{0}", Environment.NewLine);
                if (!string.IsNullOrWhiteSpace(customMessage)) {
                    // A custom message replaces the default heading; it is not added in front of
                    // it.
                    message = customMessage + Environment.NewLine;
                }

                string exMsg = string.Format("{0}{1}", exception.Message, Environment.NewLine);

                // The dialog names only the application log file, even when a device log was also
                // written.
                string detailMsg = string.Format("See {0} for details.{1}", appLog.FileName, Environment.NewLine);

                string allMsg = message + exMsg + detailMsg;

                // The dialog is modal and blocks the calling thread until it is dismissed. Its
                // caption comes from FormMain._MainForm, which must already exist.
                MessageBox.Show(allMsg, FormMain._MainForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            #endregion Show the warning message box
        }
        /// <summary>
        /// Reports exceptions to the application and test device specified by <paramref name="testDevice"/>.
        /// </summary>
        /// <param name="exception">The exception to write.</param>
        /// <param name="testDevice">The test device for which the exception is being reported.</param>
        /// <param name="logFiles">An array of LogFile objects to write the exception.  Typically these logs are the application log and a test device's log.</param>
        /// <param name="showMessage">True to display a message dialog.</param>
        public static void Print(Exception exception, TestDevice testDevice, LogFile[] logFiles, bool showMessage = false) {
            Print(exception, testDevice, logFiles, showMessage, null);
        }

        /// <summary>
        /// Reports an exception to an array of log files.  All but one of these files should be a device log.  The other file should be the application's log.
        /// </summary>
        /// <param name="exception">The exception to write to the logs.</param>
        /// <param name="logFiles">An array of LogFile objects to write the exception to.  Most, if not all of these logs should be device logs.</param>
        /// <param name="showMessage">True to show a message box.  The message will contain information and the application log file name and path.</param>
        public static void Print(Exception exception, LogFile[] logFiles, bool showMessage) {
            Print(exception, null, logFiles, showMessage, null);
        }

        /// <summary>
        /// Reports an exception to an array of log files.  All but one of these files should be a device log.  The other file should be the application's log.
        /// </summary>
        /// <param name="exception">The exception to write to the logs.</param>
        /// <param name="logFiles">An array of LogFile objects to write the exception to.  Most, if not all of these logs should be device logs.</param>
        /// <param name="showMessage">True to show a message box.  The message will contain information and the application log file name and path.</param>
        /// <param name="customMessage">A custom message that is displayed to the log file, the rtf report control, or message box.</param>
        public static void Print(Exception exception, LogFile[] logFiles, bool showMessage, string customMessage) {
            Print(exception, null, logFiles, showMessage, customMessage);
        }
        /// <summary>
        /// Reports exceptions to the application and test device specified by <paramref name="testDevice"/>.
        /// </summary>
        /// <param name="exception">The exception to write.</param>
        /// <param name="testDevice">The test device for which the exception is being reported.</param>
        /// <param name="showMessage">True to display a message dialog.</param>
        /// <remarks>Uses the application log and <see cref="TestDevice.DeviceLog"/> to write to logs.  Uses default message for dialog.</remarks>
        public static void Print(Exception exception, TestDevice testDevice, bool showMessage = false) {
            // testDevice.DeviceLog is read before any null check, so testDevice must not be null
            // in this overload.
            Print(exception, testDevice, new LogFile[] { Program._ApplicationLog, testDevice.DeviceLog }, showMessage);
        }

        /// <summary>
        /// Reports exceptions to the application and test device specified by <paramref name="testDevice"/>.
        /// </summary>
        /// <param name="exception">The exception to write.</param>
        /// <param name="testDevice">The test device for which the exception is being reported.</param>
        /// <param name="showMessage">True to display a message dialog.</param>
        /// <param name="customMessage">A custom message that is displayed to the log file, the rtf report control, or message box.</param>
        /// <remarks>Uses the application log and <see cref="TestDevice.DeviceLog"/> to write to logs.</remarks>
        public static void Print(Exception exception, TestDevice testDevice, bool showMessage, string customMessage) {
            // Same rule: testDevice must not be null because DeviceLog is read here.
            Print(exception, testDevice, new LogFile[] { Program._ApplicationLog, testDevice.DeviceLog }, showMessage, customMessage);
        }

        /// <summary>
        /// Reports an exception to one rtf control.
        /// </summary>
        /// <param name="exception">The exception to print.</param>
        /// <param name="rtfReportControl">The rtf control to print to.</param>
        /// <param name="showMessage">True to show a dialog with the exception's message.</param>
        public static void Print(Exception exception, RtfReportControl rtfReportControl, bool showMessage) {
            // rtfReportControl.DeviceLog is read here, so the control must not be null, even
            // though the overload it calls accepts null.
            Print(exception, rtfReportControl, new LogFile[] { Program._ApplicationLog, rtfReportControl.DeviceLog }, showMessage, null, null);
        }

        /// <summary>
        /// Reports an exception to an array of log files and an rtf control.
        /// </summary>
        /// <param name="exception">The exception to print.</param>
        /// <param name="rtfReportControl">The rtf control to print to.</param>
        /// <param name="logFiles">An array ofLogFiles to write the details of the exception.</param>
        /// <param name="showMessage">True to show a dialog with the exception's message.</param>
        /// <param name="customMessage">A custom message to display in the log, control, and message box.</param>
        /// <param name="td">The test device for the info of which the exception is concerned.</param>
        public static void Print(Exception exception, RtfReportControl rtfReportControl, LogFile[] logFiles, bool showMessage, string customMessage, TestDevice td) {
            // Follows the TestDevice overload step for step, with the given control taking the
            // report window's place.
            string output = string.Empty;

            #region Custom Message
            if (!string.IsNullOrWhiteSpace(customMessage)) {
                output += customMessage + Environment.NewLine;
            }
            #endregion Custom Message

            #region Exception
            output += exception.ToString();
            #endregion Exception

            #region Write to log files
            for (int i = 0; i < logFiles.Length; i++) {
                logFiles[i].Write(string.Format("{1}{0}{1}", output, Environment.NewLine));
            }
            #endregion Write to log files

            #region Tell the device that we are reporting an error
            if (rtfReportControl != null) {
                rtfReportControl.SafeInvoke(d => d.AppendException(exception));
                if (!string.IsNullOrWhiteSpace(customMessage)) {
                    rtfReportControl.SafeInvoke(d => d.AppendText(customMessage + Environment.NewLine, FontStyle.Italic, Color.Red));
                }
            }
            #endregion Tell the device that we are reporting an error

            #region Show the warning message box
            if (showMessage) {
                // Same rule as above: without an application log in logFiles, First throws after
                // the logs are written.
                LogFile appLog = logFiles.AsEnumerable().First(f => f.IsApplicationLog == true);

                string message = string.Format("ObsaTec has encountered the following error:{0}", Environment.NewLine);
                if (!string.IsNullOrWhiteSpace(customMessage)) {
                    message = customMessage + Environment.NewLine;
                }

                string exMsg = string.Format("{0}{1}", exception.Message, Environment.NewLine);

                string detailMsg = string.Format("See {0} for details.{1}", appLog.FileName, Environment.NewLine);

                string allMsg = message + exMsg + detailMsg;

                MessageBox.Show(allMsg, FormMain._MainForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            #endregion Show the warning message box
        }
        #endregion Public Methods
    }
}
