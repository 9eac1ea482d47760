/*
 * Extends test sequences with deep cloning, XML export, lookup of a test case by test code, and
 * report output. DecodeDriveEssentials finds the drive-essentials zip archives in the event's
 * drive data folder and orders them by creation time. It decodes each one with a decoder chosen by
 * the device interface, rezips the decoded output as a Pre or Post archive, and deletes the raw
 * archive. Folder-level errors are written to the report rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using ObsaTec.OSV.Custom;
using osv_interlib;
using ObsaTec.OSV.TestExecution;
using sndk_interlib;
using ObsaTec.CustomClasses;
using ObsaTec.Types;

namespace ObsaTec.OSV.Data
{
    public static class TestSequenceExtensions
    {
        public static String IndentText = "";

        public static interlib_test_sequence Clone(this interlib_test_sequence ts)
        {
            interlib_test_sequence cloneTS = new interlib_test_sequence();

            cloneTS.name = ts.name;
            cloneTS.description = ts.description;
            cloneTS.isDefault = ts.isDefault;
            cloneTS.version = ts.version;
            // Part numbers are appended to the new sequence's partNumbers list. Each group is
            // copied through the group Clone, which in turn clones its cases.
            cloneTS.partNumbers.AddRange(ts.partNumbers.ToArray());

            cloneTS.testGroupsList = new ArrayList();
            foreach (interlib_test_group tg in ts.testGroupsList)
            {
                cloneTS.testGroupsList.Add(tg.Clone());
            }

            return cloneTS;
        }

        public static string ToXML(this interlib_test_sequence ts)
        {
            return TestSequenceSerializer.ToXML(ts);
        }

        public static interlib_test_case GetTestCase(this interlib_test_sequence ts, Interlib_TestCode testCode)
        {
            interlib_test_case tc2Find = null;

            // The break leaves only the inner loop, so scanning continues through later groups and
            // the last matching case is returned. If nothing matches, the result is null.
            foreach (interlib_test_group tg in ts.testGroupsList)
            {
                foreach (interlib_test_case tc in tg.testCasesList)
                {
                    if (testCode == tc.TestCode)
                    {
                        tc2Find = tc;
                        break;
                    }
                }
            }

            return tc2Find;
        }

        public static void DisplayEventInReport(this interlib_test_sequence ts, TestReport tr,
            interlib_osv_event osv_event, OSVDevice osvDevice)
        {
            // Unlike the group heading, this writes no line breaks or indent. The state word
            // directly follows the mode, e.g. "Test Sequence [S1], Test Mode [M]Started at " plus
            // the current time.
            if (osv_event.state != INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_SKIP)
            {
                string str = osv_event.GetStateString();

                tr.AppendText(
                    string.Format("Test Sequence [{0}], Test Mode [{1}]", ts.name, osvDevice.Mode), System.Drawing.FontStyle.Regular, System.Drawing.Color.Green);
                tr.AppendText(str, System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold, System.Drawing.Color.Green);
                tr.AppendText(string.Format(" at {0}", DateTime.Now), System.Drawing.FontStyle.Regular, System.Drawing.Color.Green);
            }
        }

        public static void DecodeDriveEssentials(this interlib_test_sequence ts, TestReport tr,
            interlib_osv_event osv_event, OSVDevice osvDevice)
        {
            // Errors from listing the folder are caught here and reported in red. Per-archive
            // decode errors are swallowed further down, so the success line only means the folder
            // was scanned.
            try
            {
                tr.AppendText("\nDecoding drive essentials... \n", System.Drawing.FontStyle.Regular,
                    System.Drawing.Color.Blue);
                DecodeDriveEssentials(osv_event.device.driveDataPath, osvDevice);

                tr.AppendText("Successfully decoded drive essentials \n", System.Drawing.FontStyle.Regular,
                    System.Drawing.Color.Blue);
            }
            catch (Exception decodeEx)
            {
                tr.AppendText(
                    string.Format("Unable to decode drive essentials, Error:'{0}'", decodeEx.Message),
                    System.Drawing.FontStyle.Regular, System.Drawing.Color.Red);
            }
        }

        #region DecodeDE helpers

        private static void DecodeDriveEssentials(string driveDataPath, OSVDevice osvDevice)
        {
            var pre_post_archives = Directory.GetFiles(driveDataPath, "DRIVE_ESSENTIALS*.zip");

            var sortedFiles = new SortedDictionary<DateTime, string>();
            foreach (var postPreFile in pre_post_archives)
            {
                var postPreFileInfo = new FileInfo(postPreFile);
                // Keying by creation time makes archives run oldest first. Two archives with the
                // same creation time keep only the later path enumerated.
                sortedFiles[postPreFileInfo.CreationTime] = postPreFile;
            }

            // The oldest archive gets type 0 and is labelled Pre. Every later archive is labelled
            // Post.
            int archiveType = 0;
            foreach (var postPreFile in sortedFiles.Values)
            {
                DecodeDriveEssentials(postPreFile, archiveType, osvDevice);
                ++archiveType;
            }
        }

        private static void DecodeDriveEssentials(string archivePath, int archiveType, OSVDevice osvDevice)
        {
            // Decode content of archive
            IBinaryDecoder binaryDecoder = null;

            List<string> dataFiles = new List<string>();

            // For dir\DRIVE_ESSENTIALS_1.zip with type 0, this gives
            // dir\DRIVE_ESSENTIALS_1_Pre.zip. Type 1 or higher gives the _Post.zip name.
            string outputDir = Path.Combine(Path.GetDirectoryName(archivePath),
                string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(archivePath),
                (archiveType == 0) ? "Pre" : "Post", Path.GetExtension(archivePath)));

            // Using legacy code
            if (Directory.Exists(osvDevice.FwPackagePath))
            {
                // If the firmware package folder exists, all of its files are passed to the
                // decoder. Otherwise only the device's event log decoder path is used.
                dataFiles.AddRange(Directory.GetFiles(osvDevice.FwPackagePath));
            }
                // Using event log decoder from install
            else
            {
                dataFiles.Add(PathUtils.GetEventLogDecoderPath(osvDevice.TestDevice));
            }

            if (osvDevice.TestDevice.DevInterface == INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_INTERFACE_SATA)
            {
                //CSA SATA
                binaryDecoder = new ObsaTec.BinaryDecode.Decoders.SATA_CSA_Decoder();
            }
            else if (osvDevice.TestDevice.DevInterface == INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_INTERFACE_SAS)
            {
                //CSA SAS
                binaryDecoder = new ObsaTec.BinaryDecode.Decoders.SCSI_CSA_Decoder();
            }

            // Devices that are neither SATA nor SAS get no decoder, so their archive is left as it
            // is.
            if (binaryDecoder != null)
            {
                try
                {
                    var decodedLog = binaryDecoder.Decode(archivePath, dataFiles.ToArray(),
                        ObsaTec.BinaryDecode.UI.FormBinaryDecoder.Tools.SCLI, osvDevice.TestDevice.ProductName);
                    // The raw archive is deleted only after both decoding and rezipping succeed. A
                    // failure in either step leaves the archive in place and is ignored.
                    SevenZipTools.ZipDirectory(outputDir, decodedLog, null, null, null);
                    //Remove undecoded log
                    File.Delete(archivePath);
                }
                catch (Exception)
                {
                    // Errors in decoding are non-fatal
                }
            }
        }


        #endregion
    }
}
