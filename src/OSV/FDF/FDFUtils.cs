/*
 * Turns firmware file names into relative folder paths under the FDF tree, and moves FDF packages
 * in and out of the application. The path builders read fixed character positions or
 * underscore-separated fields of a name, map capacity codes to sizes, and join product, customer,
 * version and capacity with Path.Combine. GetVoyagerFDFPath hands its parsed parts to
 * GetFDFPathVoyagerUsingFWVersion, and GetCS1K_FDF_Path_Structure hands its capacity code to
 * GetCapacity. Export writes a manifest with a raised version and zips the OSV folder into a .fdf
 * file. Import unpacks one into a temp folder, checks its manifest version and folders, and merges
 * it in with CopyAllFiles; both do this work on a background task and report through the supplied
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SevenZip;
using ObsaTec.CustomClasses;
using ObsaTec.CustomControls;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Data;
using ObsaTec.Properties;
using System.Windows.Forms;

namespace ObsaTec.OSV.FDF
{
    /// <summary>
    /// Holds no state: every member is static and reads settings and paths from shared application
    /// classes.
    /// </summary>
    public class FDFUtils
    {
        /// <summary>
        /// Builds product\type\version\capacity. A version starting with 'A' goes under the AWS
        /// folder and every other one under generic. For example, ("A123", "2048") gives
        /// ProductNames.Voyager\AWS\A123\2048. The version needs at least four characters and
        /// capacity must be non-empty, otherwise ArgumentException is thrown.
        /// </summary>
        public static string GetFDFPathVoyagerUsingFWVersion(string fwVersion,string capacity)
        {
            if ((string.IsNullOrEmpty(fwVersion)) || (fwVersion.Length < 4))
                throw new ArgumentException("fwVersion");

            if (string.IsNullOrEmpty(capacity))
                throw new ArgumentException("capacity");

            string fdfPath = string.Empty;
            string fwType = string.Empty;
            string productName = ProductNames.Voyager;

            if (fwVersion[0] == 'A')
                fwType = "AWS";
            else
                fwType = "generic";
            fdfPath = Path.Combine(productName, fwType, fwVersion, capacity);
            return fdfPath;
        }

        /// <summary>
        /// Reads a Voyager firmware file name by fixed positions: characters 2 to 5 are the version
        /// and character 6 is the capacity code. For example, "abA1232x" gives version "A123" and
        /// code '2', so the result is ProductNames.Voyager\AWS\A123\2048.
        /// </summary>
        public static string GetVoyagerFDFPath(string fwFileName)
        {
            if ((string.IsNullOrEmpty(fwFileName) || (fwFileName.Length<8)))
                throw new ArgumentException("fwFileName");

            string fdfPath = string.Empty;
            string capacity = string.Empty;

            //Fwfilename with particular path take last only
            fwFileName = fwFileName.Substring(fwFileName.LastIndexOf('\\')+1);

            //Extract fwversion from file
            string fwVersion = fwFileName.Substring(2, 4);

            //Extract capacity from file 
            switch (fwFileName[6])
            {
                // '1', '2' and '4' give 1024, 2048 and 4096. '5' also maps to 4096. Every other
                // code leaves capacity empty, so the check below throws.
                case '1':
                    capacity = "1024";
                    break;
                case '2':
                    capacity = "2048";
                    break;
                case '4':
                    capacity = "4096";
                    break;
                case '5':
                    capacity = "4096";
                    break;

                case '3':
                    capacity = "";//not supported currently
                    break;
                default:
                    capacity = "";
                    break;

            }
            //Invalid capacity stop further processing
            if (string.IsNullOrEmpty(capacity))
                throw new ArgumentException("capacityInvalid");

            // The version is always four characters here, so the length check in the callee passes
            // and only the first-character test matters.
            fdfPath = GetFDFPathVoyagerUsingFWVersion(fwVersion, capacity);

            return fdfPath;

        }

        /// <summary>
        /// Looks only at character 6 of the bare file name. A name shorter than eight characters is
        /// rejected, as is a character above '6', a '0' or a '3'.
        /// </summary>
        internal static bool IsValidFDFVoyagerFirmware(string firmwareFileName)
        {
            // Only a backslash counts as a folder separator. With none, LastIndexOf returns -1 and
            // the whole name is kept.
            firmwareFileName = firmwareFileName.Substring(firmwareFileName.LastIndexOf('\\')+1);
            if(firmwareFileName.Length < 8)
                return false;

            if ((firmwareFileName[6] > '6') || (firmwareFileName[6] == '0') || (firmwareFileName[6] == '3'))
                return false;
            return true;
        }

        /// <summary>
        /// Parses an underscore-separated name of at least five fields into
        /// product\customer\version\size. The customer is the first configured name, longest first,
        /// found anywhere in the name, and the product is everything before it. For example, with
        /// customer "C1", "P1_C1_V2_480GB_x" gives product "P1". The remainder "V2_480GB_x" splits
        /// into three fields, and the result is P1\C1\V2\480.
        /// </summary>
        public static string GetFDFPath(string fwFileName)
        {
            if (string.IsNullOrEmpty(fwFileName))
                throw new ArgumentException("fwFileName");

            string[] split = fwFileName.Split('_');
            if (split.Length < 5)
                throw new ArgumentException("fwFileName");

            string buffer = fwFileName;
            string fwVersion;
            string productName = string.Empty;
            string customerName = string.Empty;
            string hddSizeinGB = string.Empty;
            string capacity = string.Empty;
            int fileIndex = 0;

            foreach (var pro in GetSortedFWReleasePathCustomers())
            {
                if (buffer.Contains(pro))
                {
                    customerName = pro;
                    fileIndex = fwFileName.IndexOf(customerName);
                    // The +1 skips the underscore after the customer, so buffer starts at the
                    // version field.
                    buffer = buffer.Substring(fileIndex + pro.Length + 1);
                    break;
                }
            }

            // A customer at index 0 leaves no room for a product prefix, so it is rejected as
            // well.
            if (string.IsNullOrEmpty(customerName) || (fileIndex == 0))
                throw new ArgumentException("Unable to find customer name from path");

            // fileIndex - 1 drops the underscore before the customer. If that prefix contains the
            // lower-case Orion name, ProductNames.Orion is used instead of the raw prefix.
            productName = fwFileName.Substring(0, fileIndex - 1).Contains(ProductNames.Orion.ToLower()) ? ProductNames.Orion : fwFileName.Substring(0, fileIndex - 1);

            if (string.IsNullOrEmpty(productName))
                throw new ArgumentException("Unable to find product name from path");


            split = buffer.Split('_');
            // Three fields are version_size_rest. Four fields are version_other_size_rest, so the
            // size moves to index 2.
            if (split.Length == 3)
            {
                fwVersion = split[0];
                // TrimEnd strips any run of trailing G, B, g or b characters, so "480GB" becomes
                // "480".
                hddSizeinGB = split[1].TrimEnd('G', 'B', 'g', 'b');
            }
            else if (split.Length == 4)
            {
                fwVersion = split[0];
                hddSizeinGB = split[2].TrimEnd('G', 'B', 'g', 'b');
            }
            else
            {
                throw new ArgumentException("Unable to parse the file name to find firmware details");
            }
            return Path.Combine(productName, customerName, fwVersion, hddSizeinGB);
        }

        /// <summary>
        /// Expects exactly eight characters. The first two are the customer code: "DL" becomes DELL
        /// and moves the capacity position from 6 to 3, a leading Z becomes Generic, and anything
        /// else is kept as it is. A '1' as the last character switches the product to Pegasus. For
        /// example, "ZQ12xE41" gives customer Generic, capacity characters 'E' and '4' give 400,
        /// and the last '1' selects Pegasus, so the result is Pegasus\Generic\ZQ12xE41\400.
        /// </summary>
        public static string GetCS1K_FDF_Path_Structure(string fwFileName)
        {
            if ((string.IsNullOrEmpty(fwFileName)) || (fwFileName.Length != 8))
                throw new ArgumentException("fwFileName");

            string fileFolderPath = string.Empty;
            string productName = ProductNames.CloudSpeed1K;
            string customer = fwFileName.Substring(0, 2);
            int capIndex = 6, productTypeIndex = 7;
            if (customer == "DL")
            {
                customer = "DELL";
                capIndex = 3;
            }
            else if (customer.StartsWith("Z"))
            {
                customer = "Generic";
            }
           if (fwFileName[productTypeIndex] == '1')
                productName = ProductNames.Pegasus;
            // Combining with the empty starting string yields just productName.
            fileFolderPath = Path.Combine(fileFolderPath, productName);
            fileFolderPath = Path.Combine(fileFolderPath, customer);
            fileFolderPath = Path.Combine(fileFolderPath, fwFileName);
            // The character just before the capacity code chooses the size family in GetCapacity.
            fileFolderPath = Path.Combine(fileFolderPath, GetCapacity(fwFileName[capIndex-1], fwFileName[capIndex]));
            return fileFolderPath;

        }
      
        /// <summary>
        /// Maps a capacity code to a size. An 'E' or 'F' as the preceding character picks the first
        /// value of each pair (100/200/400/900/1800), and any other character picks the second
        /// (120/240/480/960/1920). Both characters are matched case-sensitively, and an unmatched
        /// capacity code throws.
        /// </summary>
        public static string GetCapacity(char prodVersionChar, char capChar)
        {
           
            string capacity = string.Empty;
            switch (capChar)
            {
                case '1':
                    if (prodVersionChar == 'E' || prodVersionChar == 'F')
                        capacity = "100";
                    else
                        capacity = "120";

                    break;
                case '2':
                    if (prodVersionChar == 'E' || prodVersionChar == 'F')
                        capacity = "200";
                    else
                        capacity = "240";

                    break;
                case '4':
                    if (prodVersionChar == 'E' || prodVersionChar == 'F')
                        capacity = "400";
                    else
                        capacity = "480";

                    break;
                case '9':
                    if (prodVersionChar == 'E' || prodVersionChar == 'F')
                        capacity = "900";
                    else
                        capacity = "960";

                    break;
                case 'A':
                    if (prodVersionChar == 'E' || prodVersionChar == 'F')
                        capacity = "1800";
                    else
                        capacity = "1920";
 
                    break;
                default:
                    throw new Exception("Unknown capacity char");
            }
            return capacity;
        }
        /// <summary>
        /// Rebuilt on every read as &lt;executable folder&gt;/OSV/FDF, using the platform directory
        /// separator.
        /// </summary>
        public static string FDFRootFolder
        {
            get
            {
                StringBuilder rootFolder = new StringBuilder();
                rootFolder.AppendFormat("{0}{1}{2}{1}{3}", Path.GetDirectoryName(Application.ExecutablePath), Path.DirectorySeparatorChar,
                                        "OSV", "FDF");
                return rootFolder.ToString();
            }
        }

        /// <summary>
        /// Recursively copies source into target, handling subfolders first and then the files of
        /// this level. A file is copied when its full path ends with one of the filters, or always
        /// when filters is null or empty. The same filters apply at every level. Existing target
        /// files are overwritten and nothing in target is removed, so the copy merges into what is
        /// already there.
        /// </summary>
        internal static void CopyAllFiles(string source, string target, params string[] filters)
        {
            string[] diSource = Directory.GetDirectories(source);

            string dir;
            foreach (var src in diSource)
            {
                dir = Path.Combine(target, Path.GetFileName(src));

                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                CopyAllFiles(src, dir, filters);
            }

            // Needed when source has no subfolders and target does not exist yet; the top-level
            // call relies on this too.
            if (!Directory.Exists(target))
                Directory.CreateDirectory(target);

            string targetFileName;
            bool filtersMatched;
            foreach (var fileName in Directory.GetFiles(source))
            {
                filtersMatched = false;

                if ((filters != null) && (filters.Length > 0))
                {
                    foreach (var ext in filters)
                    {
                        // EndsWith is case-sensitive, so a ".TXT" file does not match a ".txt"
                        // filter.
                        if (fileName.EndsWith(ext))
                        {
                            filtersMatched = true;
                            break;
                        }
                    }
                }
                else
                {
                    filtersMatched = true;
                }

                if (filtersMatched)
                {
                    targetFileName = Path.Combine(target, Path.GetFileName(fileName));
                    File.Copy(fileName, targetFileName, true);
                }
            }
        }

        /// <summary>
        /// Runs the interpreter at pythonExePath with the script and the TDD path as two arguments,
        /// and blocks the caller until the process exits. A non-zero exit code throws, and
        /// exceptions from starting or waiting reach the caller unchanged.
        /// </summary>
        public static void GenerateBinFiles(string pythonExePath, string scriptPath, string tddFilePath)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.CreateNoWindow = false;
            startInfo.UseShellExecute = false;
            startInfo.FileName = pythonExePath;
            startInfo.WindowStyle = ProcessWindowStyle.Minimized;

            // The quotes keep paths that contain spaces as single arguments.
            startInfo.Arguments = "\"" + scriptPath + "\" \"" + tddFilePath + "\"";
            try
            {
                // Start the process with the info we specified.
                // Call WaitForExit and then the using statement will close.
                using (Process exeProcess = Process.Start(startInfo))
                {
                    exeProcess.WaitForExit();
                    int exitValue = exeProcess.ExitCode;
                    if (exitValue != 0)
                    {
                        throw new Exception("Unable to generate bin files from tdd file");
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Asks for a target folder on the calling thread, then continues on a background task.
        /// There it writes the manifest, zips PathUtils.OSVPath into OSV_FDF_&lt;timestamp&gt;.zip
        /// in that folder, and renames the archive to .fdf. Failures are reported through
        /// onComplete with success false and are not thrown.
        /// </summary>
        internal static void ExportFDFAndConfigs(FDFManifest manifest, LongRunningOperationHandles.OperationStarted onStarted,
            LongRunningOperationHandles.OperationInProgress onProgress, LongRunningOperationHandles.OperationCompleted onComplete)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    Task.Factory.StartNew(() =>
                    {

                        string baseFileName = string.Format("OSV_FDF_{0}", DateTime.Now.ToString(Globals._APP_LOG_TIME_STAMP_FORMAT));

                        string zipFileName = Path.Combine(fbd.SelectedPath, string.Format("{0}.zip", baseFileName));
                        string fdfFileName = Path.Combine(fbd.SelectedPath, string.Format("{0}.fdf", baseFileName));

                        if (onStarted != null)
                            onStarted("Generating FDF ...", null);
                        try
                        {
                            // The increment changes the caller's manifest object before the write,
                            // so it stays raised even if a later step fails.
                            manifest.Version += 1;
                            manifest.CreatedOn = DateTime.Now;
                            // FileMode.Truncate empties the existing manifest file before it is
                            // rewritten. It throws if the file is missing, and that exception
                            // lands in the catch below.
                            using (FileStream manifestFileStream = File.Open(PathUtils.ManifestPath, FileMode.Truncate))
                            {
                                using (StreamWriter sw = new StreamWriter(manifestFileStream))
                                {
                                    sw.Write(SerializationUtils.Serialize<FDFManifest>(manifest));
                                }
                            }

                            // The archive gets the default password only when the
                            // PasswordProtectArchives setting is on. Import decides whether to use
                            // the password from the same setting.
                            SevenZipTools.ZipDirectory(zipFileName, PathUtils.OSVPath,
                                                       Settings.Default.PasswordProtectArchives
                                                           ? SevenZipTools.DefaultPassword
                                                           : null,
                                                       ((obj, args) =>
                                                            {
                                                                // Zip progress is forwarded as a percentage with
                                                                // PrintProgress set to false.
                                                                if (onProgress != null)
                                                                    onProgress(args.PercentDone, new LongRunningOperationMessage()
                                                                    {
                                                                        PrintProgress = false,
                                                                    }, null);
                                                            }),
                                                       ((obj, args) =>
                                                       {
                                                       }));

                            // The archive is written as .zip and then renamed, because import only
                            // offers *.fdf files.
                            File.Move(zipFileName, fdfFileName);

                            if (onProgress != null)
                            {
                                onProgress(100, new LongRunningOperationMessage()
                                {
                                    Message = string.Format("FDF (Version={0}) Generated successfully : ", manifest.Version),
                                }, null);

                                // The second message carries the output path, flagged with
                                // AddAsLink.
                                onProgress(100, new LongRunningOperationMessage()
                                {
                                    Message = fdfFileName,
                                    AddAsLink = true
                                }, null);
                            }

                            if (onComplete != null)
                                onComplete(true, string.Empty, null);
                        }
                        catch (Exception ex)
                        {
                            if (onComplete != null)
                                onComplete(false, string.Format("FDF Generation failed with error '{0}'", ex.Message), null);
                        }

                    });
                }
            }

        }

        /// <summary>
        /// After the user picks a .fdf file, a background task extracts it into a fresh random temp
        /// folder and reads its manifest. If the package is older than currentManifest, the user is
        /// asked before it is imported. The package must contain both the test configs folder and
        /// an FDF folder. Their contents are merged over PathUtils.TestConfigsPath and
        /// PathUtils.FDFPath, and the test sequence list is then reloaded. The temp folder is
        /// removed on every path, including cancel and failure.
        /// </summary>
        internal static void ImportFDFAndConfigs(FDFManifest currentManifest, LongRunningOperationHandles.OperationStarted onStarted,
            LongRunningOperationHandles.OperationInProgress onProgress, LongRunningOperationHandles.OperationCompleted onComplete)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "Firmware Definition File (*.fdf)|*.fdf";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    Task.Factory.StartNew(() =>
                    {
                        string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                        try
                        {
                            if (onStarted != null)
                                onStarted(string.Format("Importing FDF from  '{0}' ...", ofd.FileName), null);

                            Directory.CreateDirectory(tempPath);

                            SevenZipTools.ExtractAll(
                                    ofd.FileName, tempPath, Settings.Default.PasswordProtectArchives ? SevenZipTools.DefaultPassword : null
                                                                                                        );
                            FDFManifest manifest = SerializationUtils.DeserializeFromPath<FDFManifest>(Path.Combine(tempPath, PathUtils.ManifestFileName));
                            // Equal or newer versions import without a prompt. For example, with
                            // current version 5, an imported 3 asks first, while an imported 5
                            // does not.
                            if (currentManifest.Version > manifest.Version)
                            {
                                DialogResult result = MessageBox.Show(string.Format("Importing version is '{0}' and existing version is '{1}', do you want to import older version?",
                                    manifest.Version, currentManifest.Version), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                if (result == DialogResult.No)
                                {
                                    if (onComplete != null)
                                        onComplete(false, "Older version of FDF import cancelled by user.", null);
                                    return;
                                }
                            }
                            string testConfigFilesPath = Path.Combine(tempPath, PathUtils.TestConfigsFolderName);
                            string fdfPath = Path.Combine(tempPath, "FDF");


                            if ((!Directory.Exists(testConfigFilesPath)) || (!Directory.Exists(fdfPath)))
                            {
                                if (onComplete != null)
                                    onComplete(false, "Invalid FDF package", null);
                                return;
                            }
                            // Null filters copy every file. Existing files are overwritten, and
                            // files not in the package stay in place.
                            CopyAllFiles(testConfigFilesPath, PathUtils.TestConfigsPath, null);
                            CopyAllFiles(fdfPath, PathUtils.FDFPath, null);

                            if (onComplete != null)
                                onComplete(true, string.Format("Imported successfully from  '{0}'", ofd.FileName), null);

                            // Reloads the sequences so they reflect the configs just copied in.
                            TestConfigurationProvider.Instance.InitializeSequenceList();
                        }
                        catch (Exception ex)
                        {
                            if (onComplete != null)
                                onComplete(false, string.Format("Unable to import from '{0}', failed with error '{1}'",
                                    ofd.FileName, ex.Message), null);
                        }
                        finally
                        {
                            // Cleanup errors are swallowed so that they cannot replace the result
                            // already reported.
                            try
                            {
                                if (Directory.Exists(tempPath))
                                    Directory.Delete(tempPath, true);
                            }
                            catch { }
                        }
                    });
                }
            }


        }

        private static string[] GetSortedFWReleasePathProducts()
        {
            return GetSortedList(Settings.Default.FWReleasePathProducts);
        }

        private static string[] GetSortedFWReleasePathCustomers()
        {
            return GetSortedList(Settings.Default.FWReleasePathCustomers);
        }
        /// <summary>
        /// Insertion sort by length, longest first. Items of equal length keep their settings
        /// order, because the scan stops only at a strictly shorter item. For example, ["AB",
        /// "ABCD", "X", "CD"] becomes ["ABCD", "AB", "CD", "X"].
        /// </summary>
        private static string[] GetSortedList(StringCollection listToSort)
        {
            List<string> sortedList = new List<string>();
            foreach (string item in listToSort)
            {
                //Sort by length, larger strings should be inserted towards beginning to
                //identify specific items by contains on string function
                int i = 0;
                foreach (var sItem in sortedList)
                {
                    if (item.Length > sItem.Length)
                        break;
                    i++;
                }
                sortedList.Insert(i, item);
            }
            return sortedList.ToArray();
        }

        public delegate void OnExportEvent(string message);

    }

    /// <summary>
    /// Manifest contents: export raises Version and stamps CreatedOn, and import compares Version
    /// against the installed manifest.
    /// </summary>
    [Serializable]
    public class FDFManifest
    {
        public DateTime CreatedOn { get; set; }
        public int Version { get; set; }
        public string CheckSum { get; set; }
    }
        
}
