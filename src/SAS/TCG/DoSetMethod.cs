namespace ObsaTec.SAS.TCG
{
	using System;
	using System.Drawing;
	using ObsaTec.CustomClasses;
	using ObsaTec.TCG;
	using ObsaTec.TCG.DataEncoding;
	using ObsaTec.ExceptionHandlers;
	using ObsaTec.Helpers;

	/// <summary>
	/// @brief Runs the Set<Method> command 
	/// </summary>
	public class DoSetMethod<InType, OutType> where InType : ComPacket where OutType : ComPacket
	{
		#region Private Members

		private SasDevice _sd;
		private InType _setRequest;
		/// <summary>
		/// This is filled only in PrintResults, by rebuilding the generic response as OutType. It
		/// stays null after Run alone.
		/// </summary>
		private OutType _setResults;

		/// <summary>
		/// An instance of the <see cref="DoSetMethodResults"/> class.
		/// </summary>
		private readonly DoSetMethodResults _results = new DoSetMethodResults();

		/// <summary>
		/// @brief Lock object.
		/// @details This object is used when calling <see cref="Run()"/> from multiple threads.
		/// </summary>
		private readonly object _thisLock = new object();

		#endregion

		#region Properties

		/// <summary>
		/// @brief Results from SetMethod command.
		/// </summary>
		public DoSetMethodResults Results { get { return _results; } }

		#endregion

		/// <summary>
		/// @brief Initializes an instance of the SetMethod class.
		/// </summary>
		/// <param name="sasDevice">The device associated with this command.</param>
		public DoSetMethod(SasDevice sasDevice, InType setRequest)
		{
			_sd = sasDevice;
			_setRequest = setRequest;
		}

		public void PrintHeader()
		{
			_sd.ReportWindow.AppendLine();
			_sd.ReportWindow.AppendLine(string.Format("[Set {0}]", _setRequest.Name));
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

					// Set travels inside the open session, so without one nothing is sent.
					if (!_sd.TCGState.HasOpenSession)
					{
						throw new ApplicationException("TCG :: No Open Session!");
					}

					// Package set packet to send to disk.
					var setPayload = _setRequest.Pack(512);

					// Initialize a new ProtocolOut security protocol command w/ above packet.
					var spOut = new SecurityProtocolOut(SecurityProtocol.SECURITY_PROTOCOL_TCG01,
						_sd.TCGState.ComID, true, (uint)setPayload.Length);

					// Send the packet.
					_sd.ExecuteCDB(spOut.GetBytes(), setPayload);

					// Catch an ILLEGAL REQUEST errors here.  At this point a Set = FALSE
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
						// Device executed the Set command w/o unexpected sense errors - proceed to
						// check response packet for verification.

						// Create a new ProtocolIn security protocol command to check the results of the Set request.
						var spIn = new SecurityProtocolIn(SecurityProtocol.SECURITY_PROTOCOL_TCG01, _sd.TCGState.ComID,
							true, 512u);

						// Execute the Set status command.  This will return some payload with the results of the command.
						_sd.ExecuteCDB(spIn.GetBytes(), new byte[0], (int)spIn.AllocationLength);

						// Store the Set status command in the results object.
						_results.SetResultsData = new ComPacket(_sd.InBuffer);

						// Status 0 means the response was read. The method status inside it is
						// checked only when printing.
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
					_sd.ReportWindow.AppendLine(ObsaTec.CustomClasses.Outputs.CommandDurationMessage(
						_results.Duration));
					_sd.ReportWindow.AppendLine();

					// This assumes the reply holds a DataSubpacket and dumps PayloadLength bytes
					// of its payload.
					_sd.ReportWindow.AppendLine(new HexBufferString(((DataSubpacket)_results.SetResultsData.Packet.Subpacket).Payload,
						(int)((DataSubpacket)_results.SetResultsData.Packet.Subpacket).PayloadLength).ToString());

					// Pack this into the return object.
					_setResults = (OutType)Activator.CreateInstance(typeof(OutType),
						_results.SetResultsData.Pack());

					// The status is read from the OutType copy built from SetResultsData.Pack().
					// OutType therefore needs a constructor taking that packed form, or this
					// throws into the catch below.
					var msl = _setResults.Packet.Subpacket.MethodStatusList.StatusCode;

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
				// A failure while printing is reported to the window instead of reaching the
				// caller.
				ExceptionReporter.Print(ex, _sd);
			}
		}
	}
}
