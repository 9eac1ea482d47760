// Stands in for: the drives themselves. Shared plumbing of the drive-library stand-ins in this
// assembly (sndk_interlib, sndk_pcie_interlib, fenlavan_interlib, osv_interlib): where the
// simulated drives live, how their files are read and written, and the status codes.
//
// Drive folders
//   Root: the folder named by the environment variable GALDABEX_DRIVES (read on every call), else
//   "drives" beside the executing program (AppDomain.CurrentDomain.BaseDirectory).
//   Every sub-folder of the root that holds a drive.txt is one drive. The drives are sorted by
//   folder name in ordinal order (as strcmp sorts them); a drive's port handle is its 1-based
//   index in that list, counting SAS, SATA and NVMe drives alike. The native HBA stand-in numbers
//   the drives the same way.
//   drive.txt: key=value lines; keys are matched ignoring case (interface=SAS|SATA|NVMe,
//   serial=..., blocks=..., blocksize=..., and the keys the stand-ins document where they use
//   them).
//   A library call made for drives of one interface (SimulatedDrive.Call lists them) answers
//   -3 (not supported by drive) on a drive of another interface and leaves its folder alone.
//
// File formats
//   *.hex  bytes as hex text, separated by white space. A token is one byte ("7", "0a") or a run
//          of bytes written as an even number of digits ("0a0b0c", as xxd -p writes it). Text
//          from '#' to the end of a line is a comment.
//   *.txt  name=value lines, in file order. Blank lines and lines starting with '#' are skipped;
//          name and value are trimmed.
//
// Files are read on every call, nothing is cached, so a change to a drive folder shows at once.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Interlib
{
    /// <summary>
    /// The status codes of the stand-ins. osv_interlib_api.getErrorString turns each into text.
    /// Positive values from 0x100 up carry SCSI sense data as 0xKKAAQQ.
    /// </summary>
    internal static class InterlibStatus
    {
        public const int Success = 0;
        /// <summary>Native HBA stand-in: the drive answered CHECK CONDITION or an ATA error.</summary>
        public const int CheckCondition = 2;
        /// <summary>No drive has this port handle (also used by the native HBA stand-in).</summary>
        public const int NoSuchDevice = -1;
        /// <summary>A drive file or a given file could not be read, parsed or written.</summary>
        public const int FileError = -2;
        /// <summary>The drive folder has no file that answers this request.</summary>
        public const int NotSupported = -3;
        public const int InvalidParameter = -4;
        public const int PasswordMismatch = -5;
        public const int Aborted = -6;
        public const int TestFailed = -7;
        public const int NoDumpTrace = -222;
    }

    /// <summary>
    /// One simulated drive: a sub-folder of the drives root.
    /// </summary>
    internal sealed class SimulatedDrive
    {
        public const string DrivesVariable = "GALDABEX_DRIVES";
        public const string DriveFile = "drive.txt";

        private SimulatedDrive(string folder, int portHandle)
        {
            Folder = folder;
            PortHandle = portHandle;
        }

        public string Folder { get; }

        public int PortHandle { get; }

        public string Name
        {
            get { return Path.GetFileName(Folder); }
        }

        public static string RootFolder
        {
            get
            {
                string root = Environment.GetEnvironmentVariable(DrivesVariable);
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "drives");
                }
                return root;
            }
        }

        /// <summary>
        /// All drives, in port handle order. No root folder means no drives.
        /// </summary>
        public static List<SimulatedDrive> All()
        {
            List<SimulatedDrive> drives = new List<SimulatedDrive>();
            if (!Directory.Exists(RootFolder))
            {
                return drives;
            }

            string[] folders = Directory.GetDirectories(RootFolder)
                .Where(folder => File.Exists(Path.Combine(folder, DriveFile)))
                .OrderBy(folder => Path.GetFileName(folder), StringComparer.Ordinal)
                .ToArray();
            for (int i = 0; i < folders.Length; i++)
            {
                drives.Add(new SimulatedDrive(folders[i], i + 1));
            }
            return drives;
        }

        /// <summary>
        /// The drive with this port handle, or null.
        /// </summary>
        public static SimulatedDrive Find(int portHandle)
        {
            return All().FirstOrDefault(drive => drive.PortHandle == portHandle);
        }

        /// <summary>
        /// The drive whose folder name, or else whose drive.txt serial, equals the name; or null.
        /// </summary>
        public static SimulatedDrive FindByName(string name)
        {
            List<SimulatedDrive> drives = All();
            return drives.FirstOrDefault(drive => drive.Name == name)
                ?? drives.FirstOrDefault(drive => drive.Setting("serial", null) == name);
        }

        /// <summary>
        /// The interface of the drives a library call is for, by the name of the call; a call left
        /// out (event log, core dump, dump trace status, diagnostic commands) is for any drive.
        /// securityErase is sanitize with the SATA security erase parameters.
        /// </summary>
        private static readonly Dictionary<string, string> _callInterfaces = new Dictionary<string, string>
        {
            { "identifyNVMe", "NVMe" }, { "getLogPage", "NVMe" }, { "getOperationalInfo", "NVMe" }, { "setOperationalInfo", "NVMe" },
            { "getSMARTAttributes", "NVMe" }, { "updateFirmware", "NVMe" }, { "diagnosticReport", "NVMe" }, { "sanitize", "NVMe" },
            { "securityErase", "SATA" }, { "getEstimatedCompletionTime", "SATA" }, { "securityUnlock", "SATA" },
            { "getDumpTrace", "SAS" },
        };

        /// <summary>
        /// Runs a call on the drive with this port handle and maps failures to status codes: no
        /// such drive, a drive of another interface than the call is for or a missing file (not
        /// supported by the drive), any other file or format error.
        /// </summary>
        public static int Call(int portHandle, Func<SimulatedDrive, int> call, [CallerMemberName] string callName = null)
        {
            SimulatedDrive drive = Find(portHandle);
            if (drive == null)
            {
                return InterlibStatus.NoSuchDevice;
            }

            try
            {
                string callInterface;
                if (callName != null && _callInterfaces.TryGetValue(callName, out callInterface)
                    && !string.Equals(drive.Setting("interface", string.Empty), callInterface, StringComparison.OrdinalIgnoreCase))
                {
                    return InterlibStatus.NotSupported;
                }
                return call(drive);
            }
            catch (FileNotFoundException)
            {
                return InterlibStatus.NotSupported;
            }
            catch (Exception ex) when (IsFileProblem(ex))
            {
                return InterlibStatus.FileError;
            }
        }

        /// <summary>
        /// Reads a .hex file of the drive with this port handle; data is null unless the status is 0.
        /// </summary>
        public static int ReadHex(int portHandle, string fileName, out byte[] data, [CallerMemberName] string callName = null)
        {
            byte[] bytes = null;
            int status = Call(portHandle, drive =>
            {
                bytes = drive.ReadHex(fileName);
                return InterlibStatus.Success;
            }, callName);
            data = bytes;
            return status;
        }

        /// <summary>
        /// Whether the exception comes from a drive file that can't be read, written or parsed.
        /// </summary>
        public static bool IsFileProblem(Exception ex)
        {
            return ex is IOException || ex is UnauthorizedAccessException || ex is FormatException || ex is OverflowException;
        }

        public string PathOf(string fileName)
        {
            return Path.Combine(Folder, fileName);
        }

        public bool Has(string fileName)
        {
            return File.Exists(PathOf(fileName));
        }

        /// <summary>
        /// A drive.txt value, or the default when the key is missing.
        /// </summary>
        public string Setting(string key, string defaultValue)
        {
            foreach (KeyValuePair<string, string> pair in ReadValues(DriveFile))
            {
                if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// The bytes of a .hex file. Throws FileNotFoundException when it is missing.
        /// </summary>
        public byte[] ReadHex(string fileName)
        {
            List<byte> bytes = new List<byte>();
            foreach (string line in File.ReadAllLines(PathOf(fileName)))
            {
                int comment = line.IndexOf('#');
                string text = comment < 0 ? line : line.Substring(0, comment);
                foreach (string token in text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                {
                    bytes.AddRange(ParseHexToken(token));
                }
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// The bytes of a .hex file, cut or padded with zeros to the length.
        /// </summary>
        public byte[] ReadHex(string fileName, int length)
        {
            byte[] bytes = ReadHex(fileName);
            Array.Resize(ref bytes, length);
            return bytes;
        }

        public void WriteHex(string fileName, byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString("x2"));
                sb.Append((i % 16 == 15 || i == data.Length - 1) ? Environment.NewLine : " ");
            }
            File.WriteAllText(PathOf(fileName), sb.ToString());
        }

        /// <summary>
        /// The name=value pairs of a .txt file, in file order. Throws FileNotFoundException when
        /// it is missing and FormatException for a line without '='.
        /// </summary>
        public List<KeyValuePair<string, string>> ReadValues(string fileName)
        {
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            foreach (string line in File.ReadAllLines(PathOf(fileName)))
            {
                if (IsBlankOrComment(line))
                {
                    continue;
                }
                int equals = line.IndexOf('=');
                if (equals < 0)
                {
                    throw new FormatException(string.Format("{0}: no '=' in \"{1}\"", fileName, line));
                }
                values.Add(new KeyValuePair<string, string>(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim()));
            }
            return values;
        }

        public static bool IsBlankOrComment(string line)
        {
            string text = line.Trim();
            return text.Length == 0 || text.StartsWith("#");
        }

        /// <summary>
        /// A number written in decimal or, with a 0x prefix, in hex.
        /// </summary>
        public static ulong ParseNumber(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return ulong.Parse(text.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            }
            return ulong.Parse(text, NumberStyles.None, CultureInfo.InvariantCulture);
        }

        private static IEnumerable<byte> ParseHexToken(string token)
        {
            if (token.Length == 1)
            {
                token = "0" + token;
            }
            if (token.Length % 2 != 0)
            {
                throw new FormatException(string.Format("odd number of hex digits in \"{0}\"", token));
            }
            for (int i = 0; i < token.Length; i += 2)
            {
                yield return byte.Parse(token.Substring(i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            }
        }
    }
}
