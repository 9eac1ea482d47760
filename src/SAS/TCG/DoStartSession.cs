/*
 * Opens a TCG session on a SAS device. Run sends a Start Session payload with SECURITY PROTOCOL
 * OUT, reads the Sync Session reply with SECURITY PROTOCOL IN, and on SUCCESS stores the host and
 * SP session numbers in the device's TCGState. Both commands use TCGState.ComID, which
 * Level0Discovery fills, so discovery must run first. Results.Status holds the outcome: 0 once
 * both transfers finish, or the sense data or exception that stopped them. PrintHeader and
 * PrintResults then write the report.
 */
using System;
using System.Drawing;
using System.Text;
using ObsaTec.CustomClasses;
using ObsaTec.TCG;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.SAS.TCG
{
	public class DoStartSession
	{
		private SasDevice _sd;
		public StartSessionResults Results { get { return _results; } }
		/// <summary>
		/// Serializes Run calls on this instance; PrintResults does not take it.
		/// </summary>
		private readonly object _thisLock = new object();
		private StartSessionResults _results = new StartSessionResults();
		private SecurityProviderUID _spuid;

		public DoStartSession(SasDevice sasDevice, SecurityProviderUID spuid)
		{
			_sd = sasDevice;
			_spuid = spuid;
		}

		public void PrintHeader()
		{
			this._sd.ReportWindow.AppendLine();
			this._sd.ReportWindow.AppendLine(String.Format("[Start Session to {0}]", _spuid.Name));
		}
		
		public void Run()
		{
			lock (_thisLock)
			{
				try
				{
					this._results.Device = this._sd;

					// Pack is given 512, and the OUT CDB is built with INC_512 set, so its
					// transfer length field holds the payload length divided by 512; for example,
					// 512 bytes gives 1.
					byte[] cmdData = new StartSession(this._sd.TCGState.ComID, _spuid).Pack(512);
					var outCmd = new SecurityProtocolOut(SecurityProtocol.SECURITY_PROTOCOL_TCG01, this._sd.TCGState.ComID, true, (uint)cmdData.Length);
					_sd.ExecuteCDB(outCmd.GetBytes(), cmdData, 0);
					this._results.Duration = this._sd.CommandDuration;

					var resStatus = new ObsaTec.SAS.SenseData(_sd.StatusBuffer);
					// Any device error stops the exchange and is kept as Status, except the one
					// sense combination tested here, which is let through so the reply is still
					// read.
					if (resStatus.HasError &&
						!(resStatus.SK == "04" && resStatus.ASC == "44" && resStatus.ASCQ == "00" && resStatus.FRU == "11"))
					{
						this._results.Status = resStatus;
						return;
					}

					// Reads up to 512 bytes of reply on the same ComID, and InBuffer is parsed as
					// the Sync Session response.
					var inCmd = new SecurityProtocolIn(SecurityProtocol.SECURITY_PROTOCOL_TCG01, this._sd.TCGState.ComID, true, 512);
					_sd.ExecuteCDB(inCmd.GetBytes(), new byte[0], (int)inCmd.AllocationLength);
					this._results.SyncSessionResponse = new SyncSession(this._sd.InBuffer);

					// The session numbers are kept for later commands. HasOpenSession is set
					// only when the method status is SUCCESS; that status is shown in PrintResults.
					if (this._results.SyncSessionResponse.Packet.Subpacket.MethodStatusList.StatusCode == MethodStatusCode.SUCCESS)
					{
						this._sd.TCGState.HSN = this._results.SyncSessionResponse.HostSessionID;
						this._sd.TCGState.TSN = this._results.SyncSessionResponse.SPSessionID;
						this._sd.TCGState.HasOpenSession = true;
					}

					// Status 0 means both transfers ran, even when the method status was not
					// SUCCESS.
					this._results.Status = 0;
				}
				catch (Exception ex) { this._results.Status = ex; }
			}
		}

		public void PrintResults()
		{
			try
			{
				// A null Status only flags the main form. The checks below choose the report by
				// the type of Status and return after printing any error.
				if (_results.Status == null) FormMain._MainForm.SetErrStatus("Start Session failed!");
				if (_results.Status is Exception) { ObsaTec.ExceptionHandlers.ExceptionReporter.Print((Exception)_results.Status, _results.Device, false); return; }
				if (_results.Status is ObsaTec.SAS.SenseData)
				{ _sd.ReportWindow.AppendDeviceError((ObsaTec.SAS.SenseData)_results.Status); return; }
				if (_results.Status is ObsaTec.SATA.AtaError)
				{ _sd.ReportWindow.AppendDeviceError((ObsaTec.SATA.AtaError)_results.Status); return; }

				_sd.ReportWindow.AppendLine(ObsaTec.CustomClasses.Outputs.CommandDurationMessage(this._results.Duration));
				_sd.ReportWindow.AppendLine();

				// Both session IDs are printed as unseparated hex and are taken from the reply
				// even when the status printed below is not SUCCESS.
				string hsnHex = ObsaTec.Helpers.Unpack.ToHex(this._results.SyncSessionResponse.HostSessionID, 0, this._results.SyncSessionResponse.HostSessionID.Length, string.Empty, false);
				string tsnHex = ObsaTec.Helpers.Unpack.ToHex(this._results.SyncSessionResponse.SPSessionID, 0, this._results.SyncSessionResponse.SPSessionID.Length, string.Empty, false);

				this._results.Device.ReportWindow.AppendLine(String.Format("{0,-30} = {1}h", "Host Session ID", hsnHex));
				this._results.Device.ReportWindow.AppendLine(String.Format("{0,-30} = {1}h", "SP Session ID", tsnHex));
				if (this._results.SyncSessionResponse.Packet.Subpacket.MethodStatusList.StatusCode == MethodStatusCode.SUCCESS)
					this._sd.ReportWindow.AppendText(String.Format("Status = {0}{1}",
						this._results.SyncSessionResponse.Packet.Subpacket.MethodStatusList.StatusCode.Name, Environment.NewLine), FontStyle.Bold, Color.Green);
				else
					this._sd.ReportWindow.AppendText(String.Format("Status = {0}{1}",
						this._results.SyncSessionResponse.Packet.Subpacket.MethodStatusList.StatusCode.Name, Environment.NewLine), FontStyle.Bold, Color.Red);

				this._results.Device.ReportWindow.AppendLine("---Start Session Complete!---");
				FormMain._FormDevices.UpdateDevice(this._results.Device);
			}
			catch (Exception ex) { ObsaTec.ExceptionHandlers.ExceptionReporter.Print(ex, _sd, false); }
		}
	}

	public class StartSessionResults : GenericCommandResults
	{
		#region Properties

		public SyncSession SyncSessionResponse { get; set; }

		#endregion

		public StartSessionResults() : base() { }
	}
}
