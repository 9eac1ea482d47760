using System;
using System.Threading;
using System.Windows.Forms;
using ObsaTec.AppLogging;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec
{
    public static class Program
    {
        /// <summary>
        /// The application's log, written by every part of the program.
        /// </summary>
        public static LogFile _ApplicationLog;

        [STAThread]
        public static void Main()
        {
            // Created first so the log exists before any handler or form writes to it.
            _ApplicationLog = new LogFile(Globals._APP_NAME, true);

            // Must be set before the first window is created. UI-thread exceptions go to
            // ThreadException; others reach UnhandledException, which cannot keep the process
            // alive.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => ExceptionReporter.Print(e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => ExceptionReporter.Print((Exception)e.ExceptionObject);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
