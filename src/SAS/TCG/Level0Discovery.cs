/*
 * Runs TCG Level 0 Discovery on a SAS device and parses the reply into feature descriptors. Run
 * sends SECURITY PROTOCOL IN for protocol 1 with the Level 0 Discovery code.
 * Level0DiscoveryReturnData then splits the buffer into a 48-byte header followed by a run of
 * descriptors. From the Locking and Enterprise descriptors, Run copies locking support, media
 * encryption and the base ComID into TCGState, where later commands such as Start Session read
 * them. PrintResults reports whatever outcome Results.Status records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObsaTec.CustomClasses;
using ObsaTec.Helpers;

namespace ObsaTec.SAS.TCG
{
	public class Level0Discovery
	{
		private SasDevice _sd;
		private readonly object _thisLock = new object();
		private Level0DiscoveryResults _results = new Level0DiscoveryResults();
		public ObsaTec.SAS.TCG.Level0DiscoveryResults Results { get { return _results; } }

		public Level0Discovery(SasDevice sasDevice)
		{
			_sd = sasDevice;
		}

		public void PrintHeader()
		{
			_sd.ReportWindow.AppendLine();
			_sd.ReportWindow.AppendLine("[Level 0 Discovery]");
		}

		public void Run()
		{
			lock (_thisLock)
			{
				try
				{
					this._results.Device = _sd;

					// An allocation length of 512 with INC_512 set puts 1 in the CDB's allocation
					// length field, so one 512-byte block is requested.
					var sec0 = new SecurityProtocolIn(SecurityProtocol.SECURITY_PROTOCOL_TCG01, (ushort)SecurityProtocolSpecific.LEVEL0_DISCOVERY, true, 512);
					_sd.ExecuteCDB(sec0.GetBytes(), new byte[0], (int)sec0.AllocationLength);
					this._results.Duration = _sd.CommandDuration;
					var resStatus = new ObsaTec.SAS.SenseData(_sd.StatusBuffer);

					// A device error marks TCG as unsupported, and ReturnData is never built.
					if (resStatus.HasError)
					{
						this._results.Status = resStatus;
						this._sd.TCGState.IsSupported = false;
					}
					else
					{
						// IsSupported is set before parsing, so it stays true even when a
						// descriptor check below throws and the exception becomes Status.
						this._sd.TCGState.IsSupported = true; // Support indicates Level 0 Discovery Success

						// Save the response to a state variable
						this._results.ReturnData = new Level0DiscoveryReturnData(_sd.InBuffer);

						// Check for & save Locking Feature Descriptor
						if (!this._results.ReturnData.Features.Any(f => f.FeatureCode == (ushort)FeatureDescriptor.Codes.Locking))
							throw new ApplicationException("No Locking Feature Found!");
						// First returns the descriptor that Any just confirmed. The cast holds
						// because the parser builds a LockingFeature for this code.
						LockingFeature lockFeat = (LockingFeature)this._results.ReturnData.Features.First(f => f.FeatureCode == (ushort)FeatureDescriptor.Codes.Locking);
						this._sd.TCGState.IsLockingSupported = lockFeat.LockingSupported;
						this._sd.TCGState.HasMediaEncryption = lockFeat.MediaEncryption;

						// Check for & save Enterprise Feature Descriptor
						if (!this._results.ReturnData.Features.Any(f => f.FeatureCode == (ushort)FeatureDescriptor.Codes.Enterprise))
							throw new ApplicationException("No Enterprise Feature Found!");
						EnterpriseFeature entFeat = (EnterpriseFeature)this._results.ReturnData.Features.First(f => f.FeatureCode == (ushort)FeatureDescriptor.Codes.Enterprise);
						// This ComID is the one Start Session sends its OUT and IN commands to.
						this._sd.TCGState.ComID = entFeat.BaseComID;

						this._results.Status = 0;
					}
				}
				catch (Exception ex) { this._results.Status = ex; }
			}
		}

		public void PrintResults()
		{
			try
			{
				// Errors are reported by the type of Status and end the method; on success, the
				// duration is printed and then the parsed features.
				if (_results.Status == null) FormMain._MainForm.SetErrStatus("Level 0 Discovery failed!");
				if (_results.Status is Exception) { ObsaTec.ExceptionHandlers.ExceptionReporter.Print((Exception)_results.Status, _results.Device, false); return; }
				if (_results.Status is ObsaTec.SAS.SenseData)
				{ _sd.ReportWindow.AppendDeviceError((ObsaTec.SAS.SenseData)_results.Status); return; }
				if (_results.Status is ObsaTec.SATA.AtaError)
				{ _sd.ReportWindow.AppendDeviceError((ObsaTec.SATA.AtaError)_results.Status); return; }

				_sd.ReportWindow.AppendLine(ObsaTec.CustomClasses.Outputs.CommandDurationMessage(this._results.Duration));
				_sd.ReportWindow.AppendLine();
				if (_results.ReturnData != null)
				{
					_sd.ReportWindow.AppendLine(this._results.ReturnData.ToString());
				}
				this._results.Device.ReportWindow.AppendLine("---Level 0 Discovery Complete!---");
				FormMain._FormDevices.UpdateDevice(this._results.Device);
			}
			catch (Exception ex) { ObsaTec.ExceptionHandlers.ExceptionReporter.Print(ex, _sd, false); }
		}
	}

	public class Level0DiscoveryResults : GenericCommandResults
	{
		#region Properties
		
		public Level0DiscoveryReturnData ReturnData { get; set; }

		#endregion
	
		public Level0DiscoveryResults() : base() { }
	}

	/// <summary>
	/// See TCG Storage Interface Interactions Specification (TCG-SIIS) § 3.3.1.2
	/// </summary>
	public class Level0DiscoveryHeader
	{
		/// <summary>
		/// Fixed header size: a 4-byte length, a 4-byte version, 8 reserved bytes and 32 vendor
		/// bytes. Descriptors start at this offset.
		/// </summary>
		public const int HEADER_LENGTH = 48;
		
		#region Properties

		public uint ParameterDataLength { get; set; }
		public uint DataStructureVersion { get; set; }
		public byte[] Reserved { get; set; }
		public byte[] VendorSpecific { get; set; }
		/// <summary>
		/// Length of the Feature Descriptor(s), in bytes.
		/// This is the length of the feature-specific data and does not include the reserved
		/// or vendor-specific regions.
		/// <para>== ParameterDataLength + 4 - HEADER_LENGTH</para>
		/// </summary>
		public int FeatureDataLength { get; set; }

		#endregion

		public Level0DiscoveryHeader(byte[] data)
		{
			this._Parse(data);
		}

		private void _Parse(byte[] data)
		{
			this.ParameterDataLength = Unpack.ToUInt32(data, 0);
			this.DataStructureVersion = Unpack.ToUInt32(data, 4);
			Reserved = data.Skip(8).Take(8).ToArray();
			VendorSpecific = data.Skip(16).Take(32).ToArray();

			// ParameterDataLength counts the bytes after its own 4-byte field. For example, 156
			// gives 156 + 4 - 48 = 112 bytes of descriptors. A value below 44 makes the result
			// negative, and then no descriptors are parsed.
			this.FeatureDataLength = (int)this.ParameterDataLength + 4 - HEADER_LENGTH;
		}

		public override string ToString()
		{
			return base.ToString();
		}
	}

	public class Level0DiscoveryReturnData
	{
		#region Properties
		
		public Level0DiscoveryHeader Header { get; set; }
		public FeatureDescriptor[] Features { get; set; }

		#endregion
	
		public Level0DiscoveryReturnData(byte[] data)
		{
			this.Header = new Level0DiscoveryHeader(data);

			List<ObsaTec.SAS.TCG.FeatureDescriptor> features = new List<ObsaTec.SAS.TCG.FeatureDescriptor>();

			// Copies only the descriptor region. Take stops at the end of the buffer if the header
			// claims more bytes than were returned.
			byte[] featurePayload = data.Skip(Level0DiscoveryHeader.HEADER_LENGTH).Take(this.Header.FeatureDataLength).ToArray();
			int offset = 0;
			while (offset < this.Header.FeatureDataLength)
			{
				// Each descriptor is parsed from a copy of the payload starting at its offset,
				// then rewrapped as its specific type when the code is known.
				FeatureDescriptor tempFeatures = new FeatureDescriptor(featurePayload.Skip(offset).ToArray());
				switch (tempFeatures.FeatureCode)
				{
					case (ushort)FeatureDescriptor.Codes.TPer:
						features.Add(new TPerFeature(tempFeatures));
						break;
					case (ushort)FeatureDescriptor.Codes.Locking:
						features.Add(new LockingFeature(tempFeatures));
						break;
					case (ushort)FeatureDescriptor.Codes.Enterprise:
						features.Add(new EnterpriseFeature(tempFeatures));
						break;
					default:
						// An unrecognized feature code is skipped by its length below.
						break;
				}
				// Each descriptor has a 4-byte header before its Length bytes of data, so a Length
				// of 12 moves the offset by 16.
				offset += tempFeatures.Length + 4;
			}

			this.Features = features.ToArray();
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// Each feature is written on its own line, with known subclasses cast to their own
			// type before ToString.
			foreach (var f in this.Features)
			{
				if (f is TPerFeature)
					sb.AppendLine(((TPerFeature)f).ToString());
				else if (f is LockingFeature)
					sb.AppendLine(((LockingFeature)f).ToString());
				else if (f is EnterpriseFeature)
					sb.AppendLine(((EnterpriseFeature)f).ToString());
				else
					sb.AppendLine(f.ToString());
			}

			return sb.ToString();
		}
	
	}
}
