/*
 * Defines the fixed set of sanitize actions a PCIe command can use. Each action carries a display
 * name, a code shown in headers and a value handed to the library as an erase mode. An explicit
 * conversion maps the general sanitize action enum onto these actions.
 */
using System;
using ObsaTec;
using sndk_interlib;

namespace ObsaTec.PCIe
{

	public class Types
	{

		public class PCIeSanitizeAction
		{
			public static readonly PCIeSanitizeAction USER_DATA_ERASE =
				new PCIeSanitizeAction(0x1, "Perform a sanitize user data erase operation.", 6);
			public static readonly PCIeSanitizeAction CRYPTO_ERASE =
				new PCIeSanitizeAction(0x2, "Perform a sanitize cryptographic erase operation.", 3);

			public readonly string name;
			public readonly byte value;
			public readonly byte essdLibValue;

			private PCIeSanitizeAction(byte value, string name, byte essdLibValue)
			{
				this.name = name;
				this.value = value;
				this.essdLibValue = essdLibValue;
			}

			public static explicit operator PCIeSanitizeAction(ObsaTec.Types.SanitizeAction value)
			{
				switch (value)
				{
					case ObsaTec.Types.SanitizeAction.USER_DATA_ERASE:
						return PCIeSanitizeAction.USER_DATA_ERASE;
					case ObsaTec.Types.SanitizeAction.CRYPTO_ERASE:
						return PCIeSanitizeAction.CRYPTO_ERASE;
					default:
						// Only the two defined actions convert; any other enum value throws.
						throw new InvalidCastException("Not a valid NVMe Sanitize Action!");
				}
			}

			public override string ToString()
			{
				return name;
			}
		}
	}
}
