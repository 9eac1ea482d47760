using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using ObsaTec.Helpers;
using ObsaTec.Types;

namespace ObsaTec.TCG.DataEncoding {
	/// <summary>
	/// Pair of a name and a value
	/// 
	/// This is a sequence of two items. 
	/// Thisfunctions as a pair (key and value). 
	/// The first item in the list is the key and must be a "name" 
	/// of some type. The value can be an atom of any
	/// </summary>
	public class TcgNameValuePair {
		/// <summary>
		/// Gets the name/key of the pair
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// Null when the encoded value is an empty list, and ValueType is then left null as well.
		/// </summary>
		public object Value { get; private set; }
		public Type ValueType { get; private set; }

		/// <summary>
		/// value.GetType() is called at once, so value must not be null.
		/// </summary>
		public TcgNameValuePair(string name, object value) {
			this.Name = name;
			this.Value = value;
			this.ValueType = value.GetType();
		}

		/// <summary>
		/// Deserialize the TCGNameValuePair from a byte array
		/// </summary>
		/// <param name="data"></param>
		public TcgNameValuePair(byte[] data) {
			// Expects F2, then a name atom, a value atom and F3. Without an F2 byte the start
			// index is -1, and the next IndexOf throws ArgumentOutOfRangeException.
			int start = Array.IndexOf(data, (byte)new StartNameToken());
			int end = Array.IndexOf(data, (byte)new EndNameToken(), start);
			// Skip Start Name Token marker and set start of name atom
			start++;

			// The atom prefixes are disjoint: 0xxxxxxx tiny, 10xxxxxx short, 110xxxxx medium,
			// 1110xxxx long. Bytes from F0 up are control tokens and reach the exception.
			if (TinyAtom.IsTinyAtom(data[start])) {
				TinyAtom atom;
				TinyAtom.TryParse(data[start], out atom);
				Name = atom.FormattedValue;
				// Steps over header and payload together so that start lands on the value atom. A
				// short atom A3 with three data bytes advances start by four.
				start += atom.Bytes.Length;
			} else if (ShortAtom.IsShortAtom(data[start])) {
				ShortAtom atom;
				// The atom parsers read the header at index 0, so the array is cut to begin at the
				// atom.
				ShortAtom.TryParse(data.Skip(start).Take(data.Length - start).ToArray<byte>(), out atom);
				Name = atom.FormattedValue;
				start += atom.Bytes.Length;
			} else if (MediumAtom.IsMediumAtom(data[start])) {
				MediumAtom atom;
				MediumAtom.TryParse(data.Skip(start).Take(data.Length - start).ToArray<byte>(), out atom);
				Name = atom.FormattedValue;
				start += atom.Bytes.Length;
			} else if (LongAtom.IsLongAtom(data[start])) {
				LongAtom atom;
				LongAtom.TryParse(data.Skip(start).Take(data.Length - start).ToArray<byte>(), out atom);
				Name = atom.FormattedValue;
				start += atom.Bytes.Length;
			} else {
				throw new ApplicationException("Cannot find Atom token in Payload.");
			}

			// A tiny value is stored as an int.
			if (TinyAtom.IsTinyAtom(data[start])) {
				TinyAtom atom;
				TinyAtom.TryParse(data[start], out atom);
				Value = atom.Value;
				this.ValueType = Value.GetType();
			} else if (ShortAtom.IsShortAtom(data[start])) {
				ShortAtom atom;
				ShortAtom.TryParse(data.Skip(start).Take(data.Length - start).ToArray<byte>(), out atom);
				// Byte sequences are kept as their formatted string. Integers get a type from
				// their payload length: 1–2 bytes 16-bit, 3–4 bytes 32-bit, 5–8 bytes 64-bit,
				// signed or unsigned by the sign bit. A two-byte unsigned value therefore becomes
				// a ushort.
				if (atom.IsByteSequence) {
					Value = atom.FormattedValue;
				} else {
					if (atom.DataLength < 3) {
						Value = (atom.IsSigned) ? ObsaTec.Helpers.Unpack.ToInt16(atom.Value, 0) : (object)ObsaTec.Helpers.Unpack.ToUInt16(atom.Value, 0);
					} else if (atom.DataLength < 5) {
						Value = (atom.IsSigned) ? ObsaTec.Helpers.Unpack.ToInt32(atom.Value, 0) : (object)ObsaTec.Helpers.Unpack.ToUInt32(atom.Value, 0);
					} else if (atom.DataLength < 9) {
						Value = (atom.IsSigned) ? ObsaTec.Helpers.Unpack.ToInt64(atom.Value, 0) : (object)ObsaTec.Helpers.Unpack.ToUInt64(atom.Value, 0);
					}
				}
				this.ValueType = Value.GetType();
			} else if (MediumAtom.IsMediumAtom(data[start])) {
				MediumAtom atom;
				MediumAtom.TryParse(data.Skip(start).Take(data.Length - start).ToArray<byte>(), out atom);
				// Same mapping as for short atoms.
				if (atom.IsByteSequence) {
					Value = atom.FormattedValue;
				} else {
					if (atom.DataLength < 3) {
						Value = (atom.IsSigned) ? ObsaTec.Helpers.Unpack.ToInt16(atom.Value, 0) : (object)ObsaTec.Helpers.Unpack.ToUInt16(atom.Value, 0);
					} else if (atom.DataLength < 5) {
						Value = (atom.IsSigned) ? ObsaTec.Helpers.Unpack.ToInt32(atom.Value, 0) : (object)ObsaTec.Helpers.Unpack.ToUInt32(atom.Value, 0);
					} else if (atom.DataLength < 9) {
						Value = (atom.IsSigned) ? ObsaTec.Helpers.Unpack.ToInt64(atom.Value, 0) : (object)ObsaTec.Helpers.Unpack.ToUInt64(atom.Value, 0);
					}
				}
				this.ValueType = Value.GetType();
			} else if (LongAtom.IsLongAtom(data[start])) {
				LongAtom atom;
				LongAtom.TryParse(data.Skip(start).Take(data.Length - start).ToArray<byte>(), out atom);
				// Same mapping as for short atoms.
				if (atom.IsByteSequence) {
					Value = atom.FormattedValue;
				} else {
					if (atom.DataLength < 3) {
						Value = (atom.IsSigned) ? ObsaTec.Helpers.Unpack.ToInt16(atom.Value, 0) : (object)ObsaTec.Helpers.Unpack.ToUInt16(atom.Value, 0);
					} else if (atom.DataLength < 5) {
						Value = (atom.IsSigned) ? ObsaTec.Helpers.Unpack.ToInt32(atom.Value, 0) : (object)ObsaTec.Helpers.Unpack.ToUInt32(atom.Value, 0);
					} else if (atom.DataLength < 9) {
						Value = (atom.IsSigned) ? ObsaTec.Helpers.Unpack.ToInt64(atom.Value, 0) : (object)ObsaTec.Helpers.Unpack.ToUInt64(atom.Value, 0);
					}
				}
				this.ValueType = Value.GetType();
			} else if (data[start] == (byte)new StartListToken()) {
				if (data[start + 1] == (byte)new EndListToken()) {
					Value = null;
				} else if (TinyAtom.IsTinyAtom(data[start + 1])) {
					TinyAtom atom;
					TinyAtom.TryParse(data[start + 1], out atom);
					Value = atom.Value;
					this.ValueType = Value.GetType();
				} else {
					throw new ApplicationException("Cannot find Atom token in Payload.");
				}
			}
		}
	}

