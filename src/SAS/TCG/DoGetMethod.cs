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
	/// @brief Runs the Get<Method> command 
	/// </summary>
	public class DoGetMethod<InType, OutType> where InType : ComPacket where OutType : ComPacket
	{
		#region Private Members

		private SasDevice _sd;
		private InType _getRequest;
		private byte[] _pin;
		/// <summary>
		/// An empty column name selects OutType's (byte[]) constructor; otherwise the (byte[],
		/// string) constructor is used.
		/// </summary>
		private string _columnName;

		/// <summary>
		/// An instance of the <see cref="DoGetMethodResults"/> class.
		/// </summary>
		private readonly DoGetMethodResults<OutType> _results = new DoGetMethodResults<OutType>();

		/// <summary>
		/// @brief Lock object.
		/// @details This object is used when calling <see cref="Run()"/> from multiple threads.
		/// </summary>
		private readonly object _thisLock = new object();

		#endregion

		#region Properties

		/// <summary>
		/// @brief Results from GetMethod command.
		/// </summary>
		public DoGetMethodResults<OutType> Results { get { return _results; } }

		#endregion

		/// <summary>
		/// @brief Initializes an instance of the GetMethod class.
		/// </summary>
		/// <param name="sasDevice">The device associated with this command.</param>
		public DoGetMethod(SasDevice sasDevice, InType getRequest, string columnName)
		{
			_sd = sasDevice;
			_getRequest = getRequest;
			_columnName = columnName;
		}

		/// <summary>
		/// @brief Initializes an instance of the GetMethod class.
		/// </summary>
		/// <param name="sasDevice">The device associated with this command.</param>
		public DoGetMethod(SasDevice sasDevice, InType getRequest)
			: this(sasDevice, getRequest, string.Empty)
		{
		}

		public void PrintHeader()
		{
			_sd.ReportWindow.AppendLine();
			_sd.ReportWindow.AppendLine(string.Format("[Get {0}]", _getRequest.Name));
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

					// The request is sent inside the open session on the device, so without one
					// nothing is sent.
					if (!_sd.TCGState.HasOpenSession)
					{
						throw new ApplicationException("TCG :: No Open Session!");
					}

					// Package packet to send to disk.
					var requestPayload = _getRequest.Pack(512);

					// Initialize a new ProtocolOut security protocol command w/ above packet.
					var spOut = new SecurityProtocolOut(SecurityProtocol.SECURITY_PROTOCOL_TCG01,
						_sd.TCGState.ComID, true, (uint)requestPayload.Length);

					// Send the packet.
					_sd.ExecuteCDB(spOut.GetBytes(), requestPayload);

					// Catch an ILLEGAL REQUEST errors here.  At this point a Get/Set = FALSE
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
						// Device executed the Get command w/o unexpected sense errors - proceed to
						// check response packet for verification.

						// Create a new ProtocolIn security protocol command to check the results of the Get request.
						var spIn = new SecurityProtocolIn(SecurityProtocol.SECURITY_PROTOCOL_TCG01, _sd.TCGState.ComID,
							true, 512u);

						// Execute the Get status command.  This will return some payload with the results of the command.
						_sd.ExecuteCDB(spIn.GetBytes(), new byte[0], (int)spIn.AllocationLength);

						// Store the Get status command in the results object.
						if (string.IsNullOrEmpty(_columnName))
						{
							// Activator.CreateInstance picks the constructor by argument types at
							// run time. If OutType lacks a (byte[]) constructor, it throws here
							// and the exception becomes Status.
							_results.ReturnData =
								(OutType)Activator.CreateInstance(typeof(OutType), _sd.InBuffer);
						}
						else
						{
							// OutType needs a public (byte[], string) constructor for this path,
							// or the same run-time failure is recorded as Status.
							_results.ReturnData =
								(OutType)Activator.CreateInstance(typeof(OutType), _sd.InBuffer, _columnName);
						}

						// Status 0 marks success, and only then does PrintResults decode
						// ReturnData.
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

					// This assumes the reply holds a DataSubpacket. The hex dump covers only
					// PayloadLength bytes of the payload.
					_sd.ReportWindow.AppendLine(new HexBufferString(((DataSubpacket)_results.ReturnData.Packet.Subpacket).Payload,
						(int)((DataSubpacket)_results.ReturnData.Packet.Subpacket).PayloadLength).ToString());
					// The decoded view comes from OutType's own ToString.
					_results.Device.ReportWindow.AppendLine(_results.ReturnData.ToString());

					// The colour follows the method status inside the reply, not the transport
					// status.
					var msl = _results.ReturnData.Packet.Subpacket.MethodStatusList.StatusCode;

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
				// A failure while printing is reported to the window instead of reaching the
				// caller.
				ExceptionReporter.Print(ex, _sd);
			}
		}
	}
}
