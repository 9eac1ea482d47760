/*
 * Runs each NVMe job of the main window against a copy of the 2-nvme sample drive, then checks the
 * report text and the files in the drive folder. xUnit builds a new instance per test, so each
 * test starts a fresh window on its own copy, selects the only device tile and closes the window
 * in Dispose. Tests first seed the drive's answer files with Write. They then either click through
 * the NVMe menu and wait for a completion line, or wait with TestApp.Wait on a FormMain job. One
 * test builds a GetFeatures command by reflection to print results that include a failed list.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObsaTec;
using ObsaTec.CodeDownload;
using ObsaTec.CustomControls;
using sndk_interlib;
using Xunit;

namespace GaldaBex.Tests
{
    /// <summary>
    /// The NVMe jobs of the main window, each on a copy of the sample NVMe drive.
    /// </summary>
    public class NvmeTests : IDisposable
    {
        /// <summary>
        /// The copied 2-nvme folder, whose files the drive answers from and which tests read back
        /// after a job.
        /// </summary>
        private readonly string _drive;
        private readonly FormMain _form;
        private readonly TestDevice _td;

        public NvmeTests()
        {
            // The main window is started on the parent folder, which holds only this drive, while
            // _drive points at the drive inside it.
            string drives = TestApp.CopySampleDrives("2-nvme");
            _drive = Path.Combine(drives, "2-nvme");
            _form = TestApp.Start(drives);
            // Single requires exactly one device tile. SelectIt makes it the target of the NVMe
            // menu, and its Tag is the TestDevice whose report window is read.
            RollUpPanel panel = FormMain._FormDevices.Controls.OfType<RollUpPanel>().Single();
            panel.SelectIt();
            _td = (TestDevice)panel.Tag;
        }

        public void Dispose()
        {
            _form.Close();
        }

        /// <summary>
        /// The report's text (its Lines fail under Mono once a hyperlink is in it).
        /// </summary>
        private string Report
        {
            // The text of the single RtfReportControl in the device's report window.
            get { return _td.ReportWindow.Controls.OfType<RtfReportControl>().Single().Text; }
        }

        /// <summary>
        /// Clicks the menu item at the end of path and waits until the report holds done.
        /// </summary>
        private string Click(string done, params string[] path)
        {
            // Single at each menu level, so a missing or duplicated menu text fails the test at
            // once.
            ToolStripMenuItem item = _form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "NVMe");
            foreach (string text in path)
            {
                item = item.DropDownItems.OfType<ToolStripMenuItem>().Single(m => m.Text == text);
            }
            item.PerformClick();
            return WaitFor(done);
        }

        private string WaitFor(string done)
        {
            // Pumps messages until the completion text appears, then pumps once more with a
            // condition that never holds, bounded by 200. This lets lines written just after the
            // completion line into the returned report.
            TestApp.Pump(() => Report.Contains(done));
            TestApp.Pump(() => false, 200);
            return Report;
        }

        private void Write(string file, string text)
        {
            // Replaces the whole file in the drive folder, so anything the sample had in it is
            // gone.
            File.WriteAllText(Path.Combine(_drive, file), text);
        }

        [Fact]
        public void IdentifyNamespaceFromTheTileDecodesTheTable()
        {
            // Starts the job on the tile's method directly rather than through the menu.
            _form.NVMeIdentifyNamespace();
            string report = WaitFor("---Identify Complete!---");

            Assert.Contains("[Identify Namespace Data]", report);
            // NSZE covers bytes 0 to 7, shown as hex in byte order, and must agree with the first
            // line of the hex dump below.
            Assert.Matches(@"0 - 7\s+NSZE\s+B090932E00000000", report);
            Assert.Contains("00000000  B0 90 93 2E", report);
        }

        [Fact]
        public void IdentifyControllerDecodesTheBufferTheDriveAnswers()
        {
            // 4096 bytes, the Identify length. The serial goes at offset 4, padded to 20 bytes;
            // the model at 24, padded to 40; the firmware revision at 64, 8 bytes. Byte 77 is
            // MDTS, set to 5.
            byte[] data = new byte[4096];
            Encoding.ASCII.GetBytes("SN-TEST-0001".PadRight(20)).CopyTo(data, 4);
            Encoding.ASCII.GetBytes("MODEL TEST".PadRight(40)).CopyTo(data, 24);
            Encoding.ASCII.GetBytes("FW000001").CopyTo(data, 64);
            data[77] = 5;
            // Space-separated two-digit hex, the form identify_ctrl.hex is read in.
            Write("identify_ctrl.hex", string.Join(" ", data.Select(b => b.ToString("x2"))));

            string report = Click("---Identify Complete!---", "Identify Controller");

            Assert.Contains("[Identify Controller Data]", report);
            Assert.Matches(@"4 - 23\s+SN\s+SN-TEST-0001", report);
            Assert.Matches(@"24 - 63\s+MN\s+MODEL TEST", report);
            Assert.Matches(@"64 - 71\s+FR\s+FW000001", report);
            Assert.Matches(@"77 - 77\s+MDTS\s+5", report);
        }

        [Fact]
        public void ErrorInformationShowsTheNumberOfEntriesAsked()
        {
            // Three entries; any field an entry leaves out is 0.
            Write("errorlog.txt", "errorCount=9,cid=0x1a\nerrorCount=8,status=0x4004\nerrorCount=7\n");

            // Asks for two entries, and getLogPage stops adding once it holds that many, so the
            // third line is never read into the log.
            TestApp.Wait(_form.NVMeGetLogPage(INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.ERROR_INFORMATION, 2));

            string report = Report;
            // The report names the page by its NVMe log identifier: 0x01 here, 0x03 for firmware
            // slots and 0x02 for SMART below.
            Assert.Contains("Page = 0x01", report);
            Assert.Matches(@"ErrorCount\s+9", report);
            // The value written as 0x1a is printed as 0x1A.
            Assert.Matches(@"Command Id\s+0x1A", report);
            Assert.Matches(@"Status Field\s+0x4004", report);
            Assert.Contains("Entry [2]", report);
            Assert.DoesNotContain("Entry [3]", report);
        }

        [Fact]
        public void FirmwareSlotLogShowsEachSlot()
        {
            // slot2 is left out so that it reads as 0.
            Write("fwslots.txt", "active=1\nslot1=ABCD0001\nslot3=WXYZ\n");

            string report = Click("---NVMe Log Data Completed!---", "Get Log Page", "Firmware Slot Information");

            Assert.Contains("Page = 0x03", report);
            // A slot's revision prints as the number of its first four ASCII bytes.
            Assert.Matches(@"FWSlotID 1\s+0x44434241", report);
            Assert.Matches(@"FWSlotID 2\s+0x00", report);
            // "WXYZ" is padded with spaces to 8 bytes, and its low four bytes read little endian
            // give 0x5A595857. Likewise "ABCD0001" gives 0x44434241.
            Assert.Matches(@"FWSlotID 3\s+0x5A595857", report);
        }

        [Fact]
        public void FirmwareSlotLogShowsTheActiveSlot()
        {
            // active=2 is stored in the first slot entry of the log and printed as the active
            // slot.
            Write("fwslots.txt", "active=2\nslot1=ABCD0001\nslot2=WXYZ\n");

            string report = Click("---NVMe Log Data Completed!---", "Get Log Page", "Firmware Slot Information");

            Assert.Matches(@"ActiveFW Slot\s+0x02", report);
        }

        [Fact]
        public void SmartLogPageListsTheAttributes()
        {
            // smart.txt uses one name=value per line, read the way getSMARTAttributes reads it.
            Write("smart.txt", "CompositeTemperature=305\nPowerOnHours=77\n");

            string report = Click("---NVMe Log Data Completed!---", "Get Log Page", "SMART / Health Information");

            Assert.Contains("Page = 0x02", report);
            Assert.Matches(@"CompositeTemperature\s+305", report);
            Assert.Matches(@"PowerOnHours\s+77", report);
        }

        [Fact]
        public void GetFeaturesShowsCurrentSavedAndDefaultSideBySide()
        {
            // Each line holds three comma-separated values, reported in the order current, saved,
            // default; a fourth field marks a tunable feature.
            Write("features.txt", "Arbitration=3,2,1\nThermalThrottleLevel=5,6,7,TUNABLE\n");

            string report = Click("---Operational Parameters Completed!---", "Get Features");

            Assert.Matches(@"Arbitration\s+3\s+2\s+1", report);
            Assert.Matches(@"ThermalThrottleLevel\s+5\s+6\s+7", report);
        }

        [Fact]
        public void GetFeaturesShowsNaForAListThatCouldNotBeRead()
        {
            // GetFeatures and GetFeaturesArgs are not public and are reached by name. The command
            // is built without being run, so its Results can be filled by hand.
            Type type = typeof(FormMain).Assembly.GetType("ObsaTec.PCIe.GetFeatures");
            object args = Activator.CreateInstance(typeof(FormMain).Assembly.GetType("ObsaTec.PCIe.GetFeaturesArgs"));
            args.GetType().GetField("td").SetValue(args, _td);
            object command = Activator.CreateInstance(type, args);
            object results = type.GetProperty("Results").GetValue(command);
            Func<string, INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST> list = value => new INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST
            {
                operationalParameters = { new INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER { parameterName = "Arbitration", parameterValue = value } }
            };
            // The saved list is left unset and savedStatus is -3, which getErrorString words as
            // "Not supported by drive". The saved column must therefore print NA between the
            // current and default values.
            results.GetType().GetField("currentList").SetValue(results, list("3"));
            results.GetType().GetField("defaultList").SetValue(results, list("1"));
            results.GetType().GetField("currentStatus").SetValue(results, 0);
            results.GetType().GetField("savedStatus").SetValue(results, -3);
            results.GetType().GetField("defaultStatus").SetValue(results, 0);

            type.GetMethod("PrintResults").Invoke(command, null);

            string report = Report;
            Assert.Contains("Unable to get saved Parameter List, Error: Not supported by drive", report);
            Assert.Matches(@"Arbitration\s+3\s+NA\s+1", report);
        }

        [Fact]
        public void SetFeaturesShowsTheValueReadBack()
        {
            // Sets the saved value to 1 and expects the report to show the value the drive returns
            // when read back.
            TestApp.Wait(_form.NVMeSetFeatures(INTERLIB_SNDK_PAGE_CONTROL_TYPE.SAVED, "ThermalThrottleLevel", "1"));

            Assert.Matches(@"ThermalThrottleLevel\s+1\s+Success", Report);
            // After the write, features.txt must hold 1 in both of its first two values for the
            // feature.
            Assert.Contains("ThermalThrottleLevel=1,1,3,TUNABLE", File.ReadAllText(Path.Combine(_drive, "features.txt")));
        }

        [Fact]
        public void SanitizeRunsTheChosenAction()
        {
            // The menu item's text is the action's own description, and the report repeats it with
            // its code.
            string report = Click("---Sanitize Completed!---", "Sanitize", "Perform a sanitize cryptographic erase operation.");

            Assert.Contains("Action = Perform a sanitize cryptographic erase operation. (02h)", report);
            Assert.Contains("...100%", report);
            Assert.Contains("CRYPTO_ERASE (3)", File.ReadAllText(Path.Combine(_drive, "sanitize.out")));
        }

        [Fact]
        public void FirmwareUpdateReadsTheDriveAgainAndRefreshesTheTile()
        {
            string image = Path.Combine(_drive, "image.bin");
            // 10000 bytes sent in 4096-byte pieces: after 4096 bytes 40.96% shows as 40%, after
            // 8192 bytes 81.92% shows as 81%, then the last 1808 bytes bring it to 100%.
            File.WriteAllBytes(image, Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray());
            // new_firmware.txt sets the revision the drive reports once the update is done; the
            // tile must show it afterwards.
            Write("new_firmware.txt", "N2C0A1B2");

            TestApp.Wait(_form.DoNVMeDownload(image, NVMeDownloadCodeMode.DOWNLOAD_AND_REPLACE_AND_ACTIVATE_IMMEDIATELY, 4096));

            Assert.Contains("Updating......40%...81%...100%", Report);
            Assert.Matches(@"Updated Device Firmware Rev\s+= N2C0A1B2", Report);
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(Path.Combine(_drive, "firmware.bin")));
            Assert.Equal("N2C0A1B2", FormMain._FormDevices.Controls.OfType<RollUpPanel>().Single().Firmware);
        }

        [Fact]
        public void EventLogIsWrittenToTheDiagnosticFolder()
        {
            // Six raw bytes that must come back unchanged in the event log file.
            Write("eventlog.hex", "45 56 4c 47 01 02");

            Click("---NVMe Event Log Completed!---", "Event Log");

            // The file name starts with the drive's serial, and the wildcard covers the part that
            // changes from run to run.
            string file = Directory.GetFiles(_td.DiagnosticReportPath, "OBN2041C0003_EVENTLOG_*.bin").Single();
            Assert.Equal(new byte[] { 0x45, 0x56, 0x4c, 0x47, 0x01, 0x02 }, File.ReadAllBytes(file));
        }

        [Fact]
        public void CoreDumpIsWrittenToTheDiagnosticFolder()
        {
            Write("coredump.hex", "43 44 4d 50 ff");

            Click("---NVMe Core Dump Completed!---", "Core Dump");

            string file = Directory.GetFiles(_td.DiagnosticReportPath, "OBN2041C0003_COREDUMP_*.bin").Single();
            Assert.Equal(new byte[] { 0x43, 0x44, 0x4d, 0x50, 0xff }, File.ReadAllBytes(file));
        }

        [Fact]
        public void CoreDumpOfADriveWithoutOneShowsTheLibraryError()
        {
            // Without coredump.hex the drive answers status -3, so the click waits for the error
            // text instead of a completion line.
            File.Delete(Path.Combine(_drive, "coredump.hex"));

            string report = Click("Not supported by drive", "Core Dump");

            Assert.Contains("Retrieving core dump from device OBN2041C0003...FAILED!", report);
        }

        [Fact]
        public void MarkEventLogPutsTheTextInTheLog()
        {
            TestApp.Wait(_form.NVMeMarkEventLog("before test 7"));

            Assert.Contains("---Mark Event Log Completed!---", Report);
            // The marker text is kept as a single line of eventlog_tags.txt.
            Assert.Equal("before test 7", File.ReadAllLines(Path.Combine(_drive, "eventlog_tags.txt")).Single());
        }

        [Fact]
        public void MarkEventLogCutsALongTextAtTheBox()
        {
            // The timer answers the Mark Event Log prompt while the menu click is still running.
            // It stops itself, so it answers only once.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form prompt = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Mark Event Log" && f.Visible);
                    if (prompt != null)
                    {
                        timer.Stop();
                        // 600 characters typed into the prompt's text box, which sits inside its
                        // first control.
                        prompt.Controls[0].Controls.OfType<TextBox>().Single().Text = new string('x', 600);
                        prompt.AcceptButton.PerformClick();
                    }
                };
                timer.Start();
                Click("---Mark Event Log Completed!---", "Mark Event Log...");
            }

            // Only the first 512 characters reach the drive.
            Assert.Equal(new string('x', 512), File.ReadAllLines(Path.Combine(_drive, "eventlog_tags.txt")).Single());
        }

        [Fact]
        public void VendorUniqueUnlockUnlocksTheDrive()
        {
            Click("---Vendor Unique Unlock Complete!---", "Vendor Unique Unlock");

            // Unlocking leaves a file named unlocked in the drive folder.
            Assert.True(File.Exists(Path.Combine(_drive, "unlocked")));
        }

        [Fact]
        public void SmartButtonReadsTheAttributes()
        {
            Write("smart.txt", "AvailableSpare=91\nPowerCycles=12\n");

            // Starts the SMART read directly rather than through the NVMe menu.
            _form.DoSmartReadAttributes();
            string report = WaitFor("---SMART Read Data Complete!---");

            Assert.Matches(@"AvailableSpare\s+91", report);
            Assert.Matches(@"PowerCycles\s+12", report);
        }

        [Fact]
        public void DiagnosticReportCollectsTheFilesAndWritesTheSummary()
        {
            // A random number of hours, so the search below finds this run's folder even if
            // earlier runs have left folders behind.
            string hours = new Random().Next(100000, 999999).ToString();
            Write("smart.txt", "PowerOnHours=" + hours + "\n");

            _form.DoDiagReport();
            string report = WaitFor("---Diagnostic Report Completed!---");

            Assert.Contains("Collecting smart.txt....DONE!", report);
            Assert.Matches(@"Power On Hours\s+= " + hours, report);
            // Diagnostic folders are made under /usr/local in a folder named after the application
            // and start with the drive's serial. Single picks the one whose copied smart.txt holds
            // this run's hours.
            string folder = Directory.GetDirectories(Path.Combine("/usr/local", Globals._APP_NAME), "OBN2041C0003_*")
                .Single(d => File.Exists(Path.Combine(d, "smart.txt")) && File.ReadAllText(Path.Combine(d, "smart.txt")).Contains(hours));
            // The folder also holds exactly one summary file, and it includes the power-on hours.
            Assert.Contains("Power On Hours", File.ReadAllText(Directory.GetFiles(folder, "OBN2041C0003_SUMMARY_*.txt").Single()));
        }
    }
}