	/// <summary>
	/// TCG defined data token used by Method Calls, Reponses, etc.
	/// 
	/// <remarks>
	/// Additional developer reading:
	///     Tokenization of items is a necessary part of byte serialization/deserialization,
	///     so this class isn't entirely relevant. We may need this to provide way
	///     of "tagging" the raw byte values into more human-readable forms, and
	///     to provide something we can use for identification in (de/)serialization.
	///     
	///     "For Future Consideration":
	///         Perhaps this class can provide the functionality of marking what 
	///         type of value is represented in this token (i.e. byte[], int32, etc.),
	///         as well as for marking "how many" bits are currently rendered by the
	///         token object. This may be used with the "Atom" encoding type,
	///         which we leave up to the implmenting token class implementation to
	///         manage.
	///     
	/// </remarks>
	/// </summary>
	public abstract class Token {
		/// <summary>
		/// Constructs a <see cref="Token"/> instance containing data passed
		/// </summary>
		public Token() { }
		#region CAST Operators
		/// <summary>
		/// Returns the Bytes array itself, not a copy.
		/// </summary>
		public static implicit operator byte[](Token token) { return token.Bytes; }
		public static implicit operator DataBuffer(Token token) { return new DataBuffer(token.Bytes); }
		#endregion
		/// <summary>
		/// Builds a token from a plain value. A null value throws ArgumentNullException, and types
		/// other than bool, short, int, long and string throw NotSupportedException. A bool becomes
		/// an unsigned tiny atom: false is 00, true is 01.
		/// </summary>
		internal static Token ConvertToToken(object value) {
			Token token = null;
			if (value == null) {
				throw new ArgumentNullException("value");
			} else if (value is bool) {
				token = new TinyAtom(false, Convert.ToByte(value));
			} else if (!(value is short || value is int || value is long || value is string)) {
				throw new NotSupportedException(string.Format("Value of type {0} is not supported to get Token", value.GetType()));
			}
			return token;
		}
		/// <summary>
		/// Gets the binary data representation of thie token as an unsigend 8-bit integers
		/// </summary>
		public virtual byte[] Bytes { get; protected set; }

