/*
 * Loads the saved list of drive test results from a JSON file in the user's personal folder, under
 * the application's OSV subfolder. It can optionally create that file empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObsaTec.OSV.Custom;

using Newtonsoft.Json;

namespace ObsaTec.OSV.Utils
{
    class DriveTestHistoryUtils
    {
        /// <summary>
        /// Returns true when the file existed or was created. testResults is null only when false
        /// is returned. A file whose JSON deserializes to null, such as an empty file, yields an
        /// empty list.
        /// </summary>
        public static bool getDriveTestResults(out List<DriveTestResults> testResults, bool createFileIfNotExist)
        {
            string fileName = Path.Combine(System.Environment.GetFolderPath(
                Environment.SpecialFolder.Personal,
                Environment.SpecialFolderOption.DoNotVerify), Globals._APP_NAME, "OSV", "osvDriveTestResults.json");
            bool fileExist = false;
            testResults = null;

            if (System.IO.File.Exists(fileName))
            {
                String savedTestResults = System.IO.File.ReadAllText(fileName);
                testResults = JsonConvert.DeserializeObject<List<DriveTestResults>>(savedTestResults);

                if (testResults == null)
                    testResults = new List<DriveTestResults>();

                fileExist = true;
            }
            else
            {
                if (createFileIfNotExist)
                {
                    // Close releases the handle at once, so the new empty file can be opened again
                    // later.
                    System.IO.File.Create(fileName).Close();

                    fileExist = true;
                    testResults = new List<DriveTestResults>();
                }
            }

            return fileExist;
        }
    }
}
