using System;
using System.Collections.Generic;
using System.Linq;

namespace ObsaTec.TCG.DataEncoding
{
	/// <summary>
	/// Base class for TCG UIDs
	/// </summary>
	public abstract class UID
	{
		#region Construction

		/// <summary>
		/// Default constructor for TCG UID Implementation
		/// </summary>
		/// <param name="name">Name of the UID</param>
		/// <param name="value">Value of UID (always byte[])</param>
		public UID(string name, byte[] value)
		{
			// Stores the given array itself, not a copy.
			Name = name;
			Identifier = value;
		}

		#endregion

		public virtual string Name { get; protected set; }
		public virtual byte[] Identifier { get; protected set; }
	}

	/// <summary>
	/// Collection of UIDs declared in 5.3.1.5.4 - Session Manager Methods
	/// </summary>
	/// <remarks>
	/// Reference:
	///   https://trustedcomputinggroup.org/wp-content/uploads/TCG_Storage-Architecture-Core-Spec_v2.01_r1.00.pdf
	/// </remarks>
	public sealed class SessionManagerMethodUID : UID
	{
		#region IMPLEMENTATION

		private readonly string _name;
		private readonly byte[] _value;

		#region LOOKUP DICTIONARIES

		/// <summary>
		/// These dictionaries must stay above the UID fields. Static initializers run in
		/// declaration order, and each UID constructor writes into them, so moving them below would
		/// leave them null during construction.
		/// </summary>
		private static readonly Dictionary<string, SessionManagerMethodUID> keyInstance =
			new Dictionary<string, SessionManagerMethodUID>();

		/// <summary>
		/// Keys are byte arrays compared by reference, so a lookup with an equal but separate array
		/// misses. The cast operator scans with SequenceEqual instead.
		/// </summary>
		private static readonly Dictionary<byte[], SessionManagerMethodUID> valInstance =
			new Dictionary<byte[], SessionManagerMethodUID>();

		#endregion LOOKUP DICTIONARIES

		/// <summary>
		/// Each declared instance registers itself in both dictionaries as its static field is
		/// initialized.
		/// </summary>
		private SessionManagerMethodUID(string name, byte[] value) : base(name, value) {
			this._name = name;
			this._value = value;

			// Uses indexer assignment, so a repeated name replaces the earlier entry rather than
			// throwing.
			keyInstance[name] = this;
			// Keyed by array reference, so two instances with equal bytes would both be kept.
			valInstance[value] = this;
		}
		#endregion IMPLEMENTATION

		#region DEFINED ELEMENTS

		// MARK: UID Definitions
		// (Sourced directly from the spec)

		public static readonly SessionManagerMethodUID PROPERTIES = new SessionManagerMethodUID(
            "Properties", new byte[] { 
                (byte)0x00, 
                (byte)0x00, 
                (byte)0x00, 
                (byte)0x00,
                (byte)0x00, 
                (byte)0x00,
                (byte)0xFF,
                (byte)0x01
            });

		/// <summary>
		/// All identifiers here are eight bytes long and differ only in the last byte, 01 through
		/// 06.
		/// </summary>
		public static readonly SessionManagerMethodUID START_SESSION = new SessionManagerMethodUID(
			"Start Session", new byte[] {
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0xFF,
				(byte)0x02
			});

		public static readonly SessionManagerMethodUID SYNC_SESSION = new SessionManagerMethodUID(
			"Sync Session", new byte[] {
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0xFF,
				(byte)0x03
			});

		public static readonly SessionManagerMethodUID START_TRUSTED_SESSION = new SessionManagerMethodUID(
			"Start Trusted Session", new byte[] {
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0xFF,
				(byte)0x04
			});
		public static readonly SessionManagerMethodUID SYNC_TRUSTED_SESSION = new SessionManagerMethodUID(
			"Sync Trusted Session", new byte[] {
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0xFF,
				(byte)0x05
			});

		public static readonly SessionManagerMethodUID CLOSE_SESSION = new SessionManagerMethodUID(
			"Close Session", new byte[] {
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0xFF,
				(byte)0x06
			});

		#endregion

		#region IMPLEMENTATION

		public override string ToString()
		{
			return this._name;
		}

		/// <summary>
		/// Performs a C# cast of a byte[] value to the enumerated value identified by it,
		/// if the value has a matching enumeration.
		/// 
		/// If a corresponding value does not exist in the defined enumeration,
		/// this will throw an InvalidCastException.
		/// 
		/// <example>
		/// The following example will result in `Null UID` value being returned
		/// <code>
		/// byte[] nullUID = new byte[8];
		/// SpecialPurposeUID uidRef = (SpecialPurposeUID)nullUID;
		/// Console.WriteLine("UID: {0} [{1}]", uidRef, SpecialPurposeUID.NULL);
		/// </code>
		/// </example>
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		/// <exception cref="InvalidCastException">
		/// Thrown when <paramref name="value"/> has no matching enumeration member
		/// </exception>
		public static explicit operator SessionManagerMethodUID(byte[] value)
		{
			// A linear scan that compares contents. No match gives null from FirstOrDefault and
			// ends in InvalidCastException. A null value makes SequenceEqual throw
			// ArgumentNullException.
			SessionManagerMethodUID result = valInstance.Where(p => p.Key.SequenceEqual(value)).Select(p => p.Value).FirstOrDefault();
			if (result != null)
				return result;

			throw new InvalidCastException(); // be lazy -- let InvalidCastException bubble up
		}