		/// <summary>
		/// Gets a string of the Hex values in Bytes
		/// </summary>
		public virtual string Hex {
			get {
				return Extensions.ByteArrayToHexString(Bytes, 0, Bytes.Length, 2, " ");
			}
		}

		public abstract string FormattedValue { get; }
		public virtual bool IsSigned { get; protected set; }
		/// <summary>
		/// Number of payload bytes after the header. Tiny atoms keep their value in the header and
		/// report 0.
		/// </summary>
		public virtual int DataLength { get; protected set; }

		/// <summary>
		/// Numeric data of up to eight bytes is printed as a number whose width follows its length:
		/// 1 byte 8-bit, 2 bytes 16-bit, 3–4 bytes 32-bit, 5–8 bytes 64-bit. Longer data is printed
		/// as dash-separated hex. Numeric data needs at least one byte, since the single-byte case
		/// reads data[0].
		/// </summary>
		protected virtual string _FormatValue(byte[] data, bool isByteSeq, bool isSigned) {
			if (isByteSeq == false) {
				if (data.Length > 8) {
					// If we have more than 8 bytes, we can't format as any numeric type;
					// so return as hexadecimal value
					return Unpack.ToHex(data, 0, data.Length, "-", false);
				} else if (isSigned) {
					if (data.Length < 2) {
						return string.Format("{0}", unchecked((sbyte)data[0]));
					} else if (data.Length < 3) {
						return string.Format("{0}", Unpack.ToInt16(data, 0));
					} else if (data.Length < 5) {
						return string.Format("{0}", Unpack.ToInt32(data, 0));
					} else {
						return string.Format("{0}", Unpack.ToInt64(data, 0));
					}
				} else {
					if (data.Length < 2) {
						return string.Format("{0}", Convert.ToByte(data[0]));
					} else if (data.Length < 3) {
						return string.Format("{0}", Unpack.ToUInt16(data, 0));
					} else if (data.Length < 5) {
						return string.Format("{0}", Unpack.ToUInt32(data, 0));
					} else {
						return string.Format("{0}", Unpack.ToUInt64(data, 0));
					}
				}
			} else {
				// Byte sequences are shown as UTF-8 text only when IsAlphaNumeric accepts the
				// decoded string, otherwise as dash-separated hex.
				string str = System.Text.Encoding.UTF8.GetString(data);
				if (str.IsAlphaNumeric() == true) {
					return str;
				} else { // Otherwise, resort to formatting in dash-delimited hexadecimal
					return Unpack.ToHex(data, 0, data.Length, "-", false);
				}
			}
		}
	}

