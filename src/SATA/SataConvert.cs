using ObsaTec.Helpers;
using System;

namespace ObsaTec.SATA
{
    public static class SataConvert
    {
        /// <summary>
        /// Translate the given value to a SATA Register word.
        /// </summary>
        /// <param name="value">An 16-bit signed integer.</param>
        public static ushort ToRegister(short value)
        {
            // Reinterprets the bits rather than clamping, so -1 becomes 0xFFFF.
            return (ushort)value;
        }

        /// <summary>
        /// Translate the given value to a SATA Register word.
        /// </summary>
        /// <param name="value">An 32-bit signed integer.</param>
        public static ushort ToRegister(int value)
        {
            var bytes = value.ToByteArray();
            // Keeps only bytes 0 and 1 of ToByteArray's output, with byte 1 as the high byte. Any
            // higher bytes are dropped without error.
            return (ushort)((bytes[1] << 8) + bytes[0]);
        }

        /// <summary>
        /// Translate the given value to a SATA Register word.
        /// </summary>
        /// <param name="value">An 64-bit signed integer.</param>
        public static ushort ToRegister(long value)
        {
            var bytes = value.ToByteArray();
            // Same two-byte truncation as the int overload.
            return (ushort)((bytes[1] << 8) + bytes[0]);
        }

        /// <summary>
        /// Translate the given value to a SATA Register word.
        /// </summary>
        /// <param name="value">An 16-bit unsigned integer.</param>
        public static ushort ToRegister(ushort value)
        {
            return value;
        }

        /// <summary>
        /// Translate the given value to a SATA Register word.
        /// </summary>
        /// <param name="value">An 32-bit unsigned integer.</param>
        public static ushort ToRegister(uint value)
        {
            var bytes = value.ToByteArray();
            // Same two-byte truncation as the int overload.
            return (ushort)((bytes[1] << 8) + bytes[0]);
        }

        /// <summary>
        /// Translate the given value to a SATA Register word.
        /// </summary>
        /// <param name="value">An 64-bit unsigned integer.</param>
        public static ushort ToRegister(ulong value)
        {
            var bytes = value.ToByteArray();
            // Same two-byte truncation as the int overload.
            return (ushort)((bytes[1] << 8) + bytes[0]);
        }

        /// <summary>
        /// Translate the given value to an array of ATAS-4 LBA Registers.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>Three SATA Register words.</returns>
        public static ushort[] ToLBARegisters(ulong value)
        {
            var reg = new ushort[3]; //{ LBA_HH, LBA_HL, LBA_MH, LBA_ML, LBA_LH, LBA_LL }

            // The limit is 2^48 − 1 (0xFFFFFFFFFFFF). Larger values throw before any register is
            // set.
            if (value > 0xFFFFFFFFFFFF)
            {
                throw new ArgumentOutOfRangeException("The maximum allowable SATA LBA is 48-bits.");
            }

            // The four ranges split at 2^24, 2^32 and 2^40, so every value up to the limit takes
            // exactly one branch. Zero takes this one and yields three zero words.
            if (value < 0x0000000100_0000)
            {
                // Applies no matter what the LBA mode: LBA_MH, LBA_ML, LBA_LL
                var bytes = value.ToByteArray();
                // Each word here receives a single byte, so none exceeds 0xFF.
                reg[0] = bytes[7]; // Sets bits 7-0 of the value.
                reg[1] = bytes[6]; // Sets bits 15-8 of the value.
                reg[2] = bytes[5]; // Sets bits 23-16 of the value.
            }
            else if (0x0000FFFFFF < value && value < 0x0100000000)
            {
                // Applies only for 28-bit LBA mode: LBA_LH, LBA_LL
                var bytes = value.ToByteArray();
                reg[0] = (ushort)((bytes[4] << 8) + bytes[7]); //Sets bits 31-24 and 7-0 of the value.
                reg[1] = bytes[6]; // Sets bits 15-8 of the value.
                reg[2] = bytes[5]; // Sets bits 23-16 of the value.
            }
            else if (0xFFFFFFFF < value && value < 0x010000000000)
            {
                // Applies only for 48-bit LBA mode: LBA_HL, LBA_MH, LBA_ML
                var bytes = value.ToByteArray();
                reg[0] = (ushort)((bytes[4] << 8) + bytes[7]); //Sets bits 31-24 and 7-0 of the value.
                reg[1] = (ushort)((bytes[3] << 8) + bytes[6]); // Sets bits 39-32 and 15-8 of the value.
                reg[2] = bytes[5]; // Sets bits 23-16 of the value.
            }
            else if (0xFFFFFFFFFF < value && value < 0x001000000000000)
            {
                var bytes = value.ToByteArray();
                reg[0] = (ushort)((bytes[4] << 8) + bytes[7]); //Sets bits 31-24 and 7-0 of the value.
                reg[1] = (ushort)((bytes[3] << 8) + bytes[6]); // Sets bits 39-32 and 15-8 of the value.
                reg[2] = (ushort)((bytes[2] << 8) + bytes[5]); // Sets bits 47-40 and 23-16 of the value.
            }

            // Always three words, returned in reg[0], reg[1], reg[2] order.
            return reg;
        }
    }
}
