/*
 * Unlocks a drive's security through the vendor library using the master or user password carried
 * in SecurityUnlockArgs. Run times the library call with the device's start and stop markers and
 * keeps its integer return code as Status, or null when it throws. PrintResults reads that code:
 * null shows a failure in the status bar, nonzero is translated to an error string and printed in
 * red italics, zero prints the duration. The static lock serialises Run across all instances.
 */
using osv_interlib;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using System;
using System.Drawing;

namespace ObsaTec.SATA.Security
{
    public class SecurityUnlock : SATACommand
    {
        public class SecurityUnlockResults : GenericCommandResults
        {
            public SecurityUnlockResults() { }
        }

        public SecurityUnlockResults Results { get { return _results; } }

        private SecurityUnlockResults _results = new SecurityUnlockResults();
        private SecurityUnlockArgs _securityUnlockArgs;
        private static readonly object _thisLock = new object();

        public SecurityUnlock( SecurityUnlockArgs securityUnlockArgs )
        {
            _securityUnlockArgs = securityUnlockArgs;
            _results.Device = securityUnlockArgs.td;
        }


        public override void PrintHeader()
        {
            _securityUnlockArgs.td.ReportWindow.AppendLine( "[Security Unlock]" );
            _securityUnlockArgs.td.ReportWindow.AppendLine( "Unlocking..." );
        }


        public override void Run()
        {
            lock (_thisLock)
            {
                try
                {
					sndk_interlib.sndk_interlib_api obj = new sndk_interlib.sndk_interlib_api();
                    _securityUnlockArgs.td.SetStartTime();
                    // isMaster chooses between the master and user password; the port handle
                    // string must parse as an integer, or Int32.Parse throws into the catch below.
                    _results.Status = obj.securityUnlock( Int32.Parse( _securityUnlockArgs.td.PortHandle ), _securityUnlockArgs.isMaster, _securityUnlockArgs.password );
                    _securityUnlockArgs.td.SetStopTime();
                }
                catch ( Exception ex )
                {
                    // Null tells PrintResults the call never completed; the exception itself is
                    // printed here.
                    _results.Status = null;
                    ExceptionReporter.Print( ex, _securityUnlockArgs.td, false );
                }
            }
        }


        public override void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Command not executed/failed!");
                }
                else if ( !_results.Status.Equals( 0 ) )
                {
                    // Zero is the only success code; any other value is looked up as text in the
                    // library.
                    string errorString = osv_interlib_api.getErrorString( (int)_results.Status );
                    _results.Device.ReportWindow.AppendText( Environment.NewLine + errorString + Environment.NewLine, FontStyle.Italic, Color.Red );
                }
                else
                {
                    // Duration comes from the start and stop markers set around the unlock call in
                    // Run.
                    _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_securityUnlockArgs.td.CommandDuration));
                    _results.Device.ReportWindow.AppendLine("---Security Unlock Complete!---");
                    _results.Device.ReportWindow.AppendLine();
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _securityUnlockArgs.td, false);
            }
        }

    }
}
