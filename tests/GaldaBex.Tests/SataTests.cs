/*
 * Runs the program's SATA, SMART, Security, Sanitize and Panic Log jobs end to end from the main
 * window, on a folder copied from the sample drive "1-sata". The drive's answers are hex files in
 * that folder, and the bytes the program sends come back as .out files. Session copies the folder,
 * lets a test edit it before the window starts, waits for discovery and selects the drive's tile.
 * A test clicks a menu path, filling any dialog from a timer, then waits for the job's closing
 * line in the report and checks the report and the .out files. The last two tests decode byte
 * buffers directly, without a window.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ObsaTec;
using ObsaTec.AppLogging;
using ObsaTec.Controllers.LSI2500;
using ObsaTec.CustomControls;
using ObsaTec.SATA;
using ObsaTec.SATA.SMART;
using Xunit;

namespace GaldaBex.Tests
{
    /// <summary>
    /// The SATA jobs, each run from the main window on a copy of the sample SATA drive.
    /// </summary>
    public class SataTests
    {
        /// <summary>
        /// A copy of the sample SATA drive (edited by <paramref name="edit"/>), the main window on
        /// it, and its tile selected.
        /// </summary>
        private sealed class Session : IDisposable
        {
            /// <summary>
            /// The main window, started on the copied folder only after any edit has been applied.
            /// </summary>
            public readonly FormMain Form;
            /// <summary>
            /// Folder of the copied drive; tests read and write its answer files and the .out files
            /// the program writes there.
            /// </summary>
            public readonly string Drive;
            /// <summary>
            /// The single device the program discovered.
            /// </summary>
            public readonly TestDevice Device;
            /// <summary>
            /// The drive's tile in the device list; Single requires that exactly one tile exists.
            /// </summary>
            public readonly RollUpPanel Tile;

            /// <summary>
            /// The steps run in order: copy, edit, start, wait, select. The edit runs before Start,
            /// so the window sees the changed files from the moment it discovers the drive. Pump
            /// holds the test until the status text mentions "discovered", so the tile and device
            /// lookups below do not run too early.
            /// </summary>
            public Session(Action<string> edit = null)
            {
                string folder = TestApp.CopySampleDrives("1-sata");
                Drive = Path.Combine(folder, "1-sata");
                edit?.Invoke(Drive);
                Form = TestApp.Start(folder);
                TestApp.Pump(() => Form.StatusText.Contains("discovered"));
                Tile = FormMain._FormDevices.Controls.OfType<RollUpPanel>().Single();
                Tile.SelectIt();
                Device = TestDevices.Devices.Single();
            }

            public string Report
            {
                // Reads the report control by name through DecoderTests.Field. Every read returns
                // the text as it is now, so callers re-read it after a job has written more.
                get { return DecoderTests.Field<RichTextBox>(Device.ReportWindow, "rtfReportControl1").Text; }
            }

            /// <summary>
            /// Clicks the menu item at the end of the path of menu texts.
            /// </summary>
            public void Click(params string[] path)
            {
                // Each text in the path is looked up in the drop-down of the item matched before
                // it. Single throws if a level has no item with that text, or more than one. The
                // path needs at least one text.
                ToolStripItemCollection items = Form.MainMenuStrip.Items;
                ToolStripMenuItem item = null;
                foreach (string text in path)
                {
                    item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                    items = item.DropDownItems;
                }
                item.PerformClick();
            }

            /// <summary>
            /// Clicks the menu path while fill acts on the dialog it opens.
            /// </summary>
            public void ClickWithDialog(string title, Action<Form> fill, params string[] path)
            {
                // The timer starts before Click. If the menu item shows its dialog modally and
                // Click does not return until that dialog closes, the timer still ticks every 50
                // ms inside the dialog's message loop and can fill it.
                using (Timer timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) =>
                    {
                        // Matches an open, visible form by its title. Until the dialog appears,
                        // each tick does nothing.
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title && f.Visible);
                        if (dialog != null)
                        {
                            // The timer stops before fill runs, so fill is called once, even if
                            // fill opens more windows or the dialog stays open.
                            timer.Stop();
                            fill(dialog);
                        }
                    };
                    timer.Start();
                    Click(path);
                }
            }

            public string WaitFor(string text)
            {
                // Waits for the text, with 30000 passed to Pump as its limit. The Assert then
                // fails the test, showing the report, if the text never appeared.
                TestApp.Pump(() => Report.Contains(text), 30000);
                Assert.Contains(text, Report);
                return Report;
            }

            public void Dispose()
            {
                // Only the window is closed; the copied drive folder stays on disk.
                Form.Close();
            }
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches all nested child controls. A missing name throws on the [0] index.
            return (T)form.Controls.Find(name, true)[0];
        }

        private static void SelectItem(ComboBox combo, string text)
        {
            // Matches the item's display text from GetItemText, not the item object. Single
            // requires exactly one item with that text.
            combo.SelectedIndex = Enumerable.Range(0, combo.Items.Count).Single(i => combo.GetItemText(combo.Items[i]) == text);
        }

        private static void WriteHex(string path, byte[] data)
        {
            // Writes lower-case two-digit bytes separated by spaces, so {0x0A, 0xFF} becomes "0a
            // ff"; ReadHex reads this form back.
            File.WriteAllText(path, string.Join(" ", data.Select(b => b.ToString("x2"))));
        }

        private static byte[] ReadHex(string path)
        {
            // Drops everything from a '#' to the end of its line, splits on any whitespace and
            // parses each token as base 16. For example, "01 ff # note\n02" gives {0x01, 0xFF,
            // 0x02}.
            return Regex.Replace(File.ReadAllText(path), "#.*", "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16)).ToArray();
        }

        /// <summary>
        /// A drive that answers the controller's diagnostic exchange: status in SMART log E0h,
        /// data in E1h (numbered files for successive reads).
        /// </summary>
        private static void PanicLogDrive(string drive, params byte[][] dataReads)
        {
            // The status answer is 512 zero bytes.
            WriteHex(Path.Combine(drive, "b0d5e0.hex"), new byte[512]);
            for (int i = 0; i < dataReads.Length; i++)
            {
                // A single read goes to one unnumbered file. With more reads, the files are
                // numbered from 1, so two reads give b0d5e1.1.hex and b0d5e1.2.hex.
                WriteHex(Path.Combine(drive, dataReads.Length == 1 ? "b0d5e1.hex" : string.Format("b0d5e1.{0}.hex", i + 1)), dataReads[i]);
            }
        }

        private static byte[] PanicHeader(int dataSize)
        {
            // A 36-byte slot header: 7 at offset 8 and the data size at offset 24, both as 4-byte
            // uints in BitConverter's machine byte order, and 1 at offset 32. The seek test reads
            // these back as TransactionNumber 7, DataSize and Valid True.
            byte[] header = new byte[36];
            BitConverter.GetBytes((uint)7).CopyTo(header, 8);
            BitConverter.GetBytes((uint)dataSize).CopyTo(header, 24);
            header[32] = 1;
            return header;
        }

        [Fact]
        public void IdentifyFromTileShowsDecodedWordsHexAndNewFirmwareOnTile()
        {
            using (Session s = new Session())
            {
                byte[] identify = ReadHex(Path.Combine(s.Drive, "ec.hex"));
                // Writes the firmware at byte 46, which is word 23. The report shows "T9Z8Y7X6",
                // with each byte pair swapped: "9T" is shown as "T9".
                System.Text.Encoding.ASCII.GetBytes("9T8Z7Y6X").CopyTo(identify, 46);
                WriteHex(Path.Combine(s.Drive, "ec.hex"), identify);

                s.Form.DoIdentify();

                string report = s.WaitFor("---Identify Complete!---");
                Assert.Matches(@"23 - 26\s+FirmwareRevision\s+T9Z8Y7X6", report);
                Assert.Matches(@"27 - 46\s+ModelNumber\s+OBLFA1X1-128M-1X01", report);
                // Dump row 00000030 starts at byte 48, so its first six bytes are the last six
                // bytes written at 46 ("8Z7Y6X"), shown unswapped.
                Assert.Contains("00000030  38 5A 37 59 36 58", report);
                Assert.Equal("T9Z8Y7X6", s.Tile.Firmware);
            }
        }

        [Fact]
        public void ReadLogExtListsTheLogDirectoryAndShowsTheChosenLog()
        {
            using (Session s = new Session())
            {
                int listed = 0;
                s.ClickWithDialog("Read Log Ext", dialog =>
                {
                    ComboBox combo = Find<ComboBox>(dialog, "comboBoxLogAddress");
                    // Records how many logs the dialog offers while it is open; the count is
                    // checked after the job ends.
                    listed = combo.Items.Count;
                    SelectItem(combo, "07h:Extended SMART Self-Test Log");
                    Find<TextBox>(dialog, "textBoxBlocks").Text = "1";
                    Find<Button>(dialog, "buttonOk").PerformClick();
                }, "SATA", "Read Log Ext...");

                string report = s.WaitFor("---ReadLogExt Complete!---");
                // The sample drive's log directory yields three entries in the dialog.
                Assert.Equal(3, listed);
                Assert.Contains("Log = Extended SMART Self-Test Log (07h)", report);
                Assert.Contains("00000000  01 00 01 00 01 00 56 04", report);
            }
        }

        [Fact]
        public void SmartReadLogListsTheSmartLogDirectoryAndShowsTheChosenLog()
        {
            using (Session s = new Session())
            {
                s.ClickWithDialog("SMART Read Log", dialog =>
                {
                    SelectItem(Find<ComboBox>(dialog, "comboBoxLogAddress"), "06h:SMART Self-Test Log");
                    Find<TextBox>(dialog, "textBoxBlocks").Text = "1";
                    Find<Button>(dialog, "buttonOk").PerformClick();
                }, "SATA", "SMART", "Read Log...");

                string report = s.WaitFor("---SMART Read Log Complete!---");
                Assert.Contains("Log = SMART Self-Test Log (06h)", report);
                Assert.Contains("00000000  01 00 01 00 56 04", report);
            }
        }

        [Fact]
        public void SmartWriteLogSendsTheFileToTheDrive()
        {
            using (Session s = new Session(drive =>
            {
                byte[] directory = ReadHex(Path.Combine(drive, "b0d500.hex"));
                // Sets the byte at 0x80 * 2 = 256 of this answer file before start. The dialog's
                // "80h:" entry, which SelectItem below must find exactly once, depends on it.
                directory[0x80 * 2] = 1;
                WriteHex(Path.Combine(drive, "b0d500.hex"), directory);
            }))
            {
                // The file to send sits beside the drive folder, outside it. Byte i holds i mod
                // 256, so the 512 bytes count 0 to 255 twice.
                string file = Path.Combine(s.Drive, "..", "log80.bin");
                byte[] data = Enumerable.Range(0, 512).Select(i => (byte)i).ToArray();
                File.WriteAllBytes(file, data);

                s.ClickWithDialog("SMART Write Log", dialog =>
                {
                    Find<ComboBox>(dialog, "comboBoxSMARTLogDataSelect").Text = file;
                    SelectItem(Find<ComboBox>(dialog, "comboBoxLogAddress"), "80h:");
                    Find<TextBox>(dialog, "textBoxBlocks").Text = "1";
                    Find<Button>(dialog, "buttonOk").PerformClick();
                }, "SATA", "SMART", "Write Log...");

                s.WaitFor("---SMART Write Log Complete!---");
                // The program must send the file unchanged; the drive's b0d680.out has to match it
                // byte for byte.
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(s.Drive, "b0d680.out")));
            }
        }

        [Fact]
        public void SmartWriteLogWithThePlaceholderLeftSelectedWritesNothing()
        {
            using (Session s = new Session())
            {
                string file = Path.Combine(s.Drive, "..", "log.bin");
                File.WriteAllBytes(file, new byte[512]);
                string message = null;
                // A second timer watches for the program's message box. It reads the box's text
                // field by name, then closes the box so the dialog can go on.
                using (Timer boxes = new Timer { Interval = 50 })
                {
                    boxes.Tick += (o, e) =>
                    {
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                        if (box != null)
                        {
                            message = DecoderTests.Field<string>(box, "msgbox_text");
                            box.Close();
                        }
                    };
                    boxes.Start();
                    s.ClickWithDialog("SMART Write Log", dialog =>
                    {
                        Find<ComboBox>(dialog, "comboBoxSMARTLogDataSelect").Text = file;
                        // Index 0 is the placeholder entry, left selected in place of a log
                        // address.
                        Find<ComboBox>(dialog, "comboBoxLogAddress").SelectedIndex = 0;
                        Find<TextBox>(dialog, "textBoxBlocks").Text = "1";
                        Find<Button>(dialog, "buttonOk").PerformClick();
                        // If OK was refused and the dialog is still open, Cancel closes it, so the
                        // timer's handler and the clicked menu item can finish.
                        if (dialog.Visible)
                        {
                            Find<Button>(dialog, "buttonCancel").PerformClick();
                        }
                    }, "SATA", "SMART", "Write Log...");
                }

                Assert.Contains("SMART Log Address", message);
                // A refused write leaves no b0d6*.out file in the drive folder.
                Assert.Empty(Directory.GetFiles(s.Drive, "b0d6*.out"));
            }
        }

        [Fact]
        public void SmartButtonOnTileShowsTheAttributeTable()
        {
            using (Session s = new Session())
            {
                s.Form.DoSmartReadAttributes();

                string report = s.WaitFor("---SMART Read Data Complete!---");
                // The columns are attribute 9's id, name, raw value, two values of 100, and the
                // raw bytes.
                Assert.Matches(@"9\s+Power_On_Hours\s+3200\s+100\s+100\s+56040000000000", report);
            }
        }

        [Fact]
        public void SmartOnPegasusShowsLifeRemainingAsHundredMinusLifeUsed()
        {
            using (Session s = new Session(drive =>
            {
                byte[] identify = ReadHex(Path.Combine(drive, "ec.hex"));
                // The model is padded with spaces to 40 bytes and written at byte 54 (word 27).
                // The i ^ 1 swaps each pair: byte 0 goes to 55 and byte 1 to 54.
                byte[] model = System.Text.Encoding.ASCII.GetBytes("SDLF1DAM-400G-1H01".PadRight(40));
                for (int i = 0; i < model.Length; i++)
                {
                    identify[54 + (i ^ 1)] = model[i];
                }
                WriteHex(Path.Combine(drive, "ec.hex"), identify);
                byte[] smart = new byte[512];
                // Attribute 245, 30 % of the drive's life used.
                new byte[] { 0xF5, 0x32, 0x00, 0x64, 0x64, 30, 0, 0, 0 }.CopyTo(smart, 2);
                // The attribute starts at offset 2 with id 0xF5 (245). The two 0x64 bytes are the
                // 100/100 values, and raw byte 30 is the life used.
                WriteHex(Path.Combine(drive, "b0d0.hex"), smart);
            }))
            {
                s.Form.DoSmartReadAttributes();

                string report = s.WaitFor("---SMART Read Data Complete!---");
                // The report gives 100 − 30 = 70 as life remaining, while the expanded tile's stat
                // box shows the 30% used.
                Assert.Matches(@"245\s+Percent Drive Life Remaining.*Percent Drive Life Remaining=70", report);
                s.Tile.Expand();
                Assert.Equal("30%", ((DeviceStatBox)s.Tile.Controls.Find("deviceStatBox1", true)[0]).StatisticText);
            }
        }

        [Fact]
        public void SmartReturnStatusReportsAThresholdExceeded()
        {
            // Appends a line to drive.txt before start, so the drive reports a tripped threshold.
            using (Session s = new Session(drive => File.AppendAllText(Path.Combine(drive, "drive.txt"), "smart_tripped=1\n")))
            {
                s.Click("SATA", "SMART", "Return Status");

                s.WaitFor("---SMART Return Status Complete!---");
                Assert.Contains("The device has detected a threshold exceeded condition!", s.Report);
            }
        }

        [Fact]
        public void ExecuteOfflineImmediateRunsTheShortSelfTestAndShowsItsStatus()
        {
            using (Session s = new Session())
            {
                s.Click("SATA", "SMART", "Execute Off-line Immediate", "Execute SMART Short self-test routine in off-line mode");

                string report = s.WaitFor("---SMART Execute Off-line Immediate Complete!---");
                Assert.Contains("Subcommand = Execute SMART Short self-test routine in off-line mode (01h)", report);
                Assert.Contains("Self-test routine completed without error.", report);
            }
        }

        [Fact]
        public void CaptiveSelfTestWhoseStatusCannotBeReadShowsTheAtaError()
        {
            using (Session s = new Session())
            {
                // The SMART Read Data after the self-test is refused.
                File.Delete(Path.Combine(s.Drive, "b0d0.hex"));
                // Deleted only after discovery has finished; the self-test itself still runs, and
                // only the status read that follows it fails.
                s.Click("SATA", "SMART", "Execute Off-line Immediate", "Execute SMART Short self-test routine in captive mode");

                string report = s.WaitFor("ABRT: command aborted");
                Assert.DoesNotContain("Self-test routine completed without error.", report);
            }
        }

        [Fact]
        public void SetFeaturesSendsTheChosenFeatureAndSubcommand()
        {
            using (Session s = new Session())
            {
                // The last two texts choose the feature and its subcommand, which the report gives
                // as 0x05 and 0xFE.
                s.Click("SATA", "Set Features", "Enable the APM feature set", "Maximum performance");

                string report = s.WaitFor("---Set Features Complete!---");
                Assert.Contains("Feature = 0x05", report);
                Assert.Contains("Subcommand = 0xFE", report);
            }
        }

        [Fact]
        public void SanitizeBlockEraseClearsTheMedia()
        {
            // Fills the first 4096 media bytes with 0xA5, so zeros afterward come from the erase.
            using (Session s = new Session(drive => File.WriteAllBytes(Path.Combine(drive, "media.bin"), Enumerable.Repeat((byte)0xA5, 4096).ToArray())))
            {
                s.Click("SATA", "Sanitize", "Perform a sanitize block erase operation.");

                string report = s.WaitFor("---Sanitize Complete!---");
                Assert.Contains("Action = Perform a sanitize block erase operation. (12h)", report);
                byte[] media = new byte[4096];
                using (FileStream stream = File.OpenRead(Path.Combine(s.Drive, "media.bin")))
                {
                    // Reads back only the first 4096 bytes, the region filled before start.
                    stream.Read(media, 0, media.Length);
                }
                Assert.All(media, b => Assert.Equal(0, b));
            }
        }

        [Fact]
        public void SanitizeStatusAndFreezeLockShowTheDriveState()
        {
            using (Session s = new Session())
            {
                // Each WaitFor lets a job finish before the next click. The erase must complete
                // before the status can report it completed, and the freeze runs last so that the
                // first status still shows False.
                s.Click("SATA", "Sanitize", "Perform a sanitize block erase operation.");
                s.WaitFor("---Sanitize Complete!---");
                s.Click("SATA", "Sanitize", "Return information about the current or previous completed operation.");
                // The report keeps earlier output, so each check looks for its own distinct line.
                string report = s.WaitFor("Is in Frozen state =           False");
                Assert.Contains("Completed without Error =      True", report);
                s.Click("SATA", "Sanitize", "Set the device to the Sanitize Frozen state.");
                s.WaitFor("Is in Frozen state =           True");
            }
        }

        [Fact]
        public void SanitizeOverwriteWritesThePatternOverTheMedia()
        {
            // Replaces drive.txt entirely, giving a SATA drive of 8 blocks for the overwrite to
            // cover.
            using (Session s = new Session(drive => File.WriteAllText(Path.Combine(drive, "drive.txt"), "interface=SATA\nblocks=8\n")))
            {
                s.ClickWithDialog("Sanitize Overwrite", dialog =>
                {
                    Find<LabelledTextBox>(dialog, "labelledTextBoxPattern").Text = "A1B2C3D4";
                    Find<Button>(dialog, "buttonOk").PerformClick();
                }, "SATA", "Sanitize", "Perform a sanitize overwrite operation.");

                s.WaitFor("---Sanitize Complete!---");
                byte[] pattern = { 0xA1, 0xB2, 0xC3, 0xD4 };
                // Expects 8 × 512 = 4096 bytes with byte i equal to pattern[i % 4], e.g. byte 5 is
                // 0xB2.
                Assert.Equal(Enumerable.Range(0, 8 * 512).Select(i => pattern[i % 4]), File.ReadAllBytes(Path.Combine(s.Drive, "media.bin")));
            }
        }

        [Fact]
        public void SecurityEraseWithMasterPasswordErasesInTheChosenMode()
        {
            using (Session s = new Session())
            {
                // The menu path chooses the erase mode and the password kind; both show up in
                // sanitize.out.
                s.Click("SATA", "Security", "Security Erase", "Enhanced Erase", "Master Password");

                string report = s.WaitFor("---Security Erase Completed!---");
                Assert.Contains("Password  = Master Password", report);
                Assert.Contains("Estimated Completion Time = 60s", report);
                string sent = File.ReadAllText(Path.Combine(s.Drive, "sanitize.out"));
                Assert.Contains("ENHANCED_SECURITY_ERASE (1)", sent);
                Assert.Contains("password=master", sent);
            }
        }

        [Fact]
        public void SecurityUnlockWithAWrongPasswordShowsTheLibraryError()
        {
            using (Session s = new Session())
            {
                s.ClickWithDialog("Security Unlock", dialog =>
                {
                    Find<TextBox>(dialog, "textBoxPassword").Text = "wrong";
                    Find<Button>(dialog, "buttonOk").PerformClick();
                }, "SATA", "Security", "Security Unlock...");

                // The report must show the library's own text for error -5.
                s.WaitFor(osv_interlib.osv_interlib_api.getErrorString(-5));
            }
        }

        [Fact]
        public void VendorUniqueUnlockUnlocksTheDrive()
        {
            using (Session s = new Session())
            {
                s.Click("SATA", "Vendor Unique Unlock");

                s.WaitFor("---Vendor-Unique Unlock Complete!---");
                // The drive writes an "unlocked" file when it accepts the command.
                Assert.True(File.Exists(Path.Combine(s.Drive, "unlocked")));
            }
        }

        [Fact]
        public void PanicLogSeekShowsTheSlotHeaders()
        {
            byte[] data = new byte[1024];
            // The header goes at offset 36 of the 1024-byte data read, and the report shows it as
            // Slot 1.
            PanicHeader(600).CopyTo(data, 36);
            using (Session s = new Session(drive => PanicLogDrive(drive, data)))
            {
                s.Click("Test", "Panic Log", "Seek", "Scan");

                string report = s.WaitFor("---Panic Log Seek Complete!---");
                Assert.Matches(@"Slot 1:\s+HeaderPrefix\s+= 0x0000000000000000\s+TransactionNumber\s+= 7\s+SyncCode\s+= 0x00000000\s+UnlockLevel\s+= 0\s+Size\s+= 0\s+DataSize\s+= 600\s+ePageAddress\s+= 0\s+Valid\s+= True", report);
                // First 8 bytes the seek sent. The erase test's command differs at byte 2 and
                // carries the slot number at byte 6.
                Assert.Equal(new byte[] { 0x01, 0xC6, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }, File.ReadAllBytes(Path.Combine(s.Drive, "b0d6e0.out")).Take(8));
            }
        }

        [Fact]
        public void PanicLogExtractSavesEveryBlockOfTheLog()
        {
            byte[] first = new byte[65536];
            // DataSize 70000 is larger than one 65536-byte read. The saved file must hold both
            // reads, the header read and the 0x5A read, 131072 bytes in all.
            PanicHeader(70000).CopyTo(first, 0);
            byte[] second = Enumerable.Repeat((byte)0x5A, 65536).ToArray();
            using (Session s = new Session(drive => PanicLogDrive(drive, first, second)))
            {
                s.Click("Test", "Panic Log", "Extract", "Slot 2");

                s.WaitFor("---Panic Log Extract Complete!---");
                // Saved in the report folder of the drive, under the program's report root.
                string root = Path.GetDirectoryName(new DiagnosticReportFile(s.Device.SerialNumber).ReportPath);
                // Takes the newest file for this serial's slot 2 anywhere under the report root,
                // so files left by earlier runs are passed over.
                string file = Directory.GetFiles(root, s.Device.SerialNumber + "_PANIC2*", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTime).Last();
                byte[] saved = File.ReadAllBytes(file);
                Assert.Equal(first.Concat(second), saved);
            }
        }

        [Fact]
        public void PanicLogEraseSendsTheSlot()
        {
            using (Session s = new Session(drive => PanicLogDrive(drive, new byte[1024])))
            {
                s.Click("Test", "Panic Log", "Erase", "Slot 3");

                s.WaitFor("---Panic Log Erase Complete!---");
                Assert.Contains("Erasing slot 3...DONE!", s.Report);
                // Byte 6 holds 3, the slot chosen in the menu.
                Assert.Equal(new byte[] { 0x01, 0xC6, 0x02, 0x00, 0x00, 0x00, 0x03, 0x00 }, File.ReadAllBytes(Path.Combine(s.Drive, "b0d6e0.out")).Take(8));
            }
        }

        [Fact]
        public void SnapshotSendsGetSnapshot()
        {
            // The drive answers the Panic Log exchange so that only the bytes sent are checked.
            using (Session s = new Session(drive => PanicLogDrive(drive, new byte[512])))
            {
                s.Click("Test", "Panic Log", "Snapshot");

                s.WaitFor("---GetSnapshot Complete!---");
                // Only the first two bytes of the command are checked.
                Assert.Equal(new byte[] { 0x39, 0xC0 }, File.ReadAllBytes(Path.Combine(s.Drive, "b0d6e0.out")).Take(2));
            }
        }

        [Fact]
        public void ARefusedCommandShowsTheAtaError()
        {
            // The unedited sample drive has no Panic Log answer files, and the scan must end with
            // the ATA error decoded.
            using (Session s = new Session())
            {
                s.Click("Test", "Panic Log", "Seek", "Scan");

                string report = s.WaitFor("ABRT: command aborted");
                Assert.Contains("FAILED!", report);
                Assert.Contains("Status=51h Error=04h", report);
            }
        }

        [Fact]
        public void AtaErrorDecodesTheRegisterFis()
        {
            byte[] status = new byte[64];
            // Bytes 22 and 23 of the 64-byte buffer are read as the status and error registers.
            // 0x51 with error 0x10 is shown as IDNF.
            status[22] = 0x51;
            status[23] = 0x10;
            AtaError error = new AtaError(status);
            Assert.True(error.HasError);
            Assert.Equal("Status=51h Error=10h (IDNF: ID not found (address out of range or not accessible))", error.ToString());

            // 0x50 differs from 0x51 only in bit 0, and with error 0 it is decoded as no error.
            status[22] = 0x50;
            status[23] = 0x00;
            Assert.False(new AtaError(status).HasError);
        }

        [Fact]
        public void SmartAttributesDecodeFromTheBuffer()
        {
            byte[] data = new byte[512];
            // Attribute entries start at offset 2 and are 12 bytes apart, so the second starts at
            // 2 + 12 = 14.
            data[0] = 0x10;
            new byte[] { 0xC2, 0x22, 0x00, 0x41, 0x1E, 0x23, 0x00, 0x10, 0x00, 0x32, 0x00, 0x00 }.CopyTo(data, 2);
            new byte[] { 0x99, 0x00, 0x00, 0x64, 0x64 }.CopyTo(data, 14);

            string table = ReadDataResults.ToString(new LsiSmartData(data, string.Empty));

            // Id 0xC2 is 194, and flag bytes 22 00 print as "2200". 0x41 and 0x1E print as 65 and
            // 30, and the seven raw bytes 23 00 10 00 32 00 00 print as "23001000320000".
            Assert.Matches(@"194\s+Temperature\s+2200\s+65\s+30\s+23001000320000", table);
            // Id 0x99 (153) has no name. Its zero flags and raw bytes print as zeros around the
            // 100/100 values.
            Assert.Matches(@"153\s+0000\s+100\s+100\s+00000000000000", table);
            // The zero bytes after the two entries add no rows, so the table has three lines in
            // all.
            Assert.Equal(3, table.Trim().Split('\n').Length);
        }
    }
}
