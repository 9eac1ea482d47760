/*
 * Defines two closed sets of SATA codes as classes with a fixed list of static instances, each
 * pairing a numeric code with a description. Explicit conversion operators find an instance from
 * its code and throw InvalidCastException for unknown codes. Implicit operators turn an instance
 * back into its number or its description, so an instance can be passed where the raw value is
 * expected.
 */
using System;
using System.Collections.Generic;

namespace ObsaTec.SATA
{
    public static class Types
    {
        /// <summary>
        /// Five sanitize actions paired with their SATA codes, exposed through the shared
        /// ISanitizeAction interface.
        /// </summary>
        public sealed class SanitizeAction : ObsaTec.Types.ISanitizeAction
        {
            private static readonly Dictionary<string, SanitizeAction> keyInstance
                = new Dictionary<string, SanitizeAction>();

            /// <summary>
            /// Declared before the instances so both tables exist when the constructors register
            /// into them.
            /// </summary>
            private static readonly Dictionary<ushort, SanitizeAction> valInstance
                = new Dictionary<ushort, SanitizeAction>();

            public static readonly SanitizeAction OVERWRITE = new SanitizeAction(0x0014, "Perform a sanitize overwrite operation.");
            public static readonly SanitizeAction BLOCK_ERASE = new SanitizeAction(0x0012, "Perform a sanitize block erase operation.");
            public static readonly SanitizeAction CRYPTO_ERASE = new SanitizeAction(0x0011, "Perform a sanitize cryptographic erase operation.");
            public static readonly SanitizeAction STATUS = new SanitizeAction(0x0000, "Return information about the current or previous completed operation.");
            public static readonly SanitizeAction FREEZE_LOCK = new SanitizeAction(0x0020, "Set the device to the Sanitize Frozen state.");

            private readonly string _name;
            private readonly ushort _value;
            private SanitizeAction(ushort value, string name)
            {
                _name = name;
                _value = value;
                keyInstance[name] = this;
                valInstance[value] = this;
            }

            public override string ToString() { return _name; }

            /// <summary>
            /// Maps each of the five general SanitizeAction values to the SATA instance of the same
            /// name. Any other value throws InvalidCastException with a message.
            /// </summary>
            public static explicit operator SanitizeAction(ObsaTec.Types.SanitizeAction value)
            {
                switch (value)
                {
                    case ObsaTec.Types.SanitizeAction.BLOCK_ERASE: return BLOCK_ERASE;
                    case ObsaTec.Types.SanitizeAction.CRYPTO_ERASE: return CRYPTO_ERASE;
                    case ObsaTec.Types.SanitizeAction.OVERWRITE: return OVERWRITE;
                    case ObsaTec.Types.SanitizeAction.STATUS: return STATUS;
                    case ObsaTec.Types.SanitizeAction.FREEZE_LOCK: return FREEZE_LOCK;
                    default:
                        throw new InvalidCastException("Not a valid SATA Sanitize Action!");
                }
            }

            public static explicit operator SanitizeAction(ushort value)
            {
                SanitizeAction result;
                if (valInstance.TryGetValue(value, out result))
                    return result;
                throw new InvalidCastException();
            }

            /// <summary>
            /// The int is truncated to 16 bits before lookup, so 0x10014 finds OVERWRITE (0x0014)
            /// just as 0x14 does.
            /// </summary>
            public static explicit operator SanitizeAction(int value)
            {
                SanitizeAction result;
                if (valInstance.TryGetValue((ushort)value, out result))
                    return result;
                throw new InvalidCastException();
            }

            /// <summary>
            /// These let an instance stand in for its code or its description; converting a null
            /// instance throws NullReferenceException.
            /// </summary>
            public static implicit operator int(SanitizeAction code) { return (int)code._value; }
            public static implicit operator ushort(SanitizeAction code) { return code._value; }
            public static implicit operator string(SanitizeAction code) { return code._name; }
        }

        /// <summary>
        /// Reported nominal form factor codes 00h to 05h, paired with their sizes.
        /// </summary>
        public sealed class NominalFormFactor
        {
            private static readonly Dictionary<string, NominalFormFactor> keyInstance
                = new Dictionary<string, NominalFormFactor>();

            private static readonly Dictionary<byte, NominalFormFactor> valInstance
                = new Dictionary<byte, NominalFormFactor>();

            public static readonly NominalFormFactor NOT_REPORTED = new NominalFormFactor(0x00, "Nominal form factor is not reported");
            public static readonly NominalFormFactor FF525 = new NominalFormFactor(0x01, "5.25 inch");
            public static readonly NominalFormFactor FF350 = new NominalFormFactor(0x02, "3.5 inch");
            public static readonly NominalFormFactor FF250 = new NominalFormFactor(0x03, "2.5 inch");
            public static readonly NominalFormFactor FF180 = new NominalFormFactor(0x04, "1.8 inch");
            public static readonly NominalFormFactor FFLT180 = new NominalFormFactor(0x05, "Less than 1.8 inch");

            private readonly string _name;
            private readonly byte _value;
            private NominalFormFactor(byte value, string name)
            {
                _name = name;
                _value = value;
                keyInstance[name] = this;
                valInstance[value] = this;
            }

            public override string ToString() { return _name; }

            public static explicit operator NominalFormFactor(byte value)
            {
                NominalFormFactor result;
                if (valInstance.TryGetValue(value, out result))
                    return result;
                throw new InvalidCastException();
            }

            /// <summary>
            /// Only the low byte is looked up, so 0x102 resolves to FF350 (0x02). Codes 06h and
            /// above throw InvalidCastException.
            /// </summary>
            public static explicit operator NominalFormFactor(int value)
            {
                NominalFormFactor result;
                if (valInstance.TryGetValue((byte)value, out result))
                    return result;
                throw new InvalidCastException();
            }

            public static implicit operator int(NominalFormFactor code) { return (int)code._value; }
            public static implicit operator byte(NominalFormFactor code) { return code._value; }
            public static implicit operator string(NominalFormFactor code) { return code._name; }
        }

    }
}
