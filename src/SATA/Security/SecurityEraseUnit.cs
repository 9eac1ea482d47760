/*
 * Performs a security erase through the vendor library instead of raw ATA registers, using the
 * device, erase parameters and mode carried in SATASecurityArgs. PrintHeader shows which password
 * type and mode are used and asks the library for an estimated completion time. Run times the
 * library's sanitize call with the device's start and stop markers and stores its integer return
 * code as Status, or null if it throws. PrintResults treats null as not executed, a nonzero code
 * as an error translated to text by the library, and zero as success with the timed duration. A
 * static lock serialises Run across all instances.
 */
using osv_interlib;
using sndk_interlib;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using System;
using System.Drawing;

namespace ObsaTec.SATA.Security
{
    public class SecurityEraseUnit : SATACommand
    {
        public class SATASecurityEraseResults : GenericCommandResults
        {
            public SATASecurityEraseResults() { }
        }

        public SATASecurityEraseResults Results { get { return _results; } }

        private SATASecurityEraseResults _results = new SATASecurityEraseResults();
        private SATASecurityArgs _securityArgs;
        private static readonly object _thisLock = new object();

        public SecurityEraseUnit( SATASecurityArgs securityArgs )
        {
            _securityArgs = securityArgs;
            _results.Device = securityArgs.td;
        }


        public override void PrintHeader()
        {
            _securityArgs.td.ReportWindow.AppendLine( "[Security Erase]" );
            _securityArgs.td.ReportWindow.AppendLine(string.Format("Password  = {0}",(_securityArgs.eraseParameters.isMasterPassword == true ? "Master Password" : "User Password")));
            _securityArgs.td.ReportWindow.AppendLine(string.Format("Erase Mode = {0}", _securityArgs.securityMode));

            // Estimated completion time for the selected erase mode
            var obj = new sndk_interlib.sndk_interlib_api();
            // Passed by reference for the library to fill; its first eight bytes are then read as
            // the estimate in seconds.
            byte[] emptyArr = new byte[] { };
            
			// The port handle string is parsed as an integer, and the mode's essdLibValue selects
			// the library erase mode, e.g. NORMAL maps to 7 and ENHANCED to 1; a nonzero return
			// means no estimate was obtained.
			if ( obj.getEstimatedCompletionTime( Int32.Parse( _securityArgs.td.PortHandle ), ref emptyArr, (INTERLIB_SNDK_ERASE_MODE)(_securityArgs.securityMode.essdLibValue) ) != 0 )
            {
                _securityArgs.td.ReportWindow.AppendLine("Unable to get estimated completion time");
            }
			else
			{
                ulong timeDuration = BitConverter.ToUInt64( emptyArr, 0 );
                _securityArgs.td.ReportWindow.AppendLine( string.Format( "Estimated Completion Time = {0}s" , timeDuration ) );
            }
            _securityArgs.td.ReportWindow.AppendLine("Erasing...");
        }


        public override void Run()
        {
			lock( _thisLock )
			{
				try
				{
					sndk_interlib.sndk_interlib_api obj = new sndk_interlib.sndk_interlib_api();
					_securityArgs.td.SetStartTime();
					// Same mode mapping as the header; the return code becomes Status and is
					// interpreted in PrintResults.
					_results.Status = obj.sanitize( Int32.Parse( _securityArgs.td.PortHandle ), null, (INTERLIB_SNDK_ERASE_MODE)(_securityArgs.securityMode.essdLibValue), _securityArgs.eraseParameters );
					_securityArgs.td.SetStopTime();
				}
				catch ( Exception ex )
				{
					// Null marks an exception, which PrintResults reports only as a status-bar
					// message since the exception is printed here.
					_results.Status = null;
					ExceptionReporter.Print( ex, _securityArgs.td, false );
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
                    // Any nonzero return is a library error code, turned into text by
                    // getErrorString and shown in red italics.
                    string errorString = osv_interlib_api.getErrorString( (int)_results.Status );
                    _results.Device.ReportWindow.AppendText( Environment.NewLine + errorString + Environment.NewLine, FontStyle.Italic, Color.Red );
                }
                else
                {
                    // Duration comes from the device's start and stop markers set around the
                    // sanitize call in Run.
                    _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_securityArgs.td.CommandDuration));
                    _results.Device.ReportWindow.AppendLine("---Security Erase Completed!---");
                    _results.Device.ReportWindow.AppendLine();
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _securityArgs.td, false);
            }
        }

    }
}
