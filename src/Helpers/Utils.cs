using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ObsaTec.Helpers
{
    /// <summary>
    /// Right-aligns each array in a zero-filled field of its padded length and puts array1's field
    /// first in an 8-byte result. Each array must fit its field and both fields must fit in 8
    /// bytes, or CopyTo throws. Example: {01 02} and {05}, each padded to 4, give 00 00 01 02 00 00
    /// 00 05.
    /// </summary>
    public static class Utils
    {
        public static byte[] CombineByteArrays(byte[] array1, int array1paddedLength, byte[] array2, int array2paddedLength, int combinedArrayLength )
        {
            var id_length = array2.Length;
            var data_length = array1.Length;
            var paddedArray1 = new List<byte>(array1paddedLength);
            var paddedArray2 = new List<byte>(array2paddedLength);
            for (int i = 0; i < array1paddedLength; i++ )
            {
                paddedArray1.Add((byte)0x00);
            }
            for ( int i = 0; i < array2paddedLength; i++ )
            {
                paddedArray2.Add((byte)0x00);
            }
            var dataArray = paddedArray1.ToArray();
            var idArray = paddedArray2.ToArray();
            array2.CopyTo(idArray, idArray.Length - id_length);
            array1.CopyTo(dataArray, dataArray.Length - data_length);

            byte[] combined = new byte[8];

            dataArray.CopyTo(combined, 0);
            idArray.CopyTo(combined, paddedArray1.Count);
            return combined;
        }


        /// <summary>
        /// Replaces Invalid characters in the path with the specified one
        /// </summary>
        /// <param name="path">Path to be transformed</param>
        /// <param name="replaceChar">Replacement char</param>
        /// <returns>Sanitized path</returns>
        public static string ReplaceInvalidPathChars(string path, char replaceChar)
        {

            // Each pass of Replace removes every copy of one bad character. replaceChar must
            // itself be valid, or the loop never ends.
            int first = path.IndexOfAny(Path.GetInvalidPathChars());

            if (first != -1)
            {
                do
                {
                    path = path.Replace(path[first], replaceChar);
                    first = path.IndexOfAny(Path.GetInvalidPathChars());
                } while (first != -1);
            }

            return path;
        }

        /// <summary>
        /// Replaces Invalid characters in the file name with the specified one
        /// </summary>
        /// <param name="fileName">File name to be transformed</param>
        /// <param name="replaceChar">Replacement char</param>
        /// <returns>Sanitized file name</returns>
        public static string ReplaceInvalidFileNameChars(string fileName, char replaceChar)
        {

            // This set also holds directory separators, so pass a single name, not a path.
            int first = fileName.IndexOfAny(Path.GetInvalidFileNameChars());

            if (first != -1)
            {
                do
                {
                    fileName = fileName.Replace(fileName[first], replaceChar);
                    first = fileName.IndexOfAny(Path.GetInvalidFileNameChars());
                } while (first != -1);
            }

            return fileName;
        }

        /// <summary>
        /// Return the value with quotes for CSV report
        /// </summary>
        public static string GetCSVValue(string value)
        {
            return string.Format("\"{0}\"", value);
        }
    }
}
