/*
 * A growable list of bytes with hex display, conversion to and from byte[], concatenation and
 * integer reads. Each Get method copies the list into a new array and passes startIndex and
 * reverse to the matching Unpack method, so reverse true reads little-endian, false reads
 * big-endian, and reads near the end shrink as they do in Unpack.
 */
namespace ObsaTec.Types
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ObsaTec.CustomClasses;
    using ObsaTec.Helpers;
    #endregion Using Directives

    public class DataBuffer : List<byte>
    {
        #region Constructors (2)

        public DataBuffer()
            : base()
        {
        }

        public DataBuffer(byte[] arr)
            : base()
        {
            this.Clear();

            // AddRange throws ArgumentNullException for a null array, so casting a null byte[] to
            // DataBuffer fails here.
            this.AddRange(arr);
        }

        #endregion Constructors

        #region Methods (11)

        /// <summary>
        /// Formats all the bytes through HexBufferString, using the list's current Count as the
        /// length.
        /// </summary>
        public override string ToString()
        {
            return new HexBufferString(this.ToArray(), this.Count).ToString();
        }

        #region Casts (2)

        /// <summary>
        /// Being implicit, this lets a DataBuffer be passed wherever a byte[] is expected. Each
        /// conversion builds a new array, so writes to that array do not reach the buffer.
        /// </summary>
        public static implicit operator byte[](DataBuffer buffer)
        {
            return buffer.ToArray();
        }

        /// <summary>
        /// Needs an explicit cast. The bytes are copied into the list, so later changes to the
        /// array do not affect the buffer.
        /// </summary>
        public static explicit operator DataBuffer(byte[] arr)
        {
            return new DataBuffer(arr);
        }

        #endregion Casts

        public ushort GetUInt16(int startIndex, bool reverse)
        {
            return Unpack.ToUInt16(this.ToArray(), startIndex, reverse);
        }

        public uint GetUInt32(int startIndex, bool reverse)
        {
            return Unpack.ToUInt32(this.ToArray(), startIndex, reverse);
        }

        public UInt64 GetUInt64(int startIndex, bool reverse)
        {
            return Unpack.ToUInt64(this.ToArray(), startIndex, reverse);
        }

        public Int16 GetInt16(int startIndex, bool reverse)
        {
            return Unpack.ToInt16(this.ToArray(), startIndex, reverse);
        }

        public Int32 GetInt32(int startIndex, bool reverse)
        {
            return Unpack.ToInt32(this.ToArray(), startIndex, reverse);
        }

        public Int64 GetInt64(int startIndex, bool reverse)
        {
            return Unpack.ToInt64(this.ToArray(), startIndex, reverse);
        }

        /// <summary>
        /// The result is a new buffer of the joined bytes; neither operand changes.
        /// </summary>
        public static DataBuffer operator +(DataBuffer buffer1, DataBuffer buffer2)
        {
            DataBuffer joined = new DataBuffer(buffer1.ToArray());
            joined.AddRange(buffer2);
            return joined;
        }

        /// <summary>
        /// Wraps the listed bytes in a buffer, so Pack(0x01, 0x02) gives a two-byte buffer.
        /// </summary>
        public static DataBuffer Pack(params byte[] list)
        {
            return new DataBuffer(list);
        }
        #endregion Methods
    }
}
