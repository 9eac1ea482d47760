/*
 * Represents the supported device interfaces as a fixed set of instances rather than an enum, each
 * pairing a display name with a protocol identifier byte from ObsaTec.SAS.Types. Each instance
 * registers itself in static lookups as it is constructed. Explicit casts from byte or int use
 * these lookups to return the matching instance and throw InvalidCastException for unknown values.
 * Implicit conversions turn an instance back into its number or name.
 */
using System;
using System.Collections.Generic;
using static ObsaTec.SAS.Types;

namespace ObsaTec.Types
{
    public sealed class DeviceInterface
    {
        /// <summary>
        /// The lookups must be declared above the instance fields. Static initializers run in text
        /// order, so the dictionaries exist before the constructors add to them.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, DeviceInterface> keyInstance 
            = new System.Collections.Generic.Dictionary<string, DeviceInterface>();
        private static readonly System.Collections.Generic.Dictionary<byte, DeviceInterface> valInstance 
            = new System.Collections.Generic.Dictionary<byte, DeviceInterface>();

        public static readonly DeviceInterface SAS  = new DeviceInterface((byte)ProtocolIdentifier.SAS, "SAS");
        public static readonly DeviceInterface SATA = new DeviceInterface((byte)ProtocolIdentifier.ATA, "SATA");
        public static readonly DeviceInterface PCIE = new DeviceInterface((byte)ProtocolIdentifier.PCIE_SCSI, "PCIe");

        private readonly string _name;
        private readonly byte _value;

        private DeviceInterface(byte value, string name)
        {
            this._name = name;
            this._value = value;
            keyInstance[name] = this;
            valInstance[value] = this;
        }

        public override string ToString()
        {
            return _name;
        }

        public static explicit operator DeviceInterface(byte value)
        {
            DeviceInterface code;
            if (valInstance.TryGetValue(value, out code))
                return code;
            else
                throw new InvalidCastException();
        }

        public static explicit operator DeviceInterface(int value)
        {
            DeviceInterface code;
            // The int is cut to a byte first, so 256 looks up the same entry as 0.
            if (valInstance.TryGetValue((byte)value, out code))
                return code;
            else
                throw new InvalidCastException();
        }
        
        public static implicit operator int(DeviceInterface code)
        {
            return code._value;
        }

        public static implicit operator byte(DeviceInterface code)
        {
            return code._value;
        }

        public static implicit operator string(DeviceInterface code)
        {
            return code._name;
        }
    }
}
