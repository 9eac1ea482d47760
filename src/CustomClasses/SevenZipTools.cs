/*
 * Wraps the SevenZipSharp library to extract archives and to zip a directory, optionally with a
 * password and progress events. The static constructor picks the native 7-Zip DLL that matches the
 * process bitness from the application folder and registers it before any method runs. A DLL that
 * cannot be loaded therefore surfaces on first use of the class, as a TypeInitializationException
 * wrapping the ApplicationException.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace ObsaTec.CustomClasses
{
    public class SevenZipTools
    {
        public static string DefaultPassword = "<ARCHIVE_PASSWORD>";

        public static string SevenZipDLLPath 
        { 
            get; 
            set;
        }

        static SevenZipTools()
        {
            if (Environment.Is64BitProcess)
                SevenZipDLLPath = Path.Combine(Application.StartupPath, "7z64.dll");
            else
                SevenZipDLLPath = Path.Combine(Application.StartupPath, "7z.dll");

            try
            {
                SevenZip.SevenZipBase.SetLibraryPath(SevenZipDLLPath);
                SevenZip.SevenZipBase.SetLibraryPath(SevenZipDLLPath);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(String.Format("Cannot load {0}!", SevenZipDLLPath), ex);
            }
        }

        /// <summary>
        /// A null or empty password selects the extractor without a password; the using blocks
        /// dispose the extractor even when extraction throws.
        /// </summary>
        public static void ExtractAll(string sourceArchive, string destinationFolder, string password = null)
        {
            if (String.IsNullOrEmpty(password) == false)
            {
                using (SevenZip.SevenZipExtractor extractor = new SevenZip.SevenZipExtractor(sourceArchive, password))
                {
                    extractor.ExtractArchive(destinationFolder);
                }
            }
            else
            {
                using (SevenZip.SevenZipExtractor extractor = new SevenZip.SevenZipExtractor(sourceArchive))
                {
                    extractor.ExtractArchive(destinationFolder);
                }

            }
        }

        public static void ZipDirectory(string zipFileName, string directoryToZip, string password,
                                        EventHandler<SevenZip.ProgressEventArgs> progressEvent = null,
                                        EventHandler<EventArgs> completedEvent = null)
        {
            // The extension check is case-sensitive. Bad input is reported with a message box and
            // a plain return rather than an exception, so the caller cannot tell that no archive
            // was made.
            if (!zipFileName.EndsWith(".zip") && !zipFileName.EndsWith(".7z"))
            {
                MessageBox.Show("The file name must end with .zip or .7z!", Globals._APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Refuses to overwrite an existing file.
            if(File.Exists(zipFileName))
            {
                MessageBox.Show("That zipfile already exists!", Globals._APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                SevenZip.SevenZipCompressor szc = new SevenZip.SevenZipCompressor();

                szc.ArchiveFormat = SevenZip.OutArchiveFormat.Zip; /*so we can browse our OTG*/
                szc.CompressionLevel = SevenZip.CompressionLevel.Normal;

                // The format is Zip with Deflate whichever of the two accepted extensions the name
                // has.
                szc.CompressionMethod = SevenZip.CompressionMethod.Deflate;

                // Progress and completion handlers are attached only when progressEvent is given,
                // so a completedEvent passed alone is never raised.
                if (progressEvent != null)
                {
                    szc.EventSynchronization = SevenZip.EventSynchronizationStrategy.AlwaysAsynchronous;
                    szc.Compressing += progressEvent;
                    szc.CompressionFinished += completedEvent;
                    szc.FastCompression = false;
                }


                // Same split on the password as in ExtractAll: null or empty produces an archive
                // without a password.
                if (String.IsNullOrEmpty(password) == false)
                {
                    szc.CompressDirectory(directoryToZip, zipFileName, true, password);
                }
                else
                {
                    szc.CompressDirectory(directoryToZip, zipFileName, true);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
