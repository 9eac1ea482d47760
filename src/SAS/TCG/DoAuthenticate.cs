namespace ObsaTec.SAS.TCG
{
	using System;
	using System.Drawing;
	using ObsaTec.ExceptionHandlers;
	using ObsaTec.TCG;
	using ObsaTec.TCG.DataEncoding;

	/// <summary>
	/// @brief Runs the Authenticate AS <Authority> command
	/// @details Sends Authenticate AS <Authority> command and parses results.  Results are outputted at the end.
	/// We don't use the base class ProtocolCommand because this command will return an <see cref="SenseData"/> sense
	/// key in the normal course of command execution.  Catching these errors is done separately.
	/// </summary>
	public class DoAuthenticate
	{
		#region Private Members

		/// <summary>
		/// The device, authority and PIN are fixed at construction and sent as given, so one
		/// instance authenticates one authority with one PIN.
		/// </summary>
		private SasDevice _sd;
		private AuthorityUID _authority;
		private byte[] _pin;

		/// <summary>
		/// An instance of the <see cref="AuthenticateResults"/> class.
		/// </summary>
		private readonly AuthenticateResults _results = new AuthenticateResults();

		/// <summary>
		/// @brief Lock object.
		/// @details This object is used when calling <see cref="Run()"/> from multiple threads.
		/// </summary>
		private readonly object _thisLock = new object();

		#endregion

		#region Properties

		/// <summary>
		/// @brief Results from Authenticate command.
		/// </summary>
		public AuthenticateResults Results { get { return _results; } }

		#endregion

		/// <summary>
		/// @brief Initializes an instance of the DoAuthenticate class.
		/// </summary>
		/// <param name="sasDevice">The device associated with this Authenticate command.</param>
		public DoAuthenticate(SasDevice sasDevice, AuthorityUID authority, byte[] pin)
		{
			_sd = sasDevice;
			_authority = authority;
			_pin = pin;
		}

		public void PrintHeader()
		{
			_sd.ReportWindow.AppendLine();
			_sd.ReportWindow.AppendLine(string.Format("[Authenticate as {0}]", _authority.Name));
		}

		/// <summary>
		/// @brief Run command.
		/// </summary>
		public void Run()
		{
			// The lock is per instance, so it serialises Run on this object only. Two instances
			// for the same device are not held off each other.
			lock (_thisLock)
			{
				try
				{
					_results.Device = _sd;

					// Authenticate travels inside a session already opened on the device, and its
					// ComID, HSN and TSN all come from TCGState. Without a session there is
					// nothing valid to send.
					if (!_sd.TCGState.HasOpenSession)
					{
						throw new ApplicationException("TCG :: No Open Session!");
					}

					// Package Authenticate packet to send to disk.
					var authenticatePayload = new AuthenticateAs(_sd.TCGState.ComID, _pin,
						_authority, _sd.TCGState.HSN, _sd.TCGState.TSN).Pack(512);

					// Initialize a new ProtocolOut security protocol command w/ above packet.
					var spOut = new SecurityProtocolOut(SecurityProtocol.SECURITY_PROTOCOL_TCG01,
						_sd.TCGState.ComID, true, (uint)authenticatePayload.Length);

					// Send the Authenticate packet.
					_sd.ExecuteCDB(spOut.GetBytes(), authenticatePayload);
					// This is captured before the second ExecuteCDB, so the reported time is that
					// of the outbound Authenticate packet, not the response read.
					_results.Duration = _sd.CommandDuration;

					// Catch an ILLEGAL REQUEST errors here.  At this point a Authenticate/AsAuthority = FALSE
					// will throw this error - the only way to catch it is to do it here, then reroute the
					// SpIn command to return the ComPacket with the parsed results.
					var sense = new SenseData(_sd.StatusBuffer);
					// Any sense error ends the command with the sense as its status, except the
					// one combination SK 04 / ASC 44 / ASCQ 00 / FRU 11. For that one the response
					// ComPacket is still read and parsed. The fields are compared as two-character
					// strings.
					if (sense.HasError && !(sense.SK == "04" && sense.ASC == "44"
						&& sense.ASCQ == "00" && sense.FRU == "11"))
					{
						_results.Status = sense;
					}
					else
					{
						// Device executed the Authenticate command w/o unexpected sense errors - proceed to
						// check response packet for verification.

						// Create a new ProtocolIn security protocol command to check the results of the Authenticate status.
						var spIn = new SecurityProtocolIn(SecurityProtocol.SECURITY_PROTOCOL_TCG01, _sd.TCGState.ComID,
							true, 512u);

						// Execute the Authenticate status command.  This will return some payload wtih the results of the command.
						_sd.ExecuteCDB(spIn.GetBytes(), new byte[0], (int)spIn.AllocationLength);

						// Store the Authenticate status command in the results object.
						_results.AuthenticateResponse = new ComPacket(_sd.InBuffer);

						// A response read without sense errors can still refuse the PIN.
						// IsAuthenticated is set by the AuthenticateResponse setter on the line
						// above, so that assignment must come first.
						if (!_results.IsAuthenticated)
						{
							throw new ApplicationException("Wrong PIN!");
						}

						// Status 0 marks success. PrintResults shows the parsed response only when
						// Status is not an Exception, SenseData or AtaError.
						_results.Status = 0;
					}					
				}				
				catch (Exception ex)
				{
					// Something died.  Assume the operation failed and return it.
					_results.Status = ex;
				}
			}
		}

		/// <summary>
		/// @brief Print results from command.
		/// </summary>
		public void PrintResults()
		{
			try
			{
				if (_results.Status == null)
				{
					FormMain._MainForm.SetErrStatus("Authenticate failed!");
				}

				if (_results.Status is Exception)
				{
					ExceptionReporter.Print((Exception)_results.Status, _results.Device);
				}
				else if (_results.Status is SenseData)
				{
					_sd.ReportWindow.AppendDeviceError((SenseData)_results.Status);
				}
				else if (_results.Status is ObsaTec.SATA.AtaError)
				{
					_sd.ReportWindow.AppendDeviceError((ObsaTec.SATA.AtaError)_results.Status);
				}
				else
				{
					_sd.ReportWindow.AppendLine(ObsaTec.CustomClasses.Outputs.CommandDurationMessage(
						_results.Duration));
					_sd.ReportWindow.AppendLine();

					// The colour follows the method status carried inside the response, which is
					// separate from the transport-level status checked above.
					var msl = _results.AuthenticateResponse.Packet.Subpacket.MethodStatusList.StatusCode;

					if (msl == MethodStatusCode.SUCCESS)
					{
						_sd.ReportWindow.AppendText(
							string.Format("Status = {0}{1}", msl.Name, Environment.NewLine),
							FontStyle.Bold, Color.Green);
					}
					else
					{
						_sd.ReportWindow.AppendText(
							string.Format("Status = {0}{1}", msl.Name, Environment.NewLine),
							FontStyle.Bold, Color.Red);
					}

					_results.Device.ReportWindow.AppendLine("---Authenticate Complete!---");

					FormMain._FormDevices.UpdateDevice(_results.Device);
				}
			}
			catch (Exception ex)
			{
				// A failure while printing is reported to the same window instead of reaching the
				// caller.
				ExceptionReporter.Print(ex, _sd);
			}
		}
	}
}
