/*
 * Converts runs of bytes in an array into 16-, 32- and 64-bit integers, and formats byte ranges as
 * hex text. The plain overloads read big-endian, so the byte at startIndex becomes the most
 * significant byte. The fixed-width methods read at most their type's width, and if fewer bytes
 * remain after startIndex they pack only those, giving a smaller value instead of an error. Each
 * overload with a reverse flag reads little-endian when the flag is true, and otherwise delegates
 * to the big-endian overload. The length-based UInt64 overloads read exactly the count given.
 */
namespace ObsaTec.Helpers
{
    #region Using Directives
    using System;

    using ObsaTec.Properties;
    #endregion Using Directives

    public static class Unpack
    {
        #region Unpack Types (14)

        /// <summary>
        /// Reads up to two bytes big-endian, so {0x12, 0x34} at index 0 gives 0x1234. If only one
        /// byte remains after startIndex it becomes the low byte, so 0xAB at the last index gives
        /// 0x00AB. If startIndex is at or past the end, byteLen is zero or negative, the loop never
        /// runs and 0 is returned.
        /// </summary>
        public static UInt16 ToUInt16(this Byte[] value, Int32 startIndex)
        {
            UInt16 num = 0;
            int byteLen = (value.Length - startIndex) >= 2 ? 2 : value.Length - startIndex;
            for (int idx = 0; idx < byteLen; idx++)
            {
                // [idx] << (bits to shift)
                num |= (UInt16)(value[startIndex + idx] << (8 * ((byteLen - 1) - idx)));
            }
            return num;
        }

        /// <summary>
        /// When reverse is true, the byte at startIndex becomes the least significant, so {0x12,
        /// 0x34} gives 0x3412. When false, the call goes to the big-endian overload.
        /// </summary>
        public static UInt16 ToUInt16(Byte[] value, Int32 startIndex, Boolean reverse)
        {
            if (reverse == true)
            {
                UInt16 num = 0;
                int byteLen = (value.Length - startIndex) >= 2 ? 2 : value.Length - startIndex;
                // Both the index offset and the shift use (byteLen - 1 - idx), which pairs the
                // byte at startIndex + k with a shift of 8k.
                for (int idx = 0; idx < byteLen; idx++)
                {
                    // [idx] << (bits to shift)
                    num |= (UInt16)(value[startIndex + ((byteLen - 1) - idx)] << (8 * ((byteLen - 1) - idx)));
                }
                return num;
            }
            else
            {
                return ToUInt16(value, startIndex);
            }
        }

        /// <summary>
        /// Uses the same big-endian scheme over at most four bytes, so {0x01, 0x02, 0x03, 0x04}
        /// gives 0x01020304. The byte is widened to UInt32 before the shift, so the top byte moved
        /// left by 24 stays an unsigned value that can be ORed into num.
        /// </summary>
        public static UInt32 ToUInt32(this Byte[] value, Int32 startIndex)
        {
            UInt32 num = 0;
            // use at most 4 bytes
            int byteLen = (value.Length - startIndex) >= 4 ? 4 : value.Length - startIndex;
            for (int idx = 0; idx < byteLen; idx++)
            {
                // [idx] << (bits to shift)
                num |= ((UInt32)value[startIndex + idx] << (8 * ((byteLen - 1) - idx)));
            }
            return num;
        }

        public static UInt32 ToUInt32(Byte[] value, Int32 startIndex, Boolean reverse)
        {
            if (reverse == true)
            {
                UInt32 num = 0;
                // use at most 4 bytes
                int byteLen = (value.Length - startIndex) >= 4 ? 4 : value.Length - startIndex;
                for (int idx = 0; idx < byteLen; idx++)
                {
                    // [idx] << (bits to shift)
                    num |= ((UInt32)value[startIndex + ((byteLen - 1) - idx)] << (8 * ((byteLen - 1) - idx)));
                }
                return num;
            }
            else
            {
                return ToUInt32(value, startIndex);
            }
        }

