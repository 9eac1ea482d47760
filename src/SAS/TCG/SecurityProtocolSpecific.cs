/*
 * Defines named SECURITY PROTOCOL SPECIFIC values as a closed set of static tokens, each pairing a
 * 16-bit value with a display name and the security protocol it belongs to. As the static fields
 * initialize, each token registers itself in the lookup tables by name and by value. Explicit
 * casts from ushort or int look a value up there and throw InvalidCastException when it is absent.
 * Implicit casts turn a token back into its number or name, which is how Level0Discovery puts
 * LEVEL0_DISCOVERY into its CDB.
 */
using System;
using System.Collections.Generic;

namespace ObsaTec.SAS.TCG
{
	public sealed class SecurityProtocolSpecific
	{
		// Declared before the tokens: each token registers itself in them as it is created.
		private static readonly Dictionary<string, SecurityProtocolSpecific> keyInstance =
			new Dictionary<string, SecurityProtocolSpecific>();

		private static readonly Dictionary<ushort, SecurityProtocolSpecific> valInstance =
			new Dictionary<ushort, SecurityProtocolSpecific>();

		#region Definitions
		public static readonly SecurityProtocolSpecific SUPPORTED_SECURITY_PROTOCOLS = new SecurityProtocolSpecific((byte)0x00, "Supported security protocol list", SecurityProtocol.SECURITY_PROTOCOL_INFORMATION);
		public static readonly SecurityProtocolSpecific CERTIFICATE_DATA = new SecurityProtocolSpecific((byte)0x01, "Certificate data", SecurityProtocol.SECURITY_PROTOCOL_INFORMATION);
		public static readonly SecurityProtocolSpecific SECURITY_COMPLIANCE_INFO = new SecurityProtocolSpecific((byte)0x02, "Security compliance information", SecurityProtocol.SECURITY_PROTOCOL_INFORMATION);

		public static readonly SecurityProtocolSpecific LEVEL0_DISCOVERY = new SecurityProtocolSpecific((byte)0x01, "Level 0 Discovery", SecurityProtocol.SECURITY_PROTOCOL_TCG01);

		#endregion

		#region Converters

		/// <summary>
		/// The lookup uses the value alone, so the protocol plays no part.
		/// </summary>
		public static explicit operator SecurityProtocolSpecific(ushort value)
		{
			SecurityProtocolSpecific securityProtocolSpecific;
			if (valInstance.TryGetValue(value, out securityProtocolSpecific))
			{
				return securityProtocolSpecific;
			}
			throw new InvalidCastException();
		}

		/// <summary>
		/// The int is truncated to 16 bits before the lookup, so 0x10001 is looked up as 0x0001.
		/// </summary>
		public static explicit operator SecurityProtocolSpecific(int value)
		{
			SecurityProtocolSpecific securityProtocolSpecific;
			if (valInstance.TryGetValue((ushort)value, out securityProtocolSpecific))
			{
				return securityProtocolSpecific;
			}
			throw new InvalidCastException();
		}

		public static implicit operator int(SecurityProtocolSpecific code)
		{
			return code._value;
		}

		public static implicit operator ushort(SecurityProtocolSpecific code)
		{
			return code._value;
		}

		public static implicit operator string(SecurityProtocolSpecific code)
		{
			return code._name;
		}

		#endregion

		public override string ToString()
		{
			return _name;
		}

		private readonly string _name;
		private readonly ushort _value;

		private readonly byte _sp;


		private SecurityProtocolSpecific(byte value, string name, SecurityProtocol sp)
		{
			this._name = name;
			this._value = value;
			// The protocol is stored as its byte code through SecurityProtocol's implicit
			// conversion.
			this._sp = sp;
			keyInstance[name] = this;
			valInstance[value] = this;
		}

		public SecurityProtocolSpecific(bool isSecProtIn, SecurityProtocol sp)
		{

		}
	}
}
