/*
 * Runs device jobs through the main window against sample drive folders copied for each test, and
 * checks the report text and the files the drive folders receive. The jobs are diagnostic reports,
 * firmware downloads, event logs, raw commands, random and sequential access, and lockouts. Most
 * tests start through _StartOn, which copies one sample drive, opens the window and selects that
 * drive's tile, so _Device and _Panel can each pick out a single entry. Jobs are awaited with
 * TestApp.Wait or polled with TestApp.Pump before any assertion, and every test that opens a
 * window closes it in finally. The last test starts the built program twice, each time in an
 * application domain of its own, to check that saved options and lockouts are read back.
 */
using System;
using System.Configuration;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObsaTec;
using ObsaTec.CodeDownload;
using ObsaTec.CommandBuilder;
using ObsaTec.CustomClasses;
using ObsaTec.CustomControls;
using ObsaTec.MediaIO;
using ObsaTec.Options;
using ObsaTec.SAS;
using ObsaTec.Types;
using Xunit;

namespace GaldaBex.Tests
{
    /// <summary>
    /// The jobs for a drive of any interface, run through the main window on drive folders made
    /// by each test.
    /// </summary>
    public class DeviceTests
    {
        /// <summary>
        /// Starts the main window on a copy of the named sample drive and selects its tile.
        /// </summary>
        private static FormMain _StartOn(string drive, out string folder)
        {
            // Copies only the named sample drive, so the started window discovers that one drive
            // and _Device and _Panel below can use Single.
            string drives = TestApp.CopySampleDrives(drive);
            folder = Path.Combine(drives, drive);
            FormMain form = TestApp.Start(drives);
            // Selecting the tile is what makes menu jobs and form calls act on this drive.
            _Panel.SelectIt();
            return form;
        }

        /// <summary>
        /// Single throws unless exactly one device is listed, so this fits only tests started on
        /// one drive.
        /// </summary>
        private static TestDevice _Device
        {
            get { return TestDevices.Devices.Single(); }
        }

        /// <summary>
        /// The device's tile (the tile list outlives the windows of earlier tests).
        /// </summary>
        private static RollUpPanel _Panel
        {
            // Keeps only tiles still hosted on the devices form, which skips tiles left in
            // RollUpList by earlier windows; Single throws if zero or several remain.
            get { return FormMain._FormDevices.RollUpList.Single(p => FormMain._FormDevices.Controls.Contains(p)); }
        }

        private static string _Report()
        {
            // Reads the text of the first RichTextBox found anywhere under the device's report
            // window.
            return _Find<RichTextBox>(_Device.ReportWindow).Text;
        }

        private static T _Find<T>(Control parent) where T : Control
        {
            // Searches depth first: a direct child of type T wins, otherwise each child's subtree
            // is searched in order and the first hit is returned; null if none.
            return parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(_Find<T>).FirstOrDefault(c => c != null);
        }

