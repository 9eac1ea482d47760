/*
 * Runs the ATA READ LOG EXT command for one log address and page range, then reports what came
 * back. The caller builds it with a test device and parameters, prints the header, then calls Run;
 * PrintResults reads only what Run stored in Results, so it must follow Run. Status in the results
 * carries the outcome by its type: an AtaError for a device-reported error, an Exception for
 * anything thrown, and the integer 0 for success, with null meaning Run never set it. Run holds a
 * lock shared by all instances, so only one of these commands executes at a time.
 */
using System;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using ObsaTec.HBAs.LSI.MPI2;
using ObsaTec.SATA.Logs;
using ObsaTec.SAS;
using ObsaTec.Types;

namespace ObsaTec.SATA
{
	/// <summary>
	/// ReadLogExt command class
	/// </summary>
	public class ReadLogExt
	{
		public ReadLogExtResults Results { get { return _results; } }
		private ReadLogExtResults _results = new ReadLogExtResults();
		private TestDevice _td;
		private ReadLogExtParameters _params;
		/// <summary>
		/// Static, so the lock in Run serialises every ReadLogExt instance, not just calls on one
		/// object.
		/// </summary>
		private static readonly object _thisLock = new object();

		// Initialize in constructor
		public ReadLogExt(TestDevice testDevice, ReadLogExtParameters parameters)
		{
			_td = testDevice;
			_params = parameters;
		}


		public void PrintHeader()
		{
			_td.ReportWindow.AppendLine( "[ReadLogExt]" );
			// Log name
			try
			{
				// An address with no matching log class prints under GetLogName's placeholder name
				// alongside the hex address.
				string logName = LogDefinitions.GetLogName( _params.LogAddress );
				if( !string.IsNullOrWhiteSpace( logName ) )
				{
					_td.ReportWindow.AppendLine( string.Format( "Log = {0} ({1:X2}h)", logName, _params.LogAddress ) );
				}
				else
				{
					throw new ArgumentNullException( "No ATA log address name found." );
				}
			}
			catch( Exception ex )
			{
				// On failure the name is dropped and only the raw address is printed, e.g. address
				// 3 shows as "Log Address = 03h".
				ExceptionReporter.Print( ex, _td.DeviceLog );
				_td.ReportWindow.AppendLine( string.Format( "Log Address = {0:X2}h", _params.LogAddress ) );
			}
			_td.ReportWindow.AppendLine( string.Format( "First Page = {0:X2}h", _params.PageNumber ) );
			_td.ReportWindow.AppendLine( string.Format( "Page Count = {0}", _params.PageCount ) );
			// The feature line appears only when a log-specific feature is set; zero is left out
			// of the header.
			if( _params.Feature != 0x00 )
			{
				_td.ReportWindow.AppendLine( string.Format( "Log-Specific Feature = {0:X2}", _params.Feature ) );
			}
		}