	/// <summary>
	/// Tiny atom encoding of a small numeric value
	/// </summary>
	public class TinyAtom : Token {
		#region Constructors
		/// <summary>
		/// One-byte encoding: bit 7 is 0, bit 6 is the sign flag, bits 5–0 hold the value. Data
		/// must lie in 0–63, or ArgumentOutOfRangeException is thrown. Unsigned 5 encodes as 05,
		/// signed 5 as 45.
		/// </summary>
		public TinyAtom(bool isSigned, byte data) {
			if (data > 0x3F) {
				throw new ArgumentOutOfRangeException("data", data,
					"The value of data must be less than 64.");
			}

			this.IsSigned = isSigned;
			this.DataLength = 0;
			int val;
			if (this.IsSigned == false) {
				val = (int)data;
			} else {
				val = ((data & 0x20) != 0) ? (int)data - 0x40 : (int)data;
			}
			this.Value = val;

			byte isSignedBit = (byte)(Convert.ToByte(isSigned) << 6);
			this.Bytes = new byte[] { (byte)(isSignedBit | data) };
		}
		#endregion

		public int Value { get; private set; }

		public static implicit operator byte[](TinyAtom token) { return token.Bytes; }
		public static implicit operator string(TinyAtom token) { return token.Hex; }
		public static bool TryParse(byte data, out TinyAtom token) {
			token = null;

			// Check that MSBit is 0
			if ((data & 0x80) != 0) {
				return false;
			}

			// For 45 this yields a signed atom with value 5.
			token = new TinyAtom(Convert.ToBoolean((byte)((data & 0x40) >> 6)),
								   (byte)(data & 0x3F));

			return true;
		}

		public override string FormattedValue {
			get {
				return string.Format("{0}", Value);
			}
		}

		private static readonly byte _TINYATOM = 0x00;

		/// <summary>
		/// Only bit 7 is tested, so every byte 00–7F counts as a tiny atom.
		/// </summary>
		public static bool IsTinyAtom(byte data) {
			return (byte)(data >> 7) == 0x00;
		}
	}

	/// <summary>
	/// Atom token for an empty item in a TCG Data Encoding
	/// </summary>
	public class EmptyAtom : Token {
		#region Constructors
		/// <summary>
		/// The empty atom is the single byte FF.
		/// </summary>
		public EmptyAtom() {
			this.Bytes = new byte[] { _EMPTYATOM };
		}
		#endregion

		#region CAST Operators
		public static implicit operator byte[](EmptyAtom token) { return token.Bytes; }
		public static implicit operator string(EmptyAtom token) { return token.Hex; }
		#endregion

		/// <summary>
		/// Succeeds only for an array of exactly one byte equal to FF. The array must hold at least
		/// one byte.
		/// </summary>
		public static bool TryParse(byte[] data, out EmptyAtom token) {
			token = null;

			if (data.Length > 1) {
				return false;
			}

			if (data[0] != EmptyAtom._EMPTYATOM) {
				return false;
			}

			token = new EmptyAtom();
			return true;
		}

		public override string FormattedValue {
			get {
				return string.Format("{0:X2}", EmptyAtom._EMPTYATOM);
			}
		}

		private static readonly byte _EMPTYATOM = 0xFF;

		public static bool IsEmptyAtom(byte data) {
			return data == EmptyAtom._EMPTYATOM;
		}
	}

