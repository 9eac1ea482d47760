using System;
using System.IO;
using System.Windows.Forms;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec.CustomClasses
{
    public static class FileUtilities
    {
        /// <summary>
        /// Read file contents and put into a string object. Should
        /// be used on small ASCII text files that can simply be read in.
        /// </summary>
        /// <param name="fi">FileInfo object pointing to file to be read in.</param>
        /// <returns>If successful, a string comprised of the file read. This string
        /// is best used on simple text file.</returns>
        public static string ReadFileToString(FileInfo fi)
        {
            // The catch clauses rethrow unchanged, so every exception reaches the caller as
            // thrown.
            try
            {
                // StreamReader detects a byte order mark and otherwise decodes as UTF-8.
                using (FileStream fsStream = fi.OpenRead())
                using (StreamReader sr = new StreamReader(fsStream))
                    return sr.ReadToEnd();
            }
            catch(UnauthorizedAccessException) { throw; }
            catch(DirectoryNotFoundException) { throw; }
            catch(IOException) { throw; }
            catch(ArgumentException) { throw; }
        }

        /// <summary>
        /// Read file contents directly to a byte array. This
        /// function should be used when handling binary files to retain
        /// the data as-is.
        /// </summary>
        /// <param name="fi">FileInfo object pointing to file to be read in.</param>
        /// <returns>If successful, a byte[] type comprised of the file read.</returns>
        public static byte[] ReadFileToByteArray(FileInfo fi)
        {
            try
            {
                using (FileStream fsStream = fi.OpenRead())
                {
                    long length = fsStream.Length;
                    int offset = 0;
                    // The whole file goes into one buffer of its full length through a single Read
                    // call. An empty file gives an empty array.
                    byte[] fileBytes = new byte[fsStream.Length];
                    fsStream.Read(fileBytes, offset, (int)length);
                    return fileBytes;
                }   
            }
            catch(UnauthorizedAccessException) { throw; }
            catch(DirectoryNotFoundException) { throw; }
            catch(IOException) { throw; }
            catch(ArgumentException) { throw; }
            catch(NotSupportedException) { throw; }
            catch(ObjectDisposedException) { throw; }
        }
    }
}