        private static void _Click(FormMain form, string menu, string item)
        {
            // Matches top menu and item by exact text; Single throws if a caption is missing or
            // appears twice.
            ToolStripMenuItem top = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == menu);
            top.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == item).PerformClick();
        }

        /// <summary>
        /// The program's settings (its Settings class is internal).
        /// </summary>
        private static ApplicationSettingsBase _Settings
        {
            // Reaches the internal settings class by reflection and reads its static Default
            // instance, so indexers like _Settings["Lockouts"] read the program's live values.
            get { return (ApplicationSettingsBase)typeof(FormMain).Assembly.GetType("ObsaTec.Properties.Settings").GetProperty("Default").GetValue(null); }
        }

        private static byte[] _Hex(string file)
        {
            // Parses hex dump files: lines starting with "#" are skipped and every space-separated
            // token is read as base-16, so "0a ff" gives bytes 10 and 255.
            return File.ReadAllLines(file).Where(l => !l.StartsWith("#")).SelectMany(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Select(b => Convert.ToByte(b, 16)).ToArray();
        }

        private static byte[] _Image(int length)
        {
            // Byte i is i*7 cut to its low 8 bits, so i = 37 gives 259 and stores 3; the pattern
            // does not repeat every 256 bytes, so misplaced chunks show up.
            return Enumerable.Range(0, length).Select(i => (byte)(i * 7)).ToArray();
        }

        [Fact]
        public void DiagnosticReportOfSasDriveZipsItsItemsAndSummary()
        {
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                // DoDiagReport is awaited to completion before the report box and the zip are
                // read.
                TestApp.Wait(form.DoDiagReport());
                Assert.Contains("---Diagnostic Report Complete!---", _Report());
                Assert.Contains("Serial Number                  = OBS2041A0001", _Report());
                // The zip sits next to the diagnostic report folder, under the same path with
                // ".zip" added.
                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(_Device.DiagnosticReportPath + ".zip"))
                {
                    // Entries are compared by file name only, so any folder part inside the zip is
                    // ignored; each prefix ties an item to the drive's serial.
                    string[] names = zip.EntryFileNames.Select(Path.GetFileName).ToArray();
                    Assert.Contains(names, n => n.StartsWith("OBS2041A0001_EVENTLOG_"));
                    Assert.Contains(names, n => n.StartsWith("OBS2041A0001_SUMMARY_"));
                    Assert.Contains(names, n => n.StartsWith("OBS2041A0001_LOGPAGE_2F00H_"));
                }
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void OpenDiagnosticReportsFolderStartsExplorerOnIt()
        {
            // An explorer of the test's own, in the folder the program runs in, notes the folder it is given.
            string bin = Path.Combine(Path.GetTempPath(), "galdabex-bin-" + Guid.NewGuid().ToString("N"));
            // A fresh folder per run keeps the "opened" marker of another run from satisfying the
            // wait below.
            Directory.CreateDirectory(bin);
            // The script writes all its arguments to a file named "opened" beside itself, so the
            // folder the program asks for can be read back.
            File.WriteAllText(Path.Combine(bin, "explorer"), "#!/bin/sh\necho \"$*\" > \"$(dirname \"$0\")/opened\"\n");
            // The script must be executable before the program can launch it.
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "explorer")).WaitForExit();
            string current = Environment.CurrentDirectory;
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                // The current directory is process-wide state, so it is set only after the window
                // has started and is put back in finally.
                Environment.CurrentDirectory = bin;
                _Click(form, "Device", "Open Diagnostic Reports Folder");
                // Waits up to 5000 ms for the script to have run; the launch happens outside the
                // menu click's own call.
                TestApp.Pump(() => File.Exists(Path.Combine(bin, "opened")), 5000);
                // Trim drops the newline that echo adds after the argument.
                Assert.Equal("/usr/local/GaldaBex", File.ReadAllText(Path.Combine(bin, "opened")).Trim());
            }
            finally
            {
                // Restoring the current directory before Close keeps later tests from resolving
                // relative paths inside the temporary folder.
                Environment.CurrentDirectory = current;
                form.Close();
            }
        }

        [Fact]
        public void FirmwareDownloadToSasDriveWritesImageAndShowsNewRevision()
        {
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                // The drive answers with its new revision once the image is in.
                string inquiry = File.ReadAllText(Path.Combine(folder, "12.hex"));
                // Replacing that byte run in the stored INQUIRY answer changes the revision the
                // drive reports after the download; the assertions below expect S1A3.
                File.WriteAllText(Path.Combine(folder, "12.hex"), inquiry.Replace("53 31 41 32 4f 42", "53 31 41 33 4f 42"));
                string image = Path.Combine(folder, "image.bin");
                File.WriteAllBytes(image, _Image(10000));

                // The last argument is the chunk size in bytes for the SCSI download.
                TestApp.Wait(form.DownloadFirmware(image, ScsiDownloadCodeMode.DOWNLOAD_SAVE_ACTIVATE, 4096));

                // 10000 bytes at 4096 a chunk make three calls of 4096, 4096 and 1808 bytes, and
                // together they must equal the image byte for byte.
                Assert.Equal(_Image(10000), File.ReadAllBytes(Path.Combine(folder, "3b050000.out")));
                // The new revision has to reach both the report text and the tile, which shows
                // that identity is read again after activation.
                Assert.Contains("Updated Device Firmware Rev              = S1A3", _Report());
                Assert.Equal("S1A3", _Panel.Firmware);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void FirmwareDownloadToSasDriveStopsAtARefusedChunk()
        {
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                // The second of three WRITE BUFFER chunks is refused; the first and last are taken.
                File.WriteAllText(Path.Combine(folder, "3b0500.1.hex"), "00");
                File.WriteAllText(Path.Combine(folder, "3b0500.2.sense"), "70 00 05 00 00 00 00 0a 00 00 00 00 24 00");
                File.WriteAllText(Path.Combine(folder, "3b0500.hex"), "00");
                string image = Path.Combine(folder, "image.bin");
                File.WriteAllBytes(image, _Image(10000));

                // The same 10000-byte image at 4096 per chunk makes three chunks, so the refused
                // one falls in the middle.
                TestApp.Wait(form.DownloadFirmware(image, ScsiDownloadCodeMode.DOWNLOAD_SAVE_ACTIVATE, 4096));

                // Only 4096 bytes reached the out file, so just the first chunk's data landed and
                // nothing after the refusal was written.
                Assert.Equal(4096, new FileInfo(Path.Combine(folder, "3b050000.out")).Length);
                // No updated revision is reported once a chunk has been refused.
                Assert.DoesNotContain("Updated Device Firmware Rev", _Report());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void FirmwareDownloadToSasDriveThatStaysInAHardwareErrorFails()
        {
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                // After the image, TEST UNIT READY answers HARDWARE ERROR 04h/44h/00h every time.
                File.WriteAllText(Path.Combine(folder, "00.sense"), "70 00 04 00 00 00 00 0a 00 00 00 00 44 00");
                string image = Path.Combine(folder, "image.bin");
                // A 4096-byte image at 4096 per chunk goes out in one call, so the failure can
                // only come from the check after it.
                File.WriteAllBytes(image, _Image(4096));

                TestApp.Wait(form.DownloadFirmware(image, ScsiDownloadCodeMode.DOWNLOAD_SAVE_ACTIVATE, 4096));

                // The report has to give both the failed status and the decoded sense bytes from
                // 00.sense.
                Assert.Contains("Updating...FAILED!", _Report());
                Assert.Contains("Sense Key=04h ASC=44h ASCQ=00h", _Report());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void FirmwareDownloadToSataDriveSendsSectorChunksAndRemainder()
        {
            string folder;
            FormMain form = _StartOn("1-sata", out folder);
            try
            {
                // 4 sectors a transfer: two chunks of 2048 bytes, then 1024 bytes at sector 8.
                string image = Path.Combine(folder, "image.bin");
                // 5120 bytes is 10 sectors of 512, which at 4 sectors a transfer leaves 2 sectors
                // for the last call; its offset of 4096 bytes is 4096 / 512 = sector 8.
                File.WriteAllBytes(image, _Image(5120));

                // For ATA the last argument counts sectors per transfer, not bytes.
                TestApp.Wait(form.DownloadFirmware(image, AtaDownloadCodeMode.DOWNLOAD_WITH_OFFSET, 4));

                // All three transfers together must rebuild the image in order.
                Assert.Equal(_Image(5120), File.ReadAllBytes(Path.Combine(folder, "920300.out")));
                Assert.Contains("---Update Firmware Complete!---", _Report());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void FirmwareUpdateOfSasSataAndNvmeDrivesSendsEachAModeOfItsInterface()
        {
            // Called with no names, this copies the sample drives that the assertions below
            // expect: one SAS, one SATA and one NVMe.
            string drives = TestApp.CopySampleDrives();
            FormMain form = TestApp.Start(drives);
            try
            {
                string image = Path.Combine(drives, "image.bin");
                File.WriteAllBytes(image, _Image(5000));
                // Every tile is selected, so DoDownload runs for each drive.
                foreach (RollUpPanel panel in FormMain._FormDevices.RollUpList)
                {
                    panel.SelectIt();
                }
                // Each interface's prompt gets the image and keeps its first mode.
                int prompts = 0;
                // A Windows Forms timer ticks on the UI thread, so it can answer prompts while
                // DoDownload runs only if that call keeps messages flowing, as a modal dialog
                // does.
                using (Timer timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) =>
                    {
                        // Looks for a visible window whose title starts with "Update Firmware" and
                        // that has not yet been answered.
                        Form prompt = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text.StartsWith("Update Firmware") && f.Tag == null);
                        if (prompt != null)
                        {
                            // Setting Tag marks the prompt as answered, so a prompt still open at
                            // the next tick is not counted or clicked again.
                            prompt.Tag = ++prompts;
                            // The first TextBox found in the prompt takes the image path; the mode
                            // is left at whatever the prompt shows first.
                            _Find<TextBox>(prompt).Text = image;
                            ((Button)prompt.Controls.Find("buttonOk", true)[0]).PerformClick();
                        }
                    };
                    timer.Start();
                    // DoDownload runs inside the using block, so the timer can still answer
                    // prompts until the call returns and is disposed afterwards.
                    form.DoDownload();
                }
                // The downloads finish on their own after the prompts close, so this waits up to
                // 30 s for every report to show completion.
                TestApp.Pump(() => TestDevices.Devices.All(td => _Find<RichTextBox>(td.ReportWindow).Text.Contains("---Update Firmware Complete!---")), 30000);

                // Three prompts, one for each interface, shows that each drive got a prompt of its
                // own.
                Assert.Equal(3, prompts);
                // Each interface leaves the image in its own file, whose name follows the command
                // or mode that interface used.
                Assert.Equal(_Image(5000), File.ReadAllBytes(Path.Combine(drives, "0-sas", "3b000000.out")));
                Assert.Equal(_Image(5000), File.ReadAllBytes(Path.Combine(drives, "1-sata", "920300.out")));
                Assert.Equal(_Image(5000), File.ReadAllBytes(Path.Combine(drives, "2-nvme", "firmware.bin")));
                Assert.All(TestDevices.Devices, td => Assert.Contains("---Update Firmware Complete!---", _Find<RichTextBox>(td.ReportWindow).Text));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void EventLogAndCoreDumpLandInTheDiagnosticFolder()
        {
            string folder;
            FormMain form = _StartOn("1-sata", out folder);
            try
            {
                _Click(form, "Device", "Event Log");
                // Each job is waited on through its completion line before the next menu item is
                // clicked.
                TestApp.Pump(() => _Report().Contains("---Event Log Complete!---"));
                _Click(form, "Device", "Core Dump");
                TestApp.Pump(() => _Report().Contains("---Core Dump Complete!---"));

                string[] files = Directory.GetFiles(_Device.DiagnosticReportPath);
                // Of the files with the event log prefix, the one written last is taken, so an
                // older match in the folder is not compared; its bytes must equal the hex dump the
                // drive folder holds.
                Assert.Equal(_Hex(Path.Combine(folder, "eventlog.hex")), File.ReadAllBytes(files.Where(f => Path.GetFileName(f).StartsWith("OBT2041B0002_EVENTLOG_")).OrderBy(File.GetLastWriteTimeUtc).Last()));
                Assert.Contains(files, f => Path.GetFileName(f).StartsWith("OBT2041B0002_COREDUMP_"));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void MarkEventLogSendsTheTagInPageDbh()
        {
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                // The tag text is sent to the drive and echoed in the report.
                TestApp.Wait(form.MarkEventLog("before test 42"));

                Assert.Contains("Insert \"before test 42\"", _Report());
                // Exactly one out file for the 1d command is expected in the drive folder.
                byte[] sent = File.ReadAllBytes(Directory.GetFiles(folder, "1d*.out").Single());
                // The data starts with page code DBh, a zero byte and 16 in the third byte, and
                // the tag's ASCII follows at byte 4.
                Assert.Equal(new byte[] { 0xDB, 0, 0, 16 }, sent.Take(4).ToArray());
                Assert.Equal("before test 42", Encoding.ASCII.GetString(sent, 4, 14));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void MarkEventLogOnAnLsiControllerGivesTheCodesMessage()
        {
            string folder;
            FormMain form = _StartOn("1-sata", out folder);
            try
            {
                TestApp.Wait(form.MarkEventLog("tag"));

                Assert.Contains("Event Log marking not supported on this device.", _Report());
                Assert.False(File.Exists(Path.Combine(folder, "eventlog_tags.txt")));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void CommandBuilderCdbReturnsTheDataInHex()
        {
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                Cdb6Byte inquiry = new Cdb6Byte(new byte[] { 0x12, 0, 0, 0, 0x24, 0 });
                // A 6-byte INQUIRY CDB asking for 24h (36) bytes, with no data out, sent through
                // the SCSI command set.
                TestApp.Wait(form.RunDeviceCommand(new DeviceCommandParameters { Command = inquiry, DataOutBuffer = new byte[0], DataInLength = 0x24, CommandSet = "SCSI" }));

                Assert.Contains("Return data:", _Report());
                // The report dumps the returned data 16 bytes a line, with an eight-digit offset
                // first; this is the first line.
                Assert.Contains("00000000  00 00 06 12 5B 01 10 02 4F 42 53 41 54 45 43 20", _Report());
                Assert.Contains("---Command Complete!---", _Report());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void RandomWriteLandsThePatternInTheMedia()
        {
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                RandomAccessParameters write = new RandomAccessParameters { MinLBA = "0", MaxLBA = "7", MinXfer = "8", MaxXfer = "8", AccessType = "Write", CommandCount = 1, DataPattern = new byte[] { 0xA5, 0x5A, 0x01 } };
                // One command of 8 sectors over LBAs 0 to 7 can only cover sectors 0 through 7.
                TestApp.Wait(form.RunRandomAccess(write));

                // Reads just the first 8 sectors of 512 bytes, which is all that the single
                // command could have written.
                byte[] media = new byte[8 * 512];
                using (FileStream stream = File.OpenRead(Path.Combine(folder, "media.bin")))
                {
                    stream.Read(media, 0, media.Length);
                }
                // The 3-byte pattern repeats across the whole transfer, so byte i holds pattern[i
                // % 3]; byte 4 is 0x5A.
                Assert.Equal(Enumerable.Range(0, 8 * 512).Select(i => write.DataPattern[i % 3]), media);
                Assert.Contains("Average Transfer Rate", _Report());
                Assert.Contains("---Random Write Complete!---", _Report());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void RandomWriteReachesTheLastSectorOfItsRange()
        {
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                // The "h" suffix marks hex, so the range is sectors 16 to 31; 200 transfers of 8
                // sectors there are enough to reach the top of the range.
                RandomAccessParameters write = new RandomAccessParameters { MinLBA = "10h", MaxLBA = "1Fh", MinXfer = "8", MaxXfer = "8", AccessType = "Write", CommandCount = 200, DataPattern = new byte[] { 0xA5 } };
                TestApp.Wait(form.RunRandomAccess(write));

                byte[] lastAndNext = new byte[2 * 512];
                using (FileStream stream = File.OpenRead(Path.Combine(folder, "media.bin")))
                {
                    // Seeks to sector 0x1F, byte 15872, and reads it together with sector 0x20
                    // just past the range.
                    stream.Seek(0x1F * 512, SeekOrigin.Begin);
                    stream.Read(lastAndNext, 0, lastAndNext.Length);
                }
                // The last sector holds the pattern and the next one stays zero, so no transfer
                // ran past MaxLBA.
                Assert.Equal(Enumerable.Repeat((byte)0xA5, 512).Concat(new byte[512]), lastAndNext);
                Assert.Contains("---Random Write Complete!---", _Report());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void SequentialReadShowsTheLastSectorFromTheMedia()
        {
            string folder;
            FormMain form = _StartOn("1-sata", out folder);
            try
            {
                byte[] media = new byte[16 * 512];
                // Only the first byte of sector 15, the last in the range, is marked, so the dump
                // can show which sector was transferred last.
                media[15 * 512] = 0xC3;
                File.WriteAllBytes(Path.Combine(folder, "media.bin"), media);
                // Sectors 0 to 15 in transfers of 8 make two reads, 0 to 7 and 8 to 15, so sector
                // 15 ends the second one.
                SequentialAccessParameters read = new SequentialAccessParameters { MinLBA = "0", MaxLBA = "15", MinXfer = "8", MaxXfer = "8", AccessType = "Read", DataPattern = new byte[0] };
                TestApp.Wait(form.RunSequentialAccess(read));

                Assert.Contains("Last Sector Transferred:", _Report());
                // The dump of the last sector has to begin with the marked byte.
                Assert.Contains("00000000  C3 00 00 00", _Report());
                Assert.Contains("---Sequential Read Complete!---", _Report());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void ReadWithCompareOfOtherDataShowsMiscompare()
        {
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                // With compare on, every byte read is checked against 0xFF, so this relies on the
                // sample media holding something else.
                SequentialAccessParameters read = new SequentialAccessParameters { MinLBA = "0", MaxLBA = "7", MinXfer = "8", MaxXfer = "8", AccessType = "Read", EnableDataCompare = true, DataPattern = new byte[] { 0xFF } };
                TestApp.Wait(form.RunSequentialAccess(read));

                // The report names the miscompare and the completion line is missing, which shows
                // the job stopped there.
                Assert.Contains("(Miscompare: miscompare during verify operation)", _Report());
                Assert.DoesNotContain("---Sequential Read Complete!---", _Report());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void TransferRateIsMebibytesPerSecond()
        {
            // 2048 sectors of 512 bytes (1 MiB) in 0.4 s.
            Assert.Equal(2.5, DeviceMath.GetXferRate(2048, 512, 0.4));
        }

        [Fact]
        public void LockoutMatchesPartAndSerialUntilCleared()
        {
            string folder;
            FormMain form = _StartOn("0-sas", out folder);
            try
            {
                // Locks out the drive whose tile _StartOn selected.
                _Click(form, "Device", "Lock Out Selected Devices");

                // The lockout list in settings must hold an entry that contains this drive's
                // serial.
                Assert.Contains("pOBLBA1X1128M2X01hOBS2041A0001", ((StringCollection)_Settings["Lockouts"]).Cast<string>());
                Assert.True(_Device.IsLocked());
                // A locked-out drive is dropped from the selection, and its tile is shown as not
                // selected.
                Assert.Empty(FormMain._FormDevices.SelectedDevices);
                Assert.False(_Panel.IsSelected);

                // Clearing lockouts lifts the lock that IsLocked reported a moment earlier.
                _Click(form, "Device", "Clear Lockouts");
                Assert.False(_Device.IsLocked());
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// Starts the program as its build output does, in an application domain of its own that
        /// reads its own configuration, runs job on the main window once its drives show, closes
        /// it and returns what the job left under "result".
        /// </summary>
        internal static object _InNewStart(CrossAppDomainDelegate job)
        {
            // The new domain's ApplicationBase is the test output folder, so the program loads its
            // assemblies and configuration from there.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain domain = AppDomain.CreateDomain("GaldaBex", null, new AppDomainSetup { ApplicationBase = folder });
            try
            {
                // Runs in the new domain before the program starts, since static fields such as
                // the DLL paths belong to each domain.
                domain.DoCallBack(_UseTestOutput);
                // ExecuteAssembly blocks until the program's Main returns, so it runs on a thread
                // of its own while job runs on this one.
                System.Threading.Thread main = new System.Threading.Thread(() => domain.ExecuteAssembly(Path.Combine(folder, "GaldaBex.exe")));
                main.Start();
                // The job runs in the new domain, so the statics it reads, such as
                // FormMain._MainForm, are that program's; it must close the window or the join
                // below times out.
                domain.DoCallBack(job);
                // Waits up to 30 s for the program to exit after the job closed its window.
                Assert.True(main.Join(30000));
                // The job passes its result back through the domain's data slot, since the domain
                // is unloaded straight after.
                return domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void _UseTestOutput()
        {
            // Points the vendor DLL paths at copies in the test output folder.
            DllVendors.LSI_DLL2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lsidll.dll");
            DllVendors.ESS_DLL2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OSVInterLib.dll");
        }

        internal static void _OnMainWindow(Action<FormMain> job)
        {
            // Waits up to 30 s, from a thread outside the window, for the window to exist, have a
            // handle and report in its status text that drives were discovered.
            System.Threading.SpinWait.SpinUntil(() => FormMain._MainForm != null && FormMain._MainForm.IsHandleCreated && FormMain._MainForm.StatusText.Contains("discovered"), 30000);
            // Invoke runs the job and the close on the window's own thread, and this call returns
            // only once both are done.
            FormMain._MainForm.Invoke(new Action(() =>
            {
                job(FormMain._MainForm);
                FormMain._MainForm.Close();
            }));
        }

        private static void _SetOptionAndLockOut()
        {
            _OnMainWindow(form =>
            {
                // Picks the tile by title, since tiles are named by serial.
                FormMain._FormDevices.RollUpList.Single(p => p.Title == "OBS2041A0001").SelectIt();
                _Click(form, "Device", "Lock Out Selected Devices");
                using (FormOptions options = new FormOptions())
                {
                    // Sets the second TextBox in the first child panel of the general options
                    // page, which the read-back below expects as HsasPath.
                    _Find<GeneralOptions>(options).Controls[0].Controls.OfType<TextBox>().ElementAt(1).Text = "/opt/hsas";
                    options.Save();
                }
            });
        }

        private static void _ReadBack()
        {
            // Joins HsasPath and the lockout entries into one string with a space between, so one
            // comparison checks both.
            _OnMainWindow(form => AppDomain.CurrentDomain.SetData("result", _Settings["HsasPath"] + " " + string.Join(",", ((StringCollection)_Settings["Lockouts"]).Cast<string>())));
        }

        [Fact]
        public void OptionsAndLockoutsAreReadBackByANewStart()
        {
            // A user who has saved nothing yet: the settings file goes to a new folder.
            string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            // A fresh, empty copied folder as the data home means nothing saved by earlier runs is
            // read back.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestApp.CopySampleDrives("none"));
            // Both starts discover the same single SAS drive, so the lockout entry written by the
            // first start matches the second.
            Environment.SetEnvironmentVariable("GALDABEX_DRIVES", TestApp.CopySampleDrives("0-sas"));
            try
            {
                _InNewStart(_SetOptionAndLockOut);
                // The second start only reads, so the option and the lockout it returns can only
                // come from what the first start saved.
                Assert.Equal("/opt/hsas pOBLBA1X1128M2X01hOBS2041A0001", _InNewStart(_ReadBack));
            }
            finally
            {
                // The data home is put back for later tests.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            }
        }
    }
}