	/// <summary>
	/// Short atom encoding of a numeric or byte sequence value
	/// </summary>
	public class ShortAtom : Token {
		#region Constructors
		/// <summary>
		/// Header byte: bits 7–6 are 10, bit 5 is the byte-sequence flag, bit 4 the sign flag, bits
		/// 3–0 the payload length 0–15. Bytes holds header plus payload, so data longer than
		/// dataLength makes CopyTo throw, and shorter data leaves zeros at the end. A three-byte
		/// byte sequence gets header A3.
		/// </summary>
		public ShortAtom(bool isByteSequence, bool isSigned, byte dataLength, byte[] data) {
			if (dataLength > 0x0f) {
				throw new ArgumentOutOfRangeException("dataLength", dataLength,
					"The value of dataLength must be less than 16.");
			}

			this.IsByteSequence = isByteSequence;
			this.IsSigned = isSigned;
			this.DataLength = dataLength;
			this.Value = data;

			byte isSignedBit = (byte)(Convert.ToByte(isSigned) << 4);
			byte isByteSeqBit = (byte)(Convert.ToByte(isByteSequence) << 5);

			this.Bytes = new byte[1 + dataLength];
			(new byte[] { (byte)(ShortAtom._SHORTATOM |
										   isByteSeqBit |
										   isSignedBit |
										   dataLength)
			})
				.CopyTo(this.Bytes, 0);
			data.CopyTo(this.Bytes, 1);
		}
		#endregion

		public bool IsByteSequence { get; private set; }
		public byte[] Value { get; private set; }

		#region CAST Operators
		public static implicit operator byte[](ShortAtom token) { return token.Bytes; }
		public static implicit operator string(ShortAtom token) { return token.Hex; }
		#endregion

		public static bool TryParse(byte[] data, out ShortAtom token) {
			token = null;
			if ((byte)(data[0] & 0x80) >> 6 != 2) {
				return false;
			}
			// The low nibble is the payload length. Take stops early when fewer bytes follow, so
			// Value can be shorter than DataLength.
			int length = data[0] & 0x0f;

			// Bit 5 gives the byte-sequence flag and bit 4 the sign flag.
			token = new ShortAtom(Convert.ToBoolean((byte)((data[0] & 0x20) >> 5)),
													  Convert.ToBoolean((byte)((data[0] & 0x10) >> 4)),
													  (byte)length,
													  data.Skip(1).Take(length).ToArray<byte>());
			return true;
		}

		public override string FormattedValue {
			get {
				return this._FormatValue(Value, IsByteSequence, IsSigned);
			}
		}

		private static readonly byte _SHORTATOM = 0x80;

		public static bool IsShortAtom(byte data) {
			return (byte)(data >> 6) == 0x02;
		}
	}

	/// <summary>
	/// Medium atom encoding of a numeric or byte sequence value
	/// </summary>
	public class MediumAtom : Token {
		#region Constructors
		/// <summary>
		/// Two-byte header: bits 15–13 are 110, bit 12 is the byte-sequence flag, bit 11 the sign
		/// flag, bits 10–0 the payload length 0–2047. An unsigned byte sequence of 300 bytes gets
		/// header C000 | 1000 | 012C = D12C.
		/// </summary>
		public MediumAtom(bool isByteSequence, bool isSigned, ushort dataLength, byte[] data) {
			if (dataLength > 0x07ff) {
				throw new ArgumentOutOfRangeException("dataLength", dataLength,
					"The value of dataLength must be less than 2048.");
			}

			this.IsByteSequence = isByteSequence;
			this.IsSigned = isSigned;
			this.DataLength = dataLength;
			this.Value = data;

			ushort isSignedBit = (ushort)(Convert.ToUInt16(isSigned) << 11);
			ushort isByteSeqBit = (ushort)(Convert.ToUInt16(isByteSequence) << 12);
			ushort length = (ushort)(MediumAtom._MEDIUMATOM |
									  isByteSeqBit |
									  isSignedBit |
									  dataLength);

			// Two header bytes come first, then the payload. Data longer than dataLength makes
			// CopyTo throw.
			this.Bytes = new byte[2 + dataLength];
			length.ToByteArray().CopyTo(this.Bytes, 0);
			data.CopyTo(this.Bytes, 2);
		}
		#endregion
		public bool IsByteSequence { get; private set; }
		public byte[] Value { get; private set; }