        /// <summary>
        /// The cast to UInt64 must happen before the shift. A 32-bit shift uses only the low five
        /// bits of its count, so a shift of 56 would act as 24 and put the byte in the wrong place.
        /// </summary>
        public static UInt64 ToUInt64(Byte[] value, Int32 startIndex)
        {
            UInt64 num = 0;
            // use at most 8 bytes
            var byteLen = (value.Length - startIndex) >= 8 ? 8 : value.Length - startIndex;
            for (int idx = 0; idx < byteLen; idx++)
            {
                // [idx] << (bits to shift)
                num |= (UInt64)value[startIndex + idx] << (8 * (byteLen - 1 - idx));
            }
            return num;
        }

        public static UInt64 ToUInt64(Byte[] value, Int32 startIndex, Boolean reverse)
        {
            if (reverse == true)
            {
                UInt64 num = 0;
                // use at most 8 bytes
                var byteLen = (value.Length - startIndex) >= 8 ? 8 : value.Length - startIndex;
                for (int idx = 0; idx < byteLen; idx++)
                {
                    // [idx] << (bits to shift)
                    num |= (UInt64)value[startIndex + ((byteLen - 1) - idx)] << (8 * ((byteLen - 1) - idx));
                }
                return num;
            }
            else
            {
                return ToUInt64(value, startIndex);
            }
        }

        /// <summary>
        /// The result can only be negative after a full two-byte read: {0xFF, 0x00} gives -256. A
        /// single remaining byte 0xFF gives 255, because nothing is sign-extended.
        /// </summary>
        public static Int16 ToInt16(Byte[] value, Int32 startIndex)
        {
            Int16 num = 0;
            int byteLen = (value.Length - startIndex) >= 2 ? 2 : value.Length - startIndex;
            for (int idx = 0; idx < byteLen; idx++)
            {
                // [idx] << (bits to shift)
                num |= (Int16)( value[startIndex + idx] << (8 * ((byteLen - 1) - idx)));
            }
            return num;
        }

        public static Int16 ToInt16(Byte[] value, Int32 startIndex, Boolean reverse)
        {
            if (reverse == true)
            {
                Int16 num = 0;
                int byteLen = (value.Length - startIndex) >= 2 ? 2 : value.Length - startIndex;
                for (int idx = 0; idx < byteLen; idx++)
                {
                    // [idx] << (bits to shift)
                    num |= (Int16)(value[startIndex + ((byteLen - 1) - idx)] << (8 * ((byteLen - 1) - idx)));
                }
                return num;
            }
            else
            {
                return ToInt16(value, startIndex);
            }
        }

        /// <summary>
        /// No cast is needed, because the byte is promoted to Int32 and the largest shift is 24. A
        /// first byte of 0x80 or more sets the sign bit, so {0xFF, 0xFF, 0xFF, 0xFE} gives -2.
        /// </summary>
        public static Int32 ToInt32(Byte[] value, Int32 startIndex)
        {
            Int32 num = 0;
            // use at most 4 bytes
            int byteLen = (value.Length - startIndex) >= 4 ? 4 : value.Length - startIndex;
            for (int idx = 0; idx < byteLen; idx++)
            {
                // [idx] << (bits to shift)
                num |= (value[startIndex + idx] << (8 * ((byteLen - 1) - idx)));
            }
            return num;
        }

        public static Int32 ToInt32(Byte[] value, Int32 startIndex, Boolean reverse)
        {
            if (reverse == true)
            {
                Int32 num = 0;
                // use at most 4 bytes
                int byteLen = (value.Length - startIndex) >= 4 ? 4 : value.Length - startIndex;
                for (int idx = 0; idx < byteLen; idx++)
                {
                    // [idx] << (bits to shift)
                    num |= (value[startIndex + ((byteLen - 1) - idx)] << (8 * ((byteLen - 1) - idx)));
                }
                return num;
            }
            else
            {
                return ToInt32(value, startIndex);
            }
        }

