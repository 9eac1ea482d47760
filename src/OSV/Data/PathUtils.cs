/*
 * Builds the folder and file paths the tool uses, most of them rooted at Globals._APP_PATH\OSV,
 * and exports a device's results. ExportResults copies a log into the device's drive data folder
 * and zips that folder beside itself. It reports through three optional callbacks: onStarted
 * first, then onProgress while zipping and again with the result locations, and finally onComplete
 * with success or the error message.
 */
using ObsaTec.OSV.Custom;
using System;
using System.IO;
using System.Text;
using ObsaTec.CustomClasses;
using ObsaTec.OSV.TestExecution;

namespace ObsaTec.OSV.Data
{
    public class PathUtils
    {
        public delegate void OnExportResultsEvent(OSVDevice device, TestReport report, string message);

        public static string TestConfigsFolderName
        {
            get { return "TestConfigs"; }
        }

        public static string TestConfigsPath
        {
            get
            {
                // With _APP_PATH set to C:\App this gives C:\App\OSV\TestConfigs.
                return Path.Combine(OSVPath, TestConfigsFolderName);
            }
        }

        public static string FDFPath
        {
            get
            {
                return Path.Combine(OSVPath, "FDF");
            }
        }

        public static string OSVPath
        {
            get
            {
                return Path.Combine(Globals._APP_PATH, "OSV");
            }
        }
        /// <summary>
        /// Picks the decoder folder under CommonFDFs. SATA devices use CloudSpeed; otherwise a
        /// product name containing "ice_chip" (case-sensitive) uses IceChip, and every other device
        /// uses Optimus.
        /// </summary>
        public static string GetEventLogDecoderPath(TestDevice td)
        {
            return Path.Combine(OSVPath, "CommonFDFs", (td.isSata() ? "CloudSpeed" : td.ProductName.Contains("ice_chip") ? "IceChip": "Optimus"), "dump_event_log.exe");
        }
        public static string OSVDataPath
        {
            get
            {
                // Built from the user's Documents folder, adding a separator only when the folder
                // path lacks a trailing one: C:\Docs gives C:\Docs\<app name>\OSV. DoNotVerify
                // returns the path even when the folder doesn't exist.
                StringBuilder sb = new StringBuilder();
                sb.Append(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));                
                sb.Append(sb.ToString().EndsWith(Path.DirectorySeparatorChar.ToString()) ? string.Empty : Path.DirectorySeparatorChar.ToString());                
                sb.AppendFormat("{0}{1}{2}", Globals._APP_NAME, Path.DirectorySeparatorChar, "OSV");                

                return sb.ToString();
            }
        }

        public static string ManifestFileName
        {
            get { return "manifest.txt"; }
        }

        public static string ManifestPath
        {
            get
            {
                return Path.Combine(OSVPath, ManifestFileName);
            }
        }

        /// <summary>
        /// Any exception from the copy, delete or zip is caught and reported as onComplete(false,
        /// message), so nothing is thrown to the caller. Each callback may be null.
        /// </summary>
        public static void ExportResults(OSVDevice device, string logDeviceFile, LongRunningOperationHandles.OperationStarted onStarted , LongRunningOperationHandles.OperationInProgress onProgress, LongRunningOperationHandles.OperationCompleted onComplete)
        {
            try
            {
                //Notify that operation has started.
                if (onStarted != null)
                {
                    onStarted(string.Format("Exporting results for device '{0}'", device.SerialNumber), device);
                }
                //copy device context / log file into drive data
                File.Copy(logDeviceFile, Path.Combine(device.DriveDataPath, Path.GetFileName(logDeviceFile)), true);
                //zip OSV drive data folder
                string zipFile = string.Format("{0}.zip", Path.Combine(Path.GetDirectoryName(device.DriveDataPath), Path.GetFileNameWithoutExtension(device.DriveDataPath)));

                // The log copy above must come first so the log ends up inside the archive. The
                // archive sits beside the folder: D:\Data\SN123 gives D:\Data\SN123.zip. A dot in
                // the folder name is taken as an extension, so SN.1 gives SN.zip. When the setting
                // is off, null is passed as the password. The archive of an earlier export (the
                // run's end writes one) is replaced, as ZipDirectory writes no file that exists.
                File.Delete(zipFile);
                SevenZipTools.ZipDirectory(zipFile, device.DriveDataPath, Properties.Settings.Default.PasswordProtectArchives ? SevenZipTools.DefaultPassword : null, delegate(object obj, SevenZip.ProgressEventArgs args)
                {
                    if (onProgress != null)
                    {      
                        // Forwards the percentage from the SevenZip library with PrintProgress set
                        // to false; the completion handler passed after this one does nothing.
                        onProgress(args.PercentDone, new LongRunningOperationMessage { PrintProgress = false} , device);

                    }
                }, delegate(object obj, EventArgs args)
                {
                });

                // Sent only after ZipDirectory returns. The folder link is rebuilt from the
                // archive name, so it equals DriveDataPath except in the dotted-name case
                // described above.
                if (onProgress != null)
                {
                    onProgress(100, new LongRunningOperationMessage { Message = "Exported results are stored in following locations."}, device);
                    onProgress(100, new LongRunningOperationMessage { Message = "Directory Path :" }, device);
                    onProgress(100, new LongRunningOperationMessage {Message = Path.Combine(Path.GetDirectoryName(zipFile), Path.GetFileNameWithoutExtension(zipFile)), AddAsLink = true }, device);
                    onProgress(100, new LongRunningOperationMessage { Message = "Archive Path :" }, device);
                    onProgress(100, new LongRunningOperationMessage {Message = zipFile, AddAsLink = true }, device);

                }

                if (onComplete != null)
                {
                    // An empty message signals success.
                    onComplete(true, string.Empty, device);
                }

            }
            catch (Exception exp)
            {
                if (onComplete != null)
                {
                    onComplete(false, string.Format("Unable to export results, failed with error '{0}'", exp.Message), device);
                }

            }
        }
    }
}