		#region CAST Operators
		public static implicit operator byte[](MediumAtom token) { return token.Bytes; }
		public static implicit operator string(MediumAtom token) { return token.Hex; }
		#endregion

		public static bool TryParse(byte[] data, out MediumAtom token) {
			token = null;

			if ((byte)(data[0] & 0xC0) >> 5 != 6) {
				return false;
			}
			// The length is the low eleven bits of the header. A header of D12C gives 12C, which
			// is 300 bytes.
			int length = Unpack.ToUInt16(data, 0) & 0x07ff;

			// In the first byte the byte-sequence flag is bit 4 and the sign flag is bit 3.
			token = new MediumAtom(Convert.ToBoolean((byte)((data[0] & 0x10) >> 4)),
													   Convert.ToBoolean((byte)((data[0] & 0x08) >> 3)),
													   (ushort)length,
													   data.Skip(2).Take(length).ToArray<byte>());
			return true;
		}

		public override string FormattedValue {
			get {
				return this._FormatValue(Value, IsByteSequence, IsSigned);
			}
		}

		private static readonly ushort _MEDIUMATOM = 0xC000;

		public static bool IsMediumAtom(byte data) {
			return (byte)(data >> 5) == 0x06;
		}
	}

	/// <summary>
	/// Long atom encoding of a numeric or byte sequence value
	/// </summary>
	public class LongAtom : Token {
		/// <summary>
		/// Constructor for LongAtom
		/// </summary>
		/// <param name="isByteSequence"></param>
		/// <param name="isSigned"></param>
		/// <param name="dataLength"></param>
		/// <param name="data"></param>
		public LongAtom(bool isByteSequence, bool isSigned, uint dataLength, byte[] data) {
			if (dataLength > 0x00ffffff) {
				throw new ArgumentOutOfRangeException("dataLength", dataLength,
					"The value of dataLength must be less than 16,777,216.");
			}

			this.IsByteSequence = isByteSequence;
			this.IsSigned = isSigned;
			this.DataLength = (int)dataLength;
			this.Value = data;

			uint isSignedBit = (Convert.ToUInt32(isSigned) << 24);
			uint isByteSeqBit = (Convert.ToUInt32(isByteSequence) << 25);
			uint length = (uint)(LongAtom._LONGATOM |
									 isByteSeqBit |
									 isSignedBit |
									 dataLength);

			this.Bytes = new byte[4 + dataLength];
			length.ToByteArray().CopyTo(this.Bytes, 0);
			data.CopyTo(this.Bytes, 4);
		}

		public bool IsByteSequence { get; private set; }
		public byte[] Value { get; private set; }

		#region CAST Operators
		public static implicit operator byte[](LongAtom token) { return token.Bytes; }
		public static implicit operator string(LongAtom token) { return token.Hex; }
		#endregion

		public static bool TryParse(byte[] data, out LongAtom token) {
			token = null;

			if (data.Length < 4) {
				return false;
			}

			if ((byte)(data[0] & 0xE0) >> 4 != 14) {
				return false;
			}
			long length = Unpack.ToUInt32(data, 0) & 0x00ffffff;

			// In the first byte the byte-sequence flag is bit 1 and the sign flag is bit 0.
			token = new LongAtom(Convert.ToBoolean((byte)((data[0] & 0x02) >> 1)),
													   Convert.ToBoolean((byte)(data[0] & 0x01) / 1),
													   (uint)length,
													   data.Skip(4).Take((int)length).ToArray<byte>());
			return true;
		}

