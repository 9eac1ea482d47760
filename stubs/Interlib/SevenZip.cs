// Stands in for: SevenZipSharp (namespace SevenZip), whose native 7-Zip library does not load on
// Linux. Only the members src/CustomClasses/SevenZipTools.cs and its progress handlers use,
// written over DotNetZip:
//   - zip archives only: the program writes only zip (an .fdf is a renamed zip); asking for the
//     7z format throws NotSupportedException, and reading anything but a zip throws
//     InvalidDataException, as the real extractor fails on an archive it can't open;
//   - a password encrypts the entries with the traditional zip encryption, as 7-Zip does for zip
//     by default; a wrong or missing password on extraction throws InvalidDataException;
//   - SetLibraryPath does nothing (there is no native library);
//   - events are raised on the calling thread during the call, whatever EventSynchronization
//     says, and FastCompression changes nothing.

using System;
using System.IO;
using Ionic.Zip;

namespace SevenZip
{
    public enum OutArchiveFormat
    {
        SevenZip,
        Zip
    }

    public enum CompressionLevel
    {
        None,
        Fast,
        Low,
        Normal,
        High,
        Ultra
    }

    public enum CompressionMethod
    {
        Copy,
        Deflate,
        Default
    }

    public enum EventSynchronizationStrategy
    {
        Default,
        AlwaysAsynchronous,
        AlwaysSynchronous
    }

    /// <summary>
    /// Progress of a compression: percent done, and the change since the last event.
    /// </summary>
    public sealed class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(byte percentDone, byte percentDelta)
        {
            PercentDone = percentDone;
            PercentDelta = percentDelta;
        }

        public byte PercentDone { get; }

        public byte PercentDelta { get; }
    }

    public abstract class SevenZipBase
    {
        /// <summary>
        /// Does nothing: the stand-in needs no native library.
        /// </summary>
        public static void SetLibraryPath(string libraryPath)
        {
        }

        public EventSynchronizationStrategy EventSynchronization { get; set; }
    }

    public sealed class SevenZipExtractor : SevenZipBase, IDisposable
    {
        private readonly string _archiveFullName;
        private readonly string _password;

        public SevenZipExtractor(string archiveFullName)
            : this(archiveFullName, null)
        {
        }

        /// <summary>
        /// Throws FileNotFoundException when the archive is missing and InvalidDataException when
        /// it is not a zip.
        /// </summary>
        public SevenZipExtractor(string archiveFullName, string password)
        {
            if (!File.Exists(archiveFullName))
            {
                throw new FileNotFoundException("The archive does not exist.", archiveFullName);
            }
            if (!ZipFile.IsZipFile(archiveFullName))
            {
                throw new InvalidDataException(string.Format("Invalid archive: open/read error on {0}.", archiveFullName));
            }
            _archiveFullName = archiveFullName;
            _password = string.IsNullOrEmpty(password) ? null : password;
        }

        /// <summary>
        /// Extracts every entry below the directory, overwriting files that exist.
        /// </summary>
        public void ExtractArchive(string directory)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(_archiveFullName))
                {
                    zip.Password = _password;
                    zip.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
                    zip.ExtractAll(directory);
                }
            }
            catch (BadPasswordException ex)
            {
                throw new InvalidDataException(string.Format("Extraction of {0} failed: wrong or missing password.", _archiveFullName), ex);
            }
            catch (ZipException ex)
            {
                throw new InvalidDataException(string.Format("Extraction of {0} failed: {1}", _archiveFullName, ex.Message), ex);
            }
        }

        public void Dispose()
        {
        }
    }

    public class SevenZipCompressor : SevenZipBase
    {
        public SevenZipCompressor()
        {
            ArchiveFormat = OutArchiveFormat.SevenZip;
            CompressionLevel = CompressionLevel.Normal;
            CompressionMethod = CompressionMethod.Default;
        }

        public OutArchiveFormat ArchiveFormat { get; set; }

        public CompressionLevel CompressionLevel { get; set; }

        public CompressionMethod CompressionMethod { get; set; }

        public bool FastCompression { get; set; }

        public event EventHandler<ProgressEventArgs> Compressing;

        public event EventHandler<EventArgs> CompressionFinished;

        public void CompressDirectory(string directory, string archiveName, bool recursion)
        {
            CompressDirectory(directory, archiveName, recursion, null);
        }

        /// <summary>
        /// Writes the directory's files (and with recursion its sub-directories) at the root of a
        /// new zip, encrypted when a password is given.
        /// </summary>
        public void CompressDirectory(string directory, string archiveName, bool recursion, string password)
        {
            if (ArchiveFormat != OutArchiveFormat.Zip)
            {
                throw new NotSupportedException("Only the zip format can be written.");
            }

            using (ZipFile zip = new ZipFile())
            {
                zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zip.CompressionLevel = ZipLevel(CompressionLevel);
                zip.CompressionMethod = CompressionMethod == CompressionMethod.Copy ? Ionic.Zip.CompressionMethod.None : Ionic.Zip.CompressionMethod.Deflate;
                // Applies to the entries added after it is set.
                zip.Password = string.IsNullOrEmpty(password) ? null : password;
                if (recursion)
                {
                    zip.AddDirectory(directory);
                }
                else
                {
                    zip.AddFiles(Directory.GetFiles(directory), false, string.Empty);
                }

                byte lastPercent = 0;
                zip.SaveProgress += (sender, e) =>
                {
                    if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry && e.EntriesTotal > 0)
                    {
                        byte percent = (byte)(e.EntriesSaved * 100 / e.EntriesTotal);
                        OnCompressing(new ProgressEventArgs(percent, (byte)(percent - lastPercent)));
                        lastPercent = percent;
                    }
                };
                zip.Save(archiveName);
            }

            EventHandler<EventArgs> finished = CompressionFinished;
            if (finished != null)
            {
                finished(this, EventArgs.Empty);
            }
        }

        private void OnCompressing(ProgressEventArgs e)
        {
            EventHandler<ProgressEventArgs> compressing = Compressing;
            if (compressing != null)
            {
                compressing(this, e);
            }
        }

        private static Ionic.Zlib.CompressionLevel ZipLevel(CompressionLevel level)
        {
            switch (level)
            {
                case CompressionLevel.None:
                    return Ionic.Zlib.CompressionLevel.None;
                case CompressionLevel.Fast:
                    return Ionic.Zlib.CompressionLevel.BestSpeed;
                case CompressionLevel.Low:
                    return Ionic.Zlib.CompressionLevel.Level3;
                case CompressionLevel.High:
                    return Ionic.Zlib.CompressionLevel.Level7;
                case CompressionLevel.Ultra:
                    return Ionic.Zlib.CompressionLevel.BestCompression;
                default:
                    return Ionic.Zlib.CompressionLevel.Default;
            }
        }
    }
}
