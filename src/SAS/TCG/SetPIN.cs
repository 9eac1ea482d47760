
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
	/// @brief Runs the Set New PIN command for an authority
	/// </summary>
	public class SetPIN
	{
		#region Private Members

		private SasDevice _sd;
		private AuthorityUID _authority;
		/// <summary>
		/// This is the new PIN. It is sent to the device and stored in TCGState only after the
		/// reply reports success.
		/// </summary>
		private byte[] _pin;

		/// <summary>
		/// An instance of the <see cref="SetPINResults"/> class.
		/// </summary>
		private readonly SetPINResults _results = new SetPINResults();

		/// <summary>
		/// @brief Lock object.
		/// @details This object is used when calling <see cref="Run()"/> from multiple threads.
		/// </summary>
		private readonly object _thisLock = new object();

		#endregion

		#region Properties

		/// <summary>
		/// @brief Results from the Set New PIN command.
		/// </summary>
		public SetPINResults Results { get { return _results; } }

		#endregion

		/// <summary>
		/// @brief Initializes an instance of the SetPIN class.
		/// </summary>
		/// <param name="sasDevice">The device associated with this Set PIN command.</param>
		public SetPIN(SasDevice sasDevice, AuthorityUID authority, byte[] newPin)
		{
			_sd = sasDevice;
			_authority = authority;
			_pin = newPin;
		}

		public void PrintHeader()
		{
			_sd.ReportWindow.AppendLine();
			_sd.ReportWindow.AppendLine(string.Format("[Set {0}]", _authority.Name));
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

					// The packet carries the session's ComID, HSN and TSN, so without an open
					// session nothing is sent.
					if (!_sd.TCGState.HasOpenSession)
					{
						throw new ApplicationException("TCG :: No Open Session!");
					}

					// Package Set PIN packet to send to disk.
					var setPinPayload = new SetNewSID(_sd.TCGState.ComID, _authority, _sd.TCGState.HSN, _sd.TCGState.TSN, _pin).Pack(512);

					// Initialize a new ProtocolOut security protocol command w/ above packet.
					var spOut = new SecurityProtocolOut(SecurityProtocol.SECURITY_PROTOCOL_TCG01,
						_sd.TCGState.ComID, true, (uint)setPinPayload.Length);

					// Send the Set PIN packet.
					_sd.ExecuteCDB(spOut.GetBytes(), setPinPayload);

					// Catch an ILLEGAL REQUEST errors here.  At this point a Set_New_PIN will
					// throw this error - the only way to catch it is to do it here, then reroute the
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

						// Create a new ProtocolIn security protocol command to check the results of the Set_New_PIN status.
						var spIn = new SecurityProtocolIn(SecurityProtocol.SECURITY_PROTOCOL_TCG01, _sd.TCGState.ComID,
							true, 512u);

						// Execute the Set_New_PIN status command.  This will return some payload with the results of the command.
						_sd.ExecuteCDB(spIn.GetBytes(), new byte[0], (int)spIn.AllocationLength);

						// Store the Set status command in the results object.
						_results.SetResponse = new SetMethodResults(_sd.InBuffer);

						// TCGState changes only when the reply's status is true. A refused change
						// leaves the old PIN in place for later commands in the session.
						if (_results.SetResponse.Status)
						{
							// Enable use of new PIN in the remaining commands of this session.  Authority set is referenced
							// by Get_PIN and Set_New_PIN commands.
							if (_authority == AuthorityUID.SID)
							{
								// The SID PIN goes into the MSID slot, the same slot GetPIN fills
								// for SID.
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
							_results.Status = 0;
						}
						else
						{
							// Throwing routes the failure into the catch, so Status becomes this
							// exception and TCGState stays unchanged.
							throw new ApplicationException("Failed to change PIN!");
						}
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
					FormMain._MainForm.SetErrStatus("Set Request failed!");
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

					_sd.ReportWindow.AppendLine(new HexBufferString(((DataSubpacket)_results.SetResponse.Packet.Subpacket).Payload,
						(int)((DataSubpacket)_results.SetResponse.Packet.Subpacket).PayloadLength).ToString());

					// This prints the PIN as sent, not a value read back from the device.
					_results.Device.ReportWindow.AppendLine(string.Format("{0,-30} = {1}{2}", "PIN",
						_pin.ByteArrayToASCII(0, _pin.Length),
						Unpack.ToHex(_pin, 0, _pin.Length, string.Empty)));

					// The colour follows the method status inside the reply.
					var msl = _results.SetResponse.Packet.Subpacket.MethodStatusList.StatusCode;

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

					_results.Device.ReportWindow.AppendLine("---Set Request Complete!---");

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