		public override string FormattedValue {
			get {
				return this._FormatValue(Value, IsByteSequence, IsSigned);
			}
		}

		private static readonly uint _LONGATOM = 0xe0000000;

		/// <summary>
		/// Matches E0–EF. The control tokens start at F0 and so never match.
		/// </summary>
		public static bool IsLongAtom(byte data) {
			return (byte)(data & 0xF0) == 0xE0;
		}
	}

	#region Tokens
	/// <summary>
	/// Token denoting a start of a list; the start list byte
	/// </summary>
	public class StartListToken : Token {
		#region Constructors
		public StartListToken() {
			this.Bytes = new byte[] { StartListToken._STARTLIST };
		}
		#endregion
		#region CAST Operators
		public static implicit operator byte[](StartListToken token) { return token.Bytes; }
		public static implicit operator string(StartListToken token) { return token.Hex; }
		/// <summary>
		/// Returns the constant without reading Bytes, so raw payload bytes can be compared
		/// directly, as the status list search does.
		/// </summary>
		public static implicit operator byte(StartListToken token) { return StartListToken._STARTLIST; }
		#endregion

		public override string FormattedValue {
			get {
				return string.Format("{0:X2}", StartListToken._STARTLIST);
			}
		}

		/// <summary>
		/// Control token bytes F0–FC sit above every atom prefix, so no atom test claims them.
		/// </summary>
		private static readonly byte _STARTLIST = 0xF0;
	}

	/// <summary>
	/// Token denoting the end of a list; the end List byte
	/// </summary>
	public class EndListToken : Token {
		#region Constructors
		public EndListToken() {
			this.Bytes = new byte[] { EndListToken._ENDLIST };
		}
		#endregion
		#region CAST Operators
		public static implicit operator byte[](EndListToken token) { return token.Bytes; }
		public static implicit operator string(EndListToken token) { return token.Hex; }
		public static implicit operator byte(EndListToken token) { return EndListToken._ENDLIST; }
		#endregion

		public override string FormattedValue {
			get {
				return string.Format("{0:X2}", EndListToken._ENDLIST);
			}
		}

		private static readonly byte _ENDLIST = 0xF1;
	}

	/// <summary>
	/// Token denoting the start of a name; the star Name byte.
	/// </summary>
	public class StartNameToken : Token {
		#region Constructors
		public StartNameToken() {
			this.Bytes = new byte[] { StartNameToken._STARTNAME };
		}
		#endregion
		#region CAST Operators
		public static implicit operator byte[](StartNameToken token) { return token.Bytes; }
		public static implicit operator string(StartNameToken token) { return token.Hex; }
		public static implicit operator byte(StartNameToken token) { return StartNameToken._STARTNAME; }
		#endregion

		public override string FormattedValue {
			get {
				return string.Format("{0:X2}", StartNameToken._STARTNAME);
			}
		}

		private static readonly byte _STARTNAME = 0xF2;
	}

	/// <summary>
	/// Token denoting the end of a name; the end Name byte.
	/// </summary>
	public class EndNameToken : Token {
		#region Constructors
		public EndNameToken() {
			this.Bytes = new byte[] { EndNameToken._ENDNAME };
		}
		#endregion
		#region CAST Operators
		public static implicit operator byte[](EndNameToken token) { return token.Bytes; }
		public static implicit operator string(EndNameToken token) { return token.Hex; }
		public static implicit operator byte(EndNameToken token) { return EndNameToken._ENDNAME; }
		#endregion

		public override string FormattedValue {
			get {
				return string.Format("{0:X2}", EndNameToken._ENDNAME);
			}
		}

		private static readonly byte _ENDNAME = 0xF3;
	}

