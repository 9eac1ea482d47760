/*
 * Wraps a TestDevice for one OSV test session and derives what a run needs from it: the test
 * sequences matching its part numbers, a default sequence, a per-run output folder, the firmware
 * package folder and the drive's security mode. Most path properties are computed on first access
 * and cached. DriveDataPath also creates its folder, so the Write methods need no separate setup.
 * Results go to CSV files in that folder and are appended to a shared JSON history of drive test
 * results.
 */
using ObsaTec.CustomClasses;
using ObsaTec.HBAs.LSI;
using ObsaTec.OSV.FDF;
using ObsaTec.OSV.TestExecution;
using ObsaTec.OSV.Utils;
using ObsaTec.SAS;
using ObsaTec.SAS.Logs;
using SSTesterInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using ObsaTec.ExceptionHandlers;
using osv_interlib;

namespace ObsaTec.OSV.Custom
{
    public class OSVDevice
    {
        public enum SecurityModes
        {
            Default = 0,
            Secure = 1
        }

        public TestDevice TestDevice { get; set; }
        public interlib_test_sequence SelectedSequence { get; set; }
        public Interlib_TestModeCode Mode { get; set; }
        /// <summary>
        /// Shared by all instances and incremented each time a DriveDataPath is built, so two
        /// devices with the same serial number in one session still get separate folders.
        /// </summary>
        private static int testExecutionCount = 1;

        private TestExecutionSession TestSession { get; set; }


        public OSVDevice(TestDevice td, ObsaTec.OSV.TestExecution.TestExecutionSession testSession)
        {
            TestDevice = td;
            TestSession = testSession;
        }


        public List<interlib_test_sequence> AvailableTestSequences
        {
            get
            {
                // Builds the list of part numbers used to look up sequences: the actual part
                // number first, then the part number, skipping an empty or repeated one.
                List<string> productIds = new List<string>();

                string pn1 = this.TestDevice.PartNumber.Part_Number;
                string pn2 = this.TestDevice.PartNumber.ActualPartNumber;
                if (!string.IsNullOrEmpty(pn2) && !productIds.Contains(pn2))
                {
                    productIds.Add(pn2);
                    // A 16-character ID starting with "SD" is also tried in dashed 8-4-4 form. The
                    // second insert is at 13 because the first dash has shifted the text, so
                    // "SD012345AAAABBBB" becomes "SD012345-AAAA-BBBB".
                    if (pn2.StartsWith("SD") && pn2.Length == 16)
                    {
                        productIds.Add(pn2.Insert(8, "-").Insert(13, "-"));
                    }
                }
                if (!string.IsNullOrEmpty(pn1) && !productIds.Contains(pn1))
                {
                    productIds.Add(pn1);
                    if (pn1.StartsWith("SD") && pn1.Length == 16)
                    {
                        productIds.Add(pn1.Insert(8, "-").Insert(13, "-"));
                    }
                }
                return TestConfigurationProvider.Instance.GetTestSequences(productIds.ToArray());
            }
        }


        public String SerialNumber
        {
            get
            {
                return this.TestDevice.SerialNumber;
            }
        }

        public String PartNumber
        {
            get
            {
                return (string)this.TestDevice.PartNumber;
            }
        }


        private string _devName;
        public String DeviceName
        {
            get
            {
                if (_devName == null)
                {
                    IHostDevice hostDevice = new LsiHostDevice();
                    // Resolved once through the LSI host device, using the port handle parsed as
                    // an integer, then cached for this instance.
                    _devName = hostDevice.GetDeviceName(int.Parse(this.TestDevice.PortHandle));
                }
                return _devName;
            }
        }

        public String ProductName
        {
            get
            {
                if (!string.IsNullOrEmpty(this.TestDevice.ProductName))
                    return this.TestDevice.ProductName;
                else
                    return "Unknown";
            }
        }