		public void Run()
		{
			lock( _thisLock )
			{
				try
				{
					SataDevice device = new SataDevice( _td );
					// Unlock is done only when the parameters ask for it and the part number is a
					// CS1K variant; other drives get the plain command.
					bool needsUnlock = _params.UnlockRequired && _td.PartNumber.IsCS1KVarient();
					bool isUnlocked = false;

					try
					{
						if ( needsUnlock )
						{
							device.CS1K_VU_Unlock();
							// Set only after the unlock call returns, so the finally block relocks
							// only a device that was actually unlocked.
							isUnlocked = true;
						}

                        // Issue command
                        device.ReadLogExt( _params.LogAddress, _params.PageNumber, _params.PageCount, _params.Feature );
					}
					catch( AtaException ex )
					{
						// MPI2_IOCSTATUS_SCSI_DATA_UNDERRUN is okay here!
						// Any other condition is an error.
						if( ex.IocStatus != IocStatus.MPI2_IOCSTATUS_SCSI_DATA_UNDERRUN )
						{
							// A rethrown error skips all parsing below and becomes Status in the
							// outer catch; the finally block still runs first.
							throw ex;
						}
					}
					finally
					{
						if ( needsUnlock )
						{
							if ( isUnlocked )
							{
								// Runs before any rethrown error leaves this block, so the drive
								// is relocked even when the read fails.
								device.CS1K_VU_Lock();
							}
						}
					}

					// Save instance of device to results
					_results.Device = device;
					// Save command execution time to results
					_results.Duration = device.CommandDuration;

					/// Parse and save returned data
					// Command descriptor block status
					var cdbStatus = new AtaError( device.StatusBuffer );

					// Check status block
					// Error: ABRT = 1 (HasError == TRUE)
					// Stop because error status is invalid
					if ( cdbStatus.HasError )
					{
						// A device-reported error stores the AtaError itself, leaving the log
						// fields and LogPage unset.
						_results.Status = cdbStatus;
					}
					else
					{
						// Status is zero if we get here
						_results.Status = 0;

						// Save log data
						_results.LogAddress = _params.LogAddress;
						// Copied from the request, not from the device; PrintResults sizes its hex
						// dump from PageCount.
						_results.PageCount = _params.PageCount;
						_results.PageNumber = _params.PageNumber;
						_results.RawLogData = device.InBuffer;

                        // Parse supported log pages into log page objects, saving each page to results.
						string logPage = string.Empty;
						try
						{
							// Only address 03h has a parser here; every other address leaves
							// LogPage empty and is shown as raw hex only.
							switch( _results.LogAddress )
							{
								case ( 0x03 ):
									logPage = new ExtComprehensiveSmartErrorLog( _results.RawLogData ).ToString();
									break;
								default:
									break;
							}
						}
						catch
						{
							// A parse failure is not an error: the command still counts as
							// successful and only the decoded text is dropped.
							logPage = string.Empty;
						}

						// Success - save raw log page
						_results.LogPage = logPage;
					}
				}
				catch( Exception ex )
				{
					// Catches the rethrown AtaException as well as failures from device setup,
					// unlock or status parsing.
					_results.Status = ex;
				}
			}
		}


		/// <summary>
		/// Dispatches on the runtime type of Status; AtaException is tested before Exception
		/// because, being a caught exception type, it would also match the Exception branch.
		/// </summary>
		public void PrintResults()
		{
			try
			{
				// Null means Run was never called or never reached a Status assignment.
				if( _results.Status == null )
				{
					FormMain._MainForm.SetErrStatus( "ReadLogExt failed!" );
				}
				else if( _results.Status is SenseData )
				{
					_td.ReportWindow.AppendDeviceError( (SenseData)_results.Status );
				}
				else if( _results.Status is AtaError )
				{
					_td.ReportWindow.AppendDeviceError( (AtaError)_results.Status );
				}
				else if( _results.Status is AtaException )
				{
					_td.ReportWindow.AppendException( (AtaException)_results.Status );
				}
				else if( _results.Status is Exception )
				{
					_td.ReportWindow.AppendException( (Exception)_results.Status );
				}
				else
				{
					// Reached only when Status is none of the types above, which Run produces by
					// storing 0.
					_results.Device.ReportWindow.AppendLine( Outputs.CommandDurationMessage( _results.Duration ) );
					_results.Device.ReportWindow.AppendLine();
					if( !string.IsNullOrWhiteSpace( _results.LogPage ) )
					{
						_results.Device.ReportWindow.AppendLine( _results.LogPage );
					}
					// Each log page is 512 bytes, so the dump length follows the requested count,
					// e.g. 4 pages gives 2048 bytes.
					int dataLength = _results.PageCount * 512;
					var hexdump = new HexBufferString( _results.RawLogData, dataLength );
					_results.Device.ReportWindow.AppendLine( hexdump.ToString() );
					_results.Device.ReportWindow.AppendLine( "---ReadLogExt Complete!---" );
					_results.Device.ReportWindow.AppendLine();
					FormMain._FormDevices.UpdateDevice( _results.Device );
				}
			}
			catch( Exception ex )
			{
				_td.ReportWindow.AppendException( ex );
			}
		}
	}


	/// <summary>
	/// Carries the request's address and page range next to the returned buffer and any decoded
	/// text; Status, Device and Duration come from the base class.
	/// </summary>
	public class ReadLogExtResults : GenericCommandResults
	{
		public byte[] RawLogData { get; set; }
		public int LogAddress { get; set; }
		public int PageNumber { get; set; }
		public int PageCount { get; set; }
        public string LogPage { get; set; }
	}
}
