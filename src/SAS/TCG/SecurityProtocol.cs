using System;
using System.Collections.Generic;

namespace ObsaTec.SAS.TCG
{
	/// <summary>
	/// SPC-4, Table 147
	/// </summary>
	/// <remarks>
	/// This class has the same mechanics as <see cref="Enum"/>
	/// which is suitable if you require a fixed number of
	/// "tokens".  The advantages to implementing it this
	/// way are the ability to easily add new tokens and
	/// the ability to "pass" a token more descriptively
	/// than just an integer.
	/// </remarks>
	public sealed class SecurityProtocol
	{
		// Declared before the tokens: each token registers itself in them as it is created.
		private static readonly Dictionary<string, SecurityProtocol> keyInstance =
			new Dictionary<string, SecurityProtocol>();

		private static readonly Dictionary<byte, SecurityProtocol> valInstance =
			new Dictionary<byte, SecurityProtocol>();

		public static readonly SecurityProtocol SECURITY_PROTOCOL_INFORMATION = new SecurityProtocol(0x00, "Security protocol information");
		public static readonly SecurityProtocol SECURITY_PROTOCOL_TCG01 = new SecurityProtocol(0x01, "Defined by TCG");
		/// <summary>
		/// Three tokens share the name "Defined by TCG", so in keyInstance the later registration
		/// replaces the earlier one.
		/// </summary>
		public static readonly SecurityProtocol SECURITY_PROTOCOL_TCT02 = new SecurityProtocol(0x02, "Defined by TCG");
		public static readonly SecurityProtocol SECURITY_PROTOCOL_TCG06 = new SecurityProtocol(0x06, "Defined by TCG");
		public static readonly SecurityProtocol CBCS = new SecurityProtocol(0x07, "CbCS");
		public static readonly SecurityProtocol TAPE_DATA_ENCRYPTION = new SecurityProtocol(0x20, "Tape Data Encryption");
		public static readonly SecurityProtocol DATA_ENCRYPTION_CONFIG = new SecurityProtocol(0x21, "Data Encryption Configuration");
		public static readonly SecurityProtocol SA_CREATION_CAPABILITIES = new SecurityProtocol(0x40, "SA Creation Capabilities");
		public static readonly SecurityProtocol IKEV2_SCSI = new SecurityProtocol(0x41, "IKEv2-SCSI");
		public static readonly SecurityProtocol JEDEC_UFS = new SecurityProtocol(0xEC, "JEDEC Universal Flash Storage");
		public static readonly SecurityProtocol SDCARD_TRUSTED_FLASH_SSS = new SecurityProtocol(0xED, "SDcard TrustedFlash Security Systems Specification 1.1.3");

		//Authentication in Host Attachments of Transient Storage Devices, Version 1.0
		//Technical Committee T3/Project 1667-D
		public static readonly SecurityProtocol TRANSIENT_SD_AUTHENTICATION = new SecurityProtocol(0xEE, "Authentication in Host Attachments of Transient Storage Devices");

		//JEDEC Standard, ATA Device Server Password Security, JESD215, JULY 2011
		public static readonly SecurityProtocol ATA_DEVICE_SERVER_PWD = new SecurityProtocol(0xEF, "ATA Device Server Password");

		#region Converters-

		/// <summary>
		/// Lookup is by byte value only. A value with no registered token throws
		/// InvalidCastException.
		/// </summary>
		public static explicit operator SecurityProtocol(byte value)
		{
			SecurityProtocol securityProtocol;
			if (valInstance.TryGetValue(value, out securityProtocol))
			{
				return securityProtocol;
			}
			throw new InvalidCastException();
		}

		public static explicit operator SecurityProtocol(int value)
		{
			SecurityProtocol securityProtocol;
			// The int is cut to its low byte first, so 0x101 looks up 0x01.
			if (valInstance.TryGetValue((byte)value, out securityProtocol))
			{
				return securityProtocol;
			}
			throw new InvalidCastException();
		}

		/// <summary>
		/// These implicit conversions let a token be passed where a byte, int or string is
		/// expected, as the CDB builders do with (byte)sp. A null token throws.
		/// </summary>
		public static implicit operator int(SecurityProtocol code)
		{
			return code._value;
		}

		public static implicit operator byte(SecurityProtocol code)
		{
			return code._value;
		}

		public static implicit operator string(SecurityProtocol code)
		{
			return code._name;
		}
	
		#endregion

		public override string ToString()
		{
			return _name;
		}

		private readonly string _name;
		private readonly byte _value;


		/// <summary>
		/// Every token registers itself under both its name and its value. A repeated name or value
		/// overwrites the earlier entry.
		/// </summary>
		private SecurityProtocol(byte value, string name)
		{
			this._name = name;
			this._value = value;
			keyInstance[name] = this;
			valInstance[value] = this;
		}
	}
}