        /// <summary>
        /// Gets the default sequence.
        /// IsDefault if configured else first element of the avaliable sequences
        /// </summary>
        public string DefaultSequence
        {
            // Takes the first sequence as a fallback and replaces it with any sequence flagged
            // default, so the last flagged one wins; returns null when none are available. Each
            // read queries the sequences anew.
            get
            {
                string defSeq = null;
                foreach (interlib_test_sequence seq in AvailableTestSequences)
                {
                    if (defSeq == null || seq.isDefault == true)
                    {
                        defSeq = seq.name;
                    }
                }
                return defSeq;
            }
        }

        private string _driveDataPath;
        public String DriveDataPath
        {
            get
            {
                if (string.IsNullOrEmpty(_driveDataPath))
                {
                    StringBuilder path = new StringBuilder();
                    path.Append(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
                    path.Append(path.ToString().EndsWith(Path.DirectorySeparatorChar.ToString()) ? string.Empty : Path.DirectorySeparatorChar.ToString());
                    // Produces <Documents>\<app name>\OSV\<serial>_<count>_<session id>, with
                    // invalid path characters then turned into underscores.
                    path.AppendFormat("{0}{1}{2}{1}{3}_{4}_{5}", Globals._APP_NAME, Path.DirectorySeparatorChar, "OSV", TestDevice.SerialNumber,testExecutionCount,TestSession.SessionId);
                    _driveDataPath = ObsaTec.Helpers.Utils.ReplaceInvalidPathChars(path.ToString(), '_');
                    testExecutionCount++;
                    if (!Directory.Exists(_driveDataPath))
                    {
                        Directory.CreateDirectory(_driveDataPath);
                    }
                }
                return _driveDataPath;
            }
        }

        private string _fwPackagePath;

        /// <summary>
        /// A non-empty value set from outside is returned as is; an empty one makes the next read
        /// recompute the path.
        /// </summary>
        public String FwPackagePath
        {
            get
            {
                if (string.IsNullOrEmpty(_fwPackagePath))
                {
                    string firmWareVersion = this.TestDevice.FirmwareVersion.Trim();
                    string fDFPathFormatFromSDIE = string.Empty;
                    // SATA drives other than Orion take this branch whatever their product name,
                    // so a SATA Voyager never reaches the Voyager branch.
                    if (this.TestDevice.isSata() && this.TestDevice.ProductName != ProductNames.Orion)
                    {
                        if (firmWareVersion.Length == 8)
                        {
                            // An 8-character version whose characters 4-5 are "HP" has its halves
                            // swapped, so "ABCDHP01" becomes "HP01ABCD". A lookup failure is
                            // swallowed and leaves the fallback layout in use.
                            if (firmWareVersion.Substring(4, 2) == "HP")
                            {
                                firmWareVersion = string.Format("{0}{1}", firmWareVersion.Substring(4, 4), firmWareVersion.Substring(0, 4));
                            }
                            try
                            {
                                fDFPathFormatFromSDIE = FDFUtils.GetCS1K_FDF_Path_Structure(firmWareVersion);
                            }
                            catch
                            {

                            }
                        }
                    }
                    else if (ProductName == ProductNames.Voyager)
                    {
                        string pn = PartNumber;
                        // The four characters after the first dash in the part number are a
                        // capacity code, mapped below to a capacity value; an unlisted code leaves
                        // the value empty.
                        string capacityPn = pn.Substring(pn.IndexOf('-') + 1, 4);


                        string actualCapacity = "";
                        switch (capacityPn)
                        {
                            case "960G":
                                actualCapacity = "1024";
                                break;

                            case "019T":
                            case "016T":
                                actualCapacity = "2048";
                                break;

                            case "032T":
                            case "038T":
                                actualCapacity = "4096";
                                break;

                        }
                        fDFPathFormatFromSDIE = FDFUtils.GetFDFPathVoyagerUsingFWVersion(firmWareVersion.Substring(0, 4), actualCapacity);
                    }
                    else if (ProductName == ProductNames.Orion)
                    {
                        string capacity = "4096";
                        // Orion folders use the lowercased customer name, the first four firmware
                        // characters and a fixed capacity of 4096.
                        fDFPathFormatFromSDIE = System.IO.Path.Combine(ProductNames.Orion, TestDevice.CustomerName.ToLower(), firmWareVersion.Substring(0, 4), capacity);
                    }

                    StringBuilder path = new StringBuilder();

                    ///In CS1K, the path should be selected from the drive firmware version. 
                    if (string.IsNullOrEmpty(fDFPathFormatFromSDIE))
                    {
                        // Fallback layout: <exe dir>\OSV\FDF\<product or Unknown>\<customer
                        // lowercased or generic>\<firmware>\<capacity GB>.
                        path.AppendFormat("{0}{1}{2}{1}{3}{1}{4}{1}{5}{1}{6}{1}{7}", Path.GetDirectoryName(Application.ExecutablePath), Path.DirectorySeparatorChar, "OSV", "FDF", string.IsNullOrEmpty(TestDevice.ProductName) ? "Unknown" : TestDevice.ProductName, string.IsNullOrEmpty(TestDevice.CustomerName) ? "generic" : TestDevice.CustomerName.ToLower(), firmWareVersion, TestDevice.CapacityGB);
                    }
                    else
                    {
                        path.AppendFormat("{0}{1}{2}{1}{3}{1}{4}", Path.GetDirectoryName(Application.ExecutablePath), Path.DirectorySeparatorChar, "OSV", "FDF", fDFPathFormatFromSDIE);
                    }

                    _fwPackagePath = ObsaTec.Helpers.Utils.ReplaceInvalidPathChars(path.ToString(), '_');
                }
                return _fwPackagePath;
            }
            set
            {
                _fwPackagePath = value;
            }
        }

        /// <summary>
        /// Recomputed on every read and never cached. For an 8-character SATA version the halves
        /// are swapped first, then swapped back if that puts "HP" at 4-5. So "ABCD1234" yields
        /// "1234ABCD", while "ABCDHP01" and "HP01ABCD" both yield "HP01ABCD", the same form
        /// FwPackagePath uses. Other versions are used as stored, and there is no Voyager or Orion
        /// branch.
        /// </summary>
        public String AlternateFwPackagePath
        {
            get
            {
                string alternateFwPackagePath = string.Empty;
                string firmWareVersion = this.TestDevice.FirmwareVersion;
                if (this.TestDevice.FirmwareVersion.Trim().Length == 8 && this.TestDevice.isSata())
                {
                    firmWareVersion = this.TestDevice.FirmwareVersion.Trim().Substring(4, 4) + this.TestDevice.FirmwareVersion.Trim().Substring(0, 4);
                    if (firmWareVersion.Substring(4, 2) == "HP")
                    {
                        firmWareVersion = string.Format("{0}{1}", firmWareVersion.Substring(4, 4), firmWareVersion.Substring(0, 4));
                    }
                    try
                    {
                        alternateFwPackagePath = FDFUtils.GetCS1K_FDF_Path_Structure(firmWareVersion);
                    }
                    catch
                    {

                    }
                }

                StringBuilder alternatePath = new StringBuilder();
                if (string.IsNullOrEmpty(alternateFwPackagePath))
                {
                    alternatePath.AppendFormat("{0}{1}{2}{1}{3}{1}{4}{1}{5}{1}{6}{1}{7}", Path.GetDirectoryName(Application.ExecutablePath), Path.DirectorySeparatorChar, "OSV", "FDF", string.IsNullOrEmpty(TestDevice.ProductName) ? "Unknown" : TestDevice.ProductName, string.IsNullOrEmpty(TestDevice.CustomerName) ? "generic" : TestDevice.CustomerName.ToLower(), firmWareVersion, TestDevice.CapacityGB);
                }
                else
                {
                    alternatePath.AppendFormat("{0}{1}{2}{1}{3}{1}{4}", Path.GetDirectoryName(Application.ExecutablePath), Path.DirectorySeparatorChar, "OSV", "FDF", alternateFwPackagePath);
                }


                return ObsaTec.Helpers.Utils.ReplaceInvalidPathChars(alternatePath.ToString(), '_');
            }
        }

        /// <summary>
        /// Only product names starting with Odyssey (any case) are queried; every other device, and
        /// any failed query, reports Default. Each read sends a fresh inquiry for drive info page
        /// E9.
        /// </summary>
        public SecurityModes SecurityMode
        {
            get
            {
                SecurityModes securityMode = SecurityModes.Default;
                if (ProductName.StartsWith(ProductNames.Odyssey, StringComparison.InvariantCultureIgnoreCase))
                {
                    //Get the security mode from the drive.
                    SasDevice device = new SasDevice(TestDevice);
                    Inquiry inquiry = new Inquiry(device, true, 0xE9);
                    inquiry.Run();
                    // Status is either an exception object or a numeric code. A nonzero code is
                    // logged with its interlib error text, an exception goes to the exception
                    // reporter, and only zero leads to parsing the page.
                    if (!(inquiry.Results.Status is Exception) && !inquiry.Results.Status.Equals(0))
                    {
                        string error = osv_interlib.osv_interlib_api.getErrorString((int)inquiry.Results.Status);
                        TestDevice.DeviceLog.Write(string.Format("Unable to get security state of the drive from drive info page e9, Error: {0}", error));
                    }
                    else if (inquiry.Results.Status is Exception)
                    {
                        Exception ex = (Exception)inquiry.Results.Status;
                        ExceptionReporter.Print(ex, device, false);
                    }
                    else
                    {
                        DriveInfoVpd driveInfoVpd = new DriveInfoVpd(inquiry.Results.RawData);
                        // The page's security field is cast directly, so 0 maps to Default and 1
                        // to Secure.
                        securityMode = (OSVDevice.SecurityModes)driveInfoVpd.SecurityMode;
                    }
                }
                return securityMode;
            }
        }

        internal void WriteResultCSVText(string csvText)
        {
            // Reading DriveDataPath creates the run folder if needed; an existing file of the same
            // name is overwritten.
            System.IO.File.WriteAllText(System.IO.Path.Combine(this.DriveDataPath, string.Format("ExecutionResult_{0}_{1}.csv",SerialNumber,this.TestSession.SessionId)), csvText);
        }

        /// <summary>
        /// Loads the whole history, appends this run with the session ID as its timestamp, then
        /// rewrites the file as an indented JSON array.
        /// </summary>
        internal void WriteDriveTestResultsInJSON(string testState)
        {
            List<DriveTestResults> osvDriveTestResults = null;
            string jsonFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), Globals._APP_NAME, "OSV", "osvDriveTestResults.json");
            DriveTestHistoryUtils.getDriveTestResults(out osvDriveTestResults, true);
            osvDriveTestResults.Add(new DriveTestResults()
            {
                serialNumber = this.SerialNumber,
                testsResult = testState,
                timeStamp = TestSession.SessionId,
                driveDataPath = DriveDataPath
            });

            // Reading DriveDataPath in the initializer above creates folders under the same OSV
            // directory, so this file's folder exists before the writer opens it.
            using (StreamWriter jsonWriter = new StreamWriter(jsonFilePath))
            {
                jsonWriter.Write(JsonConvert.SerializeObject(osvDriveTestResults.ToArray(), Newtonsoft.Json.Formatting.Indented));
                jsonWriter.Close();
            }
        }

        internal void WriteResultInspectorCSVText(string csvText)
        {
            // Same folder and naming as the execution CSV, with an Inspector_ prefix.
            System.IO.File.WriteAllText(System.IO.Path.Combine(this.DriveDataPath, string.Format("Inspector_ExecutionResult_{0}_{1}.csv", SerialNumber, this.TestSession.SessionId)), csvText);
        }
    }
}