		/// <summary>
		/// Converts the enumeration to its storage value
		/// </summary>
		/// <remarks>
		/// This allows implicit conversion types to be implied.
		/// This may be helpful, but may also create issues since it also
		/// hides the natural conversion.
		/// 
		/// We're experimenting patterns here, though, so we'll roll with this approach for first.
		/// </remarks>
		/// <param name="code"></param>
		public static implicit operator byte[](SessionManagerMethodUID code)
		{
			// Returns the shared identifier array. Writing into it changes the value seen by every
			// user and by the lookup above.
			return code._value;
		}

		/// <summary>
		/// Converts the enumeration to string representation of its code
		/// </summary>
		/// <remarks>
		/// This allows implicit conversion types to be implied.
		/// This may be helpful, but may also create issues since it also
		/// hides the natural conversion.
		/// 
		/// We're experimenting patterns here, though, so we'll roll with this approach for first.
		/// </remarks>
		/// <param name="code"></param>
		public static implicit operator string(SessionManagerMethodUID code)
		{
			return code._name;
		}

		#endregion
	}

	/// <summary>
	/// Collection of UIDs declared in 6.4.1 - Known Special-Purpose UIDs
	/// </summary>
	/// <remarks>
	/// Reference:
	///   https://trustedcomputinggroup.org/wp-content/uploads/TCG_Storage-Architecture-Core-Spec_v2.01_r1.00.pdf
	/// </remarks>
	public sealed class SpecialPurposeUID : UID
	{
		#region IMPLEMENTATION

		private readonly string _name;
		private readonly byte[] _value;

		#region LOOKUP DICTIONARIES

		/// <summary>
		/// The same ordering rule applies: these must be declared before the UID fields so they
		/// exist when each constructor registers itself.
		/// </summary>
		private static readonly Dictionary<string, SpecialPurposeUID> keyInstance =
			new Dictionary<string, SpecialPurposeUID>();

		private static readonly Dictionary<byte[], SpecialPurposeUID> valInstance =
			new Dictionary<byte[], SpecialPurposeUID>();

		#endregion

		private SpecialPurposeUID(string name, byte[] value) : base(name, value)
		{
			this._name = name;
			this._value = value;

			keyInstance[name] = this;
			// Keyed by array reference, so lookups by content must go through the cast operator.
			valInstance[value] = this;
		}

		#endregion

		#region DEFINED ELEMENTS

		// MARK: UID Definitions
		// (Sourced directly from the spec)

		public static readonly SpecialPurposeUID NULL = new SpecialPurposeUID(
			"Null UID",
			new byte[] { (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00,
						 (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00 });

		// (this is not clear because there is blank spacing between some of the zero's)
		public static readonly SpecialPurposeUID SPUID = new SpecialPurposeUID(
			"SPUID",
			new byte[] { (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00,
						 (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x01 });

		public static readonly SpecialPurposeUID SMUID = new SpecialPurposeUID(
			"SMUID",
			new byte[] { (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00,
						 (byte)0x00, (byte)0x00, (byte)0x00, (byte)0xFF });
		// 6.4.1
		public static readonly SpecialPurposeUID GENKEY_ALL_BYTES_LEGAL = new SpecialPurposeUID(
			"Used in the C_PIN table's CharSet column to indicate that the GenKey character set is not restricted (all byte values are legal).",
			new byte[] {
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x0B,
				(byte)0x00,
				(byte)0x00,
				(byte)0x00,
				(byte)0x01
			});
		#endregion

		#region IMPLEMENTATION

		/// <summary>
		/// Returns the name as given, which for GENKEY_ALL_BYTES_LEGAL is a full descriptive
		/// sentence. The string cast returns the same text.
		/// </summary>
		public override string ToString()
		{
			return this._name;
		}

		/// <summary>
		/// Performs a C# cast of a byte[] value to the enumerated value identified by it,
		/// if the value has a matching enumeration.
		/// 
		/// If a corresponding value does not exist in the defined enumeration,
		/// this will throw an InvalidCastException.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		/// <exception cref="InvalidCastException">
		/// Thrown when <paramref name="value"/> has no matching enumeration member
		/// </exception>
		public static explicit operator SpecialPurposeUID(byte[] value)
		{
			// The same content scan as the session manager cast. A null value throws
			// ArgumentNullException from SequenceEqual, and no match throws InvalidCastException.
			SpecialPurposeUID result = valInstance.Where(p => p.Key.SequenceEqual(value)).Select(p => p.Value).FirstOrDefault();
			if (result != null)
				return result;

			throw new InvalidCastException(); // be lazy -- let InvalidCastException bubble up
		}

		/// <summary>
		/// Converts the enumeration to its storage value
		/// </summary>
		/// <remarks>
		/// This allows implicit conversion types to be implied.
		/// This may be helpful, but may also create issues since it also
		/// hides the natural conversion.
		/// 
		/// We're experimenting patterns here, though, so we'll roll with this approach for first.
		/// </remarks>
		/// <param name="code"></param>
		public static implicit operator byte[](SpecialPurposeUID code)
		{
			// Returns the shared identifier array, not a copy, so writes to it affect every user
			// and the lookup.
			return code._value;
		}

		/// <summary>
		/// Converts the enumeration to string representation of its code
		/// </summary>
		/// <remarks>
		/// This allows implicit conversion types to be implied.
		/// This may be helpful, but may also create issues since it also
		/// hides the natural conversion.
		/// 
		/// We're experimenting patterns here, though, so we'll roll with this approach for first.
		/// </remarks>
		/// <param name="code"></param>
		public static implicit operator string(SpecialPurposeUID code)
		{
			return code._name;
		}
		#endregion
	}
}
