using System;
using System.Collections.Generic;

namespace ObsaTec.SATA.Security
{
	/// <summary>
	/// Defines the options for SecurityErase (normal erase or enhanced erase)
	/// </summary>
	[Serializable]
	public sealed class SecurityMode
	{
        // This dictionary needed to convert a string into a a type
        private static readonly Dictionary<string, SecurityMode> _keyInstance =
            new Dictionary<string, SecurityMode>();

        // This dictionary needed to convert an integer value into a type
        private static readonly Dictionary<int, SecurityMode> _valInstance =
            new Dictionary<int, SecurityMode>();
        
		// Types
        public static readonly SecurityMode NORMAL   = new SecurityMode( 0, "Normal Erase",7 );
        /// <summary>
        /// essdLibValue is the erase mode handed to the vendor library. It is unrelated to _value,
        /// which only drives IsEnhanced and the int casts.
        /// </summary>
        public static readonly SecurityMode ENHANCED = new SecurityMode( 1, "Enhanced Erase",1);

		// Instance variables
		private readonly string _name;
		private readonly int _value;
        public readonly int essdLibValue; // erase mode value used by the vendor library

		// Use for creating new Security Modes.
		private SecurityMode( int value, string name, int essdLibValue )
		{
			// Instance values
			this._name = name;
			this._value = value;
            this.essdLibValue = essdLibValue;
			// Populate dictionaries
			_keyInstance[ name ] = this;
			// Static fields initialize in textual order. Both dictionaries must stay declared
			// above NORMAL and ENHANCED, because this constructor writes into them.
			_valInstance[ value ] = this;
		}

		public bool IsEnhanced
		{
			// True for any nonzero _value, so of the defined modes only ENHANCED.
			get{ return Convert.ToBoolean(this._value); }
		}

		// Cast to string
		public override string ToString()
		{
			return this._name;
		}

		// Cast from string to SecurityMode
		public static explicit operator SecurityMode(string name)
		{
			SecurityMode value;
			// Lookup uses the exact display name and is case-sensitive. An unknown name throws
			// InvalidCastException.
			if( _keyInstance.TryGetValue(name, out value) )
			{
				return value;
			}
			else
			{
				throw new InvalidCastException();
			}
		}

		// Cast from an integer to a SecurityMode
		public static explicit operator SecurityMode( int value )
		{
			SecurityMode mode;
			// Only 0 and 1 are registered. Any other value throws InvalidCastException.
			if( _valInstance.TryGetValue(value, out mode) )
			{
				return mode;
			}
			else
			{
				throw new InvalidCastException();
			}
		}

		// Cast SecurityMode to int
		public static explicit operator int( SecurityMode mode )
		{
			return mode._value;
		}
	}
}
