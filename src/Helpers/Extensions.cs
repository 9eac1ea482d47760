/*
 * Collects independent extension helpers that share no state. They marshal calls onto a control's
 * owning thread and convert between integers and byte arrays with the most significant byte first.
 * Others render buffers as hex or printable ASCII, parse hex strings written as "0x1F" or "1Fh",
 * and search byte sequences and tree nodes. The rest produce bounded random 64-bit values, tile
 * arrays with a pattern and pad or test strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ObsaTec.ExceptionHandlers;
using ObsaTec.SAS;

namespace ObsaTec.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// Off the owning thread, BeginInvoke queues the call there and EndInvoke blocks until it
        /// finishes; the returned object is then cast to TResult. On the owning thread the call
        /// runs directly. Either way the method returns only after the call has completed.
        /// </summary>
        public static TResult SafeInvoke<T, TResult>(this T isi, Func<T, TResult> call)
            where T : ISynchronizeInvoke
        {
            if (isi.InvokeRequired)
            {
                var result = isi.BeginInvoke(call, new object[] { isi });
                object endResult = isi.EndInvoke(result);
                return (TResult)endResult;
            }
            else
                return call(isi);
        }

        public static void SafeInvoke<T>(this T isi, Action<T> call)
            where T : ISynchronizeInvoke
        {
            if (isi.InvokeRequired)
            {
                // Unlike the overload that returns a value, this path does not wait, so the action
                // may run after SafeInvoke has returned.
                isi.BeginInvoke(call, new object[] { isi });
            }
            else
                call(isi);
        }

        /// <summary>
        /// The buffer is sized to the whole Length, but reading starts at the current Position, so
        /// the stream must be at position 0 for the text to hold all the contents. Because it takes
        /// an Encoding, this overload is used instead of the instance ToString().
        /// </summary>
        public static string ToString(this MemoryStream memStream, Encoding encoding)
        {
            long length = memStream.Length;
            byte[] buffer = new byte[length];
            memStream.Read(buffer, 0, (int)length);
            return encoding.GetString(buffer);
        }

        /// <summary>
        /// Assembles length bytes from startByte, first byte most significant. For bytes {0x12,
        /// 0x34} and length 2, the shift starts at 8, giving 0x1200, then drops to 0, giving
        /// 0x1234. The sum is kept in a uint, so at most 32 bits come back, widened to long.
        /// </summary>
        public static long GetIntFromByteArray(this byte[] buffer, int startByte, int length)
        {
            uint value = 0;
            int shiftAmount = 8 * (length - 1);

            for (int i = startByte; i < (length + startByte); i++)
            {
                value |= (uint)(buffer[i]) << (shiftAmount);
                // The guard holds the shift at 0 once it gets there; with a matching length, 0 is
                // reached exactly on the last byte.
                if (shiftAmount >= 8)
                    shiftAmount -= 8;
            }

            return value;
        }

        public static byte[] ToByteArray(this string text, Encoding encoding)
        {
            return encoding.GetBytes(text);
        }

        public static bool Contains(this string original, string value, StringComparison comparisionType)  
        {  
            // An empty value yields true, because IndexOf finds an empty string at index 0.
            return (original.IndexOf(value, comparisionType) >= 0);  
        }

        /// <summary>
        /// Bytes under 32 are shown as '.'; other bytes go through Encoding.ASCII, which turns
        /// bytes above 127 into '?'.
        /// </summary>
        public static string ByteToASCII(this byte value)
        {
            string ascii = string.Empty;
            
            // if value is a controll character, use '.' in place of the control character
            if (value < 32)
                ascii = '.'.ToString();
            else
                ascii = Encoding.ASCII.GetString(new byte[] {Convert.ToByte(value)});

            return ascii;
        }

        public static string ByteArrayToASCII(this byte[] buffer, int offset, int count, bool byteSwap)
        {
            byte[] byteArray = buffer;
            string ascii = string.Empty;

            // The whole buffer is swapped before reading, so offset indexes the swapped copy. For
            // example "BADC" read from offset 0 for 4 bytes gives "ABCD".
            if (byteSwap)
                byteArray = ByteSwap(byteArray);

            for (int idx = 0; idx < count; idx++, offset++)
                ascii += ByteToASCII(byteArray[offset]);

            return ascii;
        }

        public static string ByteArrayToASCII(this byte[] buffer, int offset, int count)
        {
            return ByteArrayToASCII(buffer, offset, count, false);
        }

        /// <summary>
        /// Swaps each adjacent pair and copies an odd last byte unchanged, so {1, 2, 3} becomes {2,
        /// 1, 3}. Arrays of length 0 or 1 come back as the same instance, not a copy.
        /// </summary>
        public static byte[] ByteSwap(this byte[] data)
        {
            byte[] swapData = new byte[data.Length];

            if (data.Length > 1)
            {
                for (int idx = 0; idx < (data.Length - 1); idx += 2)
                {
                    swapData[idx] = data[idx + 1];
                    swapData[idx + 1] = data[idx];
                }
                if (data.Length % 2 != 0)
                    swapData[data.Length - 1] = data[data.Length - 1];
            }
            else
                swapData = data;

            return swapData;
        }

        public static string ByteArrayToHexString(this byte[] buffer, int offset, int count, int padSize, string delimiter)
        {
            // Builds a format such as "{0:X2}", which writes each byte in uppercase hex padded to
            // padSize digits. For {0x0A, 0xFF} with padSize 2 and delimiter " ", the result is "0A
            // FF".
            string padFormat = "{0:X" + padSize + "}";
            StringBuilder hexBuilder = new StringBuilder();

            for (int idx = offset; idx < (count + offset); idx++)
            {
                hexBuilder.Append(string.Format(padFormat, buffer[idx]));
                hexBuilder.Append(delimiter);
            }

            // The loop puts a delimiter after every byte, so the last one is cut off here.
            if (!string.IsNullOrEmpty(delimiter))
                hexBuilder.Remove(hexBuilder.Length - delimiter.Length, delimiter.Length);

            return hexBuilder.ToString();
        }

        /// <summary>
        /// Convert a hex string to a long integer by stripping hex
        /// specifiers (b01234567h, 0x01234567) and 
        /// parsing the value using the HexNumber formatting style.
        /// Empty values return 0, invalid values throw.
        /// </summary>
        public static long HexStringToLong(this string hexString)
        {
            // Empty or whitespace input gives 0. Text matching neither hex form is parsed as
            // decimal, so "1234" yields 1234, while "0x1F" and "1Fh" both yield 31. The catch
            // clauses rethrow each exception unchanged.
            long hexValue = -1;
            string parseString = hexString;
            const string hexSpecPrefix = @"0x[0-9A-F]+";
            const string hexSpecPostfix = @"[0-9A-F]+h";

            if (string.IsNullOrWhiteSpace(hexString))
                hexValue = 0;
            else
            {
                try
                {
                    if (Regex.IsMatch(parseString, hexSpecPrefix, RegexOptions.IgnoreCase))
                    {
                        parseString = parseString.Remove(0, 2);
                        // A hex parse into a signed type reads the digits as two's complement, so
                        // "0xFFFFFFFFFFFFFFFF" gives -1 rather than overflowing.
                        hexValue = long.Parse(parseString, NumberStyles.HexNumber);
                    }
                    else if (Regex.IsMatch(parseString, hexSpecPostfix, RegexOptions.IgnoreCase))
                    {
                        parseString = parseString.Remove(parseString.Length - 1, 1);
                        hexValue = long.Parse(parseString, NumberStyles.HexNumber);
                    }
                    else
                    {
                        hexValue = long.Parse(parseString);
                    }
                }
                catch (ArgumentOutOfRangeException) { throw; }
                catch (ArgumentException) { throw; }
                catch (FormatException) { throw; }
                catch (OverflowException) { throw; }
            }

            return hexValue;
        }

        /// <summary>
        /// Convert a hex string to an unsigned long integer by stripping hex
        /// specifiers (b01234567h, 0x01234567) and 
        /// parsing the value using the HexNumber formatting style.
        /// Empty values return 0, invalid values throw.
        /// </summary>
        public static ulong HexStringToUInt64(this string hexString)
        {
            // Same steps as HexStringToLong but unsigned, so "0xFFFFFFFFFFFFFFFF" gives the
            // largest ulong.
            ulong hexValue = 0;
            string parseString = hexString;
            const string hexSpecPrefix = @"0x[0-9A-F]+";
            const string hexSpecPostfix = @"[0-9A-F]+h";

            if (string.IsNullOrWhiteSpace(hexString))
                hexValue = 0ul;
            else
            {
                try
                {
                    if (Regex.IsMatch(parseString, hexSpecPrefix, RegexOptions.IgnoreCase))
                    {
                        parseString = parseString.Remove(0, 2);
                        hexValue = ulong.Parse(parseString, NumberStyles.HexNumber);
                    }
                    else if (Regex.IsMatch(parseString, hexSpecPostfix, RegexOptions.IgnoreCase))
                    {
                        parseString = parseString.Remove(parseString.Length - 1, 1);
                        hexValue = ulong.Parse(parseString, NumberStyles.HexNumber);
                    }
                    else
                    {
                        hexValue = ulong.Parse(parseString);
                    }
                }
                catch (ArgumentOutOfRangeException) { throw; }
                catch (ArgumentException) { throw; }
                catch (FormatException) { throw; }
                catch (OverflowException) { throw; }
            }

            return hexValue;
        }

        /// <summary>
        /// Convert a hex string to an integer by stripping hex
        /// specifiers (b01234567h, 0x01234567) and 
        /// parsing the value using the HexNumber formatting style.
        /// Invalid values return -1
        /// </summary>
        public static int HexStringToInt(this string hexString)
        {
            // Unlike the long and ulong versions, this one catches parse failures and returns -1
            // instead. "0xFFFFFFFF" also parses to -1 as a two's-complement int, so callers cannot
            // tell the two results apart.
            int hexValue = -1;
            string parseString = hexString;
            const string hexSpecPrefix = @"0x[0-9A-F]+";
            const string hexSpecPostfix = @"[0-9A-F]+h";

            if (string.IsNullOrWhiteSpace(hexString))
                hexValue = 0;
            else
            {
                try
                {
                    if (Regex.IsMatch(parseString, hexSpecPrefix, RegexOptions.IgnoreCase))
                    {
                        parseString = parseString.Remove(0, 2);
                        hexValue = int.Parse(parseString, NumberStyles.HexNumber);
                    }
                    else if (Regex.IsMatch(parseString, hexSpecPostfix, RegexOptions.IgnoreCase))
                    {
                        parseString = parseString.Remove(parseString.Length - 1, 1);
                        hexValue = int.Parse(parseString, NumberStyles.HexNumber);
                    }
                    else
                    {
                        // Convert.ToInt32 reads plain decimal text, so "10" gives 10, not 16.
                        hexValue = Convert.ToInt32(parseString);
                    }
                }
                catch (ArgumentOutOfRangeException) { hexValue = -1; }
                catch (ArgumentException) { hexValue = -1; }
                catch (FormatException) { hexValue = -1; }
                catch (OverflowException) { hexValue = -1; }
            }

            return hexValue;
        }

        /// <summary>
        /// Converts an integer integer as a string to a byte array 
        /// based on the original size of the value. The string must
        /// be of 8 to 64-bit integer.
        /// </summary>
        /// <param name="integerValue">integer value as a string</param>
        /// <returns>converted string integer as a fixed byte array</returns>
        public static byte[] ConvertStringIntToByteArray(this string integerValue)
        {
            // Chooses the smallest unsigned type whose TryParse succeeds, so the width follows the
            // magnitude: "255" gives one byte and "256" gives two bytes, {0x01, 0x00}. Negative or
            // non-numeric text throws ArgumentException.
            byte[] convertedBytes = null;
            byte byteValue;
            ushort shortValue;
            uint intValue;
            ulong longValue;

            if (byte.TryParse(integerValue, out byteValue))
            {
                // 8-bit
                convertedBytes = new byte[] { byteValue };
            }
            else if (ushort.TryParse(integerValue, out shortValue))
            {
                // 16-bit
                convertedBytes = BitConverter.GetBytes(shortValue);
            }
            else if (uint.TryParse(integerValue, out intValue))
            {
                // 32-bit
                convertedBytes = BitConverter.GetBytes(intValue);
            }
            else if (ulong.TryParse(integerValue, out longValue))
            {
                // 64-bit
                convertedBytes = BitConverter.GetBytes(longValue);
            }
            else
                throw new ArgumentException("String must be parsable into an unsigned integer type.");

            // BitConverter writes bytes in host order, so on little-endian machines they are
            // reversed to put the most significant byte first.
            if (BitConverter.IsLittleEndian)
                convertedBytes = Enumerable.Reverse(convertedBytes).ToArray();

            return convertedBytes;
        }

        /// <summary>
        /// Depth-first search that returns the first node whose FullPath equals fullPath, or null.
        /// FullPath joins the ancestors' texts with the tree's PathSeparator.
        /// </summary>
        public static TreeNode GetNodeFromFullPath(this TreeNodeCollection tcoll, string fullPath)
        {
            TreeNode node = null;

            for (int childNode = 0; childNode < tcoll.Count; childNode++)
            {
                if (tcoll[childNode].FullPath == fullPath)
                    node = tcoll[childNode];
                else           
                    if (tcoll[childNode].Nodes.Count > 0)
                        node = GetNodeFromFullPath(tcoll[childNode].Nodes, fullPath); // recursive call

                if (node != null)
                    break;
            }

            return node;
        }

        public static byte[] ToByteArray(this ulong number)
        {
            // Masks and shifts each byte out, most significant first, so 0x0102030405060708 gives
            // {1, 2, 3, 4, 5, 6, 7, 8}.
            return new byte[] { (byte)((number & 0xFF00000000000000u) >> 56),
                                (byte)((number & 0x00FF000000000000u) >> 48),
                                (byte)((number & 0x0000FF0000000000u) >> 40),
                                (byte)((number & 0x000000FF00000000u) >> 32),
                                (byte)((number & 0x00000000FF000000u) >> 24),
                                (byte)((number & 0x0000000000FF0000u) >> 16),
                                (byte)((number & 0x000000000000FF00u) >> 8),
                                (byte)((number & 0x00000000000000FFu)) };
        }

        public static byte[] ToByteArray(this long number)
        {
            // The top byte uses a plain shift; the cast to byte keeps only its low 8 bits, so
            // negative numbers give the same bytes as their unsigned bit pattern, e.g. -1 gives
            // eight 0xFF.
            return new byte[] { (byte)(number >> 56),
                                (byte)((number & 0x00FF000000000000L) >> 48),
                                (byte)((number & 0x0000FF0000000000L) >> 40),
                                (byte)((number & 0x000000FF00000000L) >> 32),
                                (byte)((number & 0x00000000FF000000u) >> 24),
                                (byte)((number & 0x0000000000FF0000u) >> 16),
                                (byte)((number & 0x000000000000FF00u) >> 8),
                                (byte)((number & 0x00000000000000FFu)) };
        }

        public static byte[] ToByteArray(this uint number)
        {
            return new byte[] { (byte)((number & 0xFF000000u) >> 24),
                                (byte)((number & 0x00FF0000u) >> 16),
                                (byte)((number & 0x0000FF00u) >> 8),
                                (byte)((number & 0x000000FFu)) };
        }

        public static byte[] ToByteArray(this int number)
        {
            // Masking with uint constants widens the operands to long, and each mask keeps just
            // one byte, so -1 gives {0xFF, 0xFF, 0xFF, 0xFF}.
            return new byte[] { (byte)((number & 0xFF000000u) >> 24),
                                (byte)((number & 0x00FF0000u) >> 16),
                                (byte)((number & 0x0000FF00u) >> 8),
                                (byte)((number & 0x000000FFu)) };
        }

        public static byte[] ToByteArray(this ushort number)
        {
            return new byte[] { (byte)((number & 0xFF00u) >> 8),
                                (byte)((number & 0x00FFu)) };
        }

        public static byte[] ToByteArray(this short number)
        {
            // Sign extension from widening is cut off by the masks, so -2 gives {0xFF, 0xFE}.
            return new byte[] { (byte)((number & 0xFF00u) >> 8),
                                (byte)((number & 0x00FFu)) };
        }

        public static byte[] HexStringToByteArray(this string hexString, string delimiter)
        {
            // Removes every delimiter before parsing, so "0A-FF" with "-" gives {0x0A, 0xFF}. The
            // delimiter must not be empty, because string.Replace rejects an empty old value.
            string hex = hexString.Replace(delimiter, string.Empty);

            if (hex.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                hex = hex.Remove(0, 2);
            
            if (hex.EndsWith("h", StringComparison.InvariantCultureIgnoreCase))
                hex = hex.Remove(hex.Length - 1, 1);
            
            // Integer division drops an odd final digit; each pair of digits becomes one byte.
            return Enumerable.Range(0, hex.Length / 2)
                             .Select(x => byte.Parse(hex.Substring(2 * x, 2), NumberStyles.HexNumber))
                             .ToArray();
        }

        public static byte[] HexStringToByteArray(this string hexString)
        {
            string hex = hexString;
            
            if (hex.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                hex = hex.Remove(0, 2);
            
            if (hex.EndsWith("h", StringComparison.InvariantCultureIgnoreCase))
                hex = hex.Remove(hex.Length - 1, 1);

            // For example "ABC" gives {0xAB}, and the unpaired 'C' is ignored.
            return Enumerable.Range(0, hex.Length / 2)
                             .Select(x => byte.Parse(hex.Substring(2 * x, 2), NumberStyles.HexNumber))
                             .ToArray();
        }

        public static ulong NextUInt64(this Random rnd, ulong min, ulong max)
        {
            try
            {
                byte[] buf = new byte[8];
                rnd.NextBytes(buf);
                // For min 0 and max ulong.MaxValue the range wraps to 0, so the raw random value
                // is used as it is. Otherwise the modulo maps into the range: min 10 and max 19
                // give range 10, so the result is (raw % 10) + 10.
                ulong range = max - min + 1;
                ulong result = range == 0 ? BitConverter.ToUInt64(buf, 0) : (BitConverter.ToUInt64(buf, 0) % range) + min;
                if (result < min || result > max)
                    result = NextUInt64(rnd, min, max);
                return result;
            }
            catch (StackOverflowException)
            {
                return 0;
            }
        }

        // Used to crudly fill large arrays (gigabytes) for whatever reason
        public static void Fill<T>(this T[] arr, T[] fillArr)
        {
            // Tiles fillArr across arr and cuts the last copy short to fit. For arr of length 5
            // and fill {1, 2}, copies start at 0, 2 and 4, giving {1, 2, 1, 2, 1}. Long indices
            // let it work past the int index range.
            long i = 0;
            while (i < arr.LongLength)
            {
                T[] copyFillArr;
                long numCopyBytes;
                if (fillArr.LongLength > (arr.LongLength - i))
                {
                    numCopyBytes = (arr.LongLength - i);
                    copyFillArr = new T[numCopyBytes];
                    Array.Copy(fillArr, 0, copyFillArr, 0, numCopyBytes);
                }
                else
                {
                    numCopyBytes = fillArr.LongLength;
                    copyFillArr = new T[numCopyBytes];
                    Array.Copy(fillArr, 0, copyFillArr, 0, numCopyBytes);
                }
                copyFillArr.CopyTo(arr, i);
                i += numCopyBytes;
            }
        }

        /// <summary>
        /// Strips just one notation and checks the prefix first, so "0x1Fh" becomes "1Fh". This is
        /// a plain static method, not an extension.
        /// </summary>
        public static string StripHexSpecifier(string value)
        {
            string parseString = string.Empty;

            try
            {
                if (value.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                    parseString = value.Remove(0, 2);
                else if (value.EndsWith("h", StringComparison.InvariantCultureIgnoreCase))
                    parseString = value.Remove(value.Length - 1, 1);
                else parseString = value;
            }
            catch (ArgumentException)
            {
                parseString = value;
            }

            return parseString;
        }

        /// <summary>
        /// Sets the dropdown with of a combo box based on the longest
        /// string in the collection.
        /// </summary>
        /// <param name="cb">Combo box whose DropDownWidth property will be set</param>
        /// <param name="arr">Array of strings to get string length for dropdown width</param>
        public static int SetDropDownWidthToLongestItem(this ComboBox cb, Array arr)
        {
            // Starting from the combo's own width means the dropdown is never narrower than the
            // box itself. The 1x1 bitmap only supplies a Graphics object for measuring text in
            // cb.Font.
            int width = cb.Width;

            using (Graphics g = Graphics.FromImage(new Bitmap(1, 1)))
            {
                foreach (var item in arr)
                {
                    // MeasureString returns a float width, and Convert.ToInt32 rounds it to the
                    // nearest integer.
                    int newWidth = Convert.ToInt32(g.MeasureString(item.ToString(), cb.Font).Width);
                    if (newWidth > width)
                        width = newWidth;
                }
            }

            cb.DropDownWidth = width;
            return width;
        }

        public static string PadCenter(this string text, int totalWidth, char paddingChar)
        {
            try
            {
                string result = string.Empty;

                if (totalWidth <= text.Length)
                    result = text;
                else
                {
                    // Any odd padding goes on the right. For "ab" with width 5 and '*',
                    // paddingNeeded is 3, PadLeft to 3 gives "*ab", and PadRight to 5 gives
                    // "*ab**".
                    int paddingNeeded = totalWidth - text.Length;
                    result = text.PadLeft(paddingNeeded / 2 + text.Length, paddingChar);
                    result = result.PadRight(totalWidth, paddingChar);
                }
                return result;
            }
            catch (Exception e)
            {
                // Exceptions, such as from null text, are reported and the text is returned
                // unchanged.
                ExceptionReporter.Print(e);
                return text;
            }
        }

        public static string PadCenter(this string text, int totalWidth)
        {
            return PadCenter(text, totalWidth, ' ');
        }

        /// <summary>
        /// Searches a byte array full for a contiguous set of parts and returns
        /// the starting index of the parts first element.
        /// </summary>
        /// <param name="full">byte array to search</param>
        /// <param name="part">sequence to search in byte array full</param>
        /// <param name="startIndex">start index in full for in byte array search</param>
        public static int IndexOfSubList(this IList<byte> full, IList<byte> part, int startIndex)
        {
            // Returns -1 when nothing is found, including when part is empty, because then the
            // inner loop never runs.
            int result = -1;

            for (int index = startIndex; (index <= (full.Count - part.Count)) && (result == -1); index++)
            {
                // The inner loop stops at the first mismatch; the index counts as a match only
                // when the last element of part compares equal. For full {1, 2, 3, 2, 3}, part {2,
                // 3} and startIndex 2, the result is 3.
                for (int subIndex = 0; (subIndex < part.Count) && (full[index + subIndex] == part[subIndex]); subIndex++)
                {
                    if (subIndex == part.Count - 1)
                        result = index;
                }
            }

            return result;
        }

        public static DateTime ConvertFromISO8601ToDate(this string yyddd)
        {
            int year = Convert.ToInt32(yyddd.Substring(0, 2)) + 2000; // Adding 2000 because it only contains last two digits of year
            // The last three digits give the day of the year, added as an offset from January 1:
            // day 001 is January 1 and day 032 is February 1.
            int day = Convert.ToInt32(yyddd.Substring(2, 3));
            DateTime dt = new DateTime(year, 1, 1) + new TimeSpan(day - 1, 0, 0, 0);

            return dt;
        }

        public static bool IsAlphaNumeric(this string text)
        {
            // Besides letters and digits, the pattern also allows whitespace, commas and
            // underscores, and an empty string matches.
            Regex r = new Regex("^[A-Za-z0-9\\s,_ ]*$");
            return r.IsMatch(text);
        }
    }
}