        /// <summary>
        /// The byte is widened to Int64 before the shift, for the same reason as in ToUInt64. Only
        /// a full eight-byte read with a first byte of 0x80 or more can give a negative value;
        /// seven bytes or fewer reach at most a shift of 48.
        /// </summary>
        public static Int64 ToInt64(Byte[] value, Int32 startIndex)
        {
            Int64 num = 0;
            // use at most 8 bytes
            var byteLen = (value.Length - startIndex) >= 8 ? 8 : value.Length - startIndex;
            for (int idx = 0; idx < byteLen; idx++)
            {
                // [idx] << (bits to shift)
                num |= (Int64)value[startIndex + idx] << (8 * (byteLen - 1 - idx));
            }
            return num;
        }

        public static Int64 ToInt64(Byte[] value, Int32 startIndex, Boolean reverse)
        {
            if (reverse == true)
            {
                Int64 num = 0;
                // use at most 8 bytes
                var byteLen = (value.Length - startIndex) >= 8 ? 8 : value.Length - startIndex;
                for (int idx = 0; idx < byteLen; idx++)
                {
                    // [idx] << (bits to shift)
                    num |= (Int64)value[startIndex + ((byteLen - 1) - idx)] << (8 * ((byteLen - 1) - idx));
                }
                return num;
            }
            else
            {
                return ToInt64(value, startIndex);
            }
        }

        /// <summary>
        /// Unlike the other overloads, this reads exactly length bytes with no clamp at the array
        /// end, so a range past the end throws IndexOutOfRangeException. byteLen counts down from
        /// length - 1, giving shifts from 8(length-1) down to 0, so {0x01, 0x02, 0x03} with length
        /// 3 gives 0x010203. A length of zero returns 0.
        /// </summary>
        public static UInt64 ToUInt64(Byte[] value, Int32 startIndex, Int32 length)
        {
            UInt64 num = 0;
            int byteLen = length - 1;
            for (int idx = startIndex; idx < (startIndex + length); idx++)
            {
                // [idx] << (bits to shift)
                num |= (UInt64)value[idx] << (8 * (byteLen--));
            }
            return num;
        }

        /// <summary>
        /// Walks from the last byte back to startIndex while the shifts still count down, so the
        /// last byte becomes the most significant: {0x01, 0x02, 0x03} gives 0x030201.
        /// </summary>
        public static UInt64 ToUInt64(Byte[] value, Int32 startIndex, Int32 length, Boolean reverse)
        {
            if (reverse == true)
            {
                UInt64 num = 0;
                int byteLen = length - 1;
                for (int idx = (startIndex + length) - 1; idx >= startIndex; idx--)
                {
                    // [idx] << (bits to shift)
                    num |= (UInt64)value[idx] << (8 * (byteLen--));
                }
                return num;
            }
            else
            {
                return ToUInt64(value, startIndex, length);
            }
        }
        #endregion Unpack Types

        #region Helpers (1)

        /// <summary>
        /// Writes each byte as two uppercase hex digits followed by the separator, except the byte
        /// written last. {0xDE, 0xAD} with ":" gives "DE:AD", or "AD:DE" with reverse set. A length
        /// of zero gives an empty string.
        /// </summary>
        public static String ToHex(Byte[] value, Int32 startIndex, Int32 length, String separator, Boolean reverse = false)
        {
            string retVal = string.Empty;
            // A null separator is treated like an empty one, so the bytes are written with nothing
            // between them.
            string sep = string.IsNullOrEmpty(separator) ? string.Empty : separator;
            if (reverse == true)
            {
                // In reverse order the last byte written, the one with no separator after it, is
                // the byte at startIndex.
                for (int idx = (startIndex + length) - 1; idx >= startIndex; idx--)
                {
                    // last item, set seperator to empty
                    if (idx == startIndex)
                    {
                        sep = string.Empty;
                    }
                    retVal += string.Format("{0:X2}{1}", value[idx], sep);
                }
            }
            else
            {
                for (int idx = startIndex; idx < (startIndex + length); idx++)
                {
                    // last item, set seperator to empty
                    if (idx == (startIndex + length) - 1)
                    {
                        sep = string.Empty;
                    }
                    retVal += string.Format("{0:X2}{1}", value[idx], sep);
                }
            }
            return retVal;
        }
        #endregion Helpers
    }
}
