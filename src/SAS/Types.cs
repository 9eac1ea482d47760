using ObsaTec.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObsaTec.SAS
{
    /// <summary>
    /// Holds types required during SCSI and SAS commands during SAS operations.
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// SCSI Nominal Form Factor values.
        /// </summary>
        #region NominalFormFactor
        public sealed class NominalFormFactor
        {
            /// <summary>
            /// Both maps must be declared above the instances. Static fields initialize in textual
            /// order, and each constructor writes into these maps. If they were moved below, they
            /// would still be null during construction and type initialization would fail.
            /// </summary>
            static readonly Dictionary<string, NominalFormFactor> keyInstance = new();
            static readonly Dictionary<byte, NominalFormFactor> valInstance = new();

            /// <summary>
            /// Only codes 0 to 5 have an instance, so the explicit casts throw InvalidCastException
            /// for any other byte.
            /// </summary>
            public static readonly NominalFormFactor NOT_REPORTED = new(0, "Nominal form factor is not reported");
            public static readonly NominalFormFactor FF525 = new(1, "5.25 inch");
            public static readonly NominalFormFactor FF350 = new(2, "3.5 inch");
            public static readonly NominalFormFactor FF250 = new(3, "2.5 inch");
            public static readonly NominalFormFactor FF180 = new(4, "1.8 inch");
            public static readonly NominalFormFactor FFLT180 = new(5, "Less than 1.8 inch");

            readonly string _name;
            readonly byte _value;

            NominalFormFactor(byte value, string name)
            {
                _name = name;
                _value = value;

                // Indexer assignment is used rather than Add, so a repeated name or value replaces
                // the earlier entry instead of throwing.
                keyInstance[name] = this;
                valInstance[value] = this;
            }

            public override string ToString()
            {
                // Returns the description text, not the code; the numeric code is only reachable
                // through the int and byte conversions.
                return _name;
            }

            /// <summary>
            /// Explicitly cast from a <see cref="byte"/> value to <see cref="NominalFormFactor"/>.
            /// </summary>
            public static explicit operator NominalFormFactor(byte value)
            {
                if (valInstance.TryGetValue(value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            ///  Explicitly cast from an <see cref="int"/> value to <see cref="NominalFormFactor"/>.
            /// </summary>
            public static explicit operator NominalFormFactor(int value)
            {
                // The int is narrowed to its low 8 bits before lookup. Unless checked arithmetic
                // is enabled, 257 resolves to the same instance as 1 (FF525) instead of failing.
                if (valInstance.TryGetValue((byte)value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            /// Implicitly cast from a <see cref="NominalFormFactor"/> to <see cref="int"/>.
            /// </summary>
            public static implicit operator int(NominalFormFactor code)
            {
                // A null operand throws NullReferenceException here, as it does in the byte and
                // string conversions.
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="NominalFormFactor"/> to <see cref="byte"/>.
            /// </summary>
            public static implicit operator byte(NominalFormFactor code)
            {
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="NominalFormFactor"/> to a <see cref="string"/>.
            /// </summary>
            public static implicit operator string(NominalFormFactor code)
            {
                return code._name;
            }
        }
        #endregion

        /// <summary>
        /// SCSI Protocol Identifier values.
        /// </summary>
        #region ProtocolIdentifier
        public sealed class ProtocolIdentifier
        {
            /// <summary>
            /// These must stay above the instances for the same reason as in NominalFormFactor: the
            /// constructor writes into them during static initialization.
            /// </summary>
            static readonly Dictionary<string, ProtocolIdentifier> keyInstance = new();
            static readonly Dictionary<byte, ProtocolIdentifier> valInstance = new();

            /// <summary>
            /// Codes 11 to 14 have no instance, nor does any byte above 15, so casting them throws.
            /// </summary>
            public static readonly ProtocolIdentifier FIBRE_CHANNEL_SCSI = new(0, "Fibre Channel Protocol for SCSI");
            public static readonly ProtocolIdentifier PARALLEL_SCSI = new(1, "SCSI Parallel Interface");
            public static readonly ProtocolIdentifier SERIAL_STORAGE_ARCH = new(2, "Serial Storage Architecture SCSI-3 Protocol");
            public static readonly ProtocolIdentifier SERIAL_BUS_IEEE_1394 = new(3, "Serial Bus Protocol for IEEE 1394");
            public static readonly ProtocolIdentifier SCSI_RDMA = new(4, "SCSI RDMA Protocol");
            public static readonly ProtocolIdentifier ISCSI = new(5, "Internet SCSI (iSCSI)");
            public static readonly ProtocolIdentifier SAS = new(6, "SAS Serial SCSI Protocol");
            public static readonly ProtocolIdentifier AUTO_DRIVE_TRANSPORT = new(7, "Automation/Drive Interface Transport Protocol");
            public static readonly ProtocolIdentifier ATA = new(8, "AT Attachment Interface");
            public static readonly ProtocolIdentifier USB_SCSI = new(9, "USB Attached SCSI");
            public static readonly ProtocolIdentifier PCIE_SCSI = new(10, "SCSI over PCI Express Architecture");
            public static readonly ProtocolIdentifier NO_PROTOCOL = new(15, "No specific protocol");

            readonly string _name;
            readonly byte _value;

            ProtocolIdentifier(byte value, string name)
            {
                _name = name;
                _value = value;

                keyInstance[name] = this;
                // A duplicate code would silently replace the earlier instance in this map.
                valInstance[value] = this;
            }

            public override string ToString()
            {
                return _name;
            }

            /// <summary>
            /// Explicitly cast from a <see cref="byte"/> value to <see cref="ProtocolIdentifier"/>.
            /// </summary>
            public static explicit operator ProtocolIdentifier(byte value)
            {
                if (valInstance.TryGetValue(value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            ///  Explicitly cast from an <see cref="int"/> value to <see cref="ProtocolIdentifier"/>.
            /// </summary>
            public static explicit operator ProtocolIdentifier(int value)
            {
                // Narrowed to 8 bits first, so 261 resolves to 5 (ISCSI) rather than throwing.
                if (valInstance.TryGetValue((byte)value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            /// Implicitly cast from a <see cref="ProtocolIdentifier"/> to <see cref="int"/>.
            /// </summary>
            public static implicit operator int(ProtocolIdentifier code)
            {
                // A null operand throws NullReferenceException.
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="ProtocolIdentifier"/> to <see cref="byte"/>.
            /// </summary>
            public static implicit operator byte(ProtocolIdentifier code)
            {
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="ProtocolIdentifier"/> to a <see cref="string"/>.
            /// </summary>
            public static implicit operator string(ProtocolIdentifier code)
            {
                return code._name;
            }
        }
        #endregion

        /// <summary>
        /// SCSI Supported Protection Type values.
        /// </summary>
        #region SupportedProtectionType
        public sealed class SupportedProtectionType
        {
            /// <summary>
            /// These must be declared before the instances, because each constructor adds itself
            /// here during static initialization.
            /// </summary>
            static readonly Dictionary<string, SupportedProtectionType> keyInstance = new();
            static readonly Dictionary<byte, SupportedProtectionType> valInstance = new();

            /// <summary>
            /// The codes are plain enumerations, not a bit mask: 1 means types 1 and 2, while 3
            /// means types 1 and 3. Code 6 has no instance, so casting 6 throws.
            /// </summary>
            public static readonly SupportedProtectionType TYPE_1_ONLY = new(0, "Type 1");
            public static readonly SupportedProtectionType TYPE_1_AND_2 = new(1, "Types 1 and 2");
            public static readonly SupportedProtectionType TYPE_2_ONLY = new(2, "Type 2");
            public static readonly SupportedProtectionType TYPE_1_AND_3 = new(3, "Types 1 and 3");
            public static readonly SupportedProtectionType TYPE_3_ONLY = new(4, "Type 3");
            public static readonly SupportedProtectionType TYPE_2_AND_3 = new(5, "Types 2 and 3");
            public static readonly SupportedProtectionType ALL_TYPES = new(7, "Types 1, 2, and 3");

            readonly string _name;
            readonly byte _value;

            SupportedProtectionType(byte value, string name)
            {
                _name = name;
                _value = value;

                keyInstance[name] = this;
                valInstance[value] = this;
            }

            public override string ToString()
            {
                return _name;
            }

            /// <summary>
            /// Explicitly cast from a <see cref="byte"/> value to <see cref="SupportedProtectionType"/>.
            /// </summary>
            public static explicit operator SupportedProtectionType(byte value)
            {
                if (valInstance.TryGetValue(value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            ///  Explicitly cast from an <see cref="int"/> value to <see cref="SupportedProtectionType"/>.
            /// </summary>
            public static explicit operator SupportedProtectionType(int value)
            {
                // Narrowed to 8 bits first, so 263 resolves to 7 (ALL_TYPES).
                if (valInstance.TryGetValue((byte)value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            /// Implicitly cast from a <see cref="SupportedProtectionType"/> to <see cref="int"/>.
            /// </summary>
            public static implicit operator int(SupportedProtectionType code)
            {
                // A null operand throws NullReferenceException.
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="SupportedProtectionType"/> to <see cref="byte"/>.
            /// </summary>
            public static implicit operator byte(SupportedProtectionType code)
            {
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="SupportedProtectionType"/> to a <see cref="string"/>.
            /// </summary>
            public static implicit operator string(SupportedProtectionType code)
            {
                return code._name;
            }
        }
        #endregion

        /// <summary>
        /// SCSI Mode Page Control values.
        /// </summary>
        #region ModePageControl
        public sealed class ModePageControl
        {
            /// <summary>
            /// These must be declared before the instances, because each constructor adds itself
            /// here during static initialization.
            /// </summary>
            static readonly Dictionary<string, ModePageControl> keyInstance = new();
            static readonly Dictionary<byte, ModePageControl> valInstance = new();

            /// <summary>
            /// Exactly four codes, 0 to 3, are defined; any other byte throws on cast.
            /// </summary>
            public static readonly ModePageControl CURRENT_VALUES = new(0, "Current values");
            public static readonly ModePageControl CHANGEABLE_VALUES = new(1, "Changeable values");
            public static readonly ModePageControl DEFAULT_VALUES = new(2, "Default values");
            public static readonly ModePageControl SAVED_VALUES = new(3, "Saved values");

            readonly string _name;
            readonly byte _value;

            ModePageControl(byte value, string name)
            {
                _name = name;
                _value = value;

                keyInstance[name] = this;
                valInstance[value] = this;
            }

            public override string ToString()
            {
                return _name;
            }

            /// <summary>
            /// Explicitly cast from a <see cref="byte"/> value to <see cref="ModePageControl"/>.
            /// </summary>
            public static explicit operator ModePageControl(byte value)
            {
                if (valInstance.TryGetValue(value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            ///  Explicitly cast from an <see cref="int"/> value to <see cref="ModePageControl"/>.
            /// </summary>
            public static explicit operator ModePageControl(int value)
            {
                // Narrowed to 8 bits first, so 256 resolves to 0 (CURRENT_VALUES) rather than
                // failing.
                if (valInstance.TryGetValue((byte)value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            /// Implicitly cast from a <see cref="ModePageControl"/> to <see cref="int"/>.
            /// </summary>
            public static implicit operator int(ModePageControl code)
            {
                // A null operand throws NullReferenceException.
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="ModePageControl"/> to <see cref="byte"/>.
            /// </summary>
            public static implicit operator byte(ModePageControl code)
            {
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="ModePageControl"/> to a <see cref="string"/>.
            /// </summary>
            public static implicit operator string(ModePageControl code)
            {
                return code._name;
            }
        }
        #endregion

        /// <summary>
        /// SCSI Read Buffer mode values.
        /// </summary>
        #region ReadBufferMode
        public sealed class ReadBufferMode
        {
            /// <summary>
            /// These must be declared before the instances, because each constructor adds itself
            /// here during static initialization.
            /// </summary>
            static readonly Dictionary<string, ReadBufferMode> keyInstance = new();
            static readonly Dictionary<byte, ReadBufferMode> valInstance = new();

            /// <summary>
            /// The codes are sparse: 0 to 3, 10, 11, 26 and 28. Every gap throws on cast, so a mode
            /// read back by value must be one of these.
            /// </summary>
            public static readonly ReadBufferMode HEADER_AND_DATA = new(0, "Combined header and data.");
            public static readonly ReadBufferMode VENDOR_SPECIFIC = new(1, "Vendor specific.");
            public static readonly ReadBufferMode DATA = new(2, "Data.");
            public static readonly ReadBufferMode DESCRIPTOR = new(3, "Descriptor.");
            public static readonly ReadBufferMode READ_FROM_ECHO = new(10, "Read data from Echo buffer.");
            public static readonly ReadBufferMode ECHO_DESCRIPTOR = new(11, "Echo buffer descriptor.");
            public static readonly ReadBufferMode ENABLE_EXPANDER_COMM = new(26, "Enable expander communications protocol and Echo buffer.");
            public static readonly ReadBufferMode ERROR_HISTORY = new(28, "Error history.");

            readonly string _name;
            readonly byte _value;

            ReadBufferMode(byte value, string name)
            {
                _name = name;
                _value = value;

                keyInstance[name] = this;
                valInstance[value] = this;
            }

            public override string ToString()
            {
                return _name;
            }

            /// <summary>
            /// Explicitly cast from a <see cref="byte"/> value to <see cref="ReadBufferMode"/>.
            /// </summary>
            public static explicit operator ReadBufferMode(byte value)
            {
                if (valInstance.TryGetValue(value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            ///  Explicitly cast from an <see cref="int"/> value to <see cref="ReadBufferMode"/>.
            /// </summary>
            public static explicit operator ReadBufferMode(int value)
            {
                // Narrowed to 8 bits first, so 266 resolves to 10 (READ_FROM_ECHO).
                if (valInstance.TryGetValue((byte)value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            /// Implicitly cast from a <see cref="ReadBufferMode"/> to <see cref="int"/>.
            /// </summary>
            public static implicit operator int(ReadBufferMode code)
            {
                // A null operand throws NullReferenceException.
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="ReadBufferMode"/> to <see cref="byte"/>.
            /// </summary>
            public static implicit operator byte(ReadBufferMode code)
            {
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="ReadBufferMode"/> to a <see cref="string"/>.
            /// </summary>
            public static implicit operator string(ReadBufferMode code)
            {
                return code._name;
            }
        }
        #endregion

        /// <summary>
        /// SCSI Sanitize action codes.
        /// </summary>
        #region SanitizeAction
        public sealed class SanitizeAction : ObsaTec.Types.ISanitizeAction
        {
            /// <summary>
            /// These must be declared before the instances, because each constructor adds itself
            /// here during static initialization.
            /// </summary>
            static readonly Dictionary<string, SanitizeAction> keyInstance = new();
            static readonly Dictionary<byte, SanitizeAction> valInstance = new();

            /// <summary>
            /// Overwrite the SAS drive with the specified data.
            /// </summary>
            public static readonly SanitizeAction OVERWRITE = new(0x01, "Perform a sanitize overwrite operation.");

            /// <summary>
            /// Blocks will be erased.
            /// </summary>
            public static readonly SanitizeAction BLOCK_ERASE = new(0x02, "Perform a sanitize block erase operation.");

            /// <summary>
            /// Perform a cryptographic erase operation.
            /// </summary>
            public static readonly SanitizeAction CRYPTO_ERASE = new(0x03, "Perform a sanitize cryptographic erase operation.");

            /// <summary>
            /// Exit the Sanitize Failure Mode.
            /// </summary>
            public static readonly SanitizeAction EXIT_MODE = new(0x1F, "Exit the sanitize failure mode.");

            readonly string _name;
            readonly byte _value;

            SanitizeAction(byte value, string name)
            {
                _name = name;
                _value = value;

                keyInstance[name] = this;
                valInstance[value] = this;
            }

            public override string ToString()
            {
                return _name;
            }

            /// <summary>
            /// Explicitly cast from a general sanitize action to <see cref="SanitizeAction"/>.
            /// </summary>
            public static explicit operator SanitizeAction(ObsaTec.Types.SanitizeAction value)
            {
                // Maps each general action to its SAS instance. Any general member without a case
                // here throws InvalidCastException carrying a message, unlike the numeric casts.
                switch (value)
                {
                    case ObsaTec.Types.SanitizeAction.BLOCK_ERASE:
                        return SanitizeAction.BLOCK_ERASE;
                    case ObsaTec.Types.SanitizeAction.CRYPTO_ERASE:
                        return SanitizeAction.CRYPTO_ERASE;
                    case ObsaTec.Types.SanitizeAction.OVERWRITE:
                        return SanitizeAction.OVERWRITE;
                    case ObsaTec.Types.SanitizeAction.EXIT:
                        return SanitizeAction.EXIT_MODE;
                }
                throw new InvalidCastException("Not a valid SAS Sanitize Action!");
            }

            /// <summary>
            /// Explicitly cast from a <see cref="byte"/> value to <see cref="SanitizeAction"/>.
            /// </summary>
            public static explicit operator SanitizeAction(byte value)
            {
                // Only 0x01 to 0x03 and 0x1F are defined; 0x00 and everything from 0x04 to 0x1E
                // throw.
                if (valInstance.TryGetValue(value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            ///  Explicitly cast from an <see cref="int"/> value to <see cref="SanitizeAction"/>.
            /// </summary>
            public static explicit operator SanitizeAction(int value)
            {
                // Narrowed to 8 bits first, so 0x101 resolves to 0x01 (OVERWRITE).
                if (valInstance.TryGetValue((byte)value, out var inst))
                {
                    return inst;
                }
                throw new InvalidCastException();
            }

            /// <summary>
            /// Implicitly cast from a <see cref="SanitizeAction"/> to <see cref="int"/>.
            /// </summary>
            public static implicit operator int(SanitizeAction code)
            {
                // A null operand throws NullReferenceException.
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="SanitizeAction"/> to <see cref="byte"/>.
            /// </summary>
            public static implicit operator byte(SanitizeAction code)
            {
                return code._value;
            }

            /// <summary>
            /// Implicitly cast from a <see cref="SanitizeAction"/> to a <see cref="string"/>.
            /// </summary>
            public static implicit operator string(SanitizeAction code)
            {
                return code._name;
            }
        }
        #endregion
    }
}