	/// <summary>
	/// Token denoting a call; the call byte.
	/// 
	/// <para>
	/// The Call token is not a token in a strict sense but rather 
	/// a sequence of other tokens that is agreed to by two communication parties.
	/// The exact combination of tokens that encompass a call token 
	/// is defined in the protocol and is consistant between all communication parties.
	/// </para>
	/// </summary>
	public class CallToken : Token {
		#region Constructors
		public CallToken() {
			this.Bytes = new byte[] { CallToken._CALL };
		}
		#endregion
		#region CAST Operators
		public static implicit operator byte[](CallToken token) { return token.Bytes; }
		public static implicit operator string(CallToken token) { return token.Hex; }
		public static implicit operator byte(CallToken token) { return CallToken._CALL; }
		#endregion

		public override string FormattedValue {
			get {
				return string.Format("{0:X2}", CallToken._CALL);
			}
		}

		private static readonly byte _CALL = 0xF8;
	}

	/// <summary>
	/// Token denoting the end of data; the end token byte.
	/// </summary>
	public class EndOfDataToken : Token {
		#region Constructors
		public EndOfDataToken() {
			this.Bytes = new byte[] { EndOfDataToken._ENDOFDATA };
		}
		#endregion
		#region CAST Operators
		public static implicit operator byte[](EndOfDataToken token) { return token.Bytes; }
		public static implicit operator string(EndOfDataToken token) { return token.Hex; }
		public static implicit operator byte(EndOfDataToken token) { return EndOfDataToken._ENDOFDATA; }
		#endregion

		public override string FormattedValue {
			get {
				return string.Format("{0:X2}", EndOfDataToken._ENDOFDATA);
			}
		}

		private static readonly byte _ENDOFDATA = 0xF9;
	}

	/// <summary>
	/// Token denoting the end of the session; the end session byte.
	/// </summary>
	public class EndOfSessionToken : Token {
		#region Constructors
		public EndOfSessionToken() {
			this.Bytes = new byte[] { EndOfSessionToken._ENDOFSESSION };
		}
		#endregion
		#region CAST Operators
		public static implicit operator byte[](EndOfSessionToken token) { return token.Bytes; }
		public static implicit operator string(EndOfSessionToken token) { return token.Hex; }
		public static implicit operator byte(EndOfSessionToken token) { return EndOfSessionToken._ENDOFSESSION; }
		#endregion

		public override string FormattedValue {
			get {
				return string.Format("{0:X2}", EndOfSessionToken._ENDOFSESSION);
			}
		}

		private static readonly byte _ENDOFSESSION = 0xFA;
	}

	/// <summary>
	/// Token denoting the start of a transaction; 
	/// the start transaction byte.
	/// </summary>
	public class StartTransactionToken : Token {
		#region Constructors
		public StartTransactionToken() {
			this.Bytes = new byte[] { StartTransactionToken._STARTTRANS };
		}
		#endregion
		#region CAST Operators
		public static implicit operator byte[](StartTransactionToken token) { return token.Bytes; }
		public static implicit operator string(StartTransactionToken token) { return token.Hex; }
		public static implicit operator byte(StartTransactionToken token) { return StartTransactionToken._STARTTRANS; }
		#endregion

		public override string FormattedValue {
			get {
				return string.Format("{0:X2}", StartTransactionToken._STARTTRANS);
			}
		}

		private static readonly byte _STARTTRANS = 0xFB;
	}

	/// <summary>
	/// Token denoting the end of the transaction; the end transaction byte.
	/// </summary>
	public class EndTransactionToken : Token {
		#region Constructors
		public EndTransactionToken() {
			this.Bytes = new byte[] { EndTransactionToken._ENDTRANS };
		}
		#endregion
		#region CAST Operators
		public static implicit operator byte[](EndTransactionToken token) { return token.Bytes; }
		public static implicit operator string(EndTransactionToken token) { return token.Hex; }
		public static implicit operator byte(EndTransactionToken token) { return EndTransactionToken._ENDTRANS; }
		#endregion

		public override string FormattedValue {
			get {
				return string.Format("{0:X2}", EndTransactionToken._ENDTRANS);
			}
		}

		private static readonly byte _ENDTRANS = 0xFC;
	}
	#endregion
}
