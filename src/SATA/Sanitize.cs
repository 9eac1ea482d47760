/*
 * Builds and issues the ATA sanitize command for one chosen action, then either follows the
 * operation to completion or decodes a status reply. Run fills the command registers by action,
 * executes them with no data, and checks the returned status. Block erase, crypto erase and
 * overwrite then poll once a second by running a fresh STATUS instance of this class on the same
 * device, printing progress until the drive stops reporting in-progress. STATUS and FREEZE_LOCK
 * instead decode the status buffer into a SanitizeDeviceNormalOutput. PrintResults reads Status
 * from SanitizeResults: an Exception or AtaError is reported, anything else is shown as success.
 */
using ObsaTec.AbstractFactory;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using ObsaTec.Types;
using System;
using System.Text;
using SanitizeAction = ObsaTec.SATA.Types.SanitizeAction;

namespace ObsaTec.SATA
{
	/// <summary>
	/// OVERWRITE needs the second constructor, since its register setup reads the overwrite
	/// parameter list; the other actions can use the first.
	/// </summary>
	class Sanitize : ASanitize, ICommandRequest, ICommand
	{
		public GenericCommandResults ReturnData { get { return _results; } }
		private SanitizeResults _results = new SanitizeResults();

        SanitizeOverwriteParameterList _owParamList;

        public Sanitize( TestDevice testDevice, Types.SanitizeAction action )
            : base( testDevice, action ) { }

        public Sanitize( TestDevice testDevice, Types.SanitizeAction action, SanitizeOverwriteParameterList owPlist )
            : this( testDevice, action )
        {
            _owParamList = owPlist;
        }

        public TestDevice Device { get { return _td; } }

        public void PrintHeader()
		{
			// not using header since some other parameters need to be appended
			// this includes percent complete & duration at end
			_td.ReportWindow.AppendLine();
			_td.ReportWindow.AppendLine("[Sanitize]");
			// The action prints both by name and as its numeric value in two hex digits.
			_td.ReportWindow.AppendLine(string.Format("Action = {0} ({1:X2}h)", (SanitizeAction)_action, (int)(SanitizeAction)_action));


            if ( _owParamList != null )
            {
                _td.ReportWindow.AppendLine( _owParamList.ToString() );
            }
		}

