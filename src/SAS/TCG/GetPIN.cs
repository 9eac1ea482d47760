
using ObsaTec.CustomClasses;

namespace ObsaTec.SAS.TCG
{
	using System;
	using System.Drawing;
	using ObsaTec.ExceptionHandlers;
	using ObsaTec.Helpers;
	using ObsaTec.TCG;
	using ObsaTec.TCG.DataEncoding;

	/// <summary>
	/// @brief Runs the Get PIN command for an authority
	/// @details Sends the Get PIN command and parses results.  Results are outputted at the end.
	/// We don't use the base class ProtocolCommand because this command will return an <see cref="SenseData"/> sense
	/// key in the normal course of command execution.  Catching these errors is done separately.
	/// </summary>
	public class GetPIN
	{
		#region Private Members

		private SasDevice _sd;
		private AuthorityUID _authority;
		/// <summary>
		/// This is unset until Run reads it from the device reply. PrintResults uses it only on the
		/// success path.
		/// </summary>
		private byte[] _pin;

		/// <summary>
		/// An instance of the <see cref="GetPinResults"/> class.
		/// </summary>
		private readonly GetPinResults _results = new GetPinResults();

		/// <summary>
		/// @brief Lock object.
		/// @details This object is used when calling <see cref="Run()"/> from multiple threads.
		/// </summary>
		private readonly object _thisLock = new object();

		#endregion

		#region Properties

		/// <summary>
		/// @brief Results from Get PIN command.
		/// </summary>
		public GetPinResults Results { get { return _results; } }

		#endregion

		/// <summary>
		/// @brief Initializes an instance of the GetPIN class.
		/// </summary>
		/// <param name="sasDevice">The device associated with this Get PIN command.</param>
		public GetPIN(SasDevice sasDevice, AuthorityUID authority)
		{
			_sd = sasDevice;
			_authority = authority;
		}

		public void PrintHeader()
		{
			_sd.ReportWindow.AppendLine();
			_sd.ReportWindow.AppendLine(string.Format("[Get {0}]", _authority.Name));
		}

		/// <summary>
		/// @brief Run command.
		/// </summary>
		public void Run()
		{
			// The lock is per instance and serialises Run on this object only.
			lock (_thisLock)
			{
				try
				{
					_results.Device = _sd;

					// The request uses the session's ComID, HSN and TSN, so without an open
					// session nothing is sent.
					if (!_sd.TCGState.HasOpenSession)
					{
						throw new ApplicationException("TCG :: No Open Session!");
					}

					// Package Get PIN packet to send to disk.
					var getPinPayload = new GetSid(_sd.TCGState.ComID, _authority, _sd.TCGState.HSN,
						_sd.TCGState.TSN).Pack(512);

					// Initialize a new ProtocolOut security protocol command w/ above packet.
					var spOut = new SecurityProtocolOut(SecurityProtocol.SECURITY_PROTOCOL_TCG01,
						_sd.TCGState.ComID, true, (uint)getPinPayload.Length);

					// Send the Get PIN packet.
					_sd.ExecuteCDB(spOut.GetBytes(), getPinPayload);

					// Catch an ILLEGAL REQUEST errors here.  At this point a Get_PIN
					// will throw this error - the only way to catch it is to do it here, then reroute the
					// SpIn command to return the ComPacket with the parsed results.
					var sense = new SenseData(_sd.StatusBuffer);
					// Any sense error ends the command with the sense as its status, except SK 04
					// / ASC 44 / ASCQ 00 / FRU 11. For that one the response is still read.
					if (sense.HasError && !(sense.SK == "04" && sense.ASC == "44"
						&& sense.ASCQ == "00" && sense.FRU == "11"))
					{
						_results.Status = sense;
					}
					else
					{
						// Device executed the command w/o unexpected sense errors - proceed to
						// check response packet for verification.

						// Create a new ProtocolIn security protocol command to check the results of the Get_PIN status.
						var spIn = new SecurityProtocolIn(SecurityProtocol.SECURITY_PROTOCOL_TCG01, _sd.TCGState.ComID,
							true, 512u);

						// Execute the Get_PIN status command.  This will return some payload with the results of the command.
						_sd.ExecuteCDB(spIn.GetBytes(), new byte[0], (int)spIn.AllocationLength);

						// Parsing the reply here means a malformed packet throws inside the try
						// and is recorded as Status.
						_results.GetSidResults = new GetSidResults(_sd.InBuffer);

						// A null PIN means the reply carried no usable value. Throwing skips the
						// TCGState update, so the stored PIN is left unchanged.
						if (_results.GetSidResults.PIN == null)
						{
							throw new ApplicationException("Invalid PIN!");
						}

						_pin = _results.GetSidResults.PIN;

						// These methods do nothing to the disk - they just store the PIN
						// for use by later commands in this session.
						if (_authority == AuthorityUID.SID)
						{
							// Only SID, BANDMASTER_0, BANDMASTER_1 and ERASEMASTER are stored. Any
							// other authority is read and printed but not kept. The SID PIN goes
							// into the MSID slot.
							_sd.TCGState.SetMSID(_pin);
						}
						else if (_authority == AuthorityUID.BANDMASTER_0)
						{
							_sd.TCGState.SetBandMaster0PIN(_pin);
						}
						else if (_authority == AuthorityUID.BANDMASTER_1)
						{
							_sd.TCGState.SetBandMaster1PIN(_pin);
						}
						else if (_authority == AuthorityUID.ERASEMASTER)
						{
							_sd.TCGState.SetEraseMasterPIN(_pin);
						}

						// Status 0 marks success, and only then is _pin printed.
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
					FormMain._MainForm.SetErrStatus("Get Request failed!");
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
					_sd.ReportWindow.AppendLine(ObsaTec.CustomClasses.Outputs.CommandDurationMessage(_results.Duration));
					_sd.ReportWindow.AppendLine();

					_sd.ReportWindow.AppendLine(new HexBufferString(((DataSubpacket)_results.GetSidResults.Packet.Subpacket).Payload,
						(int)((DataSubpacket)_results.GetSidResults.Packet.Subpacket).PayloadLength).ToString());

					// The PIN is printed on one line, as text from ByteArrayToASCII directly
					// followed by its hex from Unpack.ToHex, with no separator.
					_results.Device.ReportWindow.AppendLine(string.Format("{0,-30} = {1}{2}", "PIN",
						_pin.ByteArrayToASCII(0, _pin.Length),
						Unpack.ToHex(_pin, 0, _pin.Length, string.Empty)));

					// The colour follows the method status inside the reply.
					var msl = _results.GetSidResults.Packet.Subpacket.MethodStatusList.StatusCode;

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

					_results.Device.ReportWindow.AppendLine("---Get Request Complete!---");

					FormMain._FormDevices.UpdateDevice(_results.Device);
				}
			}
			catch (Exception ex)
			{
				ExceptionReporter.Print(ex, _sd);
			}
		}
	}
}