		public void Run()
		{
			lock(_thisLock)
			{
				// The cast runs before the try, so a TestDevice that is not a SataDevice throws
				// InvalidCastException to the caller instead of becoming Status.
				SataDevice device = (SataDevice)_td;
                // Save instance of device to results
                _results.Device = device;

				try
				{
					byte reserved = 0; // make sure do not accidentally  set to True (set to False always)

					// Define command registers
					CommandRegisters cr = new CommandRegisters();
					// Every action uses this same command byte; the action is selected by Feature,
					// with the LBA and Count registers carrying the values that action expects.
					cr.Command = 180;
					cr.Device = 0;

                    if ( (SanitizeAction)_action == SanitizeAction.BLOCK_ERASE )
					{
						cr.LbaHigh = 107;
						cr.LbaMiddle = 69;
						cr.LbaLow = 17010;
						cr.Count = reserved;
						cr.Feature = 18;
					}
                    else if ( (SanitizeAction)_action == SanitizeAction.CRYPTO_ERASE )
					{
						cr.LbaHigh = 114;
						cr.LbaMiddle = 121;
						cr.LbaLow = 17264;
						cr.Count = reserved;
						cr.Feature = 17;
					}
                    else if ( (SanitizeAction)_action == SanitizeAction.FREEZE_LOCK )
					{
						// note: count is 0
						cr.LbaHigh = 114;
						cr.LbaMiddle = 76;
						cr.LbaLow = 18027;
						cr.Count = 0;
						cr.Feature = 32;
					}
                    else if ( (SanitizeAction)_action == SanitizeAction.OVERWRITE )
					{
						// The fill pattern goes in LBA 31:0, split byte by byte into the LBA
						// registers (LBA 31:24 in the high byte of LbaLow). For example, fill
						// 11223344h gives LbaHigh 4F22h, LbaMiddle 5733h and LbaLow 1144h.
						uint fill = (uint)_owParamList.InitializationPattern.GetIntFromByteArray( 0, _owParamList.InitializationPatternLength );
						cr.LbaHigh = (ushort)(0x4F00 + System.Convert.ToUInt16((fill & (uint)0x00FF0000) >> 16));
						cr.LbaMiddle = (ushort)(0x5700 + System.Convert.ToUInt16((fill & (uint)0x0000FF00) >> 8));
						cr.LbaLow = (ushort)(System.Convert.ToUInt16((fill & (uint)0xFF000000) >> 16) + System.Convert.ToUInt16(fill & (uint)0x000000FF));
                        // Bit 7 holds the invert flag and the low bits the overwrite count, e.g.
                        // Invert true with count 3 gives 80h + 0 + 3 = 83h.
                        cr.Count = (ushort)((System.Convert.ToByte( _owParamList.Invert ) << 7) + reserved + _owParamList.OverwriteCount);
						cr.Feature = 20;
					}
                    else if ( (SanitizeAction)_action == SanitizeAction.STATUS )
					{
						// A status request sends every register as zero.
						cr.LbaHigh = 0;
						cr.LbaMiddle = 0;
						cr.LbaLow = 0;
						cr.Count = 0;
						cr.Feature = 0;
					}

					// Command execution time
					DateTime start = DateTime.Now;

					// Issue Sanitize command
					device.ExecuteATA(cr, new byte[0], 0);

					// Save command execution time to results
					_results.Duration = device.CommandDuration;

					/// Parse and save returned data
					// Command descriptor block status
					var cdbStatus = new AtaError(device.StatusBuffer);

					// Check status block
					// Error: ABRT = 1 (HasError == TRUE)
					// Stop because error status is invalid
					if (cdbStatus.HasError)
					{
						// An error reply ends Run here, with no polling and no decoding.
						_results.Status = cdbStatus;
					}
					else // SUCCESS! Sanitize worked or status request
					{
						// Success, but it wasn't a request for status (operation requested)
                        if ( (SanitizeAction)_action != SanitizeAction.STATUS &&
                            (SanitizeAction)_action != SanitizeAction.FREEZE_LOCK )
						{
							#region Monitor progress
							var done = false;
							int progress = 0;
							// Prints the starting 0% before the first poll.
							_PrintProgress( progress );
							int delay = 1000;  // 1 second delay between reads
							while ( !done )
							{
								System.Threading.Thread.Sleep( delay );

								// Each poll is a new STATUS instance on the same device, so its
								// reply is decoded by the else branch below; its Run executes on
								// this thread, and Monitor locks are reentrant, so it proceeds
								// even if it shares this lock.
								Sanitize c = new Sanitize( device, Types.SanitizeAction.STATUS );
								c.Run();
								var normalOutput = ( (SanitizeResults)c.ReturnData ).NormalOutput;
								var pollStatus = ( (SanitizeResults)c.ReturnData ).Status;
								// A failed poll ends monitoring with that poll's error as Status;
								// Duration keeps the initial command's time.
								if ( pollStatus is Exception || pollStatus is AtaError )
								{
									_results.Status = pollStatus;
									return;
								}

								if ( normalOutput.InProgress )
								{
									var percent = normalOutput.PercentComplete;
									// Progress prints only at a new multiple of ten, e.g. polls of
									// 37, 40, 40 and 52 print only 40%, and a jump from 38 to 52
									// skips both 40 and 50.
									if ( ( percent % 10 == 0 ) && ( percent > progress ) )
									{
										progress = percent;
										_PrintProgress( progress );
									}
								}
								else
								{
									// The loop ends only when InProgress reads false. A failed
									// status poll stores its error as the Status and returns
									// before reaching here.
									done = true;
								}
							}
							// 100% is printed once the drive stops reporting in-progress, whatever
							// the last reported percent was.
							_PrintProgress( 100 );
							#endregion Monitor progress
							DateTime stop = DateTime.Now;
							// Wall-clock seconds from before the first command to the end of
							// polling, replacing the single-command time stored earlier.
							var duration = (stop - start).TotalSeconds;
							_results.Duration = duration;
							_results.Status = 0;
						}
						else
						{
							// Save basic output to results
							SanitizeDeviceNormalOutput normalOutput = new SanitizeDeviceNormalOutput()
							{
								CompletedWithoutError = System.Convert.ToBoolean((byte)((device.StatusBuffer[33] & 0x80) >> 7)),
								InProgress = System.Convert.ToBoolean((byte)((device.StatusBuffer[33] & 0x40) >> 6)),
								IsFrozen = System.Convert.ToBoolean((byte)((device.StatusBuffer[33] & 0x20) >> 5)),
								PercentComplete = (int)((((double)BitConverter.ToUInt16(device.StatusBuffer, 24)) / 65536) * 100),
								DeviceFault = System.Convert.ToBoolean((byte)((device.StatusBuffer[22] & 0x20) >> 5)),
								SenseDataAvailable = System.Convert.ToBoolean((byte)((device.StatusBuffer[22] & 0x02) >> 1)),
								Error = System.Convert.ToBoolean((byte)((device.StatusBuffer[22] & 0x01)))
							};

							// The fields above come from the status buffer: byte 33 bits 7, 6 and
							// 5 give completion, in-progress and frozen, byte 22 bits 5, 1 and 0
							// give fault, sense and error, and the 16-bit value at offset 24 is
							// scaled to a percent, e.g. 8000h is 32768 / 65536 * 100 = 50.
							_results.NormalOutput = normalOutput;
							_results.Status = 0;
							_results.Status = 0;
						}


					}
				}
				catch(Exception ex)
				{
                    // Error
					_results.Duration = 0;
					// Duration is zeroed so a failed run reports no time.
					_results.Status = ex;
				}
			}
		}

		/// <summary>
		/// AppendText adds no line break, so successive steps build one line such as
		/// "...0%...10%...100%".
		/// </summary>
		private void _PrintProgress(int percentComplete)
		{
			string update = string.Format("...{0}%", percentComplete);
			_td.ReportWindow.SafeInvoke(d => d.AppendText(update));
		}

		public void PrintResults()
		{
			try
			{
				if (_results.Status == null)
				{
					FormMain._MainForm.SetErrStatus("Sanitize failed!");
				}

				if (_results.Status is Exception)
				{
					// The exception goes to both the application log and this device's log.
					ExceptionReporter.Print((Exception)_results.Status, _td, new AppLogging.LogFile[] { Program._ApplicationLog, _td.DeviceLog }, false);
				}
				else if (_results.Status is AtaError)
				{
					_td.ReportWindow.AppendDeviceError((AtaError)_results.Status);
				}
				else // Success!
				{
					FormMain._FormDevices.UpdateDevice(_td);
					_td.ReportWindow.AppendLine();
					// NormalOutput is printed only for STATUS and FREEZE_LOCK, the two actions for
					// which Run fills it.
					if ((SanitizeAction)_action == SanitizeAction.STATUS || (SanitizeAction)_action == SanitizeAction.FREEZE_LOCK)
					{
						_td.ReportWindow.AppendLine(_results.NormalOutput.ToString());
					}
					_td.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
					_td.ReportWindow.AppendLine("---Sanitize Complete!---");
					_td.ReportWindow.AppendLine();
				}
			}
			catch (Exception ex)
			{
				ExceptionReporter.Print(ex, _td, false);
			}
		}
	}

	/// <summary>
	/// NormalOutput is set only for STATUS and FREEZE_LOCK; operations that poll leave it at its
	/// default.
	/// </summary>
	public class SanitizeResults : GenericCommandResults
	{
		public SanitizeDeviceNormalOutput NormalOutput { get; set; }
	}

	/// <summary>
	/// Decoded sanitize status reply; each flag is one bit of the status buffer as read in Run.
	/// </summary>
	public struct SanitizeDeviceNormalOutput
	{
		public bool CompletedWithoutError;
		public bool InProgress;
		public bool IsFrozen;
		public int PercentComplete;
		public bool DeviceFault;
		public bool SenseDataAvailable;
		public bool Error;

		/// <summary>
		/// One line per field with the label padded to 30 characters, in display order rather than
		/// declaration order.
		/// </summary>
		public override string ToString()
		{
			StringBuilder output = new StringBuilder();

			output.AppendFormat("{0,-30} {1}", "Completed without Error =", CompletedWithoutError);
			output.AppendLine();

			output.AppendFormat("{0,-30} {1}", "Sanitize In Progress =", InProgress);
			output.AppendLine();

			output.AppendFormat("{0,-30} {1}", "Is in Frozen state =", IsFrozen);
			output.AppendLine();

			output.AppendFormat("{0,-30} {1}", "Percent Complete =", PercentComplete);
			output.AppendLine();

			output.AppendFormat("{0,-30} {1}", "Sense Data Available =", SenseDataAvailable);
			output.AppendLine();

			output.AppendFormat("{0,-30} {1}", "Device Fault bit =", DeviceFault);
			output.AppendLine();

			output.AppendFormat("{0,-30} {1}", "Error bit =", Error);
			output.AppendLine();

			return output.ToString();
		}
	}
}
